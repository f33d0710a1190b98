using System;
using System.Collections;
using System.IO;
using UnityEngine;

/// <summary>
/// Saves and loads the recording arrays as binary files under Application.persistentDataPath (an
/// int count, then the floats or ints), and moves them to and from the server as base64 text.
/// </summary>
public static class BBSavedDataController
{
	public enum Mode { Overwrite }

	private static string filePath(string name)
	{
		return Path.Combine(Application.persistentDataPath, name);
	}

	public static bool fileExists(string name)
	{
		return File.Exists(filePath(name));
	}

	private static void write(string name, int count, Action<BinaryWriter> items)
	{
		using (BinaryWriter w = new BinaryWriter(File.Create(filePath(name))))
		{
			w.Write(count);
			items(w);
		}
	}

	private static T[] read<T>(string name, Func<BinaryReader, T> item)
	{
		using (BinaryReader r = new BinaryReader(File.OpenRead(filePath(name))))
		{
			T[] result = new T[r.ReadInt32()];
			for (int i = 0; i < result.Length; i++)
			{
				result[i] = item(r);
			}
			return result;
		}
	}

	public static void save(Vector3[] data, string name, Mode mode)
	{
		write(name, data.Length, w => { foreach (Vector3 v in data) { w.Write(v.x); w.Write(v.y); w.Write(v.z); } });
	}

	public static void save(Quaternion[] data, string name, Mode mode)
	{
		write(name, data.Length, w => { foreach (Quaternion q in data) { w.Write(q.x); w.Write(q.y); w.Write(q.z); w.Write(q.w); } });
	}

	public static void save(Color[] data, string name, Mode mode)
	{
		write(name, data.Length, w => { foreach (Color c in data) { w.Write(c.r); w.Write(c.g); w.Write(c.b); w.Write(c.a); } });
	}

	public static void save(int[] data, string name, Mode mode)
	{
		write(name, data.Length, w => { foreach (int i in data) { w.Write(i); } });
	}

	public static Vector3[] loadVector3Array(string name)
	{
		return read(name, r => new Vector3(r.ReadSingle(), r.ReadSingle(), r.ReadSingle()));
	}

	public static Quaternion[] loadQuaternionArray(string name)
	{
		return read(name, r => new Quaternion(r.ReadSingle(), r.ReadSingle(), r.ReadSingle(), r.ReadSingle()));
	}

	public static Color[] loadColorArray(string name)
	{
		return read(name, r => new Color(r.ReadSingle(), r.ReadSingle(), r.ReadSingle(), r.ReadSingle()));
	}

	public static int[] loadIntArray(string name)
	{
		return read(name, r => r.ReadInt32());
	}

	/// <summary>
	/// Posts the file as base64 "data" with its id and table, then sends uploadFileToWebResult(bool)
	/// to the receiver, when there is one.
	/// </summary>
	public static IEnumerator uploadFileToWeb(string fileName, string id, string url, string tableName, GameObject receiver)
	{
		bool result = false;
		if (fileExists(fileName))
		{
			WWWForm form = new WWWForm();
			form.AddField("id", id);
			form.AddField("mytable", tableName);
			form.AddField("data", Convert.ToBase64String(File.ReadAllBytes(filePath(fileName))));
			WWW www = new WWW(url, form);
			yield return www;
			result = string.IsNullOrEmpty(www.error) && www.text == "done";
			Debug.Log("uploadFileToWeb " + id + " : " + (www.error ?? www.text));
		}
		if (receiver)
		{
			receiver.SendMessage("uploadFileToWebResult", result, SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>
	/// Fetches the file stored under id in the table and saves it as saveAs, then tells the
	/// RecordingController "SUCCESS_" + id, or the bare id on failure.
	/// </summary>
	public static IEnumerator downloadFileFromPHP(string url, string saveAs, string id, string tableName)
	{
		WWWForm form = new WWWForm();
		form.AddField("id", id);
		form.AddField("mytable", tableName);
		WWW www = new WWW(url, form);
		yield return www;
		bool saved = false;
		if (string.IsNullOrEmpty(www.error) && !string.IsNullOrEmpty(www.text))
		{
			try
			{
				File.WriteAllBytes(filePath(saveAs), Convert.FromBase64String(www.text));
				saved = true;
			}
			catch (FormatException e)
			{
				Debug.Log("downloadFileFromPHP " + id + " : " + e.Message);
			}
		}
		GameObject recordingController = GameObject.FindGameObjectWithTag("RecordingController");
		if (recordingController)
		{
			recordingController.SendMessage("gotDownloadGhostPlayerDataResult", saved ? "SUCCESS_" + id : id, SendMessageOptions.DontRequireReceiver);
		}
	}
}

// Stand-in for the Photon PUN classic plug-in (PhotonNetwork, PhotonView, rooms, players, RPCs) and
// ExitGames.Client.Photon.Hashtable: one local client, the cloud kept in memory in this process.
// Callbacks go by SendMessage to every active object on the next frame. Another player or another
// client's room is added through the plain host-side calls marked "host side" below.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Hashtable = ExitGames.Client.Photon.Hashtable;

namespace ExitGames.Client.Photon
{
    /// <summary>A missing key reads as null.</summary>
    public class Hashtable : Dictionary<object, object>
    {
        public new object this[object key]
        {
            get { object v; return TryGetValue(key, out v) ? v : null; }
            set { base[key] = value; }
        }
    }
}

namespace Photon
{
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
        public PhotonView photonView { get { return GetComponent<PhotonView>(); } }
    }
}

[AttributeUsage(AttributeTargets.Method)]
public sealed class PunRPC : Attribute { }

public enum PhotonTargets { All, Others, MasterClient, AllBuffered, OthersBuffered, AllViaServer }
public enum ViewSynchronization { Off, ReliableDeltaCompressed, Unreliable, UnreliableOnChange }
public enum DisconnectCause { ExceptionOnConnect, DisconnectByServerTimeout, InternalReceiveException, MaxCcuReached }
public enum CloudRegionCode { eu, us, asia, jp, au, usw, sa, cae, kr, @in, none }

public class TypedLobby { }

public class PhotonPlayer
{
    public string name = string.Empty;
    public readonly bool isLocal;
    public Hashtable customProperties = new Hashtable();

    public PhotonPlayer(bool isLocal, string name) { this.isLocal = isLocal; this.name = name; }
    /// <summary>
    /// Unlike PUN, which removes a key whose new value is null and raises
    /// OnPhotonPlayerPropertiesChanged, this stub stores the null as a value and raises no
    /// callback.
    /// </summary>
    public void SetCustomProperties(Hashtable propertiesToSet) { foreach (var p in propertiesToSet) customProperties[p.Key] = p.Value; }
    public override string ToString() { return "'" + name + "'"; }
}

public class RoomOptions { public byte maxPlayers; }

public class RoomInfo
{
    public string name { get; internal set; }
    public int maxPlayers { get; internal set; }
    public Hashtable customProperties { get; internal set; } = new Hashtable();
    internal readonly List<PhotonPlayer> players = new List<PhotonPlayer>();
    internal int otherPlayers;
    public int playerCount { get { return players.Count + otherPlayers; } }
}

public class Room : RoomInfo
{
    internal PhotonPlayer master;
    /// <summary>
    /// Unlike PUN, which removes a key set to null and raises OnPhotonCustomRoomPropertiesChanged,
    /// this stub keeps the null and raises no callback.
    /// </summary>
    public void SetCustomProperties(Hashtable propertiesToSet) { foreach (var p in propertiesToSet) customProperties[p.Key] = p.Value; }
}

public class PhotonStream
{
    readonly Queue<object> data;
    internal readonly List<object> written = new List<object>();
    public bool isWriting { get; private set; }
    internal PhotonStream(bool write, object[] incoming) { isWriting = write; data = new Queue<object>(incoming ?? new object[0]); }
    public void SendNext(object obj) { written.Add(obj); }
    public object ReceiveNext() { return data.Dequeue(); }
}

public class PhotonMessageInfo
{
    public readonly PhotonPlayer sender;
    public PhotonMessageInfo(PhotonPlayer sender) { this.sender = sender; }
    public override string ToString() { return "sender " + sender; }
}

public class PhotonView : Photon.MonoBehaviour
{
    public Component observed;
    public ViewSynchronization synchronization;
    [NonSerialized] public PhotonPlayer owner;
    /// <summary>Host side: what the last OnPhotonSerializeView of this local view wrote.</summary>
    public object[] lastSerialized { get; internal set; }

    public bool isMine { get { return owner == null ? PhotonNetwork.isMasterClient : owner.isLocal; } }

    /// <summary>
    /// Unlike PUN, this stub sends nothing over a network: Others targets are dropped, MasterClient
    /// is dropped on non-master clients, and All, AllBuffered and AllViaServer run at once with no
    /// buffering. The argument count must match exactly, so a method with PUN's optional trailing
    /// PhotonMessageInfo parameter is never found.
    /// </summary>
    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        if (target == PhotonTargets.Others || target == PhotonTargets.OthersBuffered) return;
        if (target == PhotonTargets.MasterClient && !PhotonNetwork.isMasterClient) return;
        parameters = parameters ?? new object[0];
        foreach (Component c in gameObject.GetComponents<UnityEngine.MonoBehaviour>())
            for (Type t = c.GetType(); t != null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != methodName || m.GetCustomAttribute<PunRPC>() == null) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length != parameters.Length) continue;
                    bool fits = true;
                    for (int i = 0; i < ps.Length; i++)
                        fits &= parameters[i] == null || ps[i].ParameterType.IsInstanceOfType(parameters[i]);
                    if (!fits) continue;
                    try { m.Invoke(c, parameters); }
                    catch (TargetInvocationException e) { Debug.LogError(e.InnerException); }
                    return;
                }
        Debug.LogError("PhotonView on " + name + " has no method \"" + methodName + "\" that takes " + parameters.Length + " argument(s)");
    }

    internal void Serialize(bool write, object[] incoming)
    {
        if (observed == null) return;
        var stream = new PhotonStream(write, incoming);
        MethodInfo m = observed.GetType().GetMethod("OnPhotonSerializeView", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        if (m == null) return;
        try { m.Invoke(observed, new object[] { stream, new PhotonMessageInfo(owner) }); }
        catch (TargetInvocationException e) { Debug.LogError(e.InnerException); }
        if (write) lastSerialized = stream.written.ToArray();
    }
}

public static class PhotonNetwork
{
    static readonly List<Action> queue = new List<Action>();
    static readonly List<Room> rooms = new List<Room>();
    static bool resumeAfterLoad;

    public static PhotonPlayer player { get; private set; } = new PhotonPlayer(true, string.Empty);
    public static Room room { get; private set; }
    public static bool connected { get; private set; }
    public static bool connectedAndReady { get; private set; }
    public static bool insideLobby { get; private set; }
    public static bool isMessageQueueRunning = true;
    /// <summary>Host side: the region and game version of the last connection.</summary>
    public static CloudRegionCode ConnectedRegion { get; private set; } = CloudRegionCode.none;
    public static string ConnectedVersion { get; private set; }
    static CloudRegionCode overrideRegion = CloudRegionCode.none;

    static PhotonNetwork()
    {
        EngineLoop.beforeStart += Dispatch;
        EngineLoop.afterUpdate += SerializeViews;
        EngineLoop.onReset += Reset;
    }

    public static string playerName { get { return player.name; } set { player.name = value; } }
    public static PhotonPlayer[] playerList { get { return room == null ? new[] { player } : room.players.ToArray(); } }
    public static bool isMasterClient { get { return room != null && room.master == player; } }

    public static void OverrideBestCloudServer(CloudRegionCode region) { overrideRegion = region; }

    public static bool ConnectToBestCloudServer(string gameVersion)
    {
        ConnectedRegion = overrideRegion == CloudRegionCode.none ? CloudRegionCode.eu : overrideRegion;
        ConnectedVersion = gameVersion;
        connected = true;
        Post(() => { connectedAndReady = true; Broadcast("OnConnectedToPhoton", null, false); });
        Post(() => { insideLobby = true; Broadcast("OnJoinedLobby", null, false); });
        Post(() => Broadcast("OnReceivedRoomListUpdate", null, false));
        return true;
    }

    public static void Disconnect()
    {
        if (!connected) return;
        if (room != null) room.players.Remove(player);
        connected = connectedAndReady = insideLobby = false;
        room = null;
        Post(() => Broadcast("OnDisconnectedFromPhoton", null, false));
    }

    /// <summary>
    /// Always 0 in this stub, unlike PUN, which returns the measured round-trip time.
    /// </summary>
    public static int GetPing() { return 0; }

    public static RoomInfo[] GetRoomList() { return insideLobby ? rooms.Where(r => r.playerCount > 0).ToArray() : new RoomInfo[0]; }

    /// <summary>
    /// This stub ignores isVisible, isOpen and propsToListInLobby, so every room is listed and
    /// joinable. A null name is stored as given, where PUN's server would generate one.
    /// </summary>
    public static bool CreateRoom(string roomName, bool isVisible, bool isOpen, int maxPlayers, Hashtable customRoomProperties, string[] propsToListInLobby)
    {
        if (!connectedAndReady || room != null) { Debug.LogError("CreateRoom failed: not connected to the lobby"); return false; }
        if (rooms.Any(r => r.name == roomName)) { Post(() => Broadcast("OnPhotonCreateRoomFailed", null, false)); return true; }
        var created = new Room { name = roomName, maxPlayers = maxPlayers, master = player };
        if (customRoomProperties != null) created.SetCustomProperties(customRoomProperties);
        created.players.Add(player);
        rooms.Add(created);
        room = created;
        insideLobby = false;
        Post(() => Broadcast("OnCreatedRoom", null, false));
        Post(() => Broadcast("OnJoinedRoom", null, false));
        return true;
    }

    public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        return CreateRoom(roomName, true, true, roomOptions == null ? 0 : roomOptions.maxPlayers, null, null);
    }

    public static bool JoinRoom(string roomName)
    {
        if (!connectedAndReady || room != null) { Debug.LogError("JoinRoom failed: not connected to the lobby"); return false; }
        Room found = rooms.FirstOrDefault(r => r.name == roomName);
        if (found == null || (found.maxPlayers > 0 && found.playerCount >= found.maxPlayers))
        {
            Post(() => Broadcast("OnPhotonJoinRoomFailed", null, false));
            return true;
        }
        found.players.Add(player);
        room = found;
        insideLobby = false;
        Post(() => Broadcast("OnJoinedRoom", null, false));
        return true;
    }

    /// <summary>
    /// Unlike PUN, this stub ignores group and spawns even outside a room, where PUN logs an error
    /// and returns null.
    /// </summary>
    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group)
    {
        return Spawn(player, prefabName, position, rotation);
    }

    public static void LoadLevel(string levelName)
    {
        isMessageQueueRunning = false;
        resumeAfterLoad = true;
        UnityEngine.SceneManagement.SceneManager.LoadScene(levelName);
    }

    // ------------------------------------------------------------ host side

    /// <summary>Host side: a room made by another client, listed in the lobby.</summary>
    public static void AddRoom(string roomName, int playerCount, int maxPlayers, Hashtable customRoomProperties)
    {
        var r = new Room { name = roomName, maxPlayers = maxPlayers, otherPlayers = playerCount };
        if (customRoomProperties != null) r.SetCustomProperties(customRoomProperties);
        rooms.Add(r);
        if (insideLobby) Post(() => Broadcast("OnReceivedRoomListUpdate", null, false));
    }

    /// <summary>Host side: another racer joins the current room.</summary>
    public static PhotonPlayer AddPlayer(string playerName, Hashtable properties)
    {
        var other = new PhotonPlayer(false, playerName);
        if (properties != null) other.SetCustomProperties(properties);
        room.players.Add(other);
        if (room.master == null) room.master = other;
        Post(() => Broadcast("OnPhotonPlayerConnected", other, true));
        return other;
    }

    /// <summary>Host side: another player's PhotonNetwork.Instantiate arriving here.</summary>
    public static GameObject InstantiateRemote(PhotonPlayer owner, string prefabName, Vector3 position, Quaternion rotation)
    {
        return Spawn(owner, prefabName, position, rotation);
    }

    /// <summary>Host side: a serialized update of a remote view arriving here.</summary>
    public static void ReceiveSerialize(PhotonView view, params object[] values) { view.Serialize(false, values); }

    // ------------------------------------------------------------ internals

    static GameObject Spawn(PhotonPlayer owner, string prefabName, Vector3 position, Quaternion rotation)
    {
        var prefab = Resources.Load(prefabName) as GameObject;
        if (prefab == null) { Debug.LogError("PhotonNetwork.Instantiate: no prefab " + prefabName + " in Resources"); return null; }
        var go = (GameObject)Cloner.Instantiate(prefab, position, rotation, clone =>
        {
            foreach (PhotonView v in clone.GetComponentsInChildren<PhotonView>(true)) v.owner = owner;
        });
        go.SendMessage("OnPhotonInstantiate", new PhotonMessageInfo(owner), SendMessageOptions.DontRequireReceiver);
        return go;
    }

    static void Post(Action a) { queue.Add(a); }

    static void Broadcast(string method, object arg, bool hasArg)
    {
        foreach (GameObject go in EngineLoop.objects.ToArray())
            if (go.Live) EngineLoop.Send(go, method, arg, hasArg, SendMessageOptions.DontRequireReceiver);
    }

    static void Dispatch()
    {
        if (resumeAfterLoad) { resumeAfterLoad = false; isMessageQueueRunning = true; }
        if (!isMessageQueueRunning) return;
        Action[] due = queue.ToArray();
        queue.Clear();
        foreach (Action a in due) a();
    }

    static void SerializeViews()
    {
        foreach (GameObject go in EngineLoop.objects.ToArray())
            if (go.Live)
                foreach (PhotonView v in go.GetComponents<PhotonView>())
                    if (v.owner != null && v.owner.isLocal && v.enabled) v.Serialize(true, null);
    }

    static void Reset()
    {
        queue.Clear(); rooms.Clear();
        room = null; connected = connectedAndReady = insideLobby = false;
        isMessageQueueRunning = true; resumeAfterLoad = false;
        player = new PhotonPlayer(true, string.Empty);
        ConnectedRegion = overrideRegion = CloudRegionCode.none;
        ConnectedVersion = null;
    }
}

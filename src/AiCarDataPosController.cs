/// <summary>
/// Stores one AI car's race progress: its code, name, the checkpoint it waits for next, checkpoints
/// passed, laps and race time. The constructor sets all six fields, while _set refreshes all but
/// LapsCounter and logs the new awaited checkpoint.
/// </summary>
public class AiCarDataPosController  {

    public int CarCode;
	public string CarName;
	/// <summary>
	/// Read back through _getWaitingForCP.
	/// </summary>
	public int WaitingForCheckPointNumber;
	public int PassedCheckPointsNumber;
	public int LapsCounter;
	public float RaceTime;

	public AiCarDataPosController(int carCode, string carName, int waitingForCheckPointNumber, int passedCheckPointsNumber, int _lapsCounter, float _raceTime)
	{
		this.CarCode = carCode;
		this.CarName = carName;
		this.WaitingForCheckPointNumber = waitingForCheckPointNumber;
		this.PassedCheckPointsNumber = passedCheckPointsNumber;
		this.LapsCounter = _lapsCounter;
		this.RaceTime = _raceTime;
	}

	/// <summary>
	/// LapsCounter is not a parameter here, so the lap count set by the constructor is kept across
	/// calls.
	/// </summary>
	public void _set(int carCode, string carName, int waitingForCheckPointNumber, int passedCheckPointsNumber, float raceTime)
	{
		this.CarCode = carCode;
		this.CarName = carName;
		this.WaitingForCheckPointNumber = waitingForCheckPointNumber;
		this.PassedCheckPointsNumber = passedCheckPointsNumber;
		this.RaceTime = raceTime;
		UnityEngine.Debug.Log ("^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^this.WaitingForCheckPointNumber : " + this.WaitingForCheckPointNumber);
		return;
	}

	public int _getWaitingForCP()
	{
		return WaitingForCheckPointNumber;
	}


};

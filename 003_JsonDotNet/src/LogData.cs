/*
 * Serializable log entry with four string fields; Clone copies each into a new instance that
 * shares no mutable state.
 */
using System;

[Serializable]
public class LogData : ICloneable
{
	public string LogType { get; set; }
	
	public string StackTrace { get; set; }
	
	public string Condition { get; set; }

	public string SubmitTime { get; set;}

	public object Clone ()
	{
		LogData clone = new LogData();

		clone.LogType = LogType;
		clone.StackTrace = StackTrace;
		clone.Condition = Condition;
		clone.SubmitTime = SubmitTime;

		return clone;
	}


}

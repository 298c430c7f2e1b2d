/// <summary>
/// Delays for Timer.InvokeByTimer, in seconds.
/// </summary>
public static class TimerInvokeType
{
	public const int OneMinute = 60;
}

/// <summary>
/// Constants of the hand's result.
/// </summary>
public static class BQConstants
{
	/// <summary>
	/// How a winner won, as BQNetPlayer_Classic.NotifyWin plays it: both pairs (0), the front pair
	/// (-1), the back pair (1).
	/// </summary>
	public enum WinType
	{
		NOWIN = -2,
		FIRSTWIN = -1,
		WIN = 0,
		SECONDWIN = 1,
	}
}

namespace Infragistics.Windows.Scrolling
{
	/// <summary>Direction of a scroll step.</summary>
	public enum ScrollDirection
	{
		Increment = 0,
		Decrement = 1,
	}

	/// <summary>Speed of an automatic scroll, slowest to fastest.</summary>
	public enum ScrollSpeed
	{
		Slowest = 0,
		Slower = 1,
		Slow = 2,
		Medium = 3,
		Fast = 4,
		Faster = 5,
		Fastest = 6,
	}
}

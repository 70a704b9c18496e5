namespace TorleLix.Evrelix.Media
{
	/// <summary>
	/// Members are numbered 0 to 6 in order; Fps25 is 1 and Unknown is 6. Every value fits in the
	/// three bits that SmpteTimecode packs the rate into.
	/// </summary>
	public enum VideoFramerate : int
	{
		Fps24 = 0,
		Fps25,
		Fps30,
		Fps50,
		Fps60,
		Fps120,
		Unknown,
	}
}

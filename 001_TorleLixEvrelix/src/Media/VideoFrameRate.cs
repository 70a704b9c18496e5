namespace TorleLix.Evrelix.Media
{
	/// <summary>
	/// Members are numbered 0 to 4 in order; Fps25 is 1.
	/// </summary>
	public enum VideoFrameRate : int
	{
		Fps24 = 0,
		Fps25,
		Fps30,
		Fps50,
		Fps60,
	}
}

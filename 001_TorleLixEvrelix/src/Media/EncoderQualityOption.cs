namespace TorleLix.Evrelix.Media
{
	/// <summary>
	/// Members are numbered 0 to 4 in the order of Utility.EncoderQualityOptionNames.
	/// </summary>
	public enum EncoderQualityOption : int
	{
		Archival = 0,
		High,
		Medium,
		Low,
		Fast,
	}
}

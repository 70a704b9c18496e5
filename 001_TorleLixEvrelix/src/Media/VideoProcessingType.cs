namespace TorleLix.Evrelix.Media
{
	/// <summary>
	/// Members are numbered 0 to 9 in the order of Utility.VideoProcessingTypeNames.
	/// </summary>
	public enum VideoProcessingType : int
	{
		None = 0,
		Deinterlace,
		HybridFilm,
		HybridFilmAnime,
		HybridVideo,
		HybridVideoAnime,
		Ivtc,
		IvtcAnime,
		PalVideo,
		PalToFilm,
	}
}

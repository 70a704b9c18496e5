namespace TorleLix.Evrelix.Media
{
	/// <summary>
	/// Members are numbered 0 to 23 in the order of Utility.VideoAspectRatioNames; Unknown is 0.
	/// </summary>
	public enum VideoAspectRatio : int
	{
		Unknown = 0,
		Ratio_1_00,
		Ratio_1_33,
		Ratio_1_37,
		Ratio_1_43,
		Ratio_1_50,
		Ratio_1_55,
		Ratio_1_56,
		Ratio_1_66,
		Ratio_1_75,
		Ratio_1_78,
		Ratio_1_85,
		Ratio_2_00,
		Ratio_2_11,
		Ratio_2_20,
		Ratio_2_21,
		Ratio_2_35,
		Ratio_2_39,
		Ratio_2_40,
		Ratio_2_55,
		Ratio_2_59,
		Ratio_2_66,
		Ratio_2_76,
		Ratio_4_00,
	}
}

namespace TorleLix.Evrelix.Media.X264
{
	/// <summary>
	/// Values follow declaration order: Auto is 0, Level_1_0 is 1, Level_5_1 is 15. Inserting a
	/// level renumbers every later one.
	/// </summary>
	public enum DecoderLevel : int
	{
		/// <summary>
		/// Automatically determined by the encoder.
		/// </summary>
		Auto = 0,

		Level_1_0,

		Level_1_1,

		Level_1_2,

		Level_1_3,

		Level_2_0,

		Level_2_1,

		Level_2_2,

		Level_3_0,

		Level_3_1,

		Level_3_2,

		Level_4_0,

		Level_4_1,

		Level_4_2,

		Level_5_0,

		Level_5_1,
	}

	public enum EncoderEfficiency : int
	{
		/// <summary>
		/// Numbering starts at 1, so UltraFast is 1, Medium 6 and Placebo 10; 0 has no name.
		/// </summary>
		UltraFast = 1,

		SuperFast,

		VeryFast,

		Faster,

		Fast,

		Medium,

		Slow,

		Slower,

		VerySlow,

		/// <summary>
		/// Not recommended for normal use.
		/// </summary>
		Placebo,

		/// <summary>
		/// An alias with Medium's value 6, so ToString on that value may return either name.
		/// </summary>
		Default = Medium,
	}

	public enum InputTuning : int
	{
		/// <summary>
		/// None is 0, the value of an unset field.
		/// </summary>
		None = 0,

		/// <summary>
		/// Good for heavily animated content - overkill for cartoons, but still useful.
		/// </summary>
		Animation,

		/// <summary>
		/// Removes some CPU-expensive features of the decoder.
		/// </summary>
		FastDecode,

		/// <summary>
		/// Good for typical live-action content.
		/// </summary>
		Film,

		/// <summary>
		/// Preserves grain in the output.
		/// </summary>
		Grain,

		/// <summary>
		/// Increases psnr, but may create more blur.
		/// </summary>
		Psnr,

		/// <summary>
		/// Increases ssim, but may create more blur.
		/// </summary>
		Ssim,

		/// <summary>
		/// Useful for slideshows converted to video; do not use for normal content.
		/// </summary>
		StillImage,

		/// <summary>
		/// Used for Touhou fan videos.
		/// </summary>
		TouHou,

		/// <summary>
		/// Optimized for real-time streaming, video conferencing and other applications with a short max buffer.
		/// </summary>
		ZeroLatency,
	}

	public enum OutputProfile : int
	{
		/// <summary>
		/// None is 0, the value of an unset field.
		/// </summary>
		None = 0,

		/// <summary>
		/// Much worse quality matched only to extremely low-end embedded hardware decoders that cannot support higher profiles.
		/// </summary>
		Baseline,

		/// <summary>
		/// Used by Sony PSP and some mobile phone decoders.
		/// </summary>
		Main,

		/// <summary>
		/// The highest-quality profile, is most widely supported, and the recommended level for most encodes.
		/// </summary>
		High,
	}
}

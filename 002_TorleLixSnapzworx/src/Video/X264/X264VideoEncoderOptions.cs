/*
 * Enumerations naming x264 choices: decoder level, speed preset, input tuning and output profile,
 * each with a none or automatic member where one exists.
 */
using TorleLix.Evrelix.IO;
using TorleLix.Evrelix.Media;

namespace TorleLix.Snapzworx.Video.X264 {
	public enum		DecoderLevel {
		Auto,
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
		Level_5_1
	}
	/// <summary>
	/// Numbering starts at 1, so 0 names no member; Default is an alias equal to Medium, value 6.
	/// </summary>
	public enum		EncoderEfficiency {
		UltraFast	= 1,
		SuperFast,
		VeryFast,
		Faster,
		Fast,
		Medium,
		Slow,
		Slower,
		VerySlow,
		Placebo,
		Default		= Medium
	}
	public enum		InputTuning {
		None,
		Animation,
		FastDecode,
		Film,
		Grain,
		Psnr,
		Ssim,
		StillImage,
		TouHou,
		ZeroLatency
	}
	public enum		OutputProfile {
		None,
		Baseline,
		Main,
		High
	}
}

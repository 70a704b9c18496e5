/*
 * Converts media settings between enum values, display names and numbers, using lookup arrays that
 * the static constructor fills before any member runs. Each conversion to a name or value uses the
 * enum's integer as an array index, so position i of a table must describe enum value i.
 * Conversions from a name scan the table for an exact, case-sensitive match and fall back to index
 * 0 when nothing matches. The crop calculation reads the aspect-ratio table and rounds the changed
 * dimension up to a multiple of the given modulus.
 */
#region Using Directives

using System;
using System.Drawing;
using System.Globalization;

#endregion

namespace TorleLix.Evrelix.Media
{
	public static class Utility
	{
		#region Public Fields

		public static string[] EncoderQualityOptionNames;

		/// <summary>
		/// VideoAspectRatioNames and VideoAspectRatioValues are parallel: each holds 24 entries,
		/// and the same index gives the label and the numeric ratio of one aspect ratio.
		/// </summary>
		public static string[] VideoAspectRatioNames;
		public static double[] VideoAspectRatioValues;

		public static string[] VideoProcessingTypeNames;

		#endregion

		#region Public Methods

		/// <summary>
		/// Only one dimension changes: a narrower crop recomputes width from height, and a wider
		/// one recomputes height from width. For example, 1920x1080 at 1.78 cropped to 2.35 with
		/// modulus 16 gives height ceil(817.02/16)*16 = 832. A modulus of 0 makes the quotient
		/// infinite, and Convert.ToInt32 then throws OverflowException.
		/// </summary>
		public static void ComputeCroppedVideoResolution(ref int width, ref int height, VideoAspectRatio aspectRatio, VideoAspectRatio cropAspectRatio, int modulus)
		{
			if (width < 120)
			{
				throw new ArgumentException("width is less than 120.");
			}

			if (height < 120)
			{
				throw new ArgumentException("height is less than 120.");
			}

			double videoAspectRatioValue = ConvertVideoAspectRatioToValue(aspectRatio);
			double videoCropAspectRatioValue = ConvertVideoAspectRatioToValue(cropAspectRatio);

			// A crop ratio of 1 or one equal to the source ratio leaves both dimensions as passed
			// in.
			if ((videoCropAspectRatioValue == 1) || (videoCropAspectRatioValue == videoAspectRatioValue))
			{
			}
			else
			{
				if (videoCropAspectRatioValue < videoAspectRatioValue)
				{
					// Example: height 1080, crop 1.33, modulus 16 gives 1436.4/16 = 89.78, ceiling
					// 90, so width becomes 1440.
					width = Convert.ToInt32(System.Math.Ceiling((height * videoCropAspectRatioValue) / modulus) * modulus);
				}

				if (videoCropAspectRatioValue > videoAspectRatioValue)
				{
					height = Convert.ToInt32(System.Math.Ceiling((width / videoCropAspectRatioValue) / modulus) * modulus);
				}
			}
		}
		public static string ConvertColorToBinHexString(Color color)
		{
			// The int-and-uint mask widens to long, so the value is never negative. Opaque red
			// formats as #FFFF0000 because the alpha byte is kept, while an all-zero ARGB value
			// gives #000000.
			return string.Format(CultureInfo.InvariantCulture, "#{0:X6}", (color.ToArgb() & 0xFFFFFFFF));
		}

		public static EncoderQualityOption ConvertEncoderQualityOptionFromName(string value)
		{
			// Null or empty input throws. Any other unmatched string returns index 0, the first
			// quality option.
			if (string.IsNullOrEmpty(value))
			{
				throw new ArgumentException("value is null or empty.");
			}

			int returnValueInteger = 0;
			for (int valueIndex = 0; valueIndex < EncoderQualityOptionNames.Length; valueIndex++)
			{
				if (EncoderQualityOptionNames[valueIndex] == value)
				{
					returnValueInteger = valueIndex;
					break;
				}
			}

			return (EncoderQualityOption)returnValueInteger;
		}
		public static string ConvertEncoderQualityOptionToName(EncoderQualityOption value)
		{
			// An enum value outside the table throws IndexOutOfRangeException.
			return EncoderQualityOptionNames[(int)value];
		}

		public static VideoAspectRatio ConvertVideoAspectRatioFromName(string value)
		{
			if (string.IsNullOrEmpty(value))
			{
				throw new ArgumentException("value is null or empty.");
			}

			int returnValueInteger = 0;
			// The loop bound comes from VideoAspectRatioValues, which has the same length as the
			// names it indexes.
			for (int valueIndex = 0; valueIndex < VideoAspectRatioValues.Length; valueIndex++)
			{
				if (VideoAspectRatioNames[valueIndex] == value)
				{
					returnValueInteger = valueIndex;
					break;
				}
			}

			return (VideoAspectRatio)returnValueInteger;
		}
		public static string ConvertVideoAspectRatioToName(VideoAspectRatio value)
		{
			return VideoAspectRatioNames[(int)value];
		}
		public static double ConvertVideoAspectRatioToValue(VideoAspectRatio value)
		{
			return VideoAspectRatioValues[(int)value];
		}

		/// <summary>
		/// Despite the name, this takes a numeric rate. The ranges accept rates just below a whole
		/// rate, so 23.976 maps to Fps24 and 29.97 to Fps30, while 25 and 50 match only exactly.
		/// Any other rate gives Unknown.
		/// </summary>
		public static VideoFramerate ConvertVideoFramerateFromName(double value)
		{
			VideoFramerate returnValue = VideoFramerate.Unknown;

			if ((value > 23.9) && (value <= 24))
			{
				returnValue = VideoFramerate.Fps24;
			}

			if (value == 25)
			{
				returnValue = VideoFramerate.Fps25;
			}

			if ((value > 29.9) && (value <= 30))
			{
				returnValue = VideoFramerate.Fps30;
			}

			if (value == 50)
			{
				returnValue = VideoFramerate.Fps50;
			}

			if ((value > 59.9) && (value <= 60))
			{
				returnValue = VideoFramerate.Fps60;
			}

			if ((value > 119.8) && (value <= 120))
			{
				returnValue = VideoFramerate.Fps120;
			}

			return returnValue;
		}
		/// <summary>
		/// With dropFrames, the 24, 30, 60 and 120 rates return the rate times 1000/1001; for
		/// example, 24000/1001 = 23.976023976. Fps25 and Fps50 ignore the flag, and any value not
		/// listed returns 0.
		/// </summary>
		public static double ConvertVideoFramerateToValue(VideoFramerate value, bool dropFrames)
		{
			double returnValue = 0;

			if (value == VideoFramerate.Fps24)
			{
				if (dropFrames)
				{
					returnValue = 23.976023976023978;
				}
				else
				{
					returnValue = 24;
				}
			}

			if (value == VideoFramerate.Fps25)
			{
				returnValue = 25;
			}

			if (value == VideoFramerate.Fps30)
			{
				if (dropFrames)
				{
					returnValue = 29.97002997002997;
				}
				else
				{
					returnValue = 30;
				}
			}

			if (value == VideoFramerate.Fps50)
			{
				returnValue = 50;
			}

			if (value == VideoFramerate.Fps60)
			{
				if (dropFrames)
				{
					returnValue = 59.94005994005994;
				}
				else
				{
					returnValue = 60;
				}
			}

			if (value == VideoFramerate.Fps120)
			{
				if (dropFrames)
				{
					returnValue = 119.88011988011988;
				}
				else
				{
					returnValue = 120;
				}
			}

			return returnValue;
		}

		public static VideoProcessingType ConvertVideoProcessingTypeFromName(string value)
		{
			if (string.IsNullOrEmpty(value))
			{
				throw new ArgumentException("value is null or empty.");
			}

			int returnValueInteger = 0;
			for (int valueIndex = 0; valueIndex < VideoProcessingTypeNames.Length; valueIndex++)
			{
				if (VideoProcessingTypeNames[valueIndex] == value)
				{
					returnValueInteger = valueIndex;
					break;
				}
			}

			return (VideoProcessingType)returnValueInteger;
		}
		public static string ConvertVideoProcessingTypeToName(VideoProcessingType value)
		{
			return VideoProcessingTypeNames[(int)value];
		}

		#endregion

		#region Constructors

		/// <summary>
		/// The order of entries in each array sets which enum value each name or number belongs to.
		/// </summary>
		static Utility()
		{
			EncoderQualityOptionNames = new string[]
			{
				"Archival",
				"High",
				"Medium",
				"Low",
				"Fast",
			};

			VideoAspectRatioNames = new string[]
			{
				"Unknown",
				"1.00",
				"1.33",
				"1.37",
				"1.43",
				"1.50",
				"1.55",
				"1.56",
				"1.66",
				"1.75",
				"1.78",
				"1.85",
				"2.00",
				"2.11",
				"2.20",
				"2.21",
				"2.35",
				"2.39",
				"2.40",
				"2.55",
				"2.59",
				"2.66",
				"2.76",
				"4.00",
			};
			VideoAspectRatioValues = new double[]
			{
				0,
				1,
				1.33,
				1.37,
				1.43,
				1.50,
				1.55,
				1.56,
				1.66,
				1.75,
				1.78,
				1.85,
				2.00,
				2.11,
				2.20,
				2.21,
				2.35,
				2.39,
				2.40,
				2.55,
				2.59,
				2.66,
				2.76,
				4.00,
			};

			VideoProcessingTypeNames = new string[]
			{
				"None",
				"Deinterlace",
				"Hybrid Film",
				"Hybrid Film (Anime)",
				"Hybrid Video",
				"Hybrid Video (Anime)",
				"IVTC",
				"IVTC (Anime)",
				"PAL Video",
				"PAL To Film",
			};
		}

		#endregion
	}
}

/*
 * Maps a quality option to a bitrate argument line and reads the output and source names back from
 * such a line; GetFilenames expects the order GenerateArguments writes, output first, then source.
 */
using System;

namespace TorleLix.Evrelix.Media.Vorbis
{
	public class Utility
	{
		public static string GenerateArguments(string source, string output, EncoderQualityOption quality)
		{
			if (string.IsNullOrEmpty(source))
				throw new ArgumentException("source is null or empty.");

			return "-b " + GetVariableBitrate(quality).ToString() + " -o \"" + output + "\" \"" + source + "\"";
		}

		public static void GetFilenames(string arguments, ref string source, ref string output)
		{
			source = string.Empty;
			output = string.Empty;
			if (arguments.Contains("\""))
			{
				int start = arguments.IndexOf('"');
				int end = -1;

				// Find output filename.
				if (start != -1)
				{
					end = arguments.IndexOf('"', start + 1);
					if (end != -1)
					{
						output = arguments.Substring(start + 1, end - start - 1);
					}
				}

				// Find source filename.
				if (!string.IsNullOrEmpty(output))
				{
					// The source is searched only after the output's closing quote, so the second
					// quoted name is taken as source.
					start = arguments.IndexOf('"', end + 1);
					if (start != -1)
					{
						end = arguments.IndexOf('"', start + 1);
						if (end != -1)
						{
							source = arguments.Substring(start + 1, end - start - 1);
						}
					}
				}
			}
			else
			{
				// E.G: "-b 96 -o Output.ogg Source.wav"
				string[] split = arguments.Split(' ');
				// Unquoted lines need exactly five parts; a name containing a space adds parts and
				// leaves both names empty.
				if (split.Length == 5)
				{ 
					output = split[3];
					source = split[4];
				}
			}
		}

		public static int GetVariableBitrate(EncoderQualityOption value)
		{
			int[] values = new int[5] { 320, 192, 128, 96, 64 };
			// The option's numeric value indexes this table, so value 2 gives 128.
			return values[(int)value];
		}
	}
}

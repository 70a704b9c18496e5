using System;
using TorleLix.Evrelix.Media;

namespace TorleLix.Snapzworx.Audio.Flac {
	public class Utility {
		/// <summary>
		/// Maps the option to a flac level: index 0 gives 8 and index 4 gives 0; any value outside
		/// 0..4 throws IndexOutOfRangeException.
		/// </summary>
		public static int		ComputeCompressionValue(EncoderQualityOption value) {
			return new int[5]{8, 6, 4, 2, 0}[(int)value];
		}
		public static string	GenerateArguments(string source, string output, EncoderQualityOption compression) {
			//-8 -f -o "[USER]\Desktop\Music\Moonsorrow\2009 - Verisäkeet/01 - Sankaripyhimys I.flac" "[USER]\Desktop\Music\Moonsorrow\2009 - Verisäkeet/01 - Sankaripyhimys I.wav"
			if (string.IsNullOrEmpty(source)) {
				throw new ArgumentException("source is null or empty.");
			}
			// Output is not checked, so an empty output still yields -o "".
			return ("-" + ComputeCompressionValue(compression).ToString() + " -f -o \"" + output + "\" \"" + source + "\"");
		}
		/// <summary>
		/// Expects the layout built by GenerateArguments: the first quoted string is the output and
		/// the second the source.
		/// </summary>
		public static void		ParseFilenames(string arguments, ref string source, ref string output) {
			source	= string.Empty;
			output	= string.Empty;
			if (!arguments.Contains("\"")) {
				string[] args = arguments.Split(' ');
				// Unquoted form needs exactly five space-separated parts, e.g. "-8 -f -o out.flac
				// in.wav"; otherwise both stay empty.
				if (args.Length == 5) {
					output	= args[3];
					source	= args[4];
				}
			}
			else {
				#region "possibly has quotes"
				//-8 -f -o "[USER]\Desktop\Music\Moonsorrow\2009 - Verisäkeet/01 - Sankaripyhimys I.flac" "[USER]\Desktop\Music\Moonsorrow\2009 - Verisäkeet/01 - Sankaripyhimys I.wav"
				int	start	= arguments.IndexOf('"'),
					end		= -1;
				if (start != -1) {
					end = arguments.IndexOf('"', (start + 1));
					if (end != -1) {
						output = arguments.Substring((start + 1), (end - start - 1));
					}
				}
				// The source is looked up only after an output was found, so one quoted path
				// yields no source.
				if (!string.IsNullOrEmpty(output)) {
					start = arguments.IndexOf('"', (end + 1));
					if (start != -1) {
						end = arguments.IndexOf('"', (start + 1));
						if (end != -1) {
							source = arguments.Substring((start + 1), (end - start - 1));
						}
					}
				}
				#endregion
			}
		}
	}
}

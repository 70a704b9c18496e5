using System;

namespace TorleLix.Evrelix.Media.Flac
{
    public class Utility
    {
        /// <summary>
        /// Builds "-N -f -o "output" "source"", where -f lets flac overwrite an existing output
        /// file.
        /// </summary>
        public static string GenerateArguments(string source, string output, EncoderQualityOption compression)
        {
            if (string.IsNullOrEmpty(source))
                throw new ArgumentException("source is null or empty.");

            return "-" + GetCompressionValue(compression) + " -f -o \"" + output + "\" \"" + source + "\"";
        }

        /// <summary>
        /// Reads back the form GenerateArguments writes. Unquoted input must have exactly 5
        /// space-separated tokens, as in "-8 -f -o out.flac in.wav" (output fourth, source
        /// fifth). Quoted input takes the first quoted span as output and the second as source.
        /// Anything else leaves both empty.
        /// </summary>
        public static void GetFilenames(string arguments, ref string source, ref string output)
        {
            source = string.Empty;
            output = string.Empty;

            if (!arguments.Contains("\""))
            {
                string[] strs = arguments.Split(' ');
                if (strs.Length == 5)
                {
                    output = strs[3];
                    source = strs[4];
                }
            }
            else
            {
                int p = arguments.IndexOf('"');
                int q = -1;
                if (p != -1)
                {
                    q = arguments.IndexOf('"', p + 1);
                    if (q != -1)
                        output = arguments.Substring(p + 1, q - p - 1);
                }

                if (!string.IsNullOrEmpty(output))
                {
                    p = arguments.IndexOf('"', q + 1);
                    if (p != -1)
                    {
                        q = arguments.IndexOf('"', p + 1);
                        if (q != -1)
                            source = arguments.Substring(p + 1, q - p - 1);
                    }
                }
            }
        }

        /// <summary>
        /// Quality index 0 maps to level 8, the strongest compression, and index 4 maps to level 0.
        /// Any other index throws.
        /// </summary>
        public static int GetCompressionValue(EncoderQualityOption value)
        {
            var options = new int[] {8, 6, 4, 2, 0};
            return options[(int) value];
        }
    }
}

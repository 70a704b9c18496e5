/*
 * Builds x264 command lines from enum settings and converts each setting between its enum value
 * and a display name. Every name array is indexed by the enum's numeric value in both directions,
 * so array order must match enum order. The Get*Name methods index straight into the arrays, and
 * the string lookups fall back to a default when nothing matches.
 */
using System;

namespace TorleLix.Evrelix.Media.X264
{
    public class Utility
    {
        /// <summary>
        /// Index 0 is Auto, which GenerateArguments never writes as a --level value.
        /// </summary>
        public static string[] DecoderLevelNames = new string[]
            {
                "Auto", "1.0", "1.1", "1.2", "1.3", "2.0", "2.1", "2.2", "3.0", "3.1", "3.2", "4.0", "4.1", "4.2",
                "5.0", "5.1"
            };

        /// <summary>
        /// Index 0, "Default", is never produced by GetEncoderEfficiency, because that method maps
        /// the text "Default" to "Medium" before looking it up.
        /// </summary>
        public static string[] EncoderEfficiencyNames = new string[]
            {
                "Default", "Ultra Fast", "Super Fast", "Very Fast", "Faster", "Fast", "Medium", "Slow", "Slower",
                "Very Slow", "Placebo"
            };

        public static string[] InputTuningNames = new string[]
            {
                "None", "Animation", "Fast Decode", "Film", "Grain Retention", "PSNR", "SSIM", "Still Image", "TouHou",
                "Zero Latency"
            };

        public static string[] OutputProfileNames = new string[] {"None", "Baseline", "Main", "High"};

        public static string GenerateArguments(string source, string output, EncoderQualityOption quality,
            DecoderLevel level, EncoderEfficiency efficiency, InputTuning tuning, OutputProfile profile,
            int sourceHeight, bool reduceFilesize, bool isAnimation)
        {
            // Passes 0 for both startFrame and frameCount, so neither --seek nor --frames is
            // written and the whole input is encoded.
            return GenerateArguments(source, output, quality, level, efficiency, tuning, profile, sourceHeight,
                reduceFilesize, isAnimation, 0, 0);
        }

        public static string GenerateArguments(string source, string output, EncoderQualityOption quality,
            DecoderLevel level, EncoderEfficiency efficiency, InputTuning tuning, OutputProfile profile,
            int sourceHeight, bool reduceFilesize, bool isAnimation, int startFrame, int frameCount)
        {
            var arguments = new System.Text.StringBuilder();
            arguments.Append(" --crf " + GetConstantRateFactor(quality, sourceHeight));
            if (tuning != InputTuning.None)
            {
                // isAnimation only overrides a tuning that is already set; with None no --tune is
                // written even for animation.
                if (isAnimation)
                    tuning = InputTuning.Animation;

                // The member names are x264's own tokens, which the display names are not.
                arguments.Append(" --tune " + tuning.ToString().ToLowerInvariant());
            }

            if (profile != OutputProfile.None)
                arguments.Append(" --profile " + GetOutputProfileName(profile));

            if (level != DecoderLevel.Auto)
                arguments.Append(" --level " + GetDecoderLevelName(level));

            // Medium writes no --preset flag at all.
            if (efficiency != EncoderEfficiency.Medium)
                arguments.Append(" --preset " + efficiency.ToString().ToLowerInvariant());

            arguments.Append(" --sar 1:1 --ref 4 --me hex");

            // Example: Archival gives subme 10 and therefore --trellis 2; any other quality gives
            // 7 and gets trellis only when reduceFilesize is set.
            int subMe = GetSubme(quality);
            arguments.Append(" --subme " + subMe);
            if (subMe == 10 || reduceFilesize)
                arguments.Append(" --trellis 2");

            if (startFrame > 0)
                arguments.Append(" --seek " + startFrame);

            if (frameCount > 0)
                arguments.Append(" --frames " + frameCount);

            // Output and source come last and are quoted, so paths containing spaces stay single
            // tokens.
            arguments.Append(" --output \"" + output + "\" \"" + source + "\"");

            return arguments.ToString();
        }

        /// <summary>
        /// The source height picks a row and the quality picks a column, so the quality's numeric
        /// value must be 0 to 4. Example: height 720 with quality value 2 reads hi[2] = 21, and any
        /// height of 360 or less, zero included, reads lo. Above 1080 no band matches and the
        /// starting 22 is returned.
        /// </summary>
        public static int GetConstantRateFactor(EncoderQualityOption value, int sourceHeight)
        {
            var flo = new int[] {15, 16, 18, 20, 22};
            var hi = new int[] {18, 19, 21, 23, 25};
            var md = new int[] {21, 22, 24, 26, 28};
            var lo = new int[] {24, 25, 27, 29, 31};
            int crf = 22;
            if (sourceHeight <= 360)
                crf = lo[(int) value];

            if (sourceHeight > 360 && sourceHeight <= 480)
                crf = md[(int) value];

            if (sourceHeight > 480 && sourceHeight <= 720)
                crf = hi[(int) value];

            if (sourceHeight > 720 && sourceHeight <= 1080)
                crf = flo[(int) value];

            return crf;
        }

        public static DecoderLevel GetDecoderLevel(string value)
        {
            if (string.IsNullOrEmpty(value))
                throw new ArgumentException("value is null or empty.");

            DecoderLevel result = DecoderLevel.Auto;
            // Array.IndexOf compares the text exactly, so "3.1" finds index 9, while "3.10" or a
            // wrong case falls back to Auto.
            int index = Array.IndexOf(DecoderLevelNames, value);
            if (index > -1)
                result = (DecoderLevel) index;

            return result;
        }

        public static string GetDecoderLevelName(DecoderLevel value)
        {
            // A value outside the array throws IndexOutOfRangeException; the same holds for the
            // other Get*Name methods.
            return DecoderLevelNames[(int) value];
        }

        public static EncoderEfficiency GetEncoderEfficiency(string value)
        {
            if (string.IsNullOrEmpty(value))
                throw new ArgumentException("value is null or empty.");

            // "Default" and "Medium" both find index 6, so passing that result to
            // GetEncoderEfficiencyName returns "Medium", not "Default".
            if (value == "Default")
                value = "Medium";

            EncoderEfficiency result = EncoderEfficiency.Medium;
            int index = Array.IndexOf(EncoderEfficiencyNames, value);
            if (index > -1)
                result = (EncoderEfficiency) index;

            return result;
        }

        public static string GetEncoderEfficiencyName(EncoderEfficiency value)
        {
            return EncoderEfficiencyNames[(int) value];
        }

        public static InputTuning GetInputTuning(string value)
        {
            if (string.IsNullOrEmpty(value))
                throw new ArgumentException("value is null or empty.");

            InputTuning result = InputTuning.None;
            // Unknown text, including a name in the wrong case, gives None.
            int index = Array.IndexOf(InputTuningNames, value);
            if (index > -1)
                result = (InputTuning) index;

            return result;
        }

        public static string GetInputTuningName(InputTuning value)
        {
            return InputTuningNames[(int) value];
        }

        public static OutputProfile GetOutputProfile(string value)
        {
            if (string.IsNullOrEmpty(value))
                throw new ArgumentException("value is null or empty.");

            OutputProfile result = OutputProfile.None;
            int index = Array.IndexOf(OutputProfileNames, value);
            if (index != -1)
                result = (OutputProfile) index;

            return result;
        }

        public static string GetOutputProfileName(OutputProfile value)
        {
            return OutputProfileNames[(int) value];
        }

        public static int GetSubme(EncoderQualityOption quality)
        {
            int subMe = 7;
            if (quality == EncoderQualityOption.Archival)
                subMe = 10;

            return subMe;
        }
    }
}

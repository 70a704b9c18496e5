using System;
using System.Collections.Generic;
using System.Text;

namespace TorleLix.Evrelix.Identity
{
    public static class Utility
    {
        public static MarcTerm ConvertMarcCodeToMarcTerm(MarcCode code)
        {
            // The byte cast maps by underlying value, not by name, so MarcTerm and MarcCode must
            // keep matching numbers; a value missing from MarcTerm still casts without error.
            return (MarcTerm)(byte)code;
        }
        
        /// <summary>
        /// The result list is cleared before filling, so prior contents are lost even when no code
        /// is valid.
        /// </summary>
        public static void ConvertMarcCodesFromCsv(string value, List<MarcCode> result)
        {
            if (String.IsNullOrEmpty(value))
                throw new ArgumentException("value is null or empty.");

            if (result == null)
                throw new ArgumentNullException("result");

            // split coma delimited values
            string[] codes = value.Split(
                new char[] { ',' },
                StringSplitOptions.RemoveEmptyEntries
            );

            // create marc code collection
            result.Clear();
            // Entries that fail to parse become MarcCode.unk and are skipped, so "a,,bogus" can
            // leave the list empty without any exception.
            for (int i = 0; i < codes.Length; i++)
            {
                // convert string to marc code
                MarcCode code = (MarcCode)Text.Utility.TryParseEnumeration(
                    typeof(MarcCode),
                    codes[i].Trim(),
                    true,
                    MarcCode.unk);

                // discard unknown codes
                if (code == MarcCode.unk)
                    continue;

                // add valid code
                result.Add(code);
            }
        }

        public static string ConvertMarcCodesToCsv(List<MarcCode> value)
        {
            if (value == null)
                throw new ArgumentNullException("value");

            StringBuilder csv = new StringBuilder();

            for (int i = 0; i < value.Count; i++)
            {
                csv.Append(value[i].ToString());

                // No trailing comma is written; an empty list yields an empty string, which
                // ConvertMarcCodesFromCsv rejects.
                if(i < value.Count - 1)
                    csv.Append(',');
            }

            return csv.ToString();
        }

        public static MarcCode ConvertMarcTermToMarcCode(MarcTerm term)
        {
            return (MarcCode)(byte)term;
        }
    }
}

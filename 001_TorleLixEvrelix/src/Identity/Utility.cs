using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

namespace TorleLix.Evrelix.Identity
{
    public static class Utility
    {
        /// <summary>
        /// Hashes value with the scheme; the same input always gives the same hash. SHA-256
        /// hashes value as given, so a caller that wants the salt in the hash puts it there, as
        /// CompactRoles does with the role.
        /// </summary>
        /// <exception cref="System.ArgumentException">The scheme is not supported.</exception>
        public static byte[] ComputeHash(byte[] value, HashScheme scheme, byte[] salt)
        {
            if (value == null)
                throw new ArgumentNullException("value");

            if (scheme != HashScheme.Sha256)
                throw new ArgumentException("scheme is not supported.");

            return SHA256.HashData(value);
        }

        /// <summary>
        /// Converts a bin-hex string, two hex digits per byte, back to its bytes.
        /// </summary>
        public static byte[] ConvertBinHexStringToBytes(string value)
        {
            return Convert.FromHexString(value);
        }

        /// <summary>
        /// Converts bytes to a bin-hex string, two hex digits per byte with no separators.
        /// </summary>
        public static string ConvertBytesToString(byte[] value)
        {
            return Convert.ToHexString(value);
        }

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

        /// <summary>
        /// Determines whether two byte buffers hold the same values.
        /// </summary>
        /// <exception cref="System.ArgumentNullException">Either buffer is a null reference.</exception>
        /// <exception cref="System.ArgumentException">Either buffer is zero in length.</exception>
        public static bool Equals(byte[] buffer1, byte[] buffer2)
        {
            if (buffer1 == null)
                throw new ArgumentNullException("buffer1");

            if (buffer1.Length == 0)
                throw new ArgumentException("buffer1 length is zero.");

            if (buffer2 == null)
                throw new ArgumentNullException("buffer2");

            if (buffer2.Length == 0)
                throw new ArgumentException("buffer2 length is zero.");

            // Arrays of different lengths are unequal without comparing content.
            return buffer1.AsSpan().SequenceEqual(buffer2);
        }
    }
}

using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;

namespace TorleLix.Evrelix.Text
{
    ////////////////////////////////////////////////////////////
    // Utility Class
    ////////////////////////////////////////////////////////////
    //
    /// <summary>
    /// Provides methods for microcoding around common text
    /// needs.
    /// </summary>
    public static class Utility
    {
        ////////////////////////////////////////////////////////////
        // Compare Method
        ////////////////////////////////////////////////////////////
        //
        /// <summary>
        /// Compares the first buffer to second buffer value by value. This method
        /// only returns the value of the first leftmost difference. If either
        /// buffer is <see langword="null"/> reference or its length is zero,
        /// exceptions are thrown by this method.
        /// </summary>
        /// <param name="buffer1">
        /// A <see langword="char"/> array that specifies the first buffer to compare.
        /// </param>
        /// <param name="buffer2">
        /// A <see langword="char"/> array that specifies the second buffer to compare.
        /// </param>
        /// <returns>
        /// The type of the returned value is <see langword="Int32"/>. If the first
        /// buffer is less than the second buffer, the value returned is negative;
        /// if the first buffer is greater than the second buffer, the value returned
        /// is positive; if the character arrays are equal, return value is zero.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// Thrown when either buffer is null reference.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// Thrown when either buffer is zero in length.
        /// </exception>
        public static int Compare (char[] buffer1, char[] buffer2)
        {
            // Both arrays must be non-null and non-empty; empty arrays throw rather than compare
            // equal.
            if (buffer1 == null)
            {
                throw new ArgumentNullException("buffer1");
            }

            if (buffer1.Length == 0)
            {
                throw new ArgumentException("buffer1 length is zero.");
            }

            if (buffer2 == null)
            {
                throw new ArgumentNullException("buffer2");
            }

            if (buffer2.Length == 0)
            {
                throw new ArgumentException("buffer2 length is zero.");
            }

            // The result is always -1, 0 or 1, never the difference between characters. Characters
            // compare by UTF-16 code unit, with no culture or case rules.
            int dCompare = 0;
            int srcLength = buffer1.Length;

            if (buffer1.Length > buffer2.Length)
            {
                srcLength = buffer2.Length;
            }

            for (int i = 0; i < srcLength; ++i)
            {
                if (buffer1[i] < buffer2[i])
                {
                    dCompare = -1;
                    break;
                }
                else if (buffer1[i] > buffer2[i])
                {
                    dCompare = 1;
                    break;
                }
            }

            // A common prefix makes the shorter buffer smaller. "ab" against "abc" gives -1, while
            // "abd" against "abc" gives 1 at index 2 before length is looked at.
            if (dCompare == 0 && buffer1.Length != buffer2.Length)
            {
                if (buffer1.Length < buffer2.Length)
                {
                    dCompare = -1;
                }

                if (buffer1.Length > buffer2.Length)
                {
                    dCompare = 1;
                }
            }

            return dCompare;
        } // Compare

        ////////////////////////////////////////////////////////////
        // ContainsStrings Method
        ////////////////////////////////////////////////////////////
        //
        /// <summary>
        /// Determines whether the text instance contains any of
        /// the strings specified in the array.
        /// </summary>
        /// <param name="text">
        /// A System.String to search for the value.
        /// </param>
        /// <param name="values">
        /// A System.String array that specifies the collection of
        /// strings to search for in the text.
        /// </param>
        /// <param name="caseSensitive">
        /// A System.Boolean that specifies whether to enforce case-sensitive search.
        /// </param>
        /// <returns>
        /// A System.Boolean that indicates whether the text contains any of
        /// the strings specified in the array. Returns false if the array
        /// length is zero.
        /// </returns>
        /// <exception cref="System.ArgumentException">
        /// Thrown when the specified text is null or empty.
        /// </exception>
        public static bool ContainsStrings(string text, string[] values, bool caseSensitive)
        {
            if (string.IsNullOrEmpty(text))
            {
                throw new ArgumentException("text is null or empty.");
            }

            // values and each of its elements must be non-null; a null array or element throws
            // NullReferenceException here or at Trim.
            if (values.Length == 0)
            {
                // No value in the array.

                return false;
            }

            bool found = false;

            if (caseSensitive)
            {
                // don't make the text ignore its case.
                for (int i = 0; i < values.Length; i++)
                {
                    // Entries are trimmed before matching, so " ab " matches "ab", and blank or
                    // whitespace-only entries are skipped rather than matching everything.
                    // String.Contains compares ordinally.
                    if (!string.IsNullOrEmpty(values[i].Trim()) && text.Contains(values[i].Trim()))
                    {
                        found = true;
                        break;
                    }
                }
            }
            else
            {
                // make the text ignore its case.
                text = text.ToUpperInvariant();

                for (int i = 0; i < values.Length; i++)
                {
                    string temp = values[i].Trim().ToUpperInvariant();
                    if (!string.IsNullOrEmpty(temp) && text.Contains(temp))
                    {
                        found = true;
                        break;
                    }
                }
            }

            return found;
        } // ContainsStrings

        ////////////////////////////////////////////////////////////
        // ConvertToPercentString Method
        ////////////////////////////////////////////////////////////
        //
        /// <summary>
        /// Converts a specified integer to its equivalent percentage
        /// string representation.
        /// </summary>
        /// <param name="value">
        /// A System.Decimal that specifies the value to convert
        /// to a percentage string.
        /// </param>
        /// <param name="precision">
        /// A System.Int32 that specifies the mantissa or the
        /// precision marker.
        /// </param>
        /// <returns>
        /// A string that equivalent to the percent of the value.
        /// </returns>
        public static string ConvertToPercentString(decimal value, int precision)
        {
            // The "P" format multiplies by 100. For example, 0.256m with precision 1 gives "25.6
            // %" under the invariant culture.
            return value.ToString("P" + precision.ToString(CultureInfo.InvariantCulture),
                CultureInfo.InvariantCulture);
        }

        ////////////////////////////////////////////////////////////
        // ConvertToPercentString Method
        ////////////////////////////////////////////////////////////
        //
        /// <summary>
        /// Converts a specified integer to its equivalent percent
        /// string representation.
        /// </summary>
        /// <param name="value">
        /// A System.Int32 that specifies the value to convert to
        /// percentage.
        /// </param>
        /// <returns>
        /// A System.String containing the percent stylized
        /// string.
        /// </returns>
        public static string ConvertToPercentString(int value)
        {
            // This overload formats with the current culture, unlike the decimal overload. The
            // value is a fraction, so 1 means 100 percent and 50 means 5,000 percent.
            return value.ToString("P0");
        }

        ////////////////////////////////////////////////////////////
        // ConvertToPlaintext Method
        ////////////////////////////////////////////////////////////
        //
        /// <summary>
        /// Converts text into its equivalent alphanumeric
        /// characters and spaces only.
        /// </summary>
        /// <param name="value">
        /// A System.String value that is to be converted.
        /// </param>
        /// <returns>
        /// This method returns a string that equivalent to the
        /// specified string value.
        /// </returns>
        /// <exception cref="System.ArgumentException">
        /// Thrown when value argument is null or empty.
        /// </exception>
        public static string ConvertToPlaintext(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                throw new ArgumentException("value is null or empty.");
            }

            StringBuilder sbResult = new StringBuilder();

            foreach (char c in value)
            {
                // Only the space character is kept among whitespace; tabs and newlines are
                // dropped. Every character above 127 is kept, including non-ASCII punctuation. For
                // example, "a-b, c!" becomes "ab c". The result can be empty.
                if ((c == ' ')
                    || (c >= '0' && c <= '9')
                    || (c >= 'A' && c <= 'Z')
                    || (c >= 'a' && c <= 'z')
                    || (c > 127))
                {
                    // Keep spaces, alphanumerics and all non-ASCII unicode characters.
                    sbResult.Append(c);
                }
            }

            return sbResult.ToString();
        } // ConvertToPlaintext

        ////////////////////////////////////////////////////////////
        // EndsWithStrings Method
        ////////////////////////////////////////////////////////////
        //
        /// <summary>
        /// Determines whether the text instance end with any of the
        /// strings specified in the array.
        /// </summary>
        /// <param name="text">
        /// A System.String to search for the value.
        /// </param>
        /// <param name="values">
        /// A System.String array that specifies the collection of
        /// strings to search for in the text instance.
        /// </param>
        /// <param name="caseSensitive">
        /// A System.Boolean that specifies whether to enforce case-sensitive search.
        /// </param>
        /// <returns>
        /// A System.Boolean that indicates whether the text instance end with any of the
        /// strings specified in the array.
        /// </returns>
        /// <exception cref="System.ArgumentException">
        /// Thrown when the specified text is null or empty.
        /// </exception>
        public static bool EndsWithStrings(string text, string[] values, bool caseSensitive)
        {
            if (string.IsNullOrEmpty(text))
            {
                throw new ArgumentException("text is null or empty.");
            }

            if (values.Length == 0)
            {
                // No value in the array.

                return false;
            }

            bool found = false;

            if (caseSensitive)
            {
                // don't make the text ignore its case.
                for (int i = 0; i < values.Length; i++)
                {
                    // Same trimming and blank-skipping rules as ContainsStrings, with an ordinal
                    // suffix test.
                    if (!string.IsNullOrEmpty(values[i].Trim()) && text.EndsWith(values[i].Trim(), StringComparison.Ordinal))
                    {
                        found = true;
                        break;
                    }
                }
            }
            else
            {
                // make the text ignore its case.
                text = text.ToUpperInvariant();

                for (int i = 0; i < values.Length; i++)
                {
                    string temp = values[i].Trim().ToUpperInvariant();
                    if (!string.IsNullOrEmpty(temp) && text.EndsWith(temp, StringComparison.OrdinalIgnoreCase))
                    {
                        found = true;
                        break;
                    }
                }
            }

            return found;
        } // EndsWithStrings

        ////////////////////////////////////////////////////////////
        // Equals Method
        ////////////////////////////////////////////////////////////
        //
        /// <summary>
        /// Determines whether the first buffer is equal to second
        /// buffer.
        /// </summary>
        /// <param name="buffer1">
        /// A <see cref="System.Char"/> array that specifies the first buffer to compare.
        /// </param>
        /// <param name="buffer2">
        /// A <see cref="System.Char"/> array that specifies the second buffer to compare.
        /// </param>
        /// <returns>
        /// A System.Boolean indicating whether the first buffer is equal to
        /// second buffer.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown when either buffer is null reference.
        /// </exception>
        /// <exception cref="System.ArgumentException">
        /// Thrown when either buffer is zero in length.
        /// </exception>
        public static bool Equals(char[] buffer1, char[] buffer2)
        {
            if (buffer1 == null)
            {
                throw new ArgumentNullException("buffer1");
            }

            if (buffer1.Length == 0)
            {
                throw new ArgumentException("buffer1 length is zero.");
            }

            if (buffer2 == null)
            {
                throw new ArgumentNullException("buffer2");
            }

            if (buffer2.Length == 0)
            {
                throw new ArgumentException("buffer2 length is zero.");
            }

            // Arrays of different lengths are unequal without comparing content. A call to
            // Utility.Equals with two char arrays binds to this overload rather than to reference
            // equality.
            if (buffer1.Length != buffer2.Length)
            {
                return false;
            }

            bool isEqual = true;

            for (int i = 0; i < buffer1.Length; ++i)
            {
                if (buffer1[i] != buffer2[i])
                {
                    isEqual = false;
                    break;
                }
            }

            return isEqual;
        } // Equals

        ////////////////////////////////////////////////////////////
        // GenerateRandomString Method
        ////////////////////////////////////////////////////////////
        //
        /// <summary>
        /// Generates another random string.
        /// </summary>
        /// <param name="characters">
        /// A System.String that specifies the valid characters to be
        /// included on randomly generated string.
        /// </param>
        /// <param name="length">
        /// A System.Int32 that specifies the length of the random string
        /// to be generated.
        /// </param>
        /// <returns>
        /// A System.String containing the generated random string.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown when characters is null or empty.
        /// </exception>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// Thrown when length is zero.
        /// </exception>
        public static string GenerateRandomString(string characters, int length)
        {
            if (string.IsNullOrEmpty(characters))
            {
                throw new ArgumentException("characters is null or empty.");
            }

            // Only zero throws. A negative length skips the loop and returns an empty string.
            if (length == 0)
            {
                throw new ArgumentOutOfRangeException("length", "length is zero.");
            }

            StringBuilder sb = new StringBuilder();

            using (RNGCryptoServiceProvider r = new RNGCryptoServiceProvider())
            {
                byte[] data = new byte[4];

                for (int i = 0; i < length; ++i)
                {
                    r.GetBytes(data);
                    // The cast to uint keeps the remainder non-negative. For example, 1000 with 62
                    // characters gives index 8. A character listed twice in characters is picked
                    // twice as often.
                    uint next = BitConverter.ToUInt32(data, 0);
                    sb.Append(characters[(int)(next % (uint)characters.Length)]);
                }
            }

            return sb.ToString();
        } // GenerateRandomString

        ////////////////////////////////////////////////////////////
        // IsAsciiPlaintext Method
        ////////////////////////////////////////////////////////////
        //
        /// <summary>
        /// Determines whether the provided text contains only ascii
        /// plaintext characters, i.e., alphanumeric, spaces.
        /// </summary>
        /// <param name="text">
        /// A System.String that specifies the text to verify.
        /// </param>
        /// <returns>
        /// A System.Boolean indicating whether the given text
        /// contains only ascii plaintext characters.
        /// </returns>
        /// <exception cref="System.ArgumentException">
        /// Thrown when the specified text is null or empty.
        /// </exception>
        public static bool IsAsciiPlaintext(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                throw new ArgumentException("text is null or empty.");
            }

            // Unlike ConvertToPlaintext, \s also accepts tabs, newlines and other Unicode
            // whitespace, and any character above 127 makes this return false.
            return Regex.IsMatch(text, "^[a-zA-Z0-9\\s]+$", RegexOptions.CultureInvariant);
        } // IsAsciiPlaintext

        ////////////////////////////////////////////////////////////
        // IsFilled Method
        ////////////////////////////////////////////////////////////
        //
        /// <summary>
        /// Determines whether a buffer has already filled with
        /// a character.
        /// </summary>
        /// <param name="buffer">
        /// A System.Char array that specifies the buffer to
        /// verify.
        /// </param>
        /// <param name="fillChar">
        /// A System.Char that specifies the fill character to check for.
        /// </param>
        /// <returns>
        /// A System.Boolean indicating whether the buffer has already been
        /// filled up.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown when buffer is null reference.
        /// </exception>
        public static bool IsFilled(char[] buffer, char fillChar)
        {
            if (buffer == null)
            {
                throw new ArgumentNullException("buffer");
            }

            // An empty buffer counts as not filled, even though no element differs from fillChar.
            if (buffer.Length == 0)
            {
                return false;
            }

            bool isFilled = true;

            for (int i = 0; i < buffer.Length; ++i)
            {
                if (buffer[i] != fillChar)
                {
                    isFilled = false;
                    break;
                }
            }

            return isFilled;
        } // IsFilled

        ////////////////////////////////////////////////////////////
        // ParseNumericSequence Method
        ////////////////////////////////////////////////////////////
        //
        /// <summary>
        /// Takes a string containing numeric portions in square brackets separated
        /// by a hyphen and returns a collection of strings representing all the possibilities
        /// of the numeric ranges.
        /// Example:
        /// a[10-15]c will return: collection[0]="a10c",collection[1]="a11c",collection[2]="a12c",
        /// collection[3]="a13c",collection[4]="a14c",collection[5]="a15c";
        /// </summary>
        /// <param name="text">
        /// A System.String that specifies the text to be parsed.
        /// </param>
        /// <param name="removeBrackets">
        /// A System.Boolean value that specifies whether to remove the "[" and
        /// "]" symbols from the returned values.
        /// </param>
        /// <param name="removeHyphen">
        /// A System.Boolean value that specifies whether to remove the "-"
        /// symbol from the returned values.
        /// </param>
        /// <returns>
        /// A System.Collections.ObjectModel.Collection of System.String.
        /// </returns>
        /// <exception cref="System.ArgumentException">
        /// Thrown when the specified text is null or empty.
        /// </exception>
        public static Collection<string> ParseNumericSequence(string text, bool removeBrackets, bool removeHyphen)
        {
            if (string.IsNullOrEmpty(text))
            {
                throw new ArgumentException("text is null or empty.");
            }

            Collection<string> results = new Collection<string>();

            // Start - Validate the format.
            // Check to verify that there are not 2 numerics in the brackets.
            // Also get the length of numerals that we need to include
            // in the outgoing strings.

            bool valid = true;

            int firstNum = 0;
            int lastNum = 0;
            int firstNumLen = 0;
            int lastNumLen = 0;
            // Only the first bracket group is expanded; later brackets stay literal in the suffix.
            // A missing '[' makes the hyphen search start at 0.
            int openBracket = text.IndexOf('[');
            int hyphen = text.IndexOf('-', openBracket + 1);
            int closeBracket = text.IndexOf(']', hyphen + 1);

            // The span from '[' to ']' must be at least four positions, so the smallest accepted
            // range is like "[1-2]".
            if (openBracket == -1 || closeBracket == -1 || hyphen == -1 || (closeBracket - openBracket) < 4)
            {
                valid = false;
            }

            if (valid)
            {
                firstNumLen = text.Substring(openBracket + 1, hyphen - openBracket - 1).Length;
                lastNumLen = text.Substring(hyphen + 1, closeBracket - hyphen - 1).Length;

                // The zero-padding width is the shorter of the two digit counts. "a[08-12]" yields
                // a08 to a12, "a[8-12]" yields a8 to a12, and "a[008-12]" yields a08, a09, a10 and
                // so on.
                if (firstNumLen > lastNumLen)
                {
                    firstNumLen = lastNumLen;
                }

                if (firstNumLen < 1 || lastNumLen < 1)
                {
                    valid = false;
                }
            }

            // Get the int values of the numbers in the brackets e.g. [10-25] returns 10 and 25
            if (valid)
            {
                // A part that does not parse counts as 0, so "[x-3]" expands to 0 through 3. A
                // reversed range such as "[5-2]" falls through to the invalid branch.
                if (!int.TryParse(text.Substring(openBracket + 1, hyphen - openBracket - 1), out firstNum))
                {
                    firstNum = 0;
                }

                if (!int.TryParse(text.Substring(hyphen + 1, closeBracket - hyphen - 1), out lastNum))
                {
                    lastNum = 0;
                }

                if ((lastNum - firstNum) < 0)
                {
                    valid = false;
                }
            }

            // If everything checks out to here, perform the logic.
            if (valid)
            {
                // Start - Perform the logic
                string outBefore = text.Substring(0, openBracket);
                string outAfter = text.Substring(closeBracket + 1);

                for (int i = firstNum; i <= lastNum; i++)
                {
                    // Each number in the range adds one entry. For example, "a[10-15]c" gives six
                    // entries, a10c through a15c.
                    results.Add(outBefore + i.ToString("d" + firstNumLen, CultureInfo.InvariantCulture) + outAfter);
                }

                // End - Perform the logic
            }
            else
            {
                // Handle invalid passed parameter here.
                if (removeHyphen && (closeBracket > hyphen) && (hyphen > openBracket) &&
                    openBracket >= 0)
                {
                    // The remove flags apply only to input that failed validation. An invalid
                    // pattern always yields exactly one entry, the text as adjusted here.
                    text = text.Remove(hyphen, 1);
                }

                if (removeBrackets)
                {
                    if ((closeBracket > hyphen) && (hyphen > openBracket) && openBracket >= 0)
                    {
                        text = text.Remove(openBracket, closeBracket - openBracket - 1);
                    }

                    text = text.Replace("[", string.Empty).Replace("]", string.Empty);
                }

                results.Clear();
                results.Add(text);
            }

            return results;
        } // ParseNumericSequence

        ////////////////////////////////////////////////////////////
        // Pluralize Method
        ////////////////////////////////////////////////////////////
        //
        /// <summary>
        /// Pluralize on single or plural depending the count specified.
        /// </summary>
        /// <param name="singular">
        /// A System.String that specifies the singular to compare with
        /// count.
        /// </param>
        /// <param name="plural">
        /// A System.String that specifies the plural to compare with
        /// count.
        /// </param>
        /// <param name="count">
        /// A System.Int32 that specifies the value to compare to 1.
        /// </param>
        /// <returns>
        /// A System.String containing the appropriate pluralized value,
        /// plural or singular for the specified count.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown when singular or plural is null or empty.
        /// </exception>
        public static string Pluralize(string singular, string plural, int count)
        {
            if (string.IsNullOrEmpty(singular))
            {
                throw new ArgumentException("singular is null or empty.");
            }

            if (string.IsNullOrEmpty(plural))
            {
                throw new ArgumentException("plural is null or empty.");
            }

            // Zero and negative counts take the plural.
            if (count == 1)
            {
                return singular;
            }

            return plural;
        }

        ////////////////////////////////////////////////////////////
        // ReplaceCharSymbols Method
        ////////////////////////////////////////////////////////////
        //
        /// <summary>
        /// Finds all occurences from the buffer given the query.
        /// Then converts the matched char occurences with fillChar.
        /// This method is useful when processing sanitation.
        /// </summary>
        /// <param name="buffer">
        /// A System.Char array that specifies where to search through.
        /// </param>
        /// <param name="query">
        /// A System.Char array that specifies the characters to find in the
        /// buffer.
        /// </param>
        /// <param name="find">
        /// A TorleLix.Evrelix.Text.FindCharSymbolsLocation that specifies whether the
        /// search begins at the start or end of the buffer.
        /// </param>
        /// <param name="fillChar">
        /// A System.Char that specifies the character to replace the
        /// matched char array.
        /// </param>
        /// <returns>
        /// Returns a System.Int32 value indicating the number of occurences
        /// replaced. Returns 0 if query is not found in buffer.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown when buffer or query is a null reference.
        /// </exception>
        public static int ReplaceCharSymbols(char[] buffer, char[] query, FindCharSymbolsLocation find, char fillChar)
        {
            if (buffer == null)
            {
                throw new ArgumentNullException("buffer");
            }

            if (query == null)
            {
                throw new ArgumentNullException("query");
            }

            int occurences = 0;

            // An empty buffer or query replaces nothing and returns 0. The buffer is changed in
            // place.
            if (buffer.Length == 0 || query.Length == 0)
            {
                return occurences;
            }

            int pos = -1;

            if (find == FindCharSymbolsLocation.Suffix)
            {
                // Suffix mode examines only the last occurrence of query[0]; the loop below breaks
                // after one pass, so at most one match is replaced.
                pos = Array.LastIndexOf(buffer, query[0]);
            }
            else
            {
                pos = Array.IndexOf<char>(buffer, query[0]);
            }

            while (pos != -1)
            {
                // A multi-character query is compared in full only when it fits before the end of
                // the buffer.
                if (query.Length > 1 && (pos + query.Length) <= buffer.Length)
                {
                    // More than one char query specified.
                    bool found = true;

                    for (int iCtr = 0; iCtr < query.Length; ++iCtr)
                    {
                        if (buffer[pos + iCtr] != query[iCtr])
                        {
                            found = false;
                            break;
                        }
                    }

                    if (found)
                    {
                        // Perfect match

                        ++occurences;

                        for (int iCtr = 0; iCtr < query.Length; ++iCtr)
                        {
                            buffer[pos + iCtr] = fillChar;
                        }
                    }
                }
                else if (query.Length == 1)
                {
                    // Perfect match

                    ++occurences;

                    // We only have single char query
                    buffer[pos] = fillChar;
                }

                // The bound check keeps the start index passed to IndexOf within the buffer. The
                // search resumes query.Length characters past the candidate whether or not it
                // matched. For example, "a--b--" with query "--" and fillChar ' ' in Prefix or Any mode
                // replaces two occurrences, giving "a  b  ".
                if ((FindCharSymbolsLocation.Suffix != find) && ((pos + query.Length) <= buffer.Length))
                {
                    // Find from the start of the buffer.
                    pos = Array.IndexOf<char>(buffer, query[0], pos + query.Length);
                }
                else
                {
                    // Find from the end of the buffer towards the beginning.
                    pos = -1;
                    break;
                }
            }

            return occurences;
        } // ReplaceCharSymbols

        ////////////////////////////////////////////////////////////
        // StartsWith Method
        ////////////////////////////////////////////////////////////
        //
        /// <summary>
        /// Determines whether the text starts with any
        /// strings from the array specified.
        /// </summary>
        /// <param name="text">
        /// A System.String to search for the value.
        /// </param>
        /// <param name="values">
        /// A System.String array that specifies the collection of
        /// strings to search for in the text.
        /// </param>
        /// <param name="caseSensitive">
        /// A System.Boolean value that specifies whether to perform
        /// case-sensitive search.
        /// </param>
        /// <returns>
        /// A System.Boolean indicating whether the text starts
        /// with any value from the array.
        /// </returns>
        /// <exception cref="System.ArgumentException">
        /// Thrown when the specified text is null or empty.
        /// </exception>
        public static bool StartsWith(string text, string[] values, bool caseSensitive)
        {
            if (string.IsNullOrEmpty(text))
            {
                throw new ArgumentException("text is null or empty.");
            }

            bool found = false;

            if (values.Length == 0)
            {
                // No values found in the array.

                return found;
            }

            if (caseSensitive)
            {
                // don't make the text ignore its case.
                for (int i = 0; i < values.Length; i++)
                {
                    // Same trimming and blank-skipping rules as ContainsStrings, with an ordinal
                    // prefix test.
                    if (!string.IsNullOrEmpty(values[i].Trim()) && text.StartsWith(values[i].Trim(), StringComparison.Ordinal))
                    {
                        found = true;
                        break;
                    }
                }
            }
            else
            {
                // make the text ignore its case.
                text = text.ToUpperInvariant();

                for (int i = 0; i < values.Length; i++)
                {
                    string temp = values[i].Trim().ToUpperInvariant();
                    if (!string.IsNullOrEmpty(temp) && text.StartsWith(temp, StringComparison.OrdinalIgnoreCase))
                    {
                        found = true;
                        break;
                    }
                }
            }

            return found;
        } // StartsWith

        ////////////////////////////////////////////////////////////
        // TryParseEnumeration Method
        ////////////////////////////////////////////////////////////
        //
        /// <summary>
        /// Parses an enumeration from a specified string.
        /// </summary>
        /// <param name="enumType">
        /// The enumeration type in which to convert the
        /// any enumeration names to its enumeration constant.
        /// </param>
        /// <param name="value">
        /// The value that the string contains.
        /// </param>
        /// <param name="ignoreCase">
        /// The value that indicates whether to perform
        /// case-sentitive verification or just plain and
        /// ordinal comparison. Setting this to true will
        /// ignore case and just compare the strings.
        /// </param>
        /// <param name="defaultEnum">
        /// The value that specifies the default enumeration constant
        /// to be returned by this method when an error occurs.
        /// </param>
        /// <returns>
        /// The enumeration constant of the string, or the default
        /// enumeration constant when the string has no match.
        /// </returns>
        public static object TryParseEnumeration(Type enumType, string value, bool ignoreCase, object defaultEnum)
        {
            if (enumType == null)
            {
                throw new ArgumentNullException("enumType");
            }

            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            if (!enumType.IsEnum)
            {
                throw new ArgumentException("enumType is not an enumeration.", "enumType");
            }

            // Surrounding whitespace is ignored, and a value that is only whitespace throws. Only
            // names match; a numeric string such as "3" returns defaultEnum.
            value = value.Trim();

            if (value.Length == 0)
            {
                throw new ArgumentException("value is empty.", "value");
            }

            // Start - Get the enumeration names
            string[] names = Enum.GetNames(enumType);

            // An enumeration with no members always yields defaultEnum.
            if (names.Length == 0)
            {
                return defaultEnum;
            }
            // End - Get the enumeration names

            // Found the match - to get the value
            int matched = -1;

            if (ignoreCase)
            {
                value = value.ToUpperInvariant();
            }

            for (int iCtr = 0; iCtr < names.Length; iCtr++)
            {
                string enumName = names[iCtr];

                if (ignoreCase)
                {
                    enumName = enumName.ToUpperInvariant();
                }

                if (enumName == value)
                {
                    matched = iCtr;
                    break;
                }
            }

            if (matched == -1)
            {
                // No matches
                return defaultEnum;
            }

            // Enum.GetNames and Enum.GetValues list members in the same order, so the matched name
            // index selects that name's value. Names that share a value return the same constant.
            Array array = Enum.GetValues(enumType);
            return Enum.ToObject(enumType, array.GetValue(matched));
        } // TryParseEnumeration

        ////////////////////////////////////////////////////////////
        // WrapText Method
        ////////////////////////////////////////////////////////////
        //
        /// <summary>
        /// Wraps a text based on a specified max length and
        /// returns it as a string.
        /// </summary>
        /// <param name="value">
        /// A System.String that specifies the value to be wrapped.
        /// </param>
        /// <param name="maxLength">
        /// A System.Int32 that specifies the max length of string to
        /// wrap.
        /// </param>
        /// <returns>
        /// A System.String that contains the wrapped string.
        /// </returns>
        /// <exception cref="System.ArgumentException">
        /// Thrown when value is null or empty.
        /// </exception>
        public static string WrapText(string value, int maxLength)
        {
            if (string.IsNullOrEmpty(value))
            {
                throw new ArgumentException("value is null or empty.");
            }

            // lastRetreat holds the index of the space that ended the previous line, and lastSpace
            // holds the most recent space seen. Breaks happen only at spaces: a line holds the words
            // that fit in maxLength characters, and a longer word stands alone on its line.
            int lastSpace = -1;
            int lastRetreat = -1;
            StringBuilder sb = new StringBuilder();

            for (int iCtr = 0; iCtr < value.Length; ++iCtr)
            {
                if (value[iCtr] == ' '
                    || iCtr == value.Length - 1)
                {
                    // Append characters to give the illusion of a new
                    // line.
                    if ((iCtr - lastRetreat - (value[iCtr] == ' ' ? 1 : 0)) > maxLength && lastSpace > lastRetreat)
                    {
                        // For example, "aaa bbb ccc" with maxLength 5 emits "aaa" at index 7 and
                        // "bbb" at index 10, and "ccc" is emitted after the loop. Each line,
                        // including the last, ends with Environment.NewLine.
                        sb.AppendLine(value.Substring((lastRetreat + 1),
                            (lastSpace - lastRetreat) - 1));
                        lastRetreat = lastSpace;
                    }

                    lastSpace = iCtr;
                }
            }

            sb.AppendLine(value.Substring(lastRetreat + 1));
            return sb.ToString();
        }
    }
}

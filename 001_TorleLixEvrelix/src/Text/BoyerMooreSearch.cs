using System;
using System.Collections.Generic;

namespace TorleLix.Evrelix.Text
{
    /// <summary>
    /// Provides pattern searching within a string using the Boyer-Moore-Horspool search algorithm.
    /// </summary>
    public class BoyerMooreSearch
    {
        /// <summary>
        /// Boyer-Moore-Horspool skip table.
        /// </summary>
        /// <remarks>This is the table of possible shifts to use if a character doesn't match.</remarks>
        private int[] _skipTable;

        /// <summary>
        /// Boyer Moore "bad-character rule" shift table.
        /// </summary>
        /// <remarks>The Horspool version only ues the last character of the pattern in the bad-character rule. Used to reduce the numer of shifts while searching the text.</remarks>
        private Dictionary<char, int[]> _shiftTable = new Dictionary<char, int[]>();

        /// <summary>
        /// The search pattern. Cannot be null.
        /// </summary>
        private string _pattern = string.Empty;

        /// <summary>
        /// The text being searched. Cannot be null.
        /// </summary>
        private string _text = string.Empty;

        /// <summary>
        /// Creates a new BoyerMooreSearch instance with the specified text, pattern and case sensitivity.
        /// </summary>
        /// <param name="text">The text to search. Must not be null.</param>
        /// <param name="pattern">The pattern to search for in the text. Must not be null.</param>
        /// <param name="caseSensitive">If true perform a 'case sensitive' search, otherwise perform a 'case insensitive' search.</param>
        public BoyerMooreSearch(string text, string pattern, bool caseSensitive)
        {
            // Unlike the byte version, an empty text or pattern is rejected here with an exception
            // instead of giving -1 from IndexOf.
            if (string.IsNullOrEmpty(text)) throw new ArgumentException("text is null or empty.");
            if (string.IsNullOrEmpty(pattern)) throw new ArgumentException("pattern is null or empty.");

            // A case-insensitive search keeps the pattern in one case, so that the shift tables of
            // 'A' and 'a' agree.
            _pattern = caseSensitive ? pattern : pattern.ToLowerInvariant();
            _text = text;

            // pre-process the pattern - here we create the bad-character rule shift table 
            // and the Boyer-Horspool skip table
            #region BuildShiftTables

            // make empty shift table arrays for all the characters in the pattern
            for (int i = 0; i < _pattern.Length; i++)
                if (!_shiftTable.ContainsKey(_pattern[i]))
                {
                    // Each distinct character of the pattern gets a per-position shift array. The
                    // last slot defaults to the pattern length.
                    var shifts = new int[_pattern.Length];
                    shifts[_pattern.Length - 1] = _pattern.Length;
                    _shiftTable.Add(_pattern[i], shifts);
                }

            // make empty skip table
            _skipTable = new int[_pattern.Length];
            // Characters absent from the pattern use this table. A mismatch at the last position
            // shifts by the whole pattern.
            _skipTable[_pattern.Length - 1] = _pattern.Length;

            // build the skip table
            int skipCount = _pattern.Length;
            // This holds every character of the pattern except the last one.
            string patternWithoutLast = _pattern.Substring(0, _pattern.Length - 1);

            for (int i = _pattern.Length - 1; i >= 0; i--)
            {
                // The characters after position i, which have matched when a mismatch occurs at i.
                // The string is empty for the last position.
                string patternSuffix = _pattern.Substring(i + 1, _pattern.Length - i - 1);

                // When the matched suffix is also a prefix, the shift shrinks to i + 1. For "abab"
                // the skip table ends up as {2, 2, 4, 4}.
                if (_pattern.StartsWith(patternSuffix))
                    skipCount = i + 1;
                _skipTable[i] = skipCount;

                // build the shift table
                foreach (var item in _shiftTable)
                {
                    // The default shift for this character at i is the current skip count. It is
                    // reduced if the character plus the suffix appears earlier.
                    item.Value[i] = skipCount;

                    // When the suffix is empty, this only looks for an earlier copy of the
                    // character itself.
                    if (patternWithoutLast.LastIndexOf(patternSuffix) > 0 || patternSuffix.Length == 0)
                    {
                        // char + string concatenates into a string, so this looks up the
                        // mismatching character followed by the matched suffix.
                        int lastIndex = patternWithoutLast.LastIndexOf(item.Key + patternSuffix);
                        if (lastIndex >= 0)
                            item.Value[i] = i - lastIndex;
                    }

                    // Zero marks a match at this position. IndexOf relies on zero meaning
                    // "continue leftwards", never a shift.
                    if (item.Key == _pattern[i])
                        item.Value[i] = 0;
                }

            }

            // if case insensitive, add duplicate lower and upper case tables
            // else case sensitive
            // both point to the same shift array
            if (!caseSensitive)
            {
                // Both case forms are keyed to the same array, so a text character in either case
                // gets the same shifts and the same zero "match" entries as the pattern character.
                Dictionary<char, int[]> shiftTable = new Dictionary<char, int[]>();
                foreach (var item in _shiftTable)
                {
                    // The pattern is lower case here, so a key only repeats when a character has
                    // no other case form; the duplicate is skipped so that Add does not throw.
                    if (!shiftTable.ContainsKey(char.ToLowerInvariant(item.Key)))
                        shiftTable.Add(char.ToLowerInvariant(item.Key), _shiftTable[item.Key]);
                    if (!shiftTable.ContainsKey(char.ToUpperInvariant(item.Key)))
                        shiftTable.Add(char.ToUpperInvariant(item.Key), _shiftTable[item.Key]);
                }
                // The original keys are replaced rather than merged, because the rebuilt table
                // already covers every lower and upper form.
                _shiftTable.Clear();
                foreach (var item in shiftTable)
                {
                    _shiftTable.Add(item.Key, item.Value);
                }
            }

            #endregion
        }

        /// <summary>
        /// Performs a search on the text for the first occurrence of the pattern.
        /// </summary>
        /// <returns>The index (zero-based) of the first match in the text using the search parameters specified in the constructor, starting at the beginning of the text.</returns>
        public int IndexOf()
        {
            // Searches the whole text from the start.
            return IndexOf(0, _text.Length);
        }

        /// <summary>
        /// Performs a search on the text, beginning at the specified index, for the first occurrence of the pattern.
        /// </summary>
        /// <param name="index">The index to start the search. Must be greater than or equal to zero and less than or equal to the length of the text.</param>
        /// <returns>The index (zero-based) of the first match in the text using the search parameters specified in the constructor, starting at the specified index.</returns>
        public int IndexOf(int index)
        {
            // The search runs to the end of the text.
            return IndexOf(index, _text.Length);
        }

        /// <summary>
        /// Performs a search on the text, beginning at the specified start index and up to the specified limit, for the first occurrence of the pattern.
        /// </summary>
        /// <param name="index">The index to start the search. Must be greater than or equal to zero.</param>
        /// <param name="limit">The highest index allowed to be reached in the search. Must be less than or equal to length of the text. If the search reaches the limit before finding the first occurrence of the pattern, the search returns with a value of -1, indicating no matching pattern.</param>
        /// <returns>The index (zero-based) of the first match in the text using the search parameters specified in the constructor, starting at the specified index.</returns>
        public int IndexOf(int index, int limit)
        {
            if (index < 0) throw new ArgumentException("index is less than zero.");
            if (limit < 0) throw new ArgumentException("limit is less than zero.");

            // limit is an exclusive end. A match must finish at or before it.
            if (_text.Length < limit) throw new ArgumentException("limit is greater than text length.");
            if (limit < index) throw new ArgumentException("index is beyond valid search range for pattern.");

            // These guards return -1 before the loop. The constructor already rules out empty text
            // and patterns.
            if (_text.Length == 0) return -1;
            if (limit == 0) return -1;
            if (_pattern.Length == 0) return -1;

            // The window must fit between index and limit. Comparison runs from the last pattern
            // character backwards.
            while (index <= limit - _pattern.Length)
                for (int shiftIndex = _skipTable.Length - 1; shiftIndex >= 0; shiftIndex--)
                    if (!_shiftTable.ContainsKey(_text[index + shiftIndex]))
                    {
                        // This character is not in the shift table, so the window advances by the
                        // position-based skip.
                        index += _skipTable[shiftIndex];
                        break;
                    }
                    else
                    {
                        // A nonzero entry is a mismatch shift. Zero means the character matched
                        // here, and reaching position 0 that way is a full match.
                        if (_shiftTable[_text[index + shiftIndex]][shiftIndex] != 0)
                        {
                            index += _shiftTable[_text[index + shiftIndex]][shiftIndex];
                            break;
                        }
                        else
                            if (shiftIndex == 0)
                                return index;
                    }
            // No window inside the range matched.
            return -1;
        }
    }
}

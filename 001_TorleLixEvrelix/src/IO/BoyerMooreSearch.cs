using System;
using System.Collections.Generic;

namespace TorleLix.Evrelix.IO
{
    /// <summary>
    /// Provides pattern searching within a buffer using the Boyer-Moore-Horspool search algorithm.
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
        private Dictionary<byte, int[]> _shiftTable = new Dictionary<byte, int[]>();

        /// <summary>
        /// The pattern being searched for inside the buffer.
        /// </summary>
        private byte[] _pattern;

        /// <summary>
        /// The buffer being searched by this instance.
        /// </summary>
        private byte[] _buffer;

        /// <summary>
        /// Creates a new instance of BoyerMooreSearch for the specified buffer and pattern.
        /// </summary>
        /// <param name="source"></param>
        /// <param name="pattern"></param>
        public BoyerMooreSearch(byte[] source, byte[] pattern)
        {
            // A null buffer or pattern is rejected here, so the search methods only have to handle
            // empty input.
            if (source == null) throw new ArgumentNullException("source");
            if (pattern == null) throw new ArgumentNullException("pattern");

            _pattern = pattern;
            _buffer = source;

            // The tables depend only on the pattern, so they are built once here and reused by
            // every IndexOf call on this instance. An empty pattern has none and finds nothing.
            if (pattern.Length > 0) BuildShiftTables();
        }

        /// <summary>
        /// Builds the shift tables for use while searching.
        /// </summary>
        /// <remarks>This is the pre-processing phase of the search algorithm. The text (buffer) isn't searched.</remarks>
        private void BuildShiftTables()
        {
            // make empty shift table arrays for all the characters in the pattern
            for (int i = 0; i < _pattern.Length; i ++)
                if (!_shiftTable.ContainsKey(_pattern[i]))
                {
                    // Each distinct byte in the pattern gets one array with an entry per pattern
                    // position, holding the shift for a mismatch at that position. The last slot
                    // defaults to the full pattern length.
                    var shifts = new int[_pattern.Length];
                    shifts[_pattern.Length - 1] = _pattern.Length;
                    _shiftTable.Add(_pattern[i], shifts);
                }

            // make empty skip table
            _skipTable = new int[_pattern.Length];
            // The skip table is used for bytes that never occur in the pattern. Such a byte cannot
            // be inside any match, so the shift from the last position is the whole pattern
            // length.
            _skipTable[_pattern.Length - 1] = _pattern.Length;

            // build the skip table
            int skipCount = _pattern.Length;
            // This holds the pattern without its last byte. Occurrences found in it are earlier
            // copies that a shifted window could line up with.
            var patternWithoutLast = new byte[_pattern.Length - 1];
            Array.Copy(_pattern, 0, patternWithoutLast, 0, _pattern.Length - 1);

            // Positions are processed right to left, so skipCount only shrinks as longer suffixes
            // are tested.
            for (int i = _pattern.Length - 1; i >= 0; i--)
            {
                // These are the bytes after position i, which have already matched when a mismatch
                // happens at i. The array is empty for the last position.
                byte[] patternSuffix = new byte[_pattern.Length - i - 1];
                if (patternSuffix.Length > 0) 
                    Array.Copy(_pattern, i + 1, patternSuffix, 0, _pattern.Length - i - 1);

                // If the matched suffix is also a prefix of the pattern, the window may move so
                // that the prefix lines up with it. For "abab" the skip table becomes {2, 2, 4,
                // 4}.
                if (Utility.StartsWith(_pattern, patternSuffix))
                    skipCount = i + 1;
                _skipTable[i] = skipCount;

                // build the shift table
                foreach (var item in _shiftTable)
                {
                    // Start from the skip-table shift and shorten it below when the mismatching
                    // byte followed by the suffix occurs earlier in the pattern.
                    item.Value[i] = skipCount;

                    if (Utility.LastIndexOf(patternWithoutLast, patternSuffix) > 0 || patternSuffix.Length == 0)
                    {
                        // The mismatching byte followed by the matched suffix. Its last earlier
                        // occurrence gives the smallest shift that aligns it, i - lastIndex.
                        var testPattern = new byte[patternSuffix.Length + 1];
                        if (testPattern.Length > 0)
                        {
                            testPattern[0] = item.Key;
                            Array.Copy(patternSuffix, 0, testPattern, 1, patternSuffix.Length);
                        }
                        var lastIndex = Utility.LastIndexOf(patternWithoutLast, testPattern);
                        if (lastIndex >= 0)
                            item.Value[i] = i - lastIndex;
                    }

                    // A zero entry means this byte matches the pattern at position i. The search
                    // treats zero as "keep comparing leftwards", so no real shift may ever be
                    // stored as zero.
                    if (item.Key == _pattern[i])
                        item.Value[i] = 0;
                }
            }
        }

        /// <summary>
        /// Performs a search for the pattern in the buffer.
        /// </summary>
        /// <returns>Returns the zero-based index of the first occurrence of the pattern in the buffer.</returns>
        public long IndexOf()
        {
            // Searches the whole buffer from the start.
            return IndexOf(0L, _buffer.Length);
        }

        /// <summary>
        /// Performs a search for the pattern in the buffer, starting at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index to start the search.</param>
        /// <returns>Returns the zero-based index of the first occurrence of the pattern in the buffer.</returns>
        public long IndexOf(long index)
        {
            return IndexOf(index, _buffer.Length);
        }

        /// <summary>
        /// Performs a search for the pattern in the buffer, starting at the specified index up to the specified limit.
        /// </summary>
        /// <param name="index">The zero-based index to start the search.</param>
        /// <param name="limit">The index to end the search at. The last character of the pattern must be less than or equal to this index.</param>
        /// <returns>Returns the zero-based index of the first occurrence of the pattern in the buffer.</returns>
        public long IndexOf(long index, long limit)
        {
            if (index < 0) throw new ArgumentException("index is less than zero.");
            if (limit < 0) throw new ArgumentException("limit is less than zero.");

            // limit is an exclusive end. A match must end at or before it, so it may be as large
            // as the buffer length.
            if (_buffer != null && _buffer.Length < limit) throw new ArgumentException("limit is greather than array length.");
            if (_buffer != null && limit < index) throw new ArgumentException("index is beyond valid search range for pattern.");

            // An empty pattern, an empty range or an empty buffer reports no match rather than
            // index 0.
            if (_pattern.Length == 0) return -1;
            if (limit == 0) return -1;
            if (_buffer != null && _buffer.Length == 0) return -1;

            // The window starting at index must fit entirely before limit. Each pass compares from
            // the last pattern byte backwards.
            while (index <= limit - _skipTable.Length)
                for (int shiftIndex = _skipTable.Length - 1; shiftIndex >= 0; shiftIndex--)
                    if (!_shiftTable.ContainsKey(_buffer[index+shiftIndex]))
                    {
                        // The byte does not occur anywhere in the pattern, so the window jumps by
                        // the position-based skip.
                        index += _skipTable[shiftIndex];
                        break;
                    }
                    else
                    {
                        // A nonzero entry is a mismatch shift. Zero means this position matched,
                        // so the loop moves one byte left.
                        if (_shiftTable[_buffer[index+shiftIndex]][shiftIndex] != 0)
                        {
                            index += _shiftTable[_buffer[index+shiftIndex]][shiftIndex];
                            break;
                        }
                        else
                            if (shiftIndex == 0)
                                return index;
                    }
            // No window within the range matched.
            return -1;
        }
    }
}

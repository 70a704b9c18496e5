/*
 * Gathers text statistics one word at a time and turns them into readability scores. A caller
 * first fills the symbol lists: ignored prefix, suffix and anywhere symbols, sentence terminators,
 * vowels, consonants, and numeric symbols with their syllable values. The caller then passes each
 * word to AnalyzeWord, which consumes matched symbols from a working buffer stage by stage and
 * adds to shared counters and frequency dictionaries. Calculate runs after all words are in; it
 * derives ratios, page and reading-time estimates and the readability indices from those counters,
 * and can prune words seen once. The properties, Words, WordsByFrequency and Serialize read the
 * resulting state, and ClearStatistics resets it between documents while keeping the symbol setup.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Globalization;

namespace TorleLix.Evrelix.Text
{
    public sealed class DocumentStatistics
    {
        #region Members
        /// <summary>
        /// Marks buffer positions that a stage has already consumed. Because it is a space, a space
        /// in the input word looks like a consumed symbol and is never counted, and the Trim in the
        /// word-frequency step strips consumed symbols at either end of a word.
        /// </summary>
        private char fillChar = ' ';
        /// <summary>
        /// The three ignore lists run in the order prefix, suffix, any. Their matches add only to
        /// _ignoredSymbolCount, never to the character count.
        /// </summary>
        private List<char[]> _ignorePrefixSymbols = new List<char[]>();
        private List<char[]> _ignoreSuffixSymbols= new List<char[]>();
        private List<char[]> _ignoreAnySymbols = new List<char[]>();
        private Boolean _ignoreCase = true;
        /// <summary>
        /// Terminators are matched only at the end of a word, and each match adds one to the
        /// sentence count.
        /// </summary>
        private List<char[]> _terminatorSymbols = new List<char[]>();
        private List<char[]> _vowelSymbols = new List<char[]>();
        private List<char[]> _consonantSymbols = new List<char[]>();
        /// <summary>
        /// The key is a symbol and the value is the number of syllables added for each occurrence.
        /// Entries are visited in comparer order, not in insertion order.
        /// </summary>
        private SortedDictionary<char[], int> _numericSymbols = new SortedDictionary<char[], int>(new DocumentStatisticsComparer());

        private decimal _automatedReadabilityIndex = 0;
        private int _characterCount = 0;
        private decimal _charactersPerWord = 0;
        private decimal _colemanLiauIndex = 0;
        private int _consonantCount = 0;
        /// <summary>
        /// The letter dictionaries are filled only when performLetterFrequency is true. Their keys
        /// are the configured symbol arrays themselves, not copies taken from the word.
        /// </summary>
        private SortedDictionary<char[], int> _consonantDictionary = new SortedDictionary<char[], int>(new DocumentStatisticsComparer());
        private decimal _consonantsPerVowel = 0;
        private int _digitCount = 0;
        private decimal _fleschKincaidGradeLevel = 0;
        /// <summary>
        /// This label stays "Unreadable" until a Calculate call gets past its zero checks.
        /// </summary>
        private string _fleschKincaidReadability = "Unreadable";
        private decimal _fleschKincaidReadingAge = 0;
        private decimal _fleschReadingEase = 0;
        private decimal _gunningFogIndex = 0;
        private int _ignoredSymbolCount = 0;
        private int _pageCount = 0;
        private int _readingTimeMaximumMinutes = 0;
        private int _readingTimeMinimumMinutes = 0;
        private int _sentenceCount = 0;
        private int _singleWordsCount = 0;
        private decimal _smogIndex = 0;
        /// <summary>
        /// Counts words with three or more vowel matches. It is kept as a decimal so the Gunning
        /// fog and SMOG arithmetic in Calculate stays decimal.
        /// </summary>
        private decimal _smogComplexWords = 0;
        private int _syllableCount = 0;
        private decimal _syllablesPerWord = 0;
        private int _symbolCount = 0;
        private SortedDictionary<char[], int> _terminatorDictionary = new SortedDictionary<char[], int>(new DocumentStatisticsComparer());
        private int _uniqueWordCount = 0;
        private int _vowelCount = 0;
        private SortedDictionary<char[], int> _vowelDictionary = new SortedDictionary<char[], int>(new DocumentStatisticsComparer());
        private int _wordCount = 0;
        /// <summary>
        /// Filled only when performWordFrequency is true. Lookups go through
        /// DocumentStatisticsComparer, not array reference equality, so a fresh buffer can find an
        /// existing key.
        /// </summary>
        private SortedDictionary<char[], int> _wordDictionary = new SortedDictionary<char[], int>(new DocumentStatisticsComparer());
        private decimal _wordsPerSentence = 0;
        #endregion

        #region Properties
        public decimal AutomatedReadabilityIndex
        {
            get { return _automatedReadabilityIndex; }
        }

        public int CharacterCount
        {
            get { return _characterCount; }
        }

        public decimal CharactersPerWord
        {
            get { return _charactersPerWord; }
        }

        public decimal ColemanLiauIndex
        {
            get { return _colemanLiauIndex; }
        }

        public int ConsonantCount
        {
            get { return _consonantCount; }
        }

        /// <summary>
        /// Returns the live list, so callers configure analysis by adding to it. Changes apply from
        /// the next AnalyzeWord call onward.
        /// </summary>
        public List<char[]> ConsonantSymbols
        {
            get { return _consonantSymbols; }
        }

        public decimal ConsonantsPerVowel
        {
            get { return _consonantsPerVowel; }
        }

        public int DigitCount
        {
            get { return _digitCount; }
        }

        public decimal FleschKincaidGradeLevel
        {
            get { return _fleschKincaidGradeLevel; }
        }

        public string FleschKincaidReadability
        {
            get { return _fleschKincaidReadability; }
        }

        public decimal FleschKincaidReadingAge
        {
            get { return _fleschKincaidReadingAge; }
        }

        public decimal FleschReadingEase
        {
            get { return _fleschReadingEase; }
        }

        public decimal GunningFogIndex
        {
            get { return _gunningFogIndex; }
        }

        public List<char[]> IgnoreAnySymbols
        {
            get { return _ignoreAnySymbols; }
        }

        /// <summary>
        /// Read on each AnalyzeWord call. Switching it partway through a document mixes upper-cased
        /// and original-case keys in the dictionaries.
        /// </summary>
        public Boolean IgnoreCase
        {
            get { return _ignoreCase; }
            set { _ignoreCase = value; }
        }

        public int IgnoredSymbolCount
        {
            get { return _ignoredSymbolCount; }
        }

        public List<char[]> IgnorePrefixSymbols
        {
            get { return _ignorePrefixSymbols; }
        }

        public List<char[]> IgnoreSuffixSymbols
        {
            get { return _ignoreSuffixSymbols; }
        }

        /// <summary>
        /// Callers add symbol/syllable pairs here; the same live-reference rule applies as for the
        /// list properties.
        /// </summary>
        public SortedDictionary<char[], int> NumericSymbols
        {
            get { return _numericSymbols; }
        }

        public int PageCount
        {
            get { return _pageCount; }
        }

        public int ReadingTimeMaximumMinutes
        {
            get { return _readingTimeMaximumMinutes; }
        }

        public int ReadingTimeMinimumMinutes
        {
            get { return _readingTimeMinimumMinutes; }
        }

        public int SentenceCount
        {
            get { return _sentenceCount; }
        }

        public int SingleWordsCount
        {
            get { return _singleWordsCount; }
        }

        public decimal SmogIndex
        {
            get { return _smogIndex; }
        }

        public int SyllableCount
        {
            get { return _syllableCount; }
        }

        public decimal SyllablesPerWord
        {
            get { return _syllablesPerWord; }
        }

        public int SymbolCount
        {
            get { return _symbolCount; }
        }

        public List<char[]> TerminatorSymbols
        {
            get { return _terminatorSymbols; }
        }

        public int UniqueWordCount
        {
            get { return _uniqueWordCount; }
        }

        public int VowelCount
        {
            get { return _vowelCount; }
        }

        public List<char[]> VowelSymbols
        {
            get { return _vowelSymbols; }
        }

        public int WordCount
        {
            get { return _wordCount; }
        }

        /// <summary>
        /// Returns the keys in the dictionary's comparer order. Interior fill spaces left by
        /// anywhere-ignored symbols stay inside each word.
        /// </summary>
        public string[] Words
        {
            get
            {
                if (_wordDictionary.Count == 0)
                { return new String[0]; }

                string[] word = new string[_wordDictionary.Count];

                Int32 Index = 0;
                foreach (KeyValuePair<char[], Int32> pair in _wordDictionary)
                {
                    word[Index] = new string(pair.Key);
                    Index++;
                }
                
                return word;
            }
        }

        /// <summary>
        /// Same words as Words, but ordered by SortByFrequency with the count prefixes stripped.
        /// </summary>
        public string[] WordsByFrequency
        {
            get
            {
                if (_wordDictionary.Count == 0)
                { return new String[0]; }

                return SortByFrequency(_wordDictionary, false);
            }
        }

        public decimal WordsPerSentence
        {
            get { return _wordsPerSentence; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Each stage calls Utility.ReplaceCharSymbols, which returns a match count and writes
        /// fillChar over the matches. This means a later stage cannot count a position that an
        /// earlier stage consumed, and the order of the stages decides which list claims a symbol.
        /// The method stops as soon as Utility.IsFilled reports the buffer as filled.
        /// </summary>
        public void AnalyzeWord(String word, Boolean performLetterFrequency, Boolean performWordFrequency)
        {
            // A null or empty word returns at once and adds nothing, not even to the word count.
            if (word == null || word.Length == 0)
            { return; }

            // Upper-casing makes words that differ only in case produce the same buffer, so they
            // share one word-dictionary key.
            if (_ignoreCase)
            { word = word.ToUpperInvariant(); }

            char[] symbols = word.ToCharArray();
            int NumberOfOccurrence = -1;
            int Index;

            // A word made only of ignored symbols returns inside these loops, before _wordCount is
            // raised, so it is not counted as a word.
            Index = 0;
            while (Index < _ignorePrefixSymbols.Count)
            {
                _ignoredSymbolCount += Utility.ReplaceCharSymbols(symbols, _ignorePrefixSymbols[Index], FindCharSymbolsLocation.Prefix, fillChar);

                if(Utility.IsFilled(symbols, fillChar))
                { return; }

                Index++;
            }

            Index = 0;
            while (Index < _ignoreSuffixSymbols.Count)
            {
                _ignoredSymbolCount += Utility.ReplaceCharSymbols(symbols, _ignoreSuffixSymbols[Index], FindCharSymbolsLocation.Suffix, fillChar);

                if (Utility.IsFilled(symbols, fillChar))
                { return; }
                
                Index++;
            }

            Index = 0;
            while (Index < _ignoreAnySymbols.Count)
            {
                _ignoredSymbolCount += Utility.ReplaceCharSymbols(symbols, _ignoreAnySymbols[Index], FindCharSymbolsLocation.Any, fillChar);

                if (Utility.IsFilled(symbols, fillChar))
                { return; }

                Index++;
            }

            Index = 0;
            // A word that is only a terminator, such as a lone ".", adds to the sentence count but
            // returns before it is counted as a word.
            while (Index < _terminatorSymbols.Count)
            {
                NumberOfOccurrence = Utility.ReplaceCharSymbols(symbols, _terminatorSymbols[Index], FindCharSymbolsLocation.Suffix, fillChar);

                if (NumberOfOccurrence > 0)
                {
                    _sentenceCount += NumberOfOccurrence;

                    if (_terminatorDictionary.ContainsKey(_terminatorSymbols[Index]))
                    { _terminatorDictionary[_terminatorSymbols[Index]] = _terminatorDictionary[_terminatorSymbols[Index]] + 1; }
                    else
                    { _terminatorDictionary.Add(_terminatorSymbols[Index], 1); }
                }

                if (Utility.IsFilled(symbols, fillChar))
                { return; }
                
                Index++;
            }
            
            // A word is counted only after the ignore and terminator stages leave something
            // unconsumed.
            _wordCount ++;

            if (performWordFrequency)
            {
                // Trim removes fill spaces at the ends but keeps interior ones. With "." as a
                // terminator, "END." becomes "END "; with "-" ignored anywhere, "CO-OP" becomes
                // the key "CO OP".
                String tmp = new String(symbols);
                char[] buffer = tmp.Trim().ToCharArray();

                if (_wordDictionary.ContainsKey(buffer))
                { _wordDictionary[buffer] = _wordDictionary[buffer] + 1; }
                else
                { _wordDictionary.Add(buffer, 1); }
            }

            NumberOfOccurrence = -1;
            // Example: if "2" maps to 1, then "R2D2" has two matches, adding 2 syllables, 2 digits
            // and 2 characters before the letters are examined.
            foreach (KeyValuePair<char[], int> pair in _numericSymbols)
            {
                NumberOfOccurrence = Utility.ReplaceCharSymbols(symbols, pair.Key, FindCharSymbolsLocation.Any, fillChar);

                if (NumberOfOccurrence > 0)
                {
                    _syllableCount += pair.Value * NumberOfOccurrence;
                    _digitCount += NumberOfOccurrence;
                    _characterCount += pair.Key.Length * NumberOfOccurrence;
                }

                if (Utility.IsFilled(symbols, fillChar))
                { return; }
            }
            
            if (Utility.IsFilled(symbols, fillChar))
            { return; }

            int vowelOccurrence = 0;

            NumberOfOccurrence = -1;
            Index = 0;
            // Each vowel match counts as one syllable, so SyllableCount is the vowel matches plus
            // the numeric values. A multi-character entry listed before its single letters claims
            // those positions first, and its full length goes into CharacterCount.
            while (Index < _vowelSymbols.Count)
            {
                NumberOfOccurrence = Utility.ReplaceCharSymbols(symbols, _vowelSymbols[Index], FindCharSymbolsLocation.Any, fillChar);
                
                if (NumberOfOccurrence > 0)
                {
                    _characterCount += _vowelSymbols[Index].Length * NumberOfOccurrence;
                    _vowelCount += NumberOfOccurrence;
                    _syllableCount += NumberOfOccurrence;
                    vowelOccurrence += NumberOfOccurrence;

                    if(performLetterFrequency)
                    {
                        if (_vowelDictionary.ContainsKey(_vowelSymbols[Index]))
                        { _vowelDictionary[_vowelSymbols[Index]] = _vowelDictionary[_vowelSymbols[Index]] + NumberOfOccurrence; }
                        else
                        { _vowelDictionary.Add(_vowelSymbols[Index], NumberOfOccurrence); }
                    }
                }

                if (Utility.IsFilled(symbols, fillChar))
                { return; }
               
                Index++;
            }

            // Only vowel matches count toward a complex word; syllables added by numeric symbols
            // do not. "BEAUTY" with single-letter vowels E, A and U qualifies.
            if (vowelOccurrence >= 3)
            {
                _smogComplexWords ++;
            }

            if (Utility.IsFilled(symbols, fillChar))
            { return; }

            NumberOfOccurrence = -1;
            Index = 0;
            // Consonants run last among the letter stages, so a symbol that is also in the vowel
            // list has already been consumed and counted as a vowel.
            while(Index < _consonantSymbols.Count)
            {
                NumberOfOccurrence = Utility.ReplaceCharSymbols(symbols, _consonantSymbols[Index], FindCharSymbolsLocation.Any, fillChar);

                if (NumberOfOccurrence > 0)
                {
                    _characterCount += _consonantSymbols[Index].Length * NumberOfOccurrence;
                    _consonantCount += NumberOfOccurrence;

                    if (performLetterFrequency)
                    {
                        if (_consonantDictionary.ContainsKey(_consonantSymbols[Index]))
                        { _consonantDictionary[_consonantSymbols[Index]] = _consonantDictionary[_consonantSymbols[Index]] + NumberOfOccurrence; }
                        else
                        { _consonantDictionary.Add(_consonantSymbols[Index], NumberOfOccurrence); }
                    }
                }

                if (Utility.IsFilled(symbols, fillChar))
                { return; }
                
                Index++;
            }

            // This is reached only when consonants did not consume the whole word. Only the
            // symbols still unfilled, which no stage above has counted, are added.
            int symbolCount = 0;
            foreach (char symbol in symbols)
            {
                if (symbol != fillChar)
                { symbolCount++; }
            }
            _symbolCount += symbolCount;
            _characterCount += symbolCount;
        }

        /// <summary>
        /// Must be called after every word is analyzed. It reads only the counters, so calling it
        /// again without new words recomputes the same figures, apart from the pruning that
        /// ignoreSingleOccurrenceWords does.
        /// </summary>
        public void Calculate(Boolean ignoreSingleOccurrenceWords)
        {
            this._fleschKincaidReadability = "Unreadable";

            // On this early return only the label is reset. Ratios and indices from an earlier
            // successful call stay as they were.
            if (_characterCount == 0 || _sentenceCount == 0 || _wordCount == 0 || _vowelCount == 0)
            { return; }

            _charactersPerWord = Decimal.Divide(_characterCount, _wordCount);
            _consonantsPerVowel = Decimal.Divide(_consonantCount, _vowelCount);

            // Convert.ToInt32(double) rounds to the nearest integer, with ties going to the even
            // value. For example, 375 words gives 1.5 pages, which becomes 2, while 625 words
            // gives 2.5, which also becomes 2. With 900 words, reading time is 5 minutes at most
            // and 2.5, so 2, at least.
            _pageCount = Convert.ToInt32(_wordCount / 250.0);
            _readingTimeMaximumMinutes = Convert.ToInt32(_wordCount / 180.0);
            _readingTimeMinimumMinutes = Convert.ToInt32(_wordCount / 360.0);

            _syllablesPerWord = Decimal.Divide(_syllableCount, _wordCount);
            _wordsPerSentence = Decimal.Divide(_wordCount, _sentenceCount);

            // Removing single words changes _wordDictionary permanently, so Words,
            // WordsByFrequency, Serialize and the unique count all lose those words. The single
            // words are counted afresh on each call.
            _singleWordsCount = 0;
            if (ignoreSingleOccurrenceWords)
            {
                List<char[]> singleWords = new List<char[]>();

                foreach (KeyValuePair<char[], Int32> pair in _wordDictionary)
                {
                    // Counts start at 1 when a word is added, so values below 2 are exactly the
                    // single occurrences, matching the == 1 test in the other branch.
                    if (pair.Value < 2)
                    {
                        singleWords.Add(pair.Key);
                        _singleWordsCount++;
                    }
                }

                foreach (char[] key in singleWords)
                { _wordDictionary.Remove(key); }
            }
            else
            {
                foreach (KeyValuePair<char[], Int32> pair in _wordDictionary)
                {
                    if (pair.Value == 1)
                    { _singleWordsCount++; }
                }
            }

            // This is zero whenever words were analyzed without word frequency, because the
            // dictionary is then empty.
            _uniqueWordCount = _wordDictionary.Count;

            // Worked example used below: 100 words, 5 sentences, 150 syllables, 450 characters.
            // That gives 20 words per sentence, 1.5 syllables per word and 4.5 characters per
            // word, so the index is 21.195 + 10 - 21.43 = 9.765.
            _automatedReadabilityIndex = Decimal.Multiply(_charactersPerWord, 4.71M);
            _automatedReadabilityIndex = Decimal.Add(_automatedReadabilityIndex, Decimal.Multiply(WordsPerSentence, 0.5M));
            _automatedReadabilityIndex = Decimal.Subtract(_automatedReadabilityIndex, 21.43M);

            // Same example: 4.5 × 5.89 = 26.505, minus (5 / 100) × 30 = 1.5, minus 15.8, gives
            // 9.205.
            _colemanLiauIndex = Decimal.Multiply(_charactersPerWord, 5.89M);
            _colemanLiauIndex = Decimal.Subtract(_colemanLiauIndex, Decimal.Multiply(Decimal.Divide(_sentenceCount, _wordCount), 30));
            _colemanLiauIndex = Decimal.Subtract(_colemanLiauIndex, 15.8M);

            // Same example: 7.8 + 17.7 - 15.59 = 9.91. The grade level and the reading age share
            // the first two terms and differ only in the constant subtracted.
            _fleschKincaidGradeLevel = Decimal.Multiply(_wordsPerSentence, 0.39M);
            _fleschKincaidGradeLevel = Decimal.Add(_fleschKincaidGradeLevel, Decimal.Multiply(_syllablesPerWord, 11.8M));
            _fleschKincaidGradeLevel = Decimal.Subtract(_fleschKincaidGradeLevel, 15.59M);

            // Results at or below zero are raised to 1, so both values are at least 1 once
            // Calculate completes.
            if (_fleschKincaidGradeLevel <= 0)
            { _fleschKincaidGradeLevel = 1; }

            _fleschKincaidReadingAge = Decimal.Multiply(_wordsPerSentence, 0.39M);
            _fleschKincaidReadingAge = Decimal.Add(_fleschKincaidReadingAge, Decimal.Multiply(_syllablesPerWord, 11.8M));
            _fleschKincaidReadingAge = Decimal.Subtract(_fleschKincaidReadingAge, 10.59M);

            if (_fleschKincaidReadingAge <= 0)
            { _fleschKincaidReadingAge = 1; }

            // The reading age is rounded up, so 14.91 becomes 15. These are separate ifs, not
            // else-ifs, so each later test overwrites the earlier ones and the thresholds must
            // stay in ascending order. For example, 15 passes the 6, 8, 12 and 14 tests and ends
            // as "NewsArticle".
            int value = (int)Decimal.Ceiling(_fleschKincaidReadingAge);
            if (value <= 0) _fleschKincaidReadability = "Unreadable";
            if (value <= 5) _fleschKincaidReadability = "Primer";
            if (value >= 6) _fleschKincaidReadability = "ChildrensStory";
            if (value >= 8) _fleschKincaidReadability = "YoungAdultFiction";
            if (value >= 12) _fleschKincaidReadability = "AdultFiction";
            if (value >= 14) _fleschKincaidReadability = "NewsArticle";
            if (value >= 16) _fleschKincaidReadability = "HighSchoolEssay";
            if (value >= 18) _fleschKincaidReadability = "CollegeThesis";

            // Same example: 206.835 - 20.3 - 126.9 = 59.635.
            _fleschReadingEase = Decimal.Subtract(206.835M, Decimal.Multiply(1.015M, _wordsPerSentence));
            _fleschReadingEase = Decimal.Subtract(_fleschReadingEase, Decimal.Multiply(84.6M, _syllablesPerWord));

            // Same example with 10 complex words: 20 + (10 / 100) × 100 = 30, then times 0.4 gives
            // 12.
            _gunningFogIndex = Decimal.Add(_wordsPerSentence, Decimal.Multiply(Decimal.Divide(_smogComplexWords, _wordCount), 100));
            _gunningFogIndex = Decimal.Multiply(_gunningFogIndex, 0.4M);

            // Same example: 10 × (30 / 5) = 60. The square root, about 7.746, is taken through
            // double because decimal has no square root, and adding 3 gives about 10.746.
            _smogIndex = Decimal.Multiply(_smogComplexWords, Decimal.Divide(30, _sentenceCount));
            _smogIndex = (Decimal)System.Math.Sqrt((Double)_smogIndex);
            _smogIndex = Decimal.Add(_smogIndex, 3);
        }

        /// <summary>
        /// Besides resetting the statistics, this empties every symbol list, so the instance must
        /// be configured again before new words can be analyzed. IgnoreCase keeps its value.
        /// </summary>
        public void Clear()
        {
            _consonantSymbols.Clear();
            _ignoreAnySymbols.Clear();
            _ignorePrefixSymbols.Clear();
            _ignoreSuffixSymbols.Clear();
            _numericSymbols.Clear();
            _terminatorSymbols.Clear();
            _vowelSymbols.Clear();

            ClearStatistics();
        }

        /// <summary>
        /// Resets counters, derived values and the four frequency dictionaries, but keeps the
        /// symbol configuration and IgnoreCase, so the next document can be analyzed right away.
        /// </summary>
        public void ClearStatistics()
        {
            _automatedReadabilityIndex = 0;
            _characterCount = 0;
            _charactersPerWord = 0;
            _colemanLiauIndex = 0;
            _consonantCount = 0;
            _consonantDictionary.Clear();
            _consonantsPerVowel = 0;
            _digitCount = 0;
            _fleschKincaidGradeLevel = 0;
            _fleschKincaidReadability = "Unreadable";
            _fleschKincaidReadingAge = 0;
            _fleschReadingEase = 0;
            _gunningFogIndex = 0;
            _ignoredSymbolCount = 0;
            _pageCount = 0;
            _readingTimeMaximumMinutes = 0;
            _readingTimeMinimumMinutes = 0;
            _sentenceCount = 0;
            _singleWordsCount = 0;
            _smogIndex = 0;
            _smogComplexWords = 0;
            _syllableCount = 0;
            _syllablesPerWord = 0;
            _symbolCount = 0;
            _terminatorDictionary.Clear();
            _uniqueWordCount = 0;
            _vowelCount = 0;
            _vowelDictionary.Clear();
            _wordCount = 0;
            _wordDictionary.Clear();
            _wordsPerSentence = 0;
        }
        /// <summary>
        /// Builds sortable strings made of the count followed by the key text, and sorts them with
        /// DocumentStatisticsFrequencyComparer. Serialize asks for the counts to be kept;
        /// WordsByFrequency asks for them to be removed.
        /// </summary>
        private string[] SortByFrequency(SortedDictionary<char[], int> dict, Boolean includeCount)
        {
            if (dict == null)
            { throw new ArgumentNullException("dict"); }

            if (dict.Count == 0)
            { return new String[0]; }

            List<string> list = new List<string>();

            foreach (KeyValuePair<char[], int> pair in dict)
            { list.Add(pair.Value.ToString("00000000", CultureInfo.InvariantCulture) + new string(pair.Key)); }

            list.Sort(new DocumentStatisticsFrequencyComparer());
            
            if (includeCount)
            { return list.ToArray(); }

            String[] newList = new String[list.Count];

            // Removing the first eight characters drops the count and leaves only the key text.
            for (Int32 Index = 0; Index < list.Count; Index++)
            { newList[Index] = list[Index].Substring(8); }

            return newList;
        }

        /// <summary>
        /// Writes the current state as it stands, so it should follow Calculate; otherwise the
        /// derived values are zero or left over from an earlier call.
        /// </summary>
        public String Serialize()
        {
            StringBuilder xml = new StringBuilder();
            XmlWriterSettings settings = new XmlWriterSettings();
            // Writes a fragment with no XML declaration, so the result can be embedded inside a
            // larger document.
            settings.ConformanceLevel = ConformanceLevel.Fragment;
            settings.OmitXmlDeclaration = true;
            
            XmlWriter Document = XmlWriter.Create(xml, settings);

            Document.WriteStartElement("DocumentStatistics");

            Document.WriteElementString("CharacterCount", CharacterCount.ToString(CultureInfo.InvariantCulture));
            Document.WriteElementString("ConsonantCount", ConsonantCount.ToString(CultureInfo.InvariantCulture));
            Document.WriteElementString("VowelCount", VowelCount.ToString(CultureInfo.InvariantCulture));
            Document.WriteElementString("DigitCount", DigitCount.ToString(CultureInfo.InvariantCulture));
            Document.WriteElementString("SymbolCount", SymbolCount.ToString(CultureInfo.InvariantCulture));
            Document.WriteElementString("IgnoredSymbolCount", IgnoredSymbolCount.ToString(CultureInfo.InvariantCulture));
            Document.WriteElementString("UniqueWordCount", UniqueWordCount.ToString(CultureInfo.InvariantCulture));
            Document.WriteElementString("WordCount", WordCount.ToString(CultureInfo.InvariantCulture));
            Document.WriteElementString("SyllableCount", SyllableCount.ToString(CultureInfo.InvariantCulture));
            Document.WriteElementString("SentenceCount", SentenceCount.ToString(CultureInfo.InvariantCulture));
            Document.WriteElementString("WordsPerSentence", WordsPerSentence.ToString("0.00",CultureInfo.InvariantCulture));
            Document.WriteElementString("CharactersPerWord", CharactersPerWord.ToString("0.00",CultureInfo.InvariantCulture));
            Document.WriteElementString("SyllablesPerWord", SyllablesPerWord.ToString("0.00",CultureInfo.InvariantCulture));
            Document.WriteElementString("ConsonantsPerVowel", ConsonantsPerVowel.ToString("0.00", CultureInfo.InvariantCulture));
            Document.WriteElementString("AutomatedReadabilityGradeLevel", AutomatedReadabilityIndex.ToString("0.00",CultureInfo.InvariantCulture));
            Document.WriteElementString("ColemanLiauGradeLevel", ColemanLiauIndex.ToString("0.00",CultureInfo.InvariantCulture));
            Document.WriteElementString("FleschKincaidGradeLevel", FleschKincaidGradeLevel.ToString("0.00",CultureInfo.InvariantCulture));
            Document.WriteElementString("FleschKincaidReadability", FleschKincaidReadability);
            Document.WriteElementString("FleschKincaidReadingAge", FleschKincaidReadingAge.ToString("0.00",CultureInfo.InvariantCulture));
            Document.WriteElementString("FleschReadingEase", FleschReadingEase.ToString("0.00",CultureInfo.InvariantCulture));
            Document.WriteElementString("GunningFogGradeLevel", GunningFogIndex.ToString("0.00",CultureInfo.InvariantCulture));
            Document.WriteElementString("SmogGradeLevel", SmogIndex.ToString("0.00",CultureInfo.InvariantCulture));

            Document.WriteStartElement("TerminatorFrequency");
            Document.WriteAttributeString("uniqueSymbolCount", _terminatorDictionary.Count.ToString());
            foreach (String item in this.SortByFrequency(_terminatorDictionary,true))
            {
                Document.WriteStartElement("Symbol");
                // TrimStart strips the zero padding, turning "00000042" into "42". The prefix is
                // never all zeros because every stored count is at least 1.
                Document.WriteAttributeString("count", item.Substring(0, 8).TrimStart('0'));
                Document.WriteString(item.Substring(8));
                Document.WriteEndElement();
            }
            Document.WriteEndElement();

            Document.WriteStartElement("VowelFrequency");
            Document.WriteAttributeString("uniqueSymbolCount", _vowelDictionary.Count.ToString());
            foreach (String item in this.SortByFrequency(_vowelDictionary,true))
            {
                Document.WriteStartElement("Symbol");
                Document.WriteAttributeString("count", item.Substring(0, 8).TrimStart('0'));
                Document.WriteString(item.Substring(8));
                Document.WriteEndElement();
            }
            Document.WriteEndElement();

            Document.WriteStartElement("ConsonantFrequency");
            Document.WriteAttributeString("uniqueSymbolCount", _consonantDictionary.Count.ToString());
            foreach (String item in this.SortByFrequency(_consonantDictionary,true))
            {
                Document.WriteStartElement("Symbol");
                Document.WriteAttributeString("count", item.Substring(0, 8).TrimStart('0'));
                Document.WriteString(item.Substring(8));
                Document.WriteEndElement();
            }
            Document.WriteEndElement();

            // Lists words in dictionary order with their raw counts, while WordFrequency below
            // lists the same words in sorted order. After a pruning Calculate call, both lists
            // omit the words that occurred only once.
            Document.WriteStartElement("Words");
            Document.WriteAttributeString("uniqueWordCount", _wordDictionary.Count.ToString());
            foreach (KeyValuePair<char[], int> pair in _wordDictionary)
            {
                Document.WriteStartElement("Word");
                Document.WriteAttributeString("count", pair.Value.ToString());
                Document.WriteString(new string(pair.Key));
                Document.WriteEndElement();
            }
            Document.WriteEndElement();

            Document.WriteStartElement("WordFrequency");
            Document.WriteAttributeString("uniqueWordCount", _wordDictionary.Count.ToString());
            foreach (String item in this.SortByFrequency(_wordDictionary,true))
            {
                Document.WriteStartElement("Word");
                Document.WriteAttributeString("count", item.Substring(0, 8).TrimStart('0'));
                Document.WriteString(item.Substring(8));
                Document.WriteEndElement();
            }
            Document.WriteEndElement();
  
            Document.WriteEndElement();
            // Flushing pushes any output the writer has buffered into the StringBuilder before it
            // is read.
            Document.Flush();

            return xml.ToString();
        }
        #endregion
    }
}

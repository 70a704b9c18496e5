/*
 * Checks text helpers: word and symbol statistics, in-place character replacement and Boyer-Moore
 * search. It also covers HTML entity conversion, URL-safe Base64, a sorted attribute dictionary
 * with URL-encoded and XML round trips, and utilities for parsing and wrapping text.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using TorleLix.Evrelix.Text;
using Xunit;

namespace TorleLix.Tests
{
    public class TextTests
    {
        /// <summary>
        /// Builds statistics whose symbol lists hold the upper-case letters split into vowels and
        /// consonants, with the period as the only terminator.
        /// </summary>
        private static DocumentStatistics NewStatistics()
        {
            DocumentStatistics statistics = new DocumentStatistics();
            foreach (char c in "ABCDEFGHIJKLMNOPQRSTUVWXYZ")
            {
                if ("AEIOU".IndexOf(c) >= 0) statistics.VowelSymbols.Add(new[] { c });
                else statistics.ConsonantSymbols.Add(new[] { c });
            }
            statistics.TerminatorSymbols.Add(new[] { '.' });
            return statistics;
        }

        [Fact]
        public void DocumentStatisticsCountsEveryLetterOfAWord()
        {
            DocumentStatistics statistics = NewStatistics();
            statistics.AnalyzeWord("Banana.", true, true);
            statistics.Calculate(false);

            // Lower-case letters count against the upper-case lists, and the word is stored
            // upper-cased. The period adds a sentence but is not a character, so the word gives 3
            // vowels, 3 consonants and 6 characters.
            Assert.Equal(1, statistics.WordCount);
            Assert.Equal(1, statistics.SentenceCount);
            Assert.Equal(3, statistics.VowelCount);
            Assert.Equal(3, statistics.ConsonantCount);
            Assert.Equal(6, statistics.CharacterCount);
            Assert.Equal(new[] { "BANANA" }, statistics.Words);
            string xml = statistics.Serialize();
            Assert.Contains("<VowelCount>3</VowelCount>", xml);
            Assert.Contains("<Word count=\"1\">BANANA</Word>", xml);

            // An apostrophe is the one symbol of no kind; calculating again counts nothing twice.
            statistics.AnalyzeWord("Don't", true, true);
            statistics.Calculate(false);
            statistics.Calculate(false);
            Assert.Equal(1, statistics.SymbolCount);
            // The apostrophe counts as a character, so 6 + 5 = 11, and the two distinct words each
            // occur once.
            Assert.Equal(11, statistics.CharacterCount);
            Assert.Equal(2, statistics.SingleWordsCount);
        }

        [Fact]
        public void ReplaceCharSymbolsFindsEveryOccurrenceAndOnlyWholeQueries()
        {
            // The return value is the number of matches: Any finds all three A's, and Suffix finds
            // only the last one.
            Assert.Equal(3, Utility.ReplaceCharSymbols("BANANA".ToCharArray(), new[] { 'A' }, FindCharSymbolsLocation.Any, ' '));
            Assert.Equal(1, Utility.ReplaceCharSymbols("BANANA".ToCharArray(), new[] { 'A' }, FindCharSymbolsLocation.Suffix, ' '));
            // A query cut off by the end of the buffer is not a match.
            Assert.Equal(0, Utility.ReplaceCharSymbols("AB-".ToCharArray(), "--".ToCharArray(), FindCharSymbolsLocation.Prefix, ' '));
            char[] buffer = "a--b--".ToCharArray();
            // Matches are overwritten in place with the fill character, one fill per matched
            // character.
            Assert.Equal(2, Utility.ReplaceCharSymbols(buffer, "--".ToCharArray(), FindCharSymbolsLocation.Prefix, ' '));
            Assert.Equal("a  b  ", new string(buffer));
            char[] filled = "x-y-".ToCharArray();
            Utility.ReplaceCharSymbols(filled, "-".ToCharArray(), FindCharSymbolsLocation.Any, '*');
            Assert.Equal("x*y*", new string(filled));
        }

        [Fact]
        public void BoyerMooreSearchFindsPatterns()
        {
            Assert.Equal(6, new BoyerMooreSearch("I met Anna today", "Anna", false).IndexOf());
            Assert.Equal(6, new BoyerMooreSearch("I met ANNA today", "anna", false).IndexOf());
            Assert.Equal(-1, new BoyerMooreSearch("I met ANNA today", "Anna", true).IndexOf());
            // Searching from index 5 skips the abd at 3 and finds the one at 7. The third
            // constructor argument makes the search case-sensitive when true.
            Assert.Equal(7, new BoyerMooreSearch("abcabd abd", "abd", true).IndexOf(5));
            // A range running past the end of the three-character text throws.
            Assert.Throws<ArgumentException>(() => new BoyerMooreSearch("abc", "a", true).IndexOf(0, 4));
        }

        [Fact]
        public void HtmlEntitiesConvertBothWays()
        {
            HtmlEntities entities = new HtmlEntities();
            Assert.Equal("&copy;", entities.ToNamedEntity('\u00A9', true));
            Assert.Equal("é", entities.ToString("&eacute;"));
            // A character with no named entity gives an empty string.
            Assert.Equal(string.Empty, entities.ToNamedEntity('A', true));
        }

        [Fact]
        public void UrlSafeBase64RoundTrips()
        {
            byte[] bytes = { 0xFB, 0xFF, 0xBF, 0, 0x10 };
            // In standard Base64 these bytes encode to + and / with one padding sign. The URL-safe
            // form uses - and _ instead and drops the padding.
            Assert.Equal("-_-_ABA", UrlSafeBase64.ToString(bytes));
            Assert.Equal(bytes, UrlSafeBase64.ToBytes("-_-_ABA"));
            DateTime time = new DateTime(2024, 5, 6, 7, 8, 9, DateTimeKind.Utc);
            // A UTC time survives conversion to text and back.
            Assert.Equal(time, UrlSafeBase64.ToDateTime(UrlSafeBase64.ToString(time)));
        }

        [Fact]
        public void SortedAttributeDictionaryRoundTrips()
        {
            SortedAttributeDictionary attributes = new SortedAttributeDictionary();
            attributes.Add("k", "v & w=z");
            attributes.Add("x", "1");

            SortedAttributeDictionary parsed = new SortedAttributeDictionary();
            // The value holds & and =, so the round trip only works if those are escaped.
            parsed.ParseUrlEncodedString(attributes.ToUrlEncodedString());
            Assert.True(attributes.Equals(parsed));

            SortedAttributeDictionary read = new SortedAttributeDictionary();
            // Deserialize must get the element and key-attribute names that Serialize used.
            read.Deserialize(attributes.Serialize("items", string.Empty, "item", "id"), "item", "id");
            Assert.True(attributes.Equals(read));

            Assert.True(new SortedAttributeDictionary().Equals(new SortedAttributeDictionary()));
            Assert.False(attributes.Equals(new SortedAttributeDictionary()));
            // Equality holds for two empty dictionaries and fails when only one has entries, for
            // both the instance and the static forms.
            Assert.False(SortedAttributeDictionary.Equals(new SortedAttributeDictionary(), attributes));
        }

        [Fact]
        public void UtilityParsesSequencesEnumerationsAndWrapsText()
        {
            // The bracket range expands to every number in it and keeps the two-digit width of 08.
            Collection<string> sequence = Utility.ParseNumericSequence("a[08-11]c", true, true);
            Assert.Equal(new[] { "a08c", "a09c", "a10c", "a11c" }, sequence.ToArray());

            // Name matching ignores case here, and an unknown name returns the default passed
            // last.
            Assert.Equal(DayOfWeek.Friday, Utility.TryParseEnumeration(typeof(DayOfWeek), "friday", true, DayOfWeek.Monday));
            Assert.Equal(DayOfWeek.Monday, Utility.TryParseEnumeration(typeof(DayOfWeek), "nonsense", true, DayOfWeek.Monday));

            string nl = Environment.NewLine;
            // Every line ends in a newline, including the last. A line of exactly the width still
            // fits, and a word longer than the width goes on a line of its own, unsplit.
            Assert.Equal("aaa" + nl + "bbb" + nl + "ccc" + nl, Utility.WrapText("aaa bbb ccc", 5));
            Assert.Equal("aaa bbb" + nl + "ccc" + nl, Utility.WrapText("aaa bbb ccc", 7));
            Assert.Equal("the quick" + nl + "brown fox" + nl, Utility.WrapText("the quick brown fox", 10));
            Assert.Equal("unbreakable" + nl + "words" + nl, Utility.WrapText("unbreakable words", 5));
        }
    }
}

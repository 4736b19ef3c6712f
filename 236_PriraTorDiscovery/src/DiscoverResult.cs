/*
 * Holds one discovered text match together with the recognised words it came from. The constructor
 * finds the span of matched words that holds the text and then uses that span to work out the
 * bounding area, the lowest confidence and the smallest and largest word heights. If the text
 * cannot be located in the words, the whole word list is used. Score, Text and FoundAtWord are
 * stored as given.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text.RegularExpressions;
using PriraTor.Recognition.Text;

namespace PriraTor.Discovery
{
    public class DiscoverResult
    {
        public int Score { get; set; } = 3;

        public DiscoverResult(IEnumerable<RecognitionWord> result_words, string result_text, int found_at_word)
        {
            MatchedWords = new OcrWordList(result_words);
            Text = result_text;
            FoundAtWord = found_at_word;

            //Assumption: We cannot get the exact metrics for the found text, so use best approximation to reduce size of rectangle
            int start_index;
            int end_index;

            //Establish the words from which the figures will be obtained
            GetTextPositionInMatchedWords(out start_index, out end_index);

            //Populate the properties from the selected word range
            PopulatePropertiesFromWordRange(start_index, end_index);
        }

        /// <summary>
        /// Turns the text's character position into word indexes by counting whitespace runs. For
        /// example, if the words read "Total due 12.50" and Text is "12.50", the leading "Total due
        /// " holds two runs, so start is 2, and the match holds none, so end is also 2.
        /// </summary>
        private void GetTextPositionInMatchedWords(out int start_index, out int end_index)
        {
            string matched_words_text = MatchedWords.Text;

            // Escaping makes the text match literally, so characters such as "." or "$" are not
            // read as regex syntax.
            string text_escaped = Regex.Escape(Text);

            var word_instance_search = Regex.Match(matched_words_text, text_escaped, RegexOptions.IgnoreCase);

            if (word_instance_search.Success)
            {
                var leading_text = matched_words_text.Substring(0, word_instance_search.Index);
                start_index = Regex.Matches(leading_text, @"\s+").Count;
                end_index = start_index + Regex.Matches(word_instance_search.Value, @"\s+").Count;
            }
            else
            {
                // If the text is not found, all words are used, which gives a larger area.
                start_index = 0;
                end_index = MatchedWords.Count - 1;
            }
        }

        /// <summary>
        /// The first word in the range seeds every value so that Min and Max have a real starting
        /// point. When start_index is at or beyond the word count, the properties keep their
        /// defaults of zero and an empty rectangle.
        /// </summary>
        private void PopulatePropertiesFromWordRange(int start_index, int end_index)
        {
            if (MatchedWords.Count > start_index)
            {
                this.MinimumCharacterConfidence = MatchedWords[start_index].Confidence;
                this.MinimumCharacterHeight = MatchedWords[start_index].Area.Height;
                this.MaximumCharacterHeight = MatchedWords[start_index].Area.Height;
                this.Area = MatchedWords[start_index].Area;
            }

            // The end is clamped to the last word, so an end index past the list is safe to pass.
            for (int i = start_index; i <= Math.Min(end_index, MatchedWords.Count - 1); i++)
            {
                this.MinimumCharacterConfidence = Math.Min(this.MinimumCharacterConfidence, MatchedWords[i].Confidence);
                this.MinimumCharacterHeight = Math.Min(this.MinimumCharacterHeight, MatchedWords[i].Area.Height);
                this.MaximumCharacterHeight = Math.Max(this.MaximumCharacterHeight, MatchedWords[i].Area.Height);
                this.Area = Rectangle.Union(this.Area, MatchedWords[i].Area);
            }
        }

        public string Text { get; set; }

        public Rectangle Area { get; private set; }

        public int MinimumCharacterConfidence { get; private set; }

        public int MinimumCharacterHeight { get; private set; }

        public int MaximumCharacterHeight { get; private set; }

        public int FoundAtWord { get; private set; }

        public OcrWordList MatchedWords { get; private set; }
    }
}

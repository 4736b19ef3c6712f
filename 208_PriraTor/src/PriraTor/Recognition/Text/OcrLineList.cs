/*
 * Holds OCR results as an ordered list of lines, each line a list of recognized words. The
 * word-based constructor copies the input into a working list and keeps pulling the next line out
 * of it until the list is empty. The loop only ends if each extraction removes at least one word.
 * Every word lookup walks the lines in order, so a word's global index counts all words on earlier
 * lines first. Text output joins the text of each line with a delimiter.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace PriraTor.Recognition.Text
{
    public sealed class OcrLineList : List<OcrWordList>
    {
        public OcrLineList() : base()
        {
        }

        public OcrLineList(IEnumerable<OcrWordList> lines)
        {
            AddRange(lines);
        }

        public OcrLineList(IEnumerable<RecognitionWord> words, Size image_resolution, double max_column_gap_in_inches)
        {
            // A null word sequence leaves the list empty.
            if (words != null)
            {
                var workingWords = new OcrWordList(words);

                while (workingWords.Count > 0)
                {
                    var line = workingWords.ExtractNextLine(image_resolution, max_column_gap_in_inches);
                    Add(line);
                }
            }
        }

        /// <summary>
        /// DefaultIfEmpty supplies Rectangle.Empty when there are no lines, because Aggregate with
        /// no seed throws on an empty sequence.
        /// </summary>
        public Rectangle Area => this
            .Select(line => line.Area)
            .DefaultIfEmpty(Rectangle.Empty)
            .Aggregate(Rectangle.Union);

        /// <summary>
        /// Lines whose area misses the region are skipped. Lines whose clipped copy has no words
        /// are dropped, so no empty lines are kept.
        /// </summary>
        public OcrLineList CloneLinesByRegion(Rectangle area) => new OcrLineList(
            from line in this
            where line.Area.IntersectsWith(area)
            select line.CloneWordsByRegion(area) into words
            where words.Any()
            select words);

        /// <summary>
        /// Counts words linearly across lines. With lines of 3 and 2 words, index 4 returns the
        /// second word of line two. Any index at or past the total throws.
        /// </summary>
        public RecognitionWord GetWord(int global_index)
        {
            int g = 0;
            for (int line = 0; line < Count; line++)
            {
                for (int word = 0; word < this[line].Count; word++)
                {
                    if (global_index == g)
                    {
                        return this[line][word];
                    }
                    else
                    {
                        g++;
                    }
                }
            }

            throw new Exception("No word found at index " + global_index);
        }

        public OcrWordList GetLineByWord(RecognitionWord word)
        {
            foreach (var line in this)
            {
                // IndexOf uses the list's equality comparison, unlike IndexOfWord, which compares
                // references.
                if (line.IndexOf(word) > -1)
                {
                    return line;
                }
            }

            throw new Exception("No line found with word: " + word.Text);
        }

        public OcrWordList Words
        {
            get
            {
                // Builds a new flat list on every call, so adding to or removing from the result
                // does not change these lines.
                var workingLine = new OcrWordList();
                foreach (var line in this)
                {
                    workingLine.AddRange(line);
                }

                return workingLine;
            }
        }

        public int WordCount => this.Sum(line => line.Count);

        public int IndexOfWord(RecognitionWord input)
        {
            int index = 0;

            // Search all line elements for a reference match against the input parameter pointer
            foreach (var line in this)
            {
                foreach (var word in line)
                {
                    if (ReferenceEquals(word, input))
                    {
                        return index;
                    }

                    index++;
                }
            }

            // Uses the same numbering as GetWord.
            return -1; // not found
        }

        static string LineToString(OcrWordList line, bool trim_trailing_white_space)
             => trim_trailing_white_space ? line.Text.Trim(' ') : line.Text;

        /// <summary>
        /// Lines joined with "\n", the separator the regex searches count words by.
        /// </summary>
        public string GetText() => GetText("\n");

        public string GetText(string line_delimiter, bool trim_trailing_white_space = true)
        {
            var lines = ConvertAll(line => LineToString(line, trim_trailing_white_space));
            var output = string.Join(line_delimiter, lines.ToArray());
            return output;
        }

        public OcrLineList DeepClone()
            => new OcrLineList(this.Select(i => i.DeepClone()));

        public void RemoveEmptyWords()
        {
            foreach (var line in this)
            {
                // Iterates backward so that RemoveAt does not shift words that have not yet been
                // checked.
                for (var i = line.Count - 1; i > -1; i--)
                {
                    if (line[i].CorrectedText == string.Empty || (line[i].Letters.Count == 0 && line[i].CorrectedText == null))
                    {
                        line.RemoveAt(i);
                    }
                }
            }
        }
    }
}

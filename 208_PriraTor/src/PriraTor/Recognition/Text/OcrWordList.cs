using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;

using PriraTor.Primitives.Extensions;
using PriraTor.Drawing.Extensions;

namespace PriraTor.Recognition.Text
{
  /// <summary>
  /// Use this list of RecognitionWords to clone and slice pieces of lines into tables
  /// </summary>
  public class OcrWordList : List<RecognitionWord>
  {
    /// <summary>
    /// Two font sizes within half a point of each other count as the same font when deciding
    /// whether a line continues or breaks.
    /// </summary>
    private const double MAXIMUM_FONT_SIZE_DEVIATION = 0.5;

    public OcrWordList() { }

    /// <summary>
    /// Null collections and null elements are dropped, so the list never holds a null word.
    /// </summary>
    public OcrWordList(IEnumerable<RecognitionWord> collection)
    {
      if (collection != null)
      {
        AddRange(collection.Where(x => x != null));
      }
    }

    /// <summary>
    /// Union of every word area; an empty list gives Rectangle.Empty rather than throwing from
    /// Aggregate.
    /// </summary>
    public Rectangle Area => this.Select(word => word.Area).DefaultIfEmpty(Rectangle.Empty).Aggregate(Rectangle.Union);

    /// <summary>
    /// Any word that overlaps the region is taken whole and deep-cloned, so edits to the result
    /// leave this list untouched.
    /// </summary>
    public OcrWordList CloneWordsByRegion(Rectangle area) => new OcrWordList(this.Where(w => w.Area.IntersectsWith(area)).Select(w => w.DeepClone()));

    /// <summary>
    /// Returns the upper-left x, align the other lines with x and a suitable left share. Note that the field name with the least left 
    /// value returned.
    /// </summary>
    /// <returns></returns>
    public RecognitionWord GetTopLeftWord()
    {
      // Callers such as ExtractNextLine must check Count first, because an empty list throws here.
      if (Count == 0) throw new Exception("Word list is empty");

      // start with the word that has the topmost co-ordinates
      var target_word = this.OrderBy(x => x.Area.Top).First();

      //Examime the remaining words and put all matched words to the 'target_line'
      var target_line = new List<RecognitionWord>(new[] {target_word});
      // Only words ending at or left of the topmost word can extend its line leftwards.
      var match_words = this.Except(target_line).Where(word => word.Area.Right <= target_word.Left).ToArray();

      //Examine neighbours along the same lines. If any one of the words is a match, then move on to the next word in the line until there
      //are no matches.
      var found_match = true;
      // Walk left one word at a time, each step taking the same-line word with the smallest Right,
      // until no candidate remains.
      while (found_match)
      {
        found_match = false;

        //Examine matching words against previously examined lines
        match_words = match_words.Except(target_line).Where(word => word.Area.Right <= target_word.Left).ToArray();

        //Look along the line for the next word to the left
        var next_word = match_words.Where(word => word.IsOnSameLineAs(target_word)).OrderBy(word => word.Area.Right).FirstOrDefault();
        if (next_word != null)
        {
          target_line.Add(next_word);

          target_word = next_word;
          found_match = true;
        }
      }

      // The walk may not end at the leftmost word, so the collected line is re-sorted by Left.
      var top_left_word = target_line.OrderBy(x => x.Area.Left).First();
      return top_left_word;
    }

    public void SortLeftToRight() => Sort((i, j) => i.Area.Left.CompareTo(j.Area.Left));
    
    /// <summary>
    /// Extracts a line from the list. The line is returned and removed from the source.
    /// </summary>
    /// <param name="image_resolution"></param>
    /// <param name="max_column_gap_in_inches"></param>
    /// <returns></returns>
    public OcrWordList ExtractNextLine(Size image_resolution, double max_column_gap_in_inches)
    {
      // An exhausted list returns null, which callers can use to stop looping.
      if (Count == 0) return null;

      var target_word = GetTopLeftWord();

      //Examime the remaining words and put all matched words to the 'target_line'
      var target_line = new OcrWordList(new[] { target_word });
      var next_word = target_word;

      // Candidates start at or right of the first word and are ordered by Left, so the line is
      // built left to right.
      var possible_line = new List<RecognitionWord>(
        this.Where(word =>
        {
          var result = false;
          if (word != target_word)
          {
            if (word.Left >= target_word.Area.Right)
            {
              result = word.IsOnSameLineAs(target_word);
            }
          }
          return result;
        })
        .OrderBy(word => word.Area.Left));

      //Examine neighbours along the same lines. If any one of the words is a match, then move on to the next word in the line until there
      //are no matches.
      while (possible_line.Any())
      {
        next_word = possible_line.FirstOrDefault();

        // Words overlapping the current word horizontally compete for one slot; the one whose
        // baseline is nearest the first word wins, and the rest are discarded.
        var available_words = possible_line.Where(word => word.Left <= next_word.Area.Right).ToArray();
        if (available_words.Count() > 1)
        {
          next_word = available_words.OrderBy(word => AbsoluteDistanceFromTargetBaseLine(word, target_word)).FirstOrDefault();
        }

        // Every competitor is removed, so each pass shrinks the list and the loop always ends.
        possible_line.RemoveAll(word => available_words.Contains(word));

        target_line.Add(next_word);
      }

      //Look for other words at the end of the line that are a significant distance from the those found on the target line.
      //This indicates that either the words are part of a check box or similar. Removing these extraneous words will improve the
      //output.
      //first we need to get the mean with of hall the characters on on the target line
      var mean_letter_width = target_line.SelectMany(word => word.Letters).Average(letter => letter.Area.Width);
      // The gap scan cuts the line after the first word whose neighbour is too far away or too
      // different in height.
      var found_gap = false;
      int i;
      for (i = 0; (i < target_line.Count) && !found_gap; i++)
      {
        if (i < (target_line.Count - 1) && (found_gap == false))
        {
          var current_word = target_line[i];
          next_word = target_line[i + 1];

          // The next word must be between 0.5 and 2.5 times this word's height, e.g. 20 px gives
          // 10 to 50 px.
          var word_height_upper_limit = current_word.Height + (current_word.Height * 1.5);
          var word_height_lower_limit = current_word.Height * 0.5;
          // By default the allowed gap is 20 mean letter widths, e.g. 8 px letters give 160 px.
          var gap_characters = mean_letter_width * 20;

          // A word ending in a colon looks like a field label, so its value may sit a full column
          // gap away: resolution width times inches, e.g. 300 x 2 = 600 px.
          if (Regex.IsMatch(current_word.Text ?? string.Empty, @"\w+:$", RegexOptions.IgnoreCase))
          {
            word_height_upper_limit = current_word.AverageCharHeight + (current_word.AverageCharHeight * 2.5);
            word_height_lower_limit = current_word.AverageCharHeight * 0.7;
            gap_characters = image_resolution.Width * max_column_gap_in_inches;
          }
          else if (current_word.FontSize > 0 && next_word.FontSize > 0 && Math.Abs(next_word.FontSize - current_word.FontSize) <= MAXIMUM_FONT_SIZE_DEVIATION)
          {
            //We can apply more aggressive matching for columns when the font alignment is the same.
            var epsilon_max_height = current_word.AverageCharHeight * 0.2;
            // With the same font and bottoms within a fifth of a character height, the allowed gap
            // grows to 50 letter widths.
            if (Math.Abs(next_word.Area.Bottom - current_word.Area.Bottom) <= epsilon_max_height)
            {
              gap_characters = mean_letter_width * 50;
            }
          }

          if (next_word.Left > (current_word.Area.Right + gap_characters))
          {
            found_gap = true;
          }

          // A height outside the range only breaks the line when font size is unknown on this word
          // or differs by more than the allowed deviation.
          if ((next_word.Height > word_height_upper_limit) || (next_word.Height < word_height_lower_limit))
          {
            var char_diff = next_word.FontSize - current_word.FontSize;
            if ((current_word.FontSize == 0) ||
              (Math.Abs(char_diff) > MAXIMUM_FONT_SIZE_DEVIATION))
            {
              found_gap = true;
            }
          }
        }

        // Words after index i are dropped; the loop's i++ then makes found_gap end the scan.
        if (found_gap)
        {
          //remove any words
          for (int j = target_line.Count - 1; j > i; j--)
          {
            target_line.RemoveAt(j);
          }
        }
      }

      //Remove the 'target line' from the source
      RemoveAll(x => target_line.Contains(x));

      return target_line;
    }

    /// <summary>
    /// Only spaces are trimmed; a null Text would throw here.
    /// </summary>
    private static string WordToString(RecognitionWord word) => word.Text.Trim(' ');

    public string Text
    {
      get
      {
        var words = ConvertAll(WordToString);
        return string.Join(" ", words.ToArray());
      }
    }

    /// <summary>
    /// Baselines are used when both words have one; otherwise the vertical centres are compared.
    /// </summary>
    private static int AbsoluteDistanceFromTargetBaseLine(RecognitionWord source_word, RecognitionWord target_word)
    {
      if (target_word.BaseLine > 0 && source_word.BaseLine > 0)
      {
        return Math.Abs(source_word.BaseLine - target_word.BaseLine);
      }

      return Math.Abs(source_word.Area.Center().Y - target_word.Area.Center().Y);
    }

    /// <summary>
    /// Returns a deep copy of the listroducing a deep copy of all of the elements. The only members that are not immutable are the letters and their 
    /// alternate unicode characters, so these need to be copied to make the access safe.
    /// </summary>
    /// <returns></returns>
    public OcrWordList DeepClone() => new OcrWordList(this.Select(i => i.DeepClone()));
  }

  public enum LetterSource
  {
    Unknown,
    ImageGearOcr,
    InternalOcr,
    SmartZoneOcr,
    SmartZoneIcr,
    PdfText,
    InternallyCreated,

    // Names the SmartZone recognition code (103) uses for its own OCR and ICR.
    Ocr = SmartZoneOcr,
    Icr = SmartZoneIcr,
    // Names Core (110) uses; new members.
    PdfTextLayer = PdfText,
  }
}

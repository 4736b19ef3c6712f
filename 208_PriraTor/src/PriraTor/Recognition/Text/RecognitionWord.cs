using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

using PriraTor.Primitives.Extensions;
using PriraTor.Drawing.Extensions;

namespace PriraTor.Recognition.Text
{
  public sealed class RecognitionWord
  {
    /// <summary>
    /// Never null: the setter replaces null with an empty list.
    /// </summary>
    private List<RecognitionLetter> _letters;

    /// <summary>
    /// This is the text from the OCR engine acting as a lookup key for the text after corrections have been made to it, for example by
    /// level2 selection rules, mapping lookups.
    /// NOTE: The idea is to allow the END-USER to correct the OCR text and see the results next time this the program is executed.
    /// </summary>
    public string CorrectedText { get; set; }


    //PERFORMANCE [FOR BATCH CLASS REUSE ONLY] COMMENTS: Things at at costly to compute, which make sense to put into cache (highly desirable for enterprise->batch class)
    /// <summary>
    /// Join all of the `Letters` together and return as a string
    /// </summary>
    public string Text
    {
      get
      {
        // Corrected text overrides the letters, so Text may not match Letters.
        if (CorrectedText != null)
        {
          return CorrectedText;
        }

        LoadCache();

        return _cachedText;
      }
    }

    /// <summary>
    /// Get the bounding area that encoloses all letters. It is done this was, because we need to count the rectangle areas to
    /// be added only once
    /// </summary>
    public Rectangle Area
    {
      get
      {
        LoadCache();

        return _cachedArea;
      }
    }

    /// <summary>
    /// If the OCR engine supports it, this is the average form the upper offset on the page that the characters appear on.
    /// This is different from using the `Top` property since we may want accuracy over code readability and furthermore the baseline is not nessisarily
    /// aligned with the upper coordinate.
    /// </summary>
    public int BaseLine
    {
      get
      {
        LoadCache();

        return _cachedBaseLine;
      }
    }

    /// <summary>
    /// Area and baseline both move, keeping them consistent; the cache is cleared because the
    /// letter count does not change.
    /// </summary>
    public void Offset(Point offset)
    {
      _letters.ForEach(letter =>
      {
        var area = letter.Area;
        area.Offset(offset);

        letter.Area = area;
        letter.BaseLine += offset.Y;
      });

      ClearCache();
    }

    /// <summary>
    /// Coordinates are divided, not multiplied, by the scale, e.g. X 600 with scale 2 becomes 300.
    /// </summary>
    public void Scale(double scale_x, double scale_y)
    {
      _letters.ForEach(letter =>
      {
        letter.Area = new Rectangle(
          (int)Math.Round((letter.Area.X / scale_x)),
          (int)Math.Round((letter.Area.Y / scale_y)),
          (int)Math.Round((letter.Area.Width / scale_x)),
          (int)Math.Round((letter.Area.Height / scale_y)));

        letter.BaseLine = (int)Math.Round((letter.BaseLine / scale_y));
      });

      ClearCache();
    }

    /// <summary>
    /// Font size is not cached, so no cache reset is needed.
    /// </summary>
    public void ScaleFont(double scale_by) => _letters.ForEach(letter => letter.FontSize *= scale_by);


    /// <summary>
    /// The left most coordinate of the word. Note that the processing can go in the reverse direction from right to left, or even vertically.
    /// </summary>
    public int Left => Area.Left;

    /// <summary>
    /// The top most coordinate of the word
    /// </summary>
    public int Top => Area.Top;

    /// <summary>
    /// Returns the width in pixels of the word on the page
    /// NOTE: the processing can go in the reverse direction from right to left, or even vertically.
    /// </summary>
    public int Width => Area.Width;

    /// <summary>
    /// Returns the hieght in pixels of all available characters in the word.
    /// 
    /// </summary>
    public int Height => Area.Height;

    private int _cachedLetterCount = -1;
    private string _cachedText = string.Empty;
    private Rectangle _cachedArea = Rectangle.Empty;

    private int _cachedBaseLine;
    private int _cachedConfidence;
    private int _cachedAverageCharHeight;

    /// <summary>
    /// Unlike the other cached values this does not call LoadCache, so it can be stale or zero
    /// until Text, Area, BaseLine or Confidence is read.
    /// </summary>
    public double AverageCharHeight => _cachedAverageCharHeight;

    /// <summary>
    /// Returns a confidence factor for the word at the lowest granularity, so if the characters have varying
    /// confidence, the lowest should always be returned.
    /// </summary>
    public int Confidence
    {
      get
      {
        LoadCache();

        return _cachedConfidence;
      }
    }

    /// <summary>
    /// Font details come from the first letter only.
    /// </summary>
    public bool FontBold => Letters.Any() && _letters[0].FontBold;

    public bool FontItalic => Letters.Any() && _letters[0].FontItalic;

    public string FontFamily => Letters.Any() ? _letters[0].FontFamily ?? string.Empty : string.Empty;

    public double FontSize => Letters.Any() ? _letters[0].FontSize : 0d;

    public OcrWordTypes Type { get; set; }

    public RecognitionWord() => _letters = new List<RecognitionLetter>();

    public List<RecognitionLetter> Letters
    {
      get => _letters;
      set
      {
        _letters = value ?? new List<RecognitionLetter>();
        ClearCache();
      }
    }

    public RecognitionLetter this[int index]
    {
      get => _letters[index];
      set { _letters[index] = value; ClearCache(); }
    }

    /// <summary>
    /// MemberwiseClone also copies the cache fields, which stay valid because the letter count is
    /// unchanged.
    /// </summary>
    public RecognitionWord DeepClone()
    {
      var copy = (RecognitionWord)MemberwiseClone();
      
      copy._letters = Letters.Select(i => i.DeepClone()).ToList();

      return copy;
    }

    /// <summary>
    /// Create a copy of the word having the ccharacters from position to position + count
    /// </summary>
    /// <param name="start"></param>
    /// <param name="count"></param>
    /// <returns></returns>
    public RecognitionWord Slice(int start, int count)
    {
      if (start < 0) throw new ArgumentOutOfRangeException(nameof(start), "start must be 0 or greater");
      // Together with the last check, this rules out any start at or past the end.
      if (start == _letters.Count) throw new ArgumentOutOfRangeException(nameof(start), "start must not be positioned after the last character");
      if (count < 1) throw new ArgumentOutOfRangeException(nameof(count), "count must be 1 or greater");
      if (start + count > _letters.Count) throw new ArgumentOutOfRangeException(nameof(count), "count must be not be greater than the remaining letters");

      var copy = (RecognitionWord)MemberwiseClone();
      // The Letters setter clears the copied cache, so values are recomputed for the slice.
      copy.Letters = Letters.Skip(start).Take(count).Select(w => w.DeepClone()).ToList();

      return copy;
    }

    public override string ToString() 
      => $"Text='{Text}' Confidence={Confidence:0.00}% Area='{Area}' BaseLine={BaseLine}";

    private void LoadCache()
    {
      // The cache is keyed only on letter count, so edits that keep the count need ClearCache.
      if (_cachedLetterCount == _letters.Count) return; //Word contents have not changed. So already have accurate details in cache.

      if (_letters.Count > 0)
      {
        _cachedText = new string(Letters.Select(l => l.Character).ToArray());

        // determine data representing the minimum area of the entire word
        _cachedArea = Letters.Select(l => l.Area).Aggregate(Rectangle.Union);

        // detmine min. confidence of any of the letters in the word
        _cachedConfidence = Letters.Min(l => l.Confidence);

        // calculate the vertical center of the word
        _cachedBaseLine = (int)Letters.Average(l => l.BaseLine);

        //calculate the average word height. This is can be used to determine dimensions for various purposes, such as determining if
        //a distant word exists at the end of a line.
        _cachedAverageCharHeight = (int)Letters.Average(l => l.Area.Height);
      }
      else
      {
        _cachedText = string.Empty;
        _cachedArea = Rectangle.Empty;
        _cachedConfidence = 0;
        _cachedBaseLine = 0;
        _cachedAverageCharHeight = 0;
      }

      _cachedLetterCount = _letters.Count;
    }

    /// <summary>
    /// -1 never equals a count, so the next read always recomputes.
    /// </summary>
    public void ClearCache() => _cachedLetterCount = -1;


    public static void SortWords(List<RecognitionWord> recognition_words, RecognitionWordSortMode sort_mode = RecognitionWordSortMode.StrictXY)
    {
      switch (sort_mode)
      {
        case RecognitionWordSortMode.LooseXY:
          recognition_words.Sort(RecognitionWordLoosePositionComparer.Compare);
          break;
        case RecognitionWordSortMode.StrictXY:
          recognition_words.Sort(RecognitionWordStrictPositionComparer.Compare);
          break;
      }
    }

    /// <summary>
    /// Examines the supplied word both vertically and horizontally and only returns
    /// true if the center point of BOTH axis are in view.
    /// </summary>
    /// <param name="word"></param>
    /// <returns></returns>
    public bool IsOnSameLineAs(RecognitionWord word)
    {
      // When both baselines are known, the match tolerance is half the other word's character
      // height, but never below 3 px.
      if (word.BaseLine > 0 && BaseLine > 0)
      {
        var char_height_epsilon = Convert.ToInt32(Math.Max(word.AverageCharHeight * 0.5, 3));
        return BaseLine.IsBetween(word.BaseLine - char_height_epsilon, word.BaseLine + char_height_epsilon);
      }

      // Without baselines, a match is this word's centre within the other's span, or tops or
      // bottoms within a fifth of a character height.
      var char_height_epsilon2 = Convert.ToInt32(word.AverageCharHeight * 0.2);
      var word_line = Area.Center().Y;
      if (word_line.IsBetween(word.Area.Top, word.Area.Bottom)) return true;

      if (Area.Bottom.IsBetween(word.Area.Bottom - char_height_epsilon2, word.Area.Bottom + char_height_epsilon2)) return true;

      if (Area.Top.IsBetween(word.Area.Top - char_height_epsilon2, word.Area.Top + char_height_epsilon2)) return true;

      return false;
    }

    /// <summary>
    /// This is a hack due to iDox Recogniser only supporting the extent of the ANSI character set (8859-1).
    /// Unicode contains lots of dash alternatives, so to improve the chances of finding region keywords containing 
    /// dashes without having a rule for every single alernative dash, all characters of this type are mapped to low byte '-'
    /// </summary>
    private static Dictionary<char, char> _charReplacements = new Dictionary<char, char>();

    public static void SimplifyUnicodeCharacters(List<RecognitionWord> words)
    {
      if (_charReplacements.Count == 0)
      {
        //Maps all of the following range of unicode character to ANSI 8859 '-' since 8859 is the LCD for the recogniser dependency
        //NOTE: new unicode are introduced over time and need to be added below
        _charReplacements.Add('‐', '-');
        _charReplacements.Add('‑', '-');
        _charReplacements.Add('‒', '-');
        _charReplacements.Add('–', '-');
        _charReplacements.Add('—', '-');
        _charReplacements.Add('―', '-');
        _charReplacements.Add('⁻', '-');
        _charReplacements.Add('₋', '-');
        _charReplacements.Add('−', '-');
        _charReplacements.Add('﹘', '-');
        _charReplacements.Add('﹣', '-');
        _charReplacements.Add('－', '-');
      }

      foreach (var word in words)
      {
        foreach (var letter in word.Letters)
        {
          char pseudo_char;
          // The original dash is appended to the alternates before being replaced, so it can still
          // be recovered.
          if (_charReplacements.TryGetValue(letter.Character, out pseudo_char))
          {
            //Bank the original character, because it is highly valued by some of the level2 Recognition actions
            letter.AlternateCharacters = (letter.AlternateCharacters?.AsEnumerable() ?? Enumerable.Empty<string>()).Append(letter.Character.ToString()).ToArray();

            letter.Character = pseudo_char;
            word.ClearCache();
          }
        }
      }
    }
  }
}

/*
 * Holds OCR output as letters grouped into words, and each word derives its text, box, baseline,
 * confidence and character height from its letters. RecognitionWord caches those derived values
 * and rebuilds them lazily in LoadCache, keyed on the letter count at the last rebuild. The
 * Letters setter, the indexer setter, Offset and Scale reset that key through ClearCache. Clone on
 * both classes copies the letter lists, so a copy can be edited without changing the original.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using PriraTor.WebApps.Ocr.Extensions;

namespace PriraTor.WebApps.Ocr.Recognition;

public class RecognitionLetter : ICloneable
{
	public RecognitionLetter()
	{
		AlternateCharacters = new List<string>();
	}

	public char Character { get; set; }

	/// <summary>
	/// List of alternate characters.
	/// </summary>
	public List<string> AlternateCharacters { get; set; }

	public int Confidence { get; set; }

	public Rectangle Area { get; set; }

	public int BaseLine { get; set; }
	
	public bool FontBold { get; set; }
	
	public bool FontItalic { get; set; }
	
	public string FontFamily { get; set; }
	
	public double FontSize { get; set; }

	/// <summary>
	/// MemberwiseClone shares the AlternateCharacters list, so it is replaced with a copy; a null
	/// list stays null.
	/// </summary>
	public object Clone()
	{
		RecognitionLetter clone = MemberwiseClone() as RecognitionLetter;
		clone.AlternateCharacters = AlternateCharacters?.ToList();
		return clone;
	}

	public override string ToString()
	{
		return $"Character='{Character}' Confidence={Confidence:0.00}%, Area='{Area}' BaseLine={BaseLine}";
	}
}

public class RecognitionWord : ICloneable
{
	private List<RecognitionLetter> _letters;
	private string _correctedText;


	public RecognitionWord()
	{
		_letters = new List<RecognitionLetter>();
	}

	public List<RecognitionLetter> Letters
	{
		get { return _letters; }
		// Assigning null stores an empty list, and any assignment forces the cached values to be
		// rebuilt.
		set { _letters = value ?? new List<RecognitionLetter>(); ClearCache(); }
	}

	public RecognitionLetter this[int index]
	{
		get { return _letters[index]; }
		set { _letters[index]= value; ClearCache(); }
	}

	public string Text
	{
		get 
		{
			// Text set through CorrectText takes precedence over the letters; passing null to
			// CorrectText returns to the letters' text.
			if(_correctedText != null)
				 return _correctedText;

            LoadCache();
			return _cachedText;
		}
	}

	public void CorrectText(string new_value)
	{
		_correctedText = new_value;
	}

	public Rectangle Area
	{
		get { LoadCache(); return _cachedArea; }
	}

	public int BaseLine
	{
		get { LoadCache(); return _cachedBaseLine; }
	}

	public void Offset(Point offset)
	{
		_letters.ForEach(letter => { var area = letter.Area; area.Offset(offset); letter.Area = area; letter.BaseLine += offset.Y; });
		ClearCache();
	}

	public void Scale(double scale_x, double scale_y)
	{
		// Divides rather than multiplies: scale_x 2 turns X 101 into 50.5, which Math.Round's
		// default round-to-even makes 50.
		int round(double x) { return (int)Math.Round(x); }
		_letters.ForEach(letter => {
			letter.Area = new Rectangle(round(letter.Area.X / scale_x), round(letter.Area.Y / scale_y), round(letter.Area.Width / scale_x), round(letter.Area.Height / scale_y));
			letter.BaseLine = round(letter.BaseLine / scale_y);
		});
		ClearCache();
	}

	public int Left => Area.Left;

	public int Top => Area.Top;

	public int Width => Area.Width;

	public int Height => Area.Height;

	public double AverageCharHeight
	{
		get { LoadCache(); return _cachedAverageCharHeight; }
	}

	public int Confidence
	{
		get { LoadCache(); return _cachedConfidence; }
	}
	
	public bool FontBold => _letters.Count > 0 && _letters[0].FontBold;
	
	public bool FontItalic => _letters.Count > 0 && _letters[0].FontItalic;
	
	public string FontFamily => _letters.Count > 0 ? _letters[0].FontFamily : "";
	
	/// <summary>
	/// Null when the word has no letters or the engine gave no size.
	/// </summary>
	public double? FontSize => _letters.Count > 0 && _letters[0].FontSize > 0 ? _letters[0].FontSize : null;

	/// <summary>
	/// The word's box in image pixels, built from its letters' area.
	/// </summary>
	public BoundingBox BoundingBox
	{
		get
		{
			var area = Area;
			return new BoundingBox(
				new Vector2(area.Left, area.Top),
				new Vector2(area.Right, area.Top),
				new Vector2(area.Left, area.Bottom),
				new Vector2(area.Right, area.Bottom));
		}
	}

	/// <summary>
	/// Angle of the word's baseline in degrees, where the engine reports one; null when unknown.
	/// </summary>
	public float? BaselineAngle { get; set; }

	public object Clone()
	{
		// Letters are cloned one by one; the cached fields and the corrected text are copied along
		// with the rest by MemberwiseClone.
		RecognitionWord clone = MemberwiseClone() as RecognitionWord;
		clone._letters = Letters.Select(letter => (RecognitionLetter)letter.Clone()).ToList();
		return clone;
	}

	public override string ToString()
	{
		return $"Text='{Text}' Confidence={Confidence:0.00}% Area='{Area}' BaseLine={BaseLine}";
	}

	private void LoadCache()
	{

		// The cache is only rebuilt when the letter count changes, so editing a letter in place
		// leaves stale values until ClearCache runs.
		if(_cachedLetterCount == _letters.Count)
			return;

        if(_letters.Count > 0)
		{
			_cachedText = new string(_letters.Select(l => l.Character).ToArray());
			// The area is the union of all letter boxes, and confidence is the weakest letter's,
			// so letters of 90, 75 and 88 give 75.
			_cachedArea = _letters.Select(l => l.Area).Aggregate(Rectangle.Union);
			_cachedConfidence = _letters.Min(l => l.Confidence);
			// Both averages are truncated to int: heights 10 and 13 average 11.5 and are cached as
			// 11.
			_cachedBaseLine = (int)Letters.Average(l => l.BaseLine);
			_cachedAverageCharHeight = (int)Letters.Average(l => l.Area.Height);
		}
		else
		{
			_cachedText = "";
			_cachedArea = Rectangle.Empty;
			_cachedConfidence = 0;
			_cachedBaseLine = 0;
			_cachedAverageCharHeight = 0;
		}
		_cachedLetterCount = _letters.Count;
	}

    private void ClearCache()
    {
        // -1 can never equal a list's count, so the next read rebuilds the cache.
        _cachedLetterCount = -1;
    }

	private int _cachedBaseLine;
	private int _cachedConfidence;
	private int _cachedAverageCharHeight;
	private int _cachedLetterCount = -1;
	private string _cachedText = "";
	private Rectangle _cachedArea = Rectangle.Empty;

	public bool IsOnSameLineAs(RecognitionWord word)
	{


		// When both baselines are known, they must lie within half the other word's average
		// character height, but at least 3: a height of 20 gives a tolerance of 10, so baseline
		// 100 matches 90 to 110.
		if(word.BaseLine > 0 && BaseLine > 0)
		{
			int tolerance = (int)Math.Max(word.AverageCharHeight * 0.5, 3);
			return BaseLine.IsBetween(word.BaseLine - tolerance, word.BaseLine + tolerance);
		}

		// vertical center that is in vertical range
		int tolerance2 = (int)(word.AverageCharHeight * 0.20);
		if (Area.Center().Y.IsBetween(word.Area.Top, word.Area.Bottom)) return true;

		if (Area.Bottom.IsBetween(word.Area.Bottom - tolerance2, word.Area.Bottom + tolerance2)) return true;
		if (Area.Top.IsBetween(word.Area.Top - tolerance2, word.Area.Top + tolerance2)) return true;
		return false;
    }
}

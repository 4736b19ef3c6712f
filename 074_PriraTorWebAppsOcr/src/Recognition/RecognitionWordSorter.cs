using System;
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.WebApps.Ocr.Recognition;

public enum RecognitionWordSortMode
{
	None,
	StrictXY,
	LooseXY,
	LeftToRightX
}

public static class RecognitionWordSorter
{
	internal static int CompareWordsPositionLoose(RecognitionWord word1, RecognitionWord word2) {
		var a = word1.Area;
		var b = word2.Area;

		const int below = -1;
		const int same = 0;
		const int above = 1;

		// Loose ordering: only boxes that do not overlap vertically are put in different rows;
		// overlapping ones are ordered left to right.
		if(a.Bottom < b.Top) return below;
		if(a.Top > b.Bottom) return above;
		
		if(a.Left < b.Left) return below;
		if(a.Left > b.Left) return above;
		
		if(a.Top < b.Top) return below;
		if(a.Top > b.Top) return above;

		return same;
	}
	
	internal static int CompareWordsPositionStrict(RecognitionWord word1, RecognitionWord word2) {
		var a = word1.Area;
		var b = word2.Area;

		const int below = -1;
		const int same = 0;
		const int above = 1;
		
		if(a.Bottom < b.Top) return below;
		if(a.Top > b.Bottom) return above;
		
		// Strict ordering also separates boxes whose vertical overlap is under half of the shorter
		// height, so a word starting lower on a slanted line sorts after it.
		if(a.Top <= b.Top && a.Bottom - b.Top < Math.Min(a.Height, b.Height) / 2) return below;
		if(a.Top > b.Top && b.Bottom - a.Top < Math.Min(a.Height, b.Height) / 2) return above;

		if(a.Left < b.Left) return below;
		if(a.Left > b.Left) return above;

		if(a.Top < b.Top) return below;
		if(a.Top > b.Top) return above;

		return same;
	}

	public static void SortWords(List<RecognitionWord> recognition_words, RecognitionWordSortMode sort_mode)
	{
		switch(sort_mode)
		{
			case RecognitionWordSortMode.None:
				return;

			case RecognitionWordSortMode.LooseXY:
				// List.Sort is not stable, so words that compare equal may swap places.
				recognition_words.Sort(CompareWordsPositionLoose);
				break;

			case RecognitionWordSortMode.StrictXY:
				recognition_words.Sort(CompareWordsPositionStrict);
				break;

			case RecognitionWordSortMode.LeftToRightX:
				recognition_words.Sort((word1, word2) => word1.Area.Left.CompareTo(word2.Area.Left));
				break;
		}
	}
}

/*
 * Orders recognised words for reading, in one of two ways. The first sorts a list in place with a
 * comparer chosen by RecognitionWordSortMode. The second groups the words into RecognitionLine
 * objects by chaining neighbours found through nextAdjacent, which compares the corners of each
 * word's BoundingBox. Both paths read only the words' positions, never their text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;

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
	/// <summary>
	/// Words whose boxes don't overlap vertically put the upper one first; overlapping ones are
	/// ordered by Left, then Top, and -1 places word1 earlier.
	/// </summary>
	internal static int CompareWordsPositionLoose(RecognitionWord word1, RecognitionWord word2) {
		var a = word1.Area;
		var b = word2.Area;

		const int below = -1;
		const int same = 0;
		const int above = 1;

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
		
		// Boxes that overlap vertically by less than half the smaller height still count as
		// separate rows: with a Top 0 and b Top 12, both 20 high, the overlap of 8 is under 10, so
		// a sorts first even if it lies further right.
		if(a.Top <= b.Top && a.Bottom - b.Top < Math.Min(a.Height, b.Height) / 2) return below;
		if(a.Top > b.Top && b.Bottom - a.Top < Math.Min(a.Height, b.Height) / 2) return above;

		if(a.Left < b.Left) return below;
		if(a.Left > b.Left) return above;

		if(a.Top < b.Top) return below;
		if(a.Top > b.Top) return above;

		return same;
	}

	/// <summary>
	/// Sorts in place; List.Sort is not stable, so words that compare equal may end in any order.
	/// </summary>
	public static void SortWords(List<RecognitionWord> recognition_words, RecognitionWordSortMode sort_mode)
	{
		switch(sort_mode)
		{
			case RecognitionWordSortMode.None:
				return;

			case RecognitionWordSortMode.LooseXY:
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

	/// <summary>
	/// Groups the words into lines in reading order: each line is seeded with the top-most remaining
	/// word and grown to the left, then to the right, with the nearest word on the same line (the
	/// line building of 056's DocumentWordSorter).
	/// </summary>
	public static IReadOnlyList<RecognitionLine> SortWords(IReadOnlyList<RecognitionWord> recognition_words)
	{
		var lines = new List<RecognitionLine>();
		// Seeds are taken by each box's highest corner; every placed word leaves remaining, so it
		// joins exactly one line.
		var remaining = recognition_words.OrderBy(x => x.BoundingBox.Points.Min(p => p.Y)).ToList();
		while (remaining.Count > 0)
		{
			var word = remaining[0];
			remaining.RemoveAt(0);
			var line = new RecognitionLine();
			line.Append(word);
			lines.Add(line);

			// Each step searches from the word just added, so the chain walks outward; rightward
			// growth restarts from the seed, and Prepend keeps left-to-right order.
			for (var left = nextAdjacent(word, remaining, toLeft: true); left != null; left = nextAdjacent(left, remaining, toLeft: true))
			{
				line.Prepend(left);
				remaining.Remove(left);
			}
			for (var right = nextAdjacent(word, remaining, toLeft: false); right != null; right = nextAdjacent(right, remaining, toLeft: false))
			{
				line.Append(right);
				remaining.Remove(right);
			}
		}
		return lines;
	}

	private static RecognitionWord nextAdjacent(RecognitionWord current, List<RecognitionWord> remaining, bool toLeft)
	{
		var box = current.BoundingBox;
		// Candidates are ordered by the gap between facing lower corners before filtering, so the
		// nearest word passing both tests wins; null if none passes.
		return remaining
			.Select(x => (word: x, box: x.BoundingBox))
			.OrderBy(x => toLeft ? Vector2.Distance(x.box.LowerRight, box.LowerLeft) : Vector2.Distance(x.box.LowerLeft, box.LowerRight))
			.Where(x => (toLeft ? isLeftOf(x.box, box) : isRightOf(x.box, box)) && isOnSameLine(x.box, box))
			.Select(x => x.word)
			.FirstOrDefault();
	}

	private static bool isLeftOf(BoundingBox a, BoundingBox b) =>
		Vector2.Distance(a.LowerLeft, b.LowerLeft) > Vector2.Distance(a.LowerRight, b.LowerLeft);

	private static bool isRightOf(BoundingBox a, BoundingBox b) =>
		Vector2.Distance(a.LowerRight, b.LowerRight) > Vector2.Distance(a.LowerLeft, b.LowerRight);

	/// <summary>
	/// Baselines more than 5 degrees apart never match; otherwise the tops or the baselines must lie
	/// within half the other word's height, unless the boxes overlap vertically.
	/// </summary>
	private static bool isOnSameLine(BoundingBox a, BoundingBox b)
	{
		var aBottom = new LineSegment(a.LowerLeft, a.LowerRight);
		var bTop = new LineSegment(b.UpperLeft, b.UpperRight);
		var bBottom = new LineSegment(b.LowerLeft, b.LowerRight);
		if (Math.Abs(aBottom.Angle - bBottom.Angle) > 5)
		{
			return false;
		}

		var topBottomDistance = bTop.ShortestDistanceToPoint(a.LowerLeft);
		var topTopDistance = bTop.ShortestDistanceToPoint(a.UpperLeft);
		var bottomBottomDistance = bBottom.ShortestDistanceToPoint(a.LowerLeft);
		var bottomTopDistance = bBottom.ShortestDistanceToPoint(a.UpperLeft);
		var threshold = (double)b.Height * 0.5;

		// This branch handles a box shifted far enough that one of its edges sits nearer b's
		// opposite edge: for level boxes 20 high, lowering a by 8 skips it and matches, while
		// lowering it by 15 fails both 10-pixel tests.
		if (bottomTopDistance < bottomBottomDistance || topBottomDistance < topTopDistance)
		{
			return topTopDistance < threshold || bottomBottomDistance < threshold;
		}
		return true;
	}
}

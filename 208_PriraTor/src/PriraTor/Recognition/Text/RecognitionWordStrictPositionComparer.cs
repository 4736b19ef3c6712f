/*
 * Orders recognition words top to bottom, then left to right, and serves as the StrictXY sort in
 * RecognitionWord.SortWords. Compare first tries baselines: when both are positive and within two
 * pixels, the words share a line and their left edges decide. Otherwise, or on a tie,
 * CompareWordAreas ranks words by vertical separation or by a small overlap, then by left, top,
 * right and bottom edges.
 */
using System;
using System.Drawing;

namespace PriraTor.Recognition.Text
{
  public static class RecognitionWordStrictPositionComparer
  {
    private const int BASELINE_EPSILON = 2;

    public static int Compare(RecognitionWord word1, RecognitionWord word2)
    {
      if (CanUseBaselines(word1, word2) && BaselineOrder(word1, word2) == 0)
      {
        var order = CompareWordOrderOnSameLine(word1, word2);
        return order != 0 ? order : CompareWordAreas(word1.Area, word2.Area);
      }

      return CompareWordAreas(word1.Area, word2.Area);
    }

    private static int CompareWordOrderOnSameLine(RecognitionWord word1, RecognitionWord word2)
    {
      return word1.Left.CompareTo(word2.Left);
    }

    private static int ComparePositions(int position1, int position2)
    {
      return position1 < position2 ? -1 : position1 > position2 ? 1 : 0;
    }

    private static int CompareWordAreas(Rectangle area1, Rectangle area2)
    {
      if (area1.Bottom < area2.Top)
        return -1;

      if (area1.Top > area2.Bottom)
        return 1;

      // Example: tops 10 and 25, both 20 high; the overlap of 30-25=5 is under half of 20, so the
      // first word ranks above.
      if ((area1.Top <= area2.Top) && ((area1.Bottom - area2.Top) < (Math.Min(area1.Height, area2.Height) / 2)))
        return -1;

      if ((area2.Bottom - area1.Top) < (Math.Min(area1.Height, area2.Height) / 2))
        return 1;

      var result = area1.Left.CompareTo(area2.Left);
      if (result != 0) return result;

      result = area1.Top.CompareTo(area2.Top);
      if (result != 0) return result;

      result = area1.Right.CompareTo(area2.Right);
      if (result != 0) return result;

      result = area1.Bottom.CompareTo(area2.Bottom);
      if (result != 0) return result;

      return 0;
    }

    private static bool CanUseBaselines(RecognitionWord word1, RecognitionWord word2) => word1.BaseLine > 0 && word2.BaseLine > 0;

    private static int BaselineOrder(RecognitionWord word1, RecognitionWord word2)
    {
      // Baselines 100 and 102 differ by 2, within the epsilon, so they count as one line.
      var order = word2.BaseLine - word1.BaseLine;
      if (Math.Abs(order) <= BASELINE_EPSILON) return 0;

      return order > 0 ? -1 : 1;
    }
  }
}

namespace PriraTor.Recognition.Text
{
  public static class RecognitionWordLoosePositionComparer
  {
    public static int Compare(RecognitionWord word1, RecognitionWord word2)
    {
      // Check that words are on the same line.
      var rc1 = word1.Area;
      var rc2 = word2.Area;
      // Words that do not overlap vertically are ordered by line; any overlap counts as the same
      // line.
      if (rc1.Bottom < rc2.Top)
      {
        return -1;
      }
      if (rc1.Top > rc2.Bottom)
      {
        return 1;
      }

      // Check left to right order.
      if (rc1.Left < rc2.Left)
      {
        return -1;
      }
      if (rc1.Left > rc2.Left)
      {
        return 1;
      }

      // If words left align, we will sort from top to bottom.
      if (rc1.Top < rc2.Top)
      {
        return -1;
      }
      if (rc1.Top > rc2.Top)
      {
        return 1;
      }

      return 0;
    }
  }
}

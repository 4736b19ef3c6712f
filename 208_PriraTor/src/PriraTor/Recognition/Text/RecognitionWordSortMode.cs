namespace PriraTor.Recognition.Text
{
  /// <summary>
  /// None leaves the list as it is; SortWords does nothing for it.
  /// </summary>
  public enum RecognitionWordSortMode
  {
    None,		   // don't sort at all
    StrictXY,		// sort words into lines and within a line sort them into sequence
    LooseXY,			// sort words into lines, but sequence within each line is determined by engine
    // Names Core (110) uses; new members.
    ByArea = 3,
    ByYX = 4,
    LeftToRightTopToBottom = 5,
    Reverse = 6,
    TopLine = 7,
    ZonesReadingDirection = 8,
  }
}

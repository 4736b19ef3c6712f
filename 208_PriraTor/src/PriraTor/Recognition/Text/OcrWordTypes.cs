namespace PriraTor.Recognition.Text
{
  /// <summary>
  /// Word is zero and is the default for new words.
  /// </summary>
  public enum OcrWordTypes
  {
    Word,
    Line,
    Block,

    // Names the recognition engine code (103) uses to mark word, line and page ends.
    WordStart,
    WordEnd,
    LineEnd,
    EndOfLine = LineEnd,
    EndOfPage,
    // Names Core (110) uses; new members.
    EndOfBlock = 7,
    EndOfParagraph = 8,
    Inline = 9,
    NewLine = 10,
    Paragraph = 11,
  }
}

namespace PriraTor.Recognition.Text
{
  /// <summary>
  /// Word is zero and is the default for new words.
  /// </summary>
  public enum OcrWordTypes
  {
    Word,
    Line,
    Block
  }
}

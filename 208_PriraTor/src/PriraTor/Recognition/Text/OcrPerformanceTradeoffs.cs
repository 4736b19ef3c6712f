namespace PriraTor.Recognition.Text
{
  /// <summary>
  /// Ordered from most accurate to fastest.
  /// </summary>
  public enum OcrPerformanceTradeoffs
  {
    Accurate, // Ensures the most accurate OCR
    Balanced, // Striaks a balance between speed and accuracy
    Fast,     // Most speed, but least accuracy
    ShortProcess = Fast
  }
}

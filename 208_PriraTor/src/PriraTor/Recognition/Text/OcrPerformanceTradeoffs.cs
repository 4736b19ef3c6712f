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
    ShortProcess = Fast,
    // Names Core (110) uses; new members.
    Accuracy = Accurate,
    AccuracyOverSpeed = Accurate,
    BestAvailable = 5,
    HighAccuracy = Accurate,
    ImprovedAccuracy = 7,
    Quality = 8,
    Slow = 9,
    Speed = Fast,
    SpeedOverAccuracy = Fast,
  }
}

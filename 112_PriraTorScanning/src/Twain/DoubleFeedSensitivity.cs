namespace PriraTor.Scanning.Twain;

/// <summary>
/// Values go from least sensitive (0) to most sensitive (2), so comparisons follow that order.
/// </summary>
internal enum DoubleFeedSensitivity
{
    Low = 0, // Low
    Medium = 1, // Medium
    High = 2 // High
}

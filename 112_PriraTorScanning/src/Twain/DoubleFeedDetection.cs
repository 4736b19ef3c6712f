namespace PriraTor.Scanning.Twain;

/// <summary>
/// Ultrasonic is 0, so it is also the value of default(DoubleFeedDetection).
/// </summary>
internal enum DoubleFeedDetection
{
    Ultrasonic = 0, // Ultrasonic
    ByLength = 1, // By length
    Infrared = 2, // Infrared
}

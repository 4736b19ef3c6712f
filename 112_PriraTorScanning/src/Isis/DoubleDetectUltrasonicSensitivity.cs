namespace PriraTor.Scanning.Isis;

/// <summary>
/// Set the sensitivity of the ultrasonic double detect.  Available only on scanners with built-in ultrasonic double-feed detect.
/// </summary>
internal enum DoubleDetectUltrasonicSensitivity
{
    /// <summary>
    /// Disable the double-feed detect
    /// </summary>
    Disabled = 0,

    /// <summary>
    /// Low sensitivity
    /// </summary>
    Low = 1,

    /// <summary>
    /// Medium sensitivity
    /// </summary>
    Medium = 2,

    /// <summary>
    /// High sensitivity
    /// </summary>
    High = 3
}

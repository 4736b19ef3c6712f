namespace PriraTor.Scanning;

/// <summary>
/// Outcome of the scan operation
/// </summary>
public enum ScannerResult
{
    /// <summary>
    /// User cancelled the selection/user interface
    /// </summary>
    UserCancelled = 0,

    Cancelled = UserCancelled,

    /// <summary>
    /// Scanner Success
    /// </summary>
    Success = 1,

    /// <summary>
    /// Error receiving data from scanner
    /// </summary>
    ScannerError = 2,

    /// <summary>
    /// Paper Jam
    /// </summary>
    PaperJam = 3,

    /// <summary>
    /// Paper double feed detected
    /// </summary>
    PaperDoubleFeed = 4,

    // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
    AdfAFed = 5,
    AdfBFed = 6,
    Failure = ScannerError,
    None = 7,
}

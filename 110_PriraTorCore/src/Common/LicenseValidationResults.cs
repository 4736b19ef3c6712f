namespace PriraTor.Core.Common;

public enum LicenseValidationResults
{
    /// <summary>
    /// Unknown is zero, so it is the value before any validation runs.
    /// </summary>
    Unknown = 0,
    Invalid,
    Valid,
    ExitApplication,

    // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
    Cancelled = 4,
    Failed = Invalid,
    Success = Valid,
}

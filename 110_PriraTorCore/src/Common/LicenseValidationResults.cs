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
}

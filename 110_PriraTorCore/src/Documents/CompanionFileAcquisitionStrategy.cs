namespace PriraTor.Core.Documents;

/// <summary>
/// Copy is zero, so it is the default value.
/// </summary>
public enum CompanionFileAcquisitionStrategy
{
    Copy,
    Move,
    // Members Core uses (added for the build).
    Local,
}

namespace PriraTor.WebApps.Administration.Pages.Indexing;

/// <summary>
/// Criterion that picks the next document to auto-open. None turns it off.
/// </summary>
public enum AutoOpenType
{
    None,
    Created,
    Size,
    Alphabetical,
    Position,

    // Names read by the legacy page conversion (017 LegacyProcessDisplayConfiguration) and the web
    // app (089 ProcessCompletedHandler). Off is None (see the summary above); CreationDate and
    // FileSize name the same criteria as Created and Size. FileModified and Name have no
    // counterpart above, so they are new values; FileName is Name.
    Off = None,
    CreationDate = Created,
    FileSize = Size,
    FileModified = Position + 1,
    Name,
    FileName = Name
}

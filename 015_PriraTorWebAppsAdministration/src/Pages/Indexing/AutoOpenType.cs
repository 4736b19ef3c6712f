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
    // FileModified (the legacy "newest"/"oldest") name the same criterion as Created, and
    // FileSize the same as Size. Name has no counterpart above, so it is a new value; FileName is Name.
    Off = None,
    CreationDate = Created,
    FileSize = Size,
    FileModified = CreationDate,
    Name = Position + 1,
    FileName = Name
}

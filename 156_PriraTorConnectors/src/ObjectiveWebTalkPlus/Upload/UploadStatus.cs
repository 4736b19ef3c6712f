namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Upload;

/// <summary>
/// Enumerates the possible upload outcomes of an Objective Upload request
/// </summary>
internal enum UploadStatus
{
    /// <summary>
    /// Lists the outcomes of an upload, with an unauthorised result kept apart from a general
    /// error.
    /// </summary>
    Success,
    Cancelled,
    Unauthorised,
    Error
}

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Upload;

/// <summary>
/// Indicates the possible states or a document
/// </summary>
public enum DocumentStates
{
    /// <summary>
    /// Lists the states a document can be given.
    /// </summary>
    Draft,
    Publish,
    Current
}

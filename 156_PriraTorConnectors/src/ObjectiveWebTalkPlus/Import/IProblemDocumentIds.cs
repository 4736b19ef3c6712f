namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Import;

/// <summary>
/// Holds the ids of documents that ran into problems during import.
/// </summary>
public interface IProblemDocumentIds
{
    int Count { get; }

    /// <summary>
    /// Determines whether a specified document id is already contained within the collection
    /// </summary>
    /// <param name="document_id">The document id to query</param>
    bool Contains (string document_id);
    /// <summary>
    /// Adds one id to the collection; Contains can be used first to check for it.
    /// </summary>
    void Add (string document_id);
}

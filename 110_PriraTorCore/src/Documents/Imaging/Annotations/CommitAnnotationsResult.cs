namespace PriraTor.Core.Documents.Imaging.Annotations;

/// <summary>
/// Reports whether committing annotations wrote a new page render.
/// </summary>
public class CommitAnnotationsResult
{
    
    /// <summary>
    /// True when the page was modified and saved back to the batch repository.
    /// </summary>
    public bool PageWasModified { get; set; }
}

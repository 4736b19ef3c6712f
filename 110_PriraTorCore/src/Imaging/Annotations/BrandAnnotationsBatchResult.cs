namespace PriraTor.Core.Imaging.Annotations;

public class BrandAnnotationsBatchResult
{
    /// <summary>
    /// Success is derived only from the message, so setting any non-empty ErrorMessage marks the
    /// batch as failed.
    /// </summary>
    public bool Succeeded => string.IsNullOrEmpty(ErrorMessage);

    public string ErrorMessage { get; set; } = string.Empty;

    public required List<BrandAnnotationsPageResult> Pages { get; init; }

    /// <summary>
    /// If true and the operation failed, this indicates the user cancelled it deliberately (ie not due to an error).
    /// </summary>
    public bool UserCancelled { get; set; }
}

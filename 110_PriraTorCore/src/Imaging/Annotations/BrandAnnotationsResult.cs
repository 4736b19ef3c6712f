/*
 * Outcome of a branding operation, with the annotation list and error text starting empty rather
 * than null.
 */
namespace PriraTor.Core.Imaging.Annotations;

public class BrandAnnotationsResult
{
    public List<BrandedAnnotationInfo> BrandedAnnotations { get; set; } = new();

    public BrandAnnotationsOutcome Outcome { get; set; }

    public string ErrorMessage { get; set; } = string.Empty;
}

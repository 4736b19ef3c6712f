/*
 * Outcome of branding one page: its page number, branded annotations, error text and save path,
 * with the list and strings starting empty rather than null.
 */
namespace PriraTor.Core.Imaging.Annotations;

public class BrandAnnotationsPageResult
{
    public List<BrandedAnnotationInfo> BrandedAnnotations { get; set; } = new();

    public BrandAnnotationsOutcome Outcome { get; set; }

    public string ErrorMessage { get; set; } = string.Empty;

    public int PageNumber { get; set; }

    public string SavePath { get; set; } = string.Empty;
}

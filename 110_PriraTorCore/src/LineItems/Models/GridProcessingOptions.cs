/*
 * Carries grid processing settings: a headless flag and the automatic validation-error handling
 * mode.
 */
namespace PriraTor.Core.LineItems.Models;

public class GridProcessingOptions
{
    public bool IsHeadless { get; set; }

    public AutoValidationErrorHandling AutoValidationErrorHandling { get; set; }
}

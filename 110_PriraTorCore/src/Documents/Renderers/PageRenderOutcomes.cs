/*
 * Page render outcomes; Failure is zero, so a default value reads as Failure.
 */
namespace PriraTor.Core.Documents.Renderers;

public enum PageRenderOutcomes
{
    Failure = 0,
    Success = 1,
    FallbackRenderRequired = 2
}

/*
 * Describes a PDF generator that selects fields through include and exclude lists and may add
 * unmatched metadata.
 */
namespace PriraTor.WebApps.Administration.Pages.Forms.Generator
{
    public interface IPdfGenerator : IGenerator
    {
        bool IncludeUnmatchedMetadata { get; }
        
        IPdfRenderFieldSelection Selection { get; }
    }
}

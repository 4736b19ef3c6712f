/*
 * Flags whether documents may be split and whether they may be merged.
 */
namespace PriraTor.WebApps.Administration.Pages.Indexing;

public interface IDocumentTransform
{
    bool Split { get; }
    bool Merge { get; }
}

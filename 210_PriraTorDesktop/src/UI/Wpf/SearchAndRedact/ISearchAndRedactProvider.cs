/*
 * Redacts pages asynchronously using a search profile, reports progress through items from a
 * factory, and returns a batch result.
 */
using System.Threading.Tasks;
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Core.Imaging.Annotations;

namespace PriraTor.Desktop.UI.Wpf.SearchAndRedact
{
    internal interface ISearchAndRedactProvider
    {
        Task<RedactWordsBatchResult> RedactPagesAsync(SearchProfile search_profile, IItemProgressFactory item_progress_factory);
    }
}

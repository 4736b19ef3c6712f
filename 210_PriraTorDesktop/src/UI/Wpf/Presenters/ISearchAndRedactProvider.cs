/*
 * Contract for redacting pages asynchronously from a search profile with a progress factory,
 * returning a batch result.
 */
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Core.Imaging.Annotations;
using System.Threading.Tasks;

namespace PriraTor.Desktop.UI.Wpf.Presenters
{
    internal interface ISearchAndRedactProvider
    {
        Task<RedactWordsBatchResult> RedactPagesAsync(SearchProfile search_profile, IItemProgressFactory item_progress_factory);
    }
}

/*
 * Implements the word-list browser without any user interaction: Execute always reports failure
 * and returns no discovery result.
 */
using PriraTor.Core.Common;
using PriraTor.Discovery;
using PriraTor.Kfis.Contexts;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Core.Recognition.Discovery
{
    internal class NullOcrWordListBrowser : IOcrWordListBrowser
    {
        public (bool success, DiscoverResult? result) Execute(IKfiFieldContext field_context, AppContext app_context, IWrappedWindowReference owner)
        {
            return (false, null);
        }
    }
}

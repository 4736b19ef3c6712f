// Written for the build (not shipped): lets the operator pick a discovered word for a field (the desktop's
// OcrWordListBrowser; NullOcrWordListBrowser where there is no screen).
using PriraTor.Core.Common;
using PriraTor.Discovery;
using PriraTor.Kfis.Contexts;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Core.Recognition.Discovery;

public interface IOcrWordListBrowser
{
    (bool success, DiscoverResult? result) Execute(IKfiFieldContext field_context, AppContext app_context, IWrappedWindowReference owner);
}

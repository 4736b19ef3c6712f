/*
 * Exposes the core AppContext, which the alias picks over System.AppContext, and whether the code
 * is running as a service.
 */
using PriraTor.Core.Common;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Desktop.Testing
{
    internal interface ITestContainer
    {
        AppContext AppContext { get; }

        bool IsService { get; }
    }
}

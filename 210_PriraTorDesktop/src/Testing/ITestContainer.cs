using PriraTor.Core.Common;

namespace PriraTor.Desktop.Testing
{
    internal interface ITestContainer
    {
        AppContext AppContext { get; }

        bool IsService { get; }
    }
}

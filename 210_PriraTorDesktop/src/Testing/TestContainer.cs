using PriraTor.Core.Common;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Desktop.Testing;

/// <summary>
/// Acts as a container for materials testing relies on, so that it can use "proper"
/// hosting and "awaiter" services when there's nothing available otherwise.
/// </summary>
internal class TestContainer: ITestContainer
{
    /// <summary>
    /// Shared application context that test steps reach through the processor's Container.
    /// </summary>
    public required AppContext AppContext { get; init; }
    public bool IsService { get; init; } = false;
}

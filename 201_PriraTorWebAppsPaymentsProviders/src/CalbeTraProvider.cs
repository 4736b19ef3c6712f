/*
 * Describes a test payment provider whose capability list is built once, when the type is
 * initialized, from the charge and capture test capabilities.
 */
namespace PriraTor.WebApps.Payments.Providers.CalbeTra;

public class CalbeTraProvider : IProvider
{
    public static IProviderCapability[] StaticCapabilities = [..getCapabilities()];

    private static IEnumerable<IProviderCapability> getCapabilities()
    {
        yield return TestCharge.Instance;
        yield return TestCapture.Instance;
    }

    public string Id { get; } = "prirator";
    public string Name { get; } = "PriraTor Test Provider";
    public string Description { get; } = "For testing of payment gateways, and configuration";
    public string Website { get; } = "https://vendor.example";
    
    /// <summary>
    /// Every instance returns the same static array rather than a new one.
    /// </summary>
    public IProviderCapability[] Capabilities => StaticCapabilities;
}

// Written for the build: 089's PaymentsModule scans this provider's assembly for its provider modules, as it does
// the other payment providers' (078's Merchant Warrior). The Blackbaud provider itself was not shipped: the type
// names the provider, and its assembly holds no module and no payment capability, so the payment service lists
// no Blackbaud instance and takes no payment through it.
namespace PriraTor.WebApps.Payments.Providers.Blackbaud;

public class BlackbaudProvider : IProvider
{
    public string Id { get; } = "blackbaud";
    public string Name { get; } = "Blackbaud";
    public string Description { get; } = "Payments through Blackbaud (not part of this build)";
    public string Website { get; } = "https://www.blackbaud.com";

    public IProviderCapability[] Capabilities { get; } = Array.Empty<IProviderCapability>();
}

// Written for the build: 089's PaymentsModule scans this provider's assembly for its provider modules, as it does
// the other payment providers' (078's Merchant Warrior). The Stripe provider itself was not shipped: the type
// names the provider, and its assembly holds no module and no payment capability, so the payment service lists
// no Stripe instance and takes no payment through it.
namespace PriraTor.WebApps.Payments.Providers.Stripe;

public class StripeProvider : IProvider
{
    public string Id { get; } = "stripe";
    public string Name { get; } = "Stripe";
    public string Description { get; } = "Payments through Stripe (not part of this build)";
    public string Website { get; } = "https://stripe.com";

    public IProviderCapability[] Capabilities { get; } = Array.Empty<IProviderCapability>();
}

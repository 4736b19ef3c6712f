namespace PriraTor.WebApps.Payments.Providers.MerchantWarrior;

public class MerchantWarriorProvider : IProvider
{
    /// <summary>
    /// Built once at type initialization; ProcessPayment takes the first capability whose Id matches.
    /// </summary>
    public static IProviderCapability[] StaticCapabilities = [RecurringChargeCapability.Instance];

    public string Id { get; } = "merchantwarrior";
    public string Name { get; } = "Merchant Warrior";
    public string Description { get; } = "Card payments and recurring bills through Merchant Warrior";
    public string Website { get; } = "https://www.merchantwarrior.com";

    public IProviderCapability[] Capabilities => StaticCapabilities;
}

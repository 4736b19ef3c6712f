/*
 * Defines the charge test capability with id "test": three required settings (text, secret and a
 * checkbox select with options a, b and c), marked as able to charge. Apart from the id, name,
 * description and charge flag it is the same as TestCapture. A single instance is built once and
 * shared.
 */
using PriraTor.WebApps.Payments.Modules.Capabilities;
using PriraTor.WebApps.Payments.Settings;

namespace PriraTor.WebApps.Payments.Providers.CalbeTra;

internal static class TestCharge
{
    /// <summary>
    /// Created during static initialization, so CalbeTraProvider always receives this same object.
    /// </summary>
    public static IProviderCapability Instance { get; } = createCapability();

    private static IProviderCapability createCapability()
    {
        return CapabilityBuilder.Create()
            .WithId("test")
            .WithName("Test Capaibility")
            .WithDescription("Test Capability for PriraTor Test Provider")
            .WithSettings(builder => builder
                .AddSetting(new TextProviderSetting
                {
                    Id = "text",
                    Name = "Text",
                    Description = "Text Box",
                    Required = true
                })
                .AddSetting(new SecretProviderSetting
                {
                    Id = "secret",
                    Name = "Secret",
                    Description = "Secret Text Box",
                    Required = true
                })
                .AddSetting(new SelectProviderSetting
                {
                    Id = "select",
                    Name = "Select",
                    Description = "Select Checkboxes",
                    Type = SelectProviderSettingType.Checkbox,
                    Required = true,
                    Options = new Dictionary<string, string>
                    {
                        ["a"] = "Option A",
                        ["b"] = "Option B",
                        ["c"] = "Option C"
                    }
                })
            )
            .CanCharge(true)
            .Build();
    }
}

/*
 * Simulates payment processing without any outside call. ProcessPayment looks up the requested
 * capability on the provider and returns a failed response if it is absent. Otherwise it builds a
 * result from the incoming settings: the "success" connection setting decides the outcome, the
 * "message" payment setting becomes the message, and a fresh GUID serves as the reference. The
 * connection settings are echoed back as metadata. The connection form offered to administrators
 * is the fixed MockSettings list.
 */
using PriraTor.WebApps.Administration.Pages.Forms;
using PriraTor.WebApps.Core.Payments;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Values;
using PriraTor.WebApps.Payments.Modules;
using PriraTor.WebApps.Payments.Operations;
using PriraTor.WebApps.Payments.Settings;
using PriraTor.WebApps.Util.Filter;
using Newtonsoft.Json.Linq;

namespace PriraTor.WebApps.Payments.Providers.CalbeTra;

public class CalbeTraProviderModule : IProviderModule
{
    private static ProviderSetting[] getConnectionSettings()
    {
        return MockSettings;
    }
    
    /// <summary>
    /// The "success" select is the only setting here that changes the result of ProcessPayment;
    /// "message" is optional and is read from payment settings, not from this list.
    /// </summary>
    private static ProviderSetting[] MockSettings { get; } =
    [
        new TextProviderSetting
        {
            Id = "text",
            Name = "Test text setting",
            Description = "Test text setting input"
        },
        new SecretProviderSetting
        {
            Id = "secret",
            Name = "Test secret key",
            Description = "Test secret setting input"
        },
        new TextProviderSetting()
        {
            Id = "message",
            Name = "Response Message",
            Description = "Transaction response message",
            Required = false
        },
        new SelectProviderSetting()
        {
            Id = "success",
            Name = "Should Succeed?",
            Description = "Whether the transaction should fail or not",
            Options = new Dictionary<string, string>
            {
                ["fail"] = "Fail",
                ["succeed"] = "Succeed"
            }
        }
    ];
    
    public IProvider Provider { get; } = new CalbeTraProvider();
    /// <summary>
    /// This instance initializer runs after static initialization, so MockSettings is already
    /// populated, and every module instance shares that one array.
    /// </summary>
    public ProviderSetting[] Connection { get; }  = getConnectionSettings();

    public async Task<ProviderResponse> ProcessPayment(PaymentContext context, CancellationToken ct)
    {
        // Ids are compared with string ==, so the match is case-sensitive and ordinal; "test"
        // finds TestCharge and "capture" finds TestCapture.
        var capability = Provider.Capabilities.FirstOrDefault(p => p.Id == context.CapabilityId);
        if (capability is null)
            return new ProviderResponse() { Message = $"Could not find provider capability {context.CapabilityId}", IsSuccess = false, Timestamp = DateTimeOffset.UtcNow};

        return new ProviderResponse()
        {
            IsSuccess = context.Connection.FirstOrDefault(s => s.Id == "success")?.Values.Contains("fail") != true,
            Reference = Guid.NewGuid().ToString(),
            IsCharge = capability.CanCharge,
            Timestamp = DateTimeOffset.UtcNow,
            Message = context.Settings.FirstOrDefault(s => s.Id == "message")?.Value,
            Data = new MetadataCollection
            {
                new SingleMetadataItem("timestamp", DateTime.UtcNow.ToString("O")),
                new ObjectMetadataItem("context")
                {
                    new SingleMetadataItem("providerId", context.ProviderId),
                    new SingleMetadataItem("capabilityId", context.CapabilityId)
                },
                new CollectionMetadataItem("connectionSettings", context.Connection.Select(s =>
                {
                    // Each connection setting becomes an object named by its Id, holding both its
                    // single Value and its list of Values.
                    var item = new ObjectMetadataItem(s.Id);
                    item.Add(new SingleMetadataItem("value", s.Value));
                    item.Add(new CollectionMetadataItem("values", s.Values.Select(v => new SingleMetadataItem("value", v))));
                    return item;
                }))
            }
        };
    }

    public JObject GenerateFieldSettings(
        string capabilityId, 
        IEnumerable<SettingValue> connection, 
        IEnumerable<SettingValue> payment, 
        IFilterContext filter,
        IPayments paymentPage)
    {
        // Returns an empty object whatever inputs are passed.
        return new JObject();
    }
}

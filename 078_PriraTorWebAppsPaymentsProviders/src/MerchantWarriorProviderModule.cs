/*
 * Exposes the provider and its connection settings, charges cards by posting form requests to the
 * Merchant Warrior API and reading its XML replies, and builds the settings the payment field
 * needs in the browser. ProcessPayment merges the credentials, the currency, the card token from
 * the charge data and the capability's settings into one field set that is sent with every call.
 * Each reply's elements are kept as metadata on the response. One static HttpClient is shared by
 * all instances and calls.
 */
using System.Globalization;
using System.Xml.Linq;
using PriraTor.WebApps.Administration.Pages.Forms;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Values;
using PriraTor.WebApps.Payments.Modules;
using PriraTor.WebApps.Payments.Operations;
using PriraTor.WebApps.Payments.Settings;
using PriraTor.WebApps.Util.Filter;
using Newtonsoft.Json.Linq;

namespace PriraTor.WebApps.Payments.Providers.MerchantWarrior;

/// <summary>
/// Runs the recurring charge capability against the Merchant Warrior API at the instance's address: the
/// card the payment field's payframe tokenised (payframeToken/payframeKey in the charge data) is charged
/// the immediate amount first, when one is set, and only when that is approved is the recurring bill added.
/// </summary>
public class MerchantWarriorProviderModule : IProviderModule
{
    /// <summary>
    /// Static, so every payment reuses one client. The address comes from the connection settings
    /// on each call, so no base address is set here.
    /// </summary>
    private static readonly HttpClient _client = new();

    private static ProviderSetting[] ConnectionSettings { get; } =
    [
        new TextProviderSetting
        {
            // These ids are the keys that ProcessPayment, GenerateFieldSettings and post read
            // back.
            Id = "apiUrl",
            Name = "API Address",
            Description = "Address of the Merchant Warrior API, e.g. https://api.merchantwarrior.com/",
            Required = true
        },
        new TextProviderSetting
        {
            Id = "merchantUUID",
            Name = "Merchant UUID",
            Description = "The merchant's UUID",
            Required = true
        },
        new SecretProviderSetting
        {
            Id = "apiKey",
            Name = "API Key",
            Description = "The merchant's API key",
            Required = true
        },
        // The Apple Pay merchant session's environment (089's GetMerchantSessionRequestHandler).
        new SelectProviderSetting
        {
            Id = "environment",
            Name = "Environment",
            Description = "The Merchant Warrior environment of the Apple Pay merchant session",
            Required = false,
            Options = new Dictionary<string, string> { { "production", "Production" }, { "camp", "CAMP (test)" } }
        }
    ];

    public IProvider Provider { get; } = new MerchantWarriorProvider();
    public ProviderSetting[] Connection { get; } = ConnectionSettings;

    public async Task<ProviderResponse> ProcessPayment(PaymentContext context, CancellationToken ct)
    {
        // An unknown capability id answers with a failed response instead of throwing, and no
        // request is sent.
        var capability = Provider.Capabilities.FirstOrDefault(p => p.Id == context.CapabilityId);
        if (capability is null)
            return new ProviderResponse { Message = $"Could not find provider capability {context.CapabilityId}", IsSuccess = false, Timestamp = DateTimeOffset.UtcNow };

        var connection = context.Connection.ToList();
        var settings = context.Settings.ToList();
        // These fields go with every call. A null value here is dropped in post rather than sent
        // empty.
        var common = new Dictionary<string, string>
        {
            ["merchantUUID"] = connection.GetSettingValue("merchantUUID"),
            ["apiKey"] = connection.GetSettingValue("apiKey"),
            ["transactionCurrency"] = context.Charge.Currency,
            ["payframeToken"] = chargeValue(context.ChargeData, "payframeToken"),
            ["payframeKey"] = chargeValue(context.ChargeData, "payframeKey")
        };
        // Every other payment setting is copied under its own id and overwrites a common field
        // with the same id. The three excluded ids are read separately: one for the immediate
        // charge, two for the browser.
        foreach (var setting in settings.Where(s => s.Id is not ("immediateAmount" or "payframeStyling" or "acceptedCardTypes")))
            common[setting.Id] = setting.Value ?? settings.GetSettingValue(setting.Id);

        var data = new MetadataCollection();
        // A blank or missing amount skips the immediate charge and goes straight to the recurring
        // bill.
        var immediate = settings.GetSetting("immediateAmount")?.Value ?? settings.GetSettingValue("immediateAmount");
        if (!string.IsNullOrWhiteSpace(immediate))
        {
            // If this initial charge fails, no recurring bill is created.
            var charge = await post(connection, "processCard", common, new() { ["transactionAmount"] = immediate }, ct);
            data.Add(toMetadata("immediateCharge", charge));
            if (!charge.Approved)
                return response(false, charge.Get("transactionID"), charge.Message, data);
        }

        // Formatted with the invariant culture and two decimals: 12.5 becomes "12.50", never
        // "12,50" under a comma-decimal culture.
        var bill = await post(connection, "addRecurringBill", common,
            new() { ["paymentAmount"] = context.Charge.Amount.ToString("0.00", CultureInfo.InvariantCulture) }, ct);
        data.Add(toMetadata("recurringBill", bill));
        // Success follows the bill's responseCode, and the reference is its billID.
        return response(bill.Approved, bill.Get("billID"), bill.Message, data);
    }

    public JObject GenerateFieldSettings(
        string capabilityId,
        IEnumerable<SettingValue> connection,
        IEnumerable<SettingValue> payment,
        IFilterContext filter,
        IPayments paymentPage)
    {
        // What the payment field's payframe needs to tokenise the card in the browser.
        var settings = payment.ToList();
        // Accepted card types fall back to "visa,mastercard" when no value is found; the style may
        // be null.
        return new JObject
        {
            ["merchantUUID"] = connection.GetSettingValue("merchantUUID"),
            ["apiKey"] = connection.GetSettingValue("apiKey"),
            ["acceptedCardTypes"] = settings.GetSetting("acceptedCardTypes")?.Value ?? settings.GetSettingValue("acceptedCardTypes") ?? "visa,mastercard",
            ["style"] = settings.GetSetting("payframeStyling")?.Value ?? settings.GetSettingValue("payframeStyling")
        };
    }

    /// <summary>
    /// Only single-valued items yield a value. A missing item, or an item of another kind, yields
    /// null, which post then leaves out.
    /// </summary>
    private static string chargeValue(IMetadataCollection chargeData, string id) => (chargeData?[id] as SingleMetadataItem)?.Value;

    private static ProviderResponse response(bool success, string reference, string message, IMetadataCollection data) => new()
    {
        IsSuccess = success,
        Reference = reference,
        IsCharge = true,
        Timestamp = DateTimeOffset.UtcNow,
        Message = message,
        Data = data
    };

    /// <summary>
    /// Flattens the reply one level: each child element becomes a single item named by its local
    /// name, and XElement.Value joins the text of any nested elements.
    /// </summary>
    private static ObjectMetadataItem toMetadata(string id, Reply reply)
    {
        var item = new ObjectMetadataItem(id);
        foreach (var element in reply.Elements)
            item.Add(new SingleMetadataItem(element.Name.LocalName, element.Value));
        return item;
    }

    private static async Task<Reply> post(List<SettingValue> connection, string method, Dictionary<string, string> common, Dictionary<string, string> values, CancellationToken ct)
    {
        // The method field is written first. A key present in both common and values takes the
        // value from values, because it is written later.
        var form = new Dictionary<string, string> { ["method"] = method };
        foreach (var pair in common.Concat(values).Where(p => p.Value != null))
            form[pair.Key] = pair.Value;
        // When the configured address ends in a slash, post/ is appended to it. Without the slash,
        // Uri resolution replaces the address's last path segment.
        var address = new Uri(new Uri(connection.GetSettingValue("apiUrl")), "post/");
        using var reply = await _client.PostAsync(address, new FormUrlEncodedContent(form), ct);
        // A non-success HTTP status throws HttpRequestException, and a body that is not XML throws
        // from XElement.Parse.
        reply.EnsureSuccessStatusCode();
        return new Reply(XElement.Parse(await reply.Content.ReadAsStringAsync(ct)));
    }

    /// <summary>The API's mwResponse; responseCode 0 is approved, anything else declined or refused.</summary>
    private sealed record Reply(XElement Root)
    {
        public IEnumerable<XElement> Elements => Root.Elements();
        public string Get(string name) => Root.Element(name)?.Value;
        /// <summary>
        /// Compares the text exactly, so a missing responseCode counts as not approved.
        /// </summary>
        public bool Approved => Get("responseCode") == "0";
        public string Message => Get("responseMessage");
    }
}

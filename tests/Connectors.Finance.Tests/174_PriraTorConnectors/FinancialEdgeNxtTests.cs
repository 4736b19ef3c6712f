/*
 * Runs the service-side connector, loaded by type name as the routing server loads it, against a
 * local API server that requires both a user access token and a subscription key. InitializeAsync
 * seeds two vendors and points the connector's accounts payable HTTP client at the server through
 * a process-wide environment variable, which DisposeAsync clears. The class therefore sits in a
 * collection whose tests run one after another. Every call passes a ClientAuthorisation carrying
 * an OAuth2 access token. The upload takes a field set tree built from the private Node, Field,
 * View, SetDefinition and DefinitionView classes, which answer only the members the connector
 * reads. The tests check the posted invoice, its distributions and attachment, the vendor lookup,
 * and the connector's duplicate, session and validation errors.
 */
using System.Collections;
using Connectors.Tests.Shared;
using PriraTor.ConnectorHost.Client;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Upload;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using Stubs.FinancialEdgeNxtService;

namespace Connectors.Finance.Tests.FinancialEdgeNxt;

/// <summary>The SKY API stand-in's base address is a process setting: the Financial Edge NXT tests run one at a time.</summary>
[CollectionDefinition(NAME)]
public sealed class SkyApiCollection
{
    /// <summary>
    /// The name ties the collection definition to the Collection attribute on the test class, and
    /// xUnit does not run tests of one collection in parallel.
    /// </summary>
    public const string NAME = "SKY API stand-in";
}

/// <summary>
/// The Financial Edge NXT service connector, loaded through its manifest as the routing server loads it, posting a
/// purchase invoice with its distributions and its scan to the SKY API stand-in, and looking up the vendor.
/// </summary>
[Collection(SkyApiCollection.NAME)]
public sealed class FinancialEdgeNxtTests : IAsyncLifetime, IDisposable
{
    /// <summary>
    /// The id the ServiceConnector loads the connector's manifest entry under.
    /// </summary>
    private const string CONNECTOR_ID = "Blackbaud.FinancialEdge.Nxt";
    // The subscription key the connector sends (its SkyApiSubscription) and the token the application obtained for the user.
    private const string SUBSCRIPTION_KEY = "YOUR_PRIMARY_SUBSCRIPTION_KEY";
    /// <summary>
    /// The only token the server accepts. "expired-token" in the second test is refused.
    /// </summary>
    private const string ACCESS_TOKEN = "fe-user-token";

    /// <summary>
    /// Documents for each test are written into a temporary folder that Dispose deletes.
    /// </summary>
    private readonly string _folder = Directory.CreateTempSubdirectory("fenxt").FullName;
    /// <summary>
    /// No extra services are registered; authorisation arrives with each call instead.
    /// </summary>
    private readonly ServiceConnector _connector = new(Type.GetType("PriraTor.Connectors.FinancialEdgeNxt.Service.Connector, PriraTor.Connectors.FinancialEdgeNxt", throwOnError: true)!, CONNECTOR_ID);
    private FinancialEdgeNxtServer _server = null!;

    public async Task InitializeAsync()
    {
        // The server is started with the token and subscription key it will require on every
        // request.
        _server = await FinancialEdgeNxtServer.StartAsync(ACCESS_TOKEN, SUBSCRIPTION_KEY);
        // The base address is set only after the server has started, because it comes from the
        // server's BaseUrl.
        Environment.SetEnvironmentVariable(Blackbaud.AccountsPayableApis.HttpClientFactory.BaseAddressSetting, _server.BaseUrl);
        // Each vendor has a numeric id and a name followed by two codes. The lookup test's format
        // shows the first code as UiDefinedId.
        _server.Vendors.Add(new(501, "Harbour Timber Ltd", "HARB01", "C-77"));
        _server.Vendors.Add(new(502, "Hillside Stationery", "HILL02", "C-78"));
    }

    public async Task DisposeAsync()
    {
        // The variable is cleared before the server stops, so no later code in the process is sent
        // to a stopped server.
        Environment.SetEnvironmentVariable(Blackbaud.AccountsPayableApis.HttpClientFactory.BaseAddressSetting, null);
        await _server.DisposeAsync();
    }

    public void Dispose()
    {
        _connector.Dispose();
        Directory.Delete(_folder, true);
    }

    /// <summary>
    /// Wraps a token as OAuth2 authorisation. The connector reads only the access token.
    /// </summary>
    private static ClientAuthorisation Authorisation(string token) =>
        new() { Type = InteractiveAuthorisationTypes.OAuth2, OAuth = new OAuth2ClientAuthorisation { AccessToken = token } };

    /// <summary>The purchase invoice's fields as the routing server hands them on: its header, two distributions (the invoice lines) and the scan as a physical attachment.</summary>
    private static IFieldSet Invoice(string vendor_id) => Node.Set("Purchase Invoice", "",
        [("Amount", "142.00"), ("Approval Status", "Unapproved"), ("Description", "Timber and delivery"), ("Due Date", "2026-12-31"),
         ("Invoice Date", "2026-12-01"), ("Invoice Number", "INV-2041"), ("Post Date", "2026-12-01"), ("Post Status", "Unposted"), ("Vendor Id", vendor_id)],
        Node.Set("Payment", "", [], ignored: true),
        Node.Set("Distributions", "", [],
            Node.Set("Distribution 1", "Distribution", [("Account Number", "01-4000-00 | Materials"), ("Amount", "102.00"), ("Description", "Pine framing 90x45"), ("Type Code", "Distribution")],
                Node.Set("Splits", "", []), Node.Set("Custom Fields", "", [])),
            Node.Set("Distribution 2", "Distribution", [("Account Number", "01-4100-00 | Freight"), ("Amount", "40.00"), ("Description", "Delivery"), ("Type Code", "Distribution")],
                Node.Set("Splits", "", []), Node.Set("Custom Fields", "", []))),
        Node.Set("Custom Fields", "", []),
        Node.Set("Form 1099 Box Numbers", "", []),
        Node.Set("Attachment", "", [("Type", "Physical"), ("Name", "Scan of INV-2041"), ("Media Type", "Invoice")]));

    [Fact]
    public async Task Invoice_is_posted_with_its_lines_and_scan_and_the_vendor_is_looked_up()
    {
        // The file's text is compared byte for byte with the attachment content the server stores.
        var document = Path.Combine(_folder, "inv-2041.txt");
        File.WriteAllText(document, "Invoice INV-2041\nPine framing 90x45;12;8.50\nDelivery;1;40.00\n");
        // The same action instance is used for the first upload and the duplicate attempt.
        var upload = _connector.Action<IUpload>("PurchaseInvoice");
        // The connector adds a reference for the posted record here, which is checked against the
        // server's record id.
        var references = new DocumentReferences();

        // FailOnDuplicate set to true is what makes the repeat upload below fail.
        var result = await upload.UploadDocumentAsync(_connector.Context, _connector.ConnectionSettings(), Authorisation(ACCESS_TOKEN),
            _connector.ActionSettings(upload, ("FailOnDuplicate", "true")), Invoice("501"), document, string.Empty, references, CancellationToken.None);

        // The connector's errors are printed if the upload does not succeed.
        Assert.True(result.Status == StatusCodes.Success, string.Join("; ", result.Errors ?? []));
        var (record_id, invoice) = Assert.Single(_server.Invoices);
        // The amount of 142 equals the two distributions, 102 plus 40. The vendor id arrives as
        // the number 501, not as text.
        Assert.Equal((501, "INV-2041", 142.0, "Unapproved", "Unposted"),
            ((int)invoice["vendor_id"]!, (string?)invoice["invoice_number"], (double)invoice["amount"]!, (string?)invoice["approval_status"], (string?)invoice["post_status"]));
        var lines = invoice["distributions"]!.AsArray();
        // Account numbers are given as "number | label", and only the part before the separator is
        // sent; "01-4000-00 | Materials" becomes "01-4000-00".
        Assert.Equal([("01-4000-00", 102.0, "Pine framing 90x45"), ("01-4100-00", 40.0, "Delivery")],
            lines.Select(line => ((string?)line!["account_number"], (double)line["amount"]!, (string?)line["description"])).ToArray());
        var attachment = Assert.Single(_server.Attachments);
        // The attachment's parent_id is the invoice record's id, so the attachment is created
        // after the invoice.
        Assert.Equal((record_id, "Physical", "Scan of INV-2041"), ((int)attachment.Record["parent_id"]!, (string?)attachment.Record["type"], (string?)attachment.Record["name"]));
        Assert.Equal("Invoice INV-2041\nPine framing 90x45;12;8.50\nDelivery;1;40.00\n", System.Text.Encoding.UTF8.GetString(attachment.Content!));
        // The document reference holds that record id as text, for example "7" for record 7.
        Assert.Equal($"{record_id}", references.Single().InternalValue);

        // The vendor lookup answers the vendors in its value formats.
        var lookup = _connector.Action<ILookup>("Vendor");
        // Placeholders in braces are filled from each vendor. The display form is name and code,
        // and the output form is the numeric vendor id.
        var found = await lookup.LookupValuesAsync(_connector.Context, _connector.ConnectionSettings(), Authorisation(ACCESS_TOKEN),
            _connector.ActionSettings(lookup, ("DisplayValueFormat", "{VendorName} ({UiDefinedId})"), ("OutputValueFormat", "{VendorId}")), CancellationToken.None);
        Assert.True(found.Status == StatusCodes.Success, string.Join("; ", found.Errors ?? []));
        // Both seeded vendors come back, in the order they were added.
        Assert.Equal([("Harbour Timber Ltd (HARB01)", "501"), ("Hillside Stationery (HILL02)", "502")], found.Values!.Select(value => (value.Name, value.Value)).ToArray());

        // Posting the same invoice again is refused by the connector's duplicate check.
        var again = await upload.UploadDocumentAsync(_connector.Context, _connector.ConnectionSettings(), Authorisation(ACCESS_TOKEN),
            _connector.ActionSettings(upload, ("FailOnDuplicate", "true")), Invoice("501"), document, string.Empty, new DocumentReferences(), CancellationToken.None);
        // The repeat upload is refused with a duplicate message, and the server still holds only
        // the first invoice.
        Assert.Equal(StatusCodes.Failed, again.Status);
        Assert.Contains("duplicate Invoice", Assert.Single(again.Errors!));
        Assert.Single(_server.Invoices);
    }

    [Fact]
    public async Task Refused_authorisation_and_unknown_vendor_get_the_connectors_own_errors()
    {
        var document = Path.Combine(_folder, "inv-2042.txt");
        File.WriteAllText(document, "Invoice INV-2042");
        var upload = _connector.Action<IUpload>("PurchaseInvoice");

        // CheckUserAuth with a token the server refuses reports Unauthorised.
        var check = _connector.Instance.CheckUserAuth(_connector.Context, _connector.ConnectionSettings(), Authorisation("expired-token"));
        Assert.Equal(StatusCodes.Unauthorised, check.Status);

        // The same refused token in an upload is reported as SessionExpired, with a single error
        // prefixed "UploadDocumentAsync Ex: ".
        var refused = await upload.UploadDocumentAsync(_connector.Context, _connector.ConnectionSettings(), Authorisation("expired-token"),
            _connector.ActionSettings(upload), Invoice("501"), document, string.Empty, new DocumentReferences(), CancellationToken.None);
        Assert.Equal(StatusCodes.SessionExpired, refused.Status);
        Assert.StartsWith("UploadDocumentAsync Ex: ", Assert.Single(refused.Errors!));

        // The service's 400 for a vendor it does not hold reaches the user with the API's error and details.
        var rejected = await upload.UploadDocumentAsync(_connector.Context, _connector.ConnectionSettings(), Authorisation(ACCESS_TOKEN),
            _connector.ActionSettings(upload), Invoice("999"), document, string.Empty, new DocumentReferences(), CancellationToken.None);
        // The server answers 400 for vendor 999, and the connector returns Failed.
        Assert.Equal(StatusCodes.Failed, rejected.Status);
        // The API's error and its details are joined with a newline after the "UploadDocumentAsync
        // Error: " prefix.
        Assert.Equal("UploadDocumentAsync Error: Invalid vendor\nDetails: Vendor 999 does not exist.", Assert.Single(rejected.Errors!));
        // Neither failed upload left an invoice on the server.
        Assert.Empty(_server.Invoices);
    }

    /// <summary>A service-side upload field set with nested sets, each made from a named template (Distribution) or none.</summary>
    private sealed class Node : IFieldSet
    {
        /// <summary>
        /// Fields and child sets share one list in insertion order. Fields and FieldSets filter it
        /// by type, and both indexers search it.
        /// </summary>
        private readonly List<IFieldObject> _items = [];

        /// <summary>
        /// The constructor is private, so Set is the only way to build a node and attach its
        /// children.
        /// </summary>
        private Node(string name, string template_name, bool ignored)
        {
            Name = name;
            TemplateName = template_name;
            IsIgnored = ignored;
            Root = this;
        }

        /// <summary>
        /// Shortcut for a set that is not ignored. Only the Payment set passes true through the
        /// other overload.
        /// </summary>
        public static Node Set(string name, string template_name, (string Name, string Value)[] fields, params Node[] sets) => Set(name, template_name, fields, false, sets);

        /// <summary>
        /// All fields are added before any child set, so the integer indexer sees fields first.
        /// </summary>
        public static Node Set(string name, string template_name, (string Name, string Value)[] fields, bool ignored, params Node[] sets)
        {
            var node = new Node(name, template_name, ignored);
            foreach (var (field_name, value) in fields)
            {
                node._items.Add(new Field(field_name, value, node));
            }
            foreach (var set in sets)
            {
                // Each child gets its parent here. A top node never has one set, so its Parent
                // stays null.
                set.Parent = node;
                node._items.Add(set);
            }
            return node;
        }

        public string Name { get; }
        public bool IsIgnored { get; }
        public IFieldSet Root { get; private set; }
        public IFieldSet Parent { get; private set; } = null!;
        /// <summary>
        /// A new definition is made on each read, carrying only the template name: "Distribution"
        /// for the two distribution sets and empty for the rest.
        /// </summary>
        public IReadOnlyFieldSetDefinition Definition => new SetDefinition(TemplateName);
        /// <summary>
        /// Each read builds a new view from a copy of the matching items, so later additions do not
        /// show in an earlier view.
        /// </summary>
        public IFieldsView<ITargetField> Fields => new View<ITargetField>(_items.OfType<ITargetField>());
        public IFieldsView<ITargetField> BuiltinFields => Fields;
        /// <summary>
        /// There are never custom fields or sets; the built-in views are the full views.
        /// </summary>
        public IFieldsView<ITargetField> CustomFields => new View<ITargetField>([]);
        public IFieldsView<IFieldSet> FieldSets => new View<IFieldSet>(_items.OfType<IFieldSet>());
        public IFieldsView<IFieldSet> BuiltinFieldSets => FieldSets;
        public IFieldsView<IFieldSet> CustomFieldSets => new View<IFieldSet>([]);
        public IFieldObject this[int index] => _items[index];
        /// <summary>
        /// Uses First, which throws InvalidOperationException when no item has the name. Contains
        /// checks for a name without throwing.
        /// </summary>
        public IFieldObject this[string field_name] => _items.First(item => item.Name == field_name);
        public int Count => _items.Count;
        public bool Contains(string field_name) => _items.Any(item => item.Name == field_name);
        public IEnumerator<IFieldObject> GetEnumerator() => _items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public string TemplateName { get; }
    }

    /// <summary>
    /// A leaf field whose Value and SelectedType can be changed. Its Definition is always null, and
    /// Root is taken from its parent.
    /// </summary>
    private sealed class Field(string name, string value, IFieldSet parent) : ITargetField
    {
        public string Name => name;
        public bool IsIgnored => false;
        public IFieldSet Root => parent.Root;
        public IFieldSet Parent => parent;
        public IReadOnlyTargetFieldDefinition Definition => null!;
        public string Value { get; set; } = value;
        public string SelectedType { get; set; } = "String";
    }

    private sealed class View<T>(IEnumerable<T> items) : IFieldsView<T> where T : IFieldObject
    {
        /// <summary>
        /// The given items are copied into a list when the view is made.
        /// </summary>
        private readonly List<T> _items = items.ToList();
        public T this[int index] => _items[index];
        /// <summary>
        /// Like the node's indexer, a missing name makes First throw.
        /// </summary>
        public T this[string field_name] => _items.First(item => item.Name == field_name);
        public int Count => _items.Count;
        public bool Contains(string field_name) => _items.Any(item => item.Name == field_name);
        public IEnumerator<T> GetEnumerator() => _items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>A set's definition: only the template it was made from is read.</summary>
    private sealed class SetDefinition(string template_name) : IReadOnlyFieldSetDefinition
    {
        /// <summary>
        /// Name and TemplateName both return the template name given to the constructor.
        /// </summary>
        public string Name => template_name;
        public FieldDefinitionObjectTypes ObjectType => default;
        public bool IsUserCustom => false;
        public string TemplateName => template_name;
        public IFieldsView<IReadOnlyTargetFieldDefinition> Fields => new DefinitionView<IReadOnlyTargetFieldDefinition>();
        public IFieldsView<IReadOnlyFieldSetDefinition> FieldSets => new DefinitionView<IReadOnlyFieldSetDefinition>();
        public bool AllowArbitraryFieldNameEntry => false;
        public IEnumerable<string> AvailableFieldTypes => [];
        public ValueRequiredTypes ValueRequired => default;
        public ValueRequiredTypes ValueRequiredDefault => default;
        /// <summary>
        /// Templates is always null, and the other members describe an empty definition with
        /// default requirement values.
        /// </summary>
        public IReadOnlyFieldTemplates Templates => null!;
        /// <summary>
        /// The definition holds no fields, so both indexers always throw and Count is 0.
        /// </summary>
        public IReadOnlyFieldDefinitionObject this[int index] => throw new ArgumentOutOfRangeException(nameof(index));
        public IReadOnlyFieldDefinitionObject this[string field_name] => throw new KeyNotFoundException(field_name);
        public int Count => 0;
        public bool Contains(string field_name) => false;
        public IEnumerator<IReadOnlyFieldDefinitionObject> GetEnumerator() => Enumerable.Empty<IReadOnlyFieldDefinitionObject>().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>
    /// An always-empty view: Count is 0, Contains is false, and either indexer throws.
    /// </summary>
    private sealed class DefinitionView<T> : IFieldsView<T>
    {
        public T this[int index] => throw new ArgumentOutOfRangeException(nameof(index));
        public T this[string field_name] => throw new KeyNotFoundException(field_name);
        public int Count => 0;
        public bool Contains(string field_name) => false;
        public IEnumerator<T> GetEnumerator() => Enumerable.Empty<T>().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}

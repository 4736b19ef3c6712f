/*
 * Exercises the web connector and the client library it builds on against a stub content server
 * that xUnit starts before each test and stops after it. The upload goes through the library's
 * CreateDocumentAsync with ticket-based sign-in. The browse is a web action taken from
 * WebConnector.RegisterActions through a local Registrar. Settings come from WebSettings, which
 * first runs a connector's setting-definition callback into an empty list and then overwrites the
 * chosen values. The nested Context gives every action a null logger and no services. A folder
 * added to the server is the parent for both the upload and the browse, and the test compares the
 * server's stored node with what the browse returns.
 */
using System.Collections;
using Connectors.Tests.Shared;
using Microsoft.Extensions.Logging.Abstractions;
using AlraVia.ContentServer.Rest.Api.Clients;
using AlraVia.ContentServer.Rest.Api.Models.Base;
using AlraVia.ContentServer.Rest.Api.Models.Upload;
using PriraTor.Connectors.AlraVia.ContentServer.Rest;
using PriraTor.WebApps.Connectors.Sdk;
using PriraTor.WebApps.Connectors.Sdk.Actions;
using PriraTor.WebApps.Connectors.Sdk.Authorisation;
using Stubs.ContentServerService;

namespace Connectors.Records.Tests.ContentServerRest;

/// <summary>
/// The Content Server REST connector (241) over 213's clients, against the stand-in (stubs/ContentServerService): a
/// document uploaded with its fields by the client library's document creation (the call the desktop upload makes) is
/// found again by the web connector's browse of its folder; a wrong password gets the connector's own error. The
/// desktop connector is loaded through its manifest; its actions sign in through a path that names its Windows Forms
/// logon prompt, which does not load here, so its upload is not run.
/// </summary>
public sealed class ContentServerRestTests : IAsyncLifetime
{
    /// <summary>
    /// Assigned in InitializeAsync before each test body runs.
    /// </summary>
    private ContentServerServer _server = null!;

    public async Task InitializeAsync() => _server = await ContentServerServer.StartAsync("clerk", "s3cret");

    public async Task DisposeAsync() => await _server.DisposeAsync();

    /// <summary>
    /// AuthenticationMethod "Credentials" goes together with the Username and Password settings.
    /// The default password is the one the server was started with, and the wrong-password test
    /// overrides it.
    /// </summary>
    private WebSettings Connection(string password = "s3cret") => WebSettings.Of(new WebConnector().SettingDefinitions,
        ("ServerAddress", _server.ServerAddress), ("AuthenticationMethod", "Credentials"), ("Username", "clerk"), ("Password", password));

    /// <summary>
    /// Every call registers all actions into a new Registrar and calls the factory for the id, so
    /// each call returns a newly built action. An unregistered id throws from the dictionary
    /// lookup, and an action that is not a T throws on the cast.
    /// </summary>
    private static T Action<T>(string id) where T : class, IActionProvider
    {
        var registrar = new Registrar();
        new WebConnector().RegisterActions(null!, registrar);
        return (T)registrar.Factories[id]();
    }

    [Fact]
    public async Task Uploaded_document_is_found_again_by_the_web_browse_of_its_folder()
    {
        // The manifest-loaded connector is only checked for an UploadDocument action, then
        // disposed at once, so it does not stay loaded for the rest of the test.
        using (var manifest = new ManifestConnector(typeof(Connector), "AlraVia.ContentServer.Rest"))
        {
            Assert.Contains(manifest.Actions, action => action.Id == "UploadDocument");
        }
        // The folder's Id is the parent of the upload and, turned into a string, the parent of the
        // browse.
        var leases = _server.AddFolder("Leases");
        var factory = new ApiClientFactory(NullLogger.Instance);
        // The base client and the credentials client both use the server's address. The
        // credentials client holds the user and password the server was started with, and the
        // ticket handler wraps the base client's requests.
        using var client = factory.CreateBaseApiClient(new Uri(_server.ServerAddress), new OtcsTicketAuthenticationHandler(factory.CreateCredentialsAuthenticationClient(
            new CredentialAuthenticationOptions { BaseAddress = new Uri(_server.ServerAddress), UserName = "clerk", Password = "s3cret" })));
        // Disposed when the test ends, after CreateDocumentAsync has used it.
        using var content = new MemoryStream("%PDF-1.4 lease 42"u8.ToArray());

        // Type is set to the Document node type, the same value the assertion below uses to find
        // the stored node.
        var created = await client.CreateDocumentAsync(new UploadRequest { Name = "Lease 42", Description = "Signed lease", ParentId = leases.Id, Type = (int)NodeTypes.Document },
            new UploadFile { FileName = "lease.pdf", MimeType = "application/pdf", FileStream = content });

        Assert.True(created.Success, created.ErrorMessage);
        // The folder added above is also a node on the server, so the predicate picks out the one
        // document.
        var stored = Assert.Single(_server.Nodes, node => node.Type == (int)NodeTypes.Document);
        // The id the create call returns must equal the server's node id. Name, parent and
        // description must round-trip unchanged.
        Assert.Equal((stored.Id, "Lease 42", leases.Id, "Signed lease"), (created.Value!.Results.Data.Properties.Id, stored.Name, stored.ParentId, stored.Description));
        // The file name and content are checked on the first stored version of the node.
        Assert.Equal(("lease.pdf", "%PDF-1.4 lease 42"), (stored.Versions[0].FileName, System.Text.Encoding.UTF8.GetString(stored.Versions[0].Content)));

        var browse = Action<IBrowse>("BrowseDocumentsAndFolders");
        var children = await browse.GetChildrenAsync(new Context(), Connection(), new ClientAuthorisation(),
            WebSettings.Of(browse.SettingDefinitions, ("CanSelectDocument", "true")), leases.Id.ToString(), CancellationToken.None);

        Assert.True(children.Status == StatusCodes.Success, string.Join(';', children.Errors ?? []));
        var node = Assert.Single(children.Children!);
        // A document node is expected to be selectable and not a container, and the browse must
        // report its id as the string form of the server's numeric id.
        Assert.Equal((stored.Id.ToString(), "Lease 42", true, false), (node.Id, node.Name, node.CanSelect, node.IsContainer));
    }

    [Fact]
    public async Task Wrong_password_gets_the_connectors_own_error()
    {
        var leases = _server.AddFolder("Leases");
        var browse = Action<IBrowse>("BrowseDocumentsAndFolders");

        // No CanSelectDocument override is given here; the call is expected to fail at sign-in.
        var children = await browse.GetChildrenAsync(new Context(), Connection(password: "wrong"), new ClientAuthorisation(),
            WebSettings.Of(browse.SettingDefinitions), leases.Id.ToString(), CancellationToken.None);

        // Exactly one error is expected, with the server's sign-in message passed on word for word
        // and status Error.
        Assert.Equal((StatusCodes.Error, "Invalid username/password specified."), (children.Status, Assert.Single(children.Errors!)));
    }

    private sealed class Context : IContext
    {
        /// <summary>
        /// Every action sees the same null logger, so log calls do nothing.
        /// </summary>
        public Microsoft.Extensions.Logging.ILogger Logger => NullLogger.Instance;

        /// <summary>
        /// Returns the default for every T, so any action that asks for a service gets null.
        /// </summary>
        public T GetService<T>() => default!;
    }

    private sealed class Registrar : IConnectorActions
    {
        /// <summary>
        /// Keyed by action id; a second registration under the same id replaces the first.
        /// </summary>
        public Dictionary<string, Func<object>> Factories { get; } = [];

        /// <summary>
        /// Assigning a Func&lt;TProvider&gt; to a Func&lt;object&gt; works only because TProvider
        /// is constrained to a class, which makes the delegate covariant.
        /// </summary>
        public void RegisterType<TAction, TProvider>(Func<TProvider> factory, ActionDescription action_description)
            where TAction : IActionProvider where TProvider : class, TAction => Factories[action_description.Id] = factory;
    }

    /// <summary>Web settings as the web app fills them: the definitions, then stored values.</summary>
    private sealed class WebSettings : ISettings
    {
        private readonly List<ISetting> _settings = [];

        /// <summary>
        /// The definitions callback adds each setting through the Add methods below. Each given
        /// value then replaces the definition's starting value, and an id the connector never
        /// defined makes Single throw.
        /// </summary>
        public static WebSettings Of(Func<IContext, ISettings, bool> definitions, params (string Id, string Value)[] values)
        {
            var settings = new WebSettings();
            definitions(new Context(), settings);
            foreach (var (id, value) in values)
            {
                // Only Value is written; Checked is read from it, so a checkbox's value must be
                // one of its two strings.
                settings[id].Value = value;
            }
            return settings;
        }

        public int Count => _settings.Count;
        public ISetting this[int index] => _settings[index];
        /// <summary>
        /// Single throws both when the id is missing and when it was added twice.
        /// </summary>
        public ISetting this[string id] => _settings.Single(setting => setting.Id == id);
        public bool Contains(string id) => _settings.Any(setting => setting.Id == id);

        /// <summary>
        /// Always appends a setting and returns true, with no duplicate check.
        /// </summary>
        public bool Add(string id, string displayName, string tooltip, SettingEditors editor, TextBoxValidations textboxValidation, string value, string defaultValue,
            IEnumerable<string> lookupValues, string checkedValue, string uncheckedValue)
        {
            _settings.Add(new Setting(id, editor, textboxValidation, checkedValue, uncheckedValue)
            {
                DisplayName = displayName, Tooltip = tooltip, Value = value, DefaultValue = defaultValue, LookupValues = lookupValues,
            });
            return true;
        }

        /// <summary>
        /// For text settings the default also becomes the starting Value, as for the password and
        /// list settings below.
        /// </summary>
        public bool AddTextSetting(string id, string displayName, string tooltip, TextBoxValidations textboxValidation = TextBoxValidations.None, string defaultValue = "") =>
            Add(id, displayName, tooltip, SettingEditors.Text, textboxValidation, defaultValue, defaultValue, [], "", "");

        public bool AddPasswordSetting(string id, string displayName, string tooltip, string defaultValue) =>
            Add(id, displayName, tooltip, SettingEditors.Password, TextBoxValidations.None, defaultValue, defaultValue, [], "", "");

        public bool AddListSetting(string id, string displayName, string tooltip, string defaultValue, IEnumerable<string> lookupValues) =>
            Add(id, displayName, tooltip, SettingEditors.Choice, TextBoxValidations.None, defaultValue, defaultValue, lookupValues, "", "");

        /// <summary>
        /// A checkbox starts with its checked or unchecked string, depending on checkedByDefault.
        /// </summary>
        public bool AddCheckBoxSetting(string id, string displayName, string tooltip, string checkedValue, string uncheckedValue, bool checkedByDefault) =>
            Add(id, displayName, tooltip, SettingEditors.Boolean, TextBoxValidations.None, checkedByDefault ? checkedValue : uncheckedValue,
                checkedByDefault ? checkedValue : uncheckedValue, [], checkedValue, uncheckedValue);

        public IEnumerator<ISetting> GetEnumerator() => _settings.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        private sealed class Setting(string id, SettingEditors editor, TextBoxValidations validation, string checked_value, string unchecked_value) : ISetting
        {
            public string Id => id;
            public string DisplayName { get; set; } = "";
            public string Tooltip { get; set; } = "";
            public string Value { get; set; } = "";
            public string DefaultValue { get; set; } = "";
            /// <summary>
            /// Checked is true only when Value equals this setting's checked string. Setting it
            /// writes one of the two strings, so "true" reads as checked only if that is the
            /// connector's checked value.
            /// </summary>
            public bool Checked { get => Value == checked_value; set => Value = value ? checked_value : unchecked_value; }
            public IEnumerable<string> LookupValues { get; set; } = [];
            public SettingEditors SettingEditor => editor;
            public TextBoxValidations TextBoxValidation => validation;
            public string CheckedValue => checked_value;
            public string UncheckedValue => unchecked_value;
            public SettingVisibilityRule VisibilityRule => null!;
        }
    }
}

/*
 * Runs the document-vault connector against a local vault server in two tests. The first uploads a
 * document object with its file and a title property, then runs a value-list lookup; the second
 * runs a lookup with a wrong password. InitializeAsync gives the server a class with required
 * properties, the title property's definition and a value list. The Fields helper builds a field
 * set whose class and property names match that setup. Connection supplies the credentials the
 * server was started with.
 */
using Connectors.Tests.ConnectorHost;
using Connectors.Tests.Shared;
using CyviRel.WebApi.Models;
using PriraTor.ConnectorHost.Client;
using PriraTor.ConnectorHost.Client.Mappers;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client.Actions.Upload;
using Stubs.CyviRelService;
using HostContracts = PriraTor.ConnectorHost.Shared.ConnectorHostServices.Contracts;

namespace Connectors.LineOfBusiness.Tests.CyviRel;

/// <summary>The CyviRel vault connector, loaded through its manifest, creating a document in the stand-in vault and listing a value list.</summary>
public sealed class CyviRelTests : IAsyncLifetime, IDisposable
{
    /// <summary>
    /// Each test instance gets its own temporary folder for the document it uploads, and Dispose
    /// deletes it with its contents.
    /// </summary>
    private readonly string _folder = Directory.CreateTempSubdirectory("cyvirel").FullName;
    /// <summary>
    /// The connector type is loaded by assembly-qualified name with throwOnError, so a missing
    /// assembly fails setup instead of passing null on.
    /// </summary>
    private readonly ManifestConnector _connector = new(Type.GetType("PriraTor.Connectors.CyviRel.Client.Connector, PriraTor.Connectors.CyviRel", throwOnError: true)!, "CyviRel");
    private CyviRelServer _server = null!;

    public async Task InitializeAsync()
    {
        _server = await CyviRelServer.StartAsync("scanner", "s3cret", "Records");
        // Class 1 lists property definitions 100 and 0 as required. The upload's Class field picks
        // class 1 through its leading number.
        _server.Classes[1] = [new AssociatedPropertyDef { PropertyDef = 100, Required = true }, new AssociatedPropertyDef { PropertyDef = 0, Required = true }];
        // Definition 0 carries the name that the custom Name or title field matches, which is why
        // the stored object has property 0 set to the title.
        _server.Properties.Add(new PropertyDef { ID = 0, Name = "Name or title", DataType = MFDataType.Text });
        // Value list 7 is the one the lookup's 7 - Departments object type selects through its
        // leading number.
        _server.ValueLists[7] = [new ValueListItem { ID = 1, Name = "Finance" }, new ValueListItem { ID = 2, Name = "Legal" }];
    }

    public async Task DisposeAsync() => await _server.DisposeAsync();

    public void Dispose()
    {
        _connector.Dispose();
        Directory.Delete(_folder, true);
    }

    private ISettings Connection(ApplicationContext context, string password = "s3cret") => Settings.Of(_connector.Instance.SettingDefinitions, context,
        ("ServiceUrl", _server.BaseUrl), ("AuthenticationType", "Credentials"), ("Username", "scanner"), ("Password", password), ("VaultName", "Records"));

    /// <summary>The upload's field set as the host maps it: the built-in fields, one property field, and no sub-objects.</summary>
    private static IFieldSet Fields(string title)
    {
        (string Name, string Value, bool Custom)[] fields =
            [("Object Type", "0 - Document", false), ("Class", "1 - Invoice", false), ("Create Document", "true", false), ("Parent Document", "", false),
             ("Single File Document", "true", false), ("Name or title", title, true)];
        // Definitions and target fields come from the same array, so each target field takes the
        // definition at its own index.
        var definitions = fields.Select(field => Contracts.FieldDefinition(field.Name, field.Custom)).ToList();
        // The sub-object set is declared but marked ignored and has no fields, so the upload sees
        // no sub-objects.
        var sub_objects = Contracts.FieldSetDefinition("Sub Objects", []);
        return FieldSetMapper.Map(new HostContracts.FieldSet
        {
            Name = "Root", IsIgnored = false, Definition = Contracts.FieldSetDefinition("Root", definitions, sub_objects),
            Fields = fields.Select((field, index) => new HostContracts.TargetField { Definition = definitions[index], Name = field.Name, IsIgnored = false, Value = field.Value, SelectedType = "String" }).ToList(),
            FieldSets = [new HostContracts.FieldSet { Name = "Sub Objects", IsIgnored = true, Definition = sub_objects, Fields = [], FieldSets = [] }]
        });
    }

    [Fact]
    public async Task Upload_creates_the_document_object_and_the_value_list_lookup_answers_its_items()
    {
        var context = new ApplicationContext();
        var document = Path.Combine(_folder, "invoice-88.pdf");
        File.WriteAllText(document, "%PDF-1.4 invoice 88");
        var references = new DocumentReferences();

        var upload = _connector.Action<IAsyncUploadDocument>(string.Empty); // the connector registers its upload with no id
        var uploaded = await upload.UploadDocumentAsync(context, Connection(context), Settings.Of(upload.SettingDefinitions, context), Fields("Invoice 88"),
            document, string.Empty, references, NullDocumentInfo.Instance, CancellationToken.None);

        Assert.True(uploaded == ActionResult.Success, string.Join("; ", context.UserErrors) + context.Log);
        var stored = Assert.Single(_server.Objects);
        // Type 0 comes from the Object Type value 0 - Document.
        Assert.Equal(0, stored.Type);
        Assert.Equal("%PDF-1.4 invoice 88", System.Text.Encoding.UTF8.GetString(Assert.Single(stored.Files).Content));
        Assert.Equal("Invoice 88", stored.Properties.Single(p => p.PropertyDef == 0).TypedValue.Value);
        // The created object's id comes back as the ObjectId reference.
        Assert.Equal(stored.Id.ToString(), references.Single(r => r.Name == "ObjectId").InternalValue);

        var lookup = _connector.Action<IAsyncKfiBrowse>("SearchVaultObjects");
        List<string> display = [], hidden = [];
        var listed = await lookup.GetFieldValuesAsync(context, Connection(context), Settings.Of(lookup.SettingDefinitions, context, ("ObjectType", "7 - Departments"), ("DisplayAsList", "true")),
            display, hidden, CancellationToken.None);

        Assert.Equal(ActionResult.Success, listed);
        // Names fill the display list and ids fill the hidden list, both in the value list's
        // order, so each index pairs a name with its id.
        Assert.Equal(["Finance", "Legal"], display);
        Assert.Equal(["1", "2"], hidden);
    }

    [Fact]
    public async Task Wrong_password_is_refused_with_the_services_message()
    {
        var context = new ApplicationContext();
        var lookup = _connector.Action<IAsyncKfiBrowse>("SearchVaultObjects");

        var result = await lookup.GetFieldValuesAsync(context, Connection(context, password: "wrong"), Settings.Of(lookup.SettingDefinitions, context, ("ObjectType", "7 - Departments")),
            [], [], CancellationToken.None);

        Assert.Equal(ActionResult.Error, result);
        // The server's login failure text is passed through, prefixed with the step that failed.
        Assert.Equal(["ConnectToServer Ex: Login to the server failed: the user name or password is wrong"], context.UserErrors);
    }
}

/*
 * Checks the connector's document upload through the client connector, and its matter and
 * work-item searches through a service connector built from the same type. Both run against a
 * local test server started with a client, vendor and user key and seeded with three matters.
 * Connection supplies those keys with a caller-chosen service URL, which one test sets to
 * something that is no URI. Fields assembles the host-side field set by hand and maps it with
 * FieldSetMapper before it reaches the upload.
 */
using System.Text.Json.Nodes;
using Connectors.Tests.ConnectorHost;
using Connectors.Tests.Shared;
using PriraTor.ConnectorHost.Client;
using PriraTor.ConnectorHost.Client.Mappers;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client.Actions.Upload;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Search;
using StatusCodes = PriraTor.Connectors.Sdk.Service.StatusCodes;
using Stubs.IxmeVexService;
using HostContracts = PriraTor.ConnectorHost.Shared.ConnectorHostServices.Contracts;

namespace Connectors.LineOfBusiness.Tests.IxmeVex;

/// <summary>The IxmeVex connector, loaded through its manifest, uploading a document to the stand-in and searching its matters (service side).</summary>
public sealed class IxmeVexTests : IAsyncLifetime, IDisposable
{
    private readonly string _folder = Directory.CreateTempSubdirectory("ixmevex").FullName;
    /// <summary>
    /// The client connector is built without OAuth services; these calls rely only on the three
    /// keys in the connection settings.
    /// </summary>
    private readonly ManifestConnector _connector = new(Type.GetType("PriraTor.Connectors.IxmeVex.Client.Connector, PriraTor.Connectors.IxmeVex", throwOnError: true)!, "IxmeVex");
    private IxmeVexServer _server = null!;

    public async Task InitializeAsync()
    {
        // Connection passes these same three keys, so requests carry what the server was started
        // with.
        _server = await IxmeVexServer.StartAsync("client-1", "vendor-1", "user-1");
        // Fixed ids and numbers: two descriptions contain "Harbour" (M-1001, M-1003) and one does
        // not (M-1002), which the keyword search separates.
        _server.Add(new IxmeVexServer.Matter(Guid.Parse("00000000-0000-0000-0000-000000000001"), "M-1001", "Harbour View lease", "Harbour Pty"));
        _server.Add(new IxmeVexServer.Matter(Guid.Parse("00000000-0000-0000-0000-000000000002"), "M-1002", "Hillside sale", "Hill Family Trust"));
        _server.Add(new IxmeVexServer.Matter(Guid.Parse("00000000-0000-0000-0000-000000000003"), "M-1003", "Harbour Lights fit-out", "Lights Co"));
    }

    public async Task DisposeAsync() => await _server.DisposeAsync();

    public void Dispose()
    {
        _connector.Dispose();
        Directory.Delete(_folder, true);
    }

    /// <summary>
    /// Only the service URL varies; the keys always match the server's.
    /// </summary>
    private ISettings Connection(ApplicationContext context, string service_url) => Settings.Of(_connector.Instance.SettingDefinitions, context,
        ("ServiceUrl", service_url), ("ClientKey", "client-1"), ("VendorKey", "vendor-1"), ("UserKey", "user-1"));

    /// <summary>The upload's field set as the host maps it: the built-in fields, one property, and no labels or notes.</summary>
    private static IFieldSet Fields(Guid container_id, string name, (string Name, string Value) property)
    {
        (string Name, string Value)[] builtin = [("ContainerId", container_id.ToString()), ("Name", name), ("Description", ""), ("FolderPath", "")];
        // One definition per built-in field in the same order, so the index-based pairing in the
        // Root set below matches each value to its definition.
        var definitions = builtin.Select(field => Contracts.FieldDefinition(field.Name)).ToList();
        var property_definition = Contracts.FieldDefinition(property.Name, true);
        // The Properties set declares just the one property passed in.
        var properties = Contracts.FieldSetDefinition("Properties", [property_definition]);
        // Labels and Notes have empty definitions, and their field sets below are marked
        // IsIgnored.
        var labels = Contracts.FieldSetDefinition("Labels", []);
        var notes = Contracts.FieldSetDefinition("Notes", []);
        // The Root set's definition nests the three child definitions, and its fields pair each
        // built-in value with the definition at the same index.
        return FieldSetMapper.Map(new HostContracts.FieldSet
        {
            Name = "Root", IsIgnored = false, Definition = Contracts.FieldSetDefinition("Root", definitions, properties, labels, notes),
            Fields = builtin.Select((field, index) => Field(definitions[index], field.Name, field.Value)).ToList(),
            FieldSets =
            [
                new HostContracts.FieldSet { Name = "Properties", IsIgnored = false, Definition = properties, Fields = [Field(property_definition, property.Name, property.Value)], FieldSets = [] },
                new HostContracts.FieldSet { Name = "Labels", IsIgnored = true, Definition = labels, Fields = [], FieldSets = [] },
                new HostContracts.FieldSet { Name = "Notes", IsIgnored = true, Definition = notes, Fields = [], FieldSets = [] },
            ]
        });
    }

    /// <summary>
    /// Each field is built as not ignored, with "String" as its selected type.
    /// </summary>
    private static HostContracts.TargetField Field(HostContracts.TargetFieldDefinition definition, string name, string value) =>
        new() { Definition = definition, Name = name, IsIgnored = false, Value = value, SelectedType = "String" };

    [Fact]
    public async Task Upload_stores_the_document_in_its_container_and_the_matter_search_answers_the_matching_matters()
    {
        var context = new ApplicationContext();
        var document = Path.Combine(_folder, "lease.pdf");
        File.WriteAllText(document, "%PDF-1.4 lease");
        // A fresh container id; the stored document must carry exactly this id.
        var container = Guid.NewGuid();

        var upload = _connector.Action<IAsyncUploadDocument>("DocumentUpload");
        // The service URL ends in a slash, and the single property is Matter = "M-1001".
        var uploaded = await upload.UploadDocumentAsync(context, Connection(context, _server.BaseUrl + "/"), Settings.Of(upload.SettingDefinitions, context),
            Fields(container, "Signed lease", ("Matter", "M-1001")), document, string.Empty, new DocumentReferences(), NullDocumentInfo.Instance, CancellationToken.None);

        Assert.True(uploaded == ActionResult.Success, string.Join("; ", context.UserErrors) + context.Log);
        var stored = Assert.Single(_server.Documents);
        Assert.Equal("lease.pdf", stored.FileName);
        Assert.Equal("%PDF-1.4 lease", System.Text.Encoding.UTF8.GetString(stored.Content));
        // The stored name is the Name field with the file's ".pdf" extension added, while the
        // uploaded file keeps its own name.
        Assert.Equal("Signed lease.pdf", (string?)stored.Data["name"]);
        Assert.Equal(container, Guid.Parse((string)stored.Data["containerId"]!));
        // The property reaches the server nested under "properties", keyed by its field name.
        Assert.Equal("M-1001", (string?)stored.Data["properties"]?["Matter"]);

        // The matter search runs through the service connector, as the routing server runs it: the client-side
        // search action defines its settings with Windows Forms types.
        using var service = new ServiceConnector(_connector.Instance.GetType(), "IxmeVex");
        var search = service.Action<ISearch>("SearchMatters");
        // Of the three seeded matters, those expected are the two whose descriptions contain
        // "Harbour", in the order they were seeded.
        var query = new SearchQuery("Matters", LogicalOperators.And, [new SearchFilter("Keywords", FilterOperators.Like, "Harbour")]);

        // Authorisation is null!; the search reaches the server with the keys in the connection
        // settings alone, and MaxResults caps the answer at 10.
        var found = await search.SearchNodesAsync(service.Context, service.ConnectionSettings(("ServiceUrl", _server.BaseUrl + "/"), ("ClientKey", "client-1"), ("VendorKey", "vendor-1"), ("UserKey", "user-1")),
            null!, service.ActionSettings(search, ("MaxResults", "10")), query, string.Empty, CancellationToken.None);

        Assert.Equal(StatusCodes.Success, found.Status);
        // Each node's MatterNumber property carries the matter number, compared as an ordered
        // list.
        Assert.Equal(["M-1001", "M-1003"], found.Nodes!.Select(node => ((SearchNode)node).Properties["MatterNumber"]));
        // The filter value travels as the keywords query parameter of the matters request.
        Assert.Contains("/api/v1/matters?keywords=Harbour", _server.Requests);
    }

    [Fact]
    public async Task Workitems_search_by_employee_answers_that_employees_work_items()
    {
        var employee = Guid.Parse("00000000-0000-0000-0000-0000000000e1");
        var matter = Guid.Parse("00000000-0000-0000-0000-000000000001");
        // Both work items are on the same matter, and only the first belongs to the employee, so
        // the filter alone has to decide.
        _server.Add(new IxmeVexServer.Workitem(Guid.NewGuid(), employee, matter, "Draft lease"));
        _server.Add(new IxmeVexServer.Workitem(Guid.NewGuid(), Guid.NewGuid(), matter, "Review lease"));

        using var service = new ServiceConnector(_connector.Instance.GetType(), "IxmeVex");
        var search = service.Action<ISearch>("SearchWorkitems");
        // Equals on EmployeeId with the employee's id as a string.
        var query = new SearchQuery("Workitems", LogicalOperators.And, [new SearchFilter("EmployeeId", FilterOperators.Equals, employee.ToString())]);

        var found = await search.SearchNodesAsync(service.Context, service.ConnectionSettings(("ServiceUrl", _server.BaseUrl + "/"), ("ClientKey", "client-1"), ("VendorKey", "vendor-1"), ("UserKey", "user-1")),
            null!, service.ActionSettings(search, ("MaxResults", "10")), query, string.Empty, CancellationToken.None);

        Assert.True(found.Status == StatusCodes.Success, string.Join("; ", found.Errors ?? []));
        // The node's name is the work item's text, and only the employee's item comes back.
        Assert.Equal(["Draft lease"], found.Nodes!.Select(node => ((SearchNode)node).Name));
        // The employee id goes out as the employeeID query parameter.
        Assert.Contains($"/api/v1/workitems?employeeID={employee}", _server.Requests);
    }

    [Fact]
    public async Task Service_url_that_is_no_uri_is_the_connectors_own_error()
    {
        var context = new ApplicationContext();
        var document = Path.Combine(_folder, "lease.pdf");
        File.WriteAllText(document, "%PDF-1.4 lease");
        var upload = _connector.Action<IAsyncUploadDocument>("DocumentUpload");

        // "ixmevex" cannot be parsed as a URI.
        var result = await upload.UploadDocumentAsync(context, Connection(context, "ixmevex"), Settings.Of(upload.SettingDefinitions, context),
            Fields(Guid.NewGuid(), "Signed lease", ("Matter", "M-1001")), document, string.Empty, new DocumentReferences(), NullDocumentInfo.Instance, CancellationToken.None);

        Assert.Equal(ActionResult.Error, result);
        // Exactly one user error, and it names UriFormatException.
        Assert.Contains("UriFormatException", Assert.Single(context.UserErrors));
        // No request reached the server, so the failure came before any connection was made.
        Assert.Empty(_server.Requests);
        Assert.Empty(_server.Documents);
    }
}

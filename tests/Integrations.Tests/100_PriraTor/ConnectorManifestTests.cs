/*
 * Checks the manifest generated from this test assembly, which holds one client and one service
 * connector. It also checks how the two action registrars, the Manifest.Client one and the older
 * Integrations.Connectors.Client one, record actions. A sync KFI browse registration comes out as
 * an IAsyncKfiBrowse descriptor whose calls reach the sync code. Unsupported interfaces are
 * refused, and an action can only be created as the interface it was registered under.
 */
using Integrations.Tests.Common;
using PriraTor.Connectors.Manifest;
using PriraTor.Connectors.Manifest.Client;
using PriraTor.Connectors.Manifest.Service;
using PriraTor.Connectors.Sdk;
using PriraTor.Connectors.Sdk.Client.Actions;

namespace Integrations.Tests._100_PriraTor;

public class ConnectorManifestTests
{
    private static readonly string AssemblyPath = typeof(TestClientConnector).Assembly.Location;

    [Fact]
    public void GenerateManifest_lists_the_client_and_service_connectors_with_their_actions()
    {
        var manifest = new ConnectorAssembly(AssemblyPath, new ListLogger()).GenerateManifest();

        var client = Assert.Single(manifest.ClientConnectors);
        Assert.Equal("TestClient", client.Id);
        Assert.Equal(typeof(TestClientConnector).FullName, client.TypeName);
        Assert.Equal("docs/test.html", client.DocumentationPath);
        // Actions appear in registration order with their action types: BrowseFolders as KfiBrowse
        // and Valid as KfiValidation.
        Assert.Equal(
            [("BrowseFolders", ClientActionTypes.KfiBrowse), ("Valid", ClientActionTypes.KfiValidation)],
            client.Actions.Select(a => (a.Id, a.ActionType)));
        // Valid was described with only an id and a name, and the missing description becomes an
        // empty string.
        Assert.Equal("", client.Actions[1].Description);

        var service = Assert.Single(manifest.ServiceConnectors);
        Assert.Equal("TestService", service.Id);
        Assert.Equal(("Names", ServiceActionTypes.LookupValues), (service.Actions[0].Id, service.Actions[0].ActionType));

        var copy = manifest.DeepClone();
        // A different object at the same position shows that the clone copies connectors instead
        // of sharing them.
        Assert.NotSame(manifest.ClientConnectors[0], copy.ClientConnectors[0]);
    }

    [Fact]
    public async Task Sync_kfi_browse_is_registered_under_the_async_interface()
    {
        var registrar = new PriraTor.Connectors.Manifest.Client.ActionDescriptorRegistrar();
        // TestClientConnector never touches the context, so null is passed.
        new TestClientConnector().RegisterActions(null!, registrar);

        var descriptor = registrar.Items.First(i => i.Id == "BrowseFolders");
        Assert.Equal(typeof(IAsyncKfiBrowse), descriptor.InterfaceType);

        var browse = descriptor.CreateInstance<IAsyncKfiBrowse>();
        var display = new List<string>();
        var hidden = new List<string>();
        // The async call runs the sync FolderBrowse, which accepts and adds its single display
        // value.
        Assert.Equal(PriraTor.Connectors.Sdk.Client.ActionResult.UserAccepted, await browse.ShowBrowseDialogAsync(null!, null!, null!, display, hidden, CancellationToken.None));
        Assert.Equal(["Folder A"], display);
        browse.GetKfiFieldType(null!, null!, null!, out var field_type);
        Assert.Equal(KfiFieldTypes.SimpleList, field_type);
    }

    [Fact]
    public void Old_registrar_adapts_sync_kfi_browse_too()
    {
        var registrar = new PriraTor.Integrations.Connectors.Client.ActionDescriptorRegistrar();
        new TestClientConnector().RegisterActions(null!, registrar);

        var browse = registrar.Items.First(i => i.Id == "BrowseFolders").CreateInstance<IAsyncKfiBrowse>();
        browse.GetKfiFieldType(null!, null!, null!, out var field_type);
        Assert.Equal(KfiFieldTypes.SimpleList, field_type);
    }

    [Fact]
    public void Unsupported_action_interface_is_rejected()
    {
        var registrar = new PriraTor.Connectors.Manifest.Client.ActionDescriptorRegistrar();
        Assert.Throws<ArgumentException>(() =>
            registrar.RegisterType<PriraTor.Connectors.Sdk.Client.IActionProvider, AlwaysValid>(() => new AlwaysValid(), new ActionDescription("x", "x")));
    }

    [Fact]
    public void Action_must_be_created_as_the_interface_it_was_registered_under()
    {
        var registrar = new PriraTor.Connectors.Manifest.Client.ActionDescriptorRegistrar();
        new TestClientConnector().RegisterActions(null!, registrar);

        // Valid was registered as IValidation, so asking for IAsyncKfiBrowse fails with a plain
        // Exception; Assert.Throws matches that exact type only.
        var refused = Assert.Throws<Exception>(() => registrar.Items.First(i => i.Id == "Valid").CreateInstance<IAsyncKfiBrowse>());
        Assert.StartsWith("Unable to create instance of action", refused.Message);
    }
}

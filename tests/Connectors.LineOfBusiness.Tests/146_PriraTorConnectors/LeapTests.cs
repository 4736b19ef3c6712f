using Connectors.Tests.Shared;
using PriraTor.ConnectorHost.Client;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using StatusCodes = PriraTor.Connectors.Sdk.Service.StatusCodes;

namespace Connectors.LineOfBusiness.Tests.Leap;

/// <summary>
/// The LEAP connector, loaded through its manifest. Its API and sign-in hosts are fixed in code (a list of the
/// vendor's regional hosts, chosen by name), so no run reaches an upload or a search; the document-type lookup
/// needs no connection, and a wrong domain or a missing sign-in stop before any request.
/// </summary>
public sealed class LeapTests : IDisposable
{
    private readonly ServiceConnector _service = new(Type.GetType("PriraTor.Connectors.Leap.Service.Connector, PriraTor.Connectors.Leap", throwOnError: true)!, "Leap");

    public void Dispose() => _service.Dispose();

    [Fact]
    public async Task Document_type_lookup_answers_the_upload_models_document_types()
    {
        var lookup = _service.Action<ILookup>("LookupDocTypes");

        var found = await lookup.LookupValuesAsync(_service.Context, _service.ConnectionSettings(), new ClientAuthorisation(), _service.ActionSettings(lookup), CancellationToken.None);

        Assert.Equal(StatusCodes.Success, found.Status);
        Assert.Equal(["_1", "Email"], found.Values!.Select(value => value.Value));
    }

    [Fact]
    public async Task Unknown_api_domain_and_missing_sign_in_are_the_connectors_own_errors()
    {
        using var connector = new ManifestConnector(Type.GetType("PriraTor.Connectors.Leap.Client.Connector, PriraTor.Connectors.Leap", throwOnError: true)!, "Leap");
        var context = new ApplicationContext();
        var upload = connector.Action<IAsyncUploadDocument>("DocumentUpload");

        var uploaded = await upload.UploadDocumentAsync(context, Settings.Of(connector.Instance.SettingDefinitions, context, ("ApiDomains", "Atlantis")),
            Settings.Of(upload.SettingDefinitions, context), null!, "lease.pdf", string.Empty, new DocumentReferences(), NullDocumentInfo.Instance, CancellationToken.None);

        Assert.Equal(ActionResult.Error, uploaded);
        Assert.Contains("InvalidOperationException", Assert.Single(context.UserErrors));

        // The service side asks for sign-in before it builds a client for a known domain.
        var lookup = _service.Action<ILookup>("LookupStaff");
        var staff = await lookup.LookupValuesAsync(_service.Context, _service.ConnectionSettings(("ApiDomain", "Australia")), new ClientAuthorisation(), _service.ActionSettings(lookup), CancellationToken.None);

        Assert.Equal(StatusCodes.AuthRequired, staff.Status);
        Assert.Equal(["Client requires OAuth authorisation"], staff.Errors!);
    }
}

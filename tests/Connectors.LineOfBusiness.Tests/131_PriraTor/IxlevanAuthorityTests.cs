using AuthDRIX;
using Connectors.Tests.Shared;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;

namespace Connectors.LineOfBusiness.Tests.IxlevanAuthority;

/// <summary>
/// The Ixlevan Authority connector, loaded through its manifest, looking up module data through the Authority
/// desktop client's API (the stand-in in stubs/AuthDRIX, holding a signed-in session and the module records made
/// here). Its Name Register browse waits on a WPF dialog and a browser, so it is not run here.
/// </summary>
public sealed class IxlevanAuthorityTests : IDisposable
{
    private readonly ManifestConnector _connector = new(Type.GetType("PriraTor.Connectors.IxlevanAuthority.Connector, PriraTor.Connectors.IxlevanAuthority", throwOnError: true)!, "Ixlevan.Authority");

    public IxlevanAuthorityTests()
    {
        AuthorityDatabase.SignIn("records.officer", "authority-db");
        AuthorityDatabase.Add("AUPRPARC", new Dictionary<string, string> { ["PCL_NUM"] = "86", ["ASS_NUM"] = "A-0986", ["PRP_NME"] = "Hillside" });
        AuthorityDatabase.Add("AUPRPARC", new Dictionary<string, string> { ["PCL_NUM"] = "87", ["ASS_NUM"] = "A-0987", ["PRP_NME"] = "Harbour View" });
    }

    public void Dispose()
    {
        _connector.Dispose();
        AuthorityDatabase.Clear();
        AuthorityDatabase.SignOut();
    }

    private async Task<(ActionResult Result, List<string> Values, ApplicationContext Context)> Lookup(string connection_type, string query, string return_field, params string[] current_values)
    {
        var context = new ApplicationContext();
        var lookup = _connector.Action<IAsyncKfiBrowse>("LookupModuleEntityData");
        var values = current_values.ToList();

        var result = await lookup.ShowBrowseDialogAsync(context, Settings.Of(_connector.Instance.SettingDefinitions, context, ("ConnectionType", connection_type)),
            Settings.Of(lookup.SettingDefinitions, context, ("LookupQuery", query), ("ReturnField", return_field)), values, [], CancellationToken.None);

        return (result, values, context);
    }

    [Fact]
    public async Task Lookup_fills_the_return_template_from_the_matching_module_record()
    {
        var (result, values, context) = await Lookup("6.10 and above", "AUPRPARC.PCL_NUM=87", "{ASS_NUM} - {PRP_NME}");

        Assert.True(result == ActionResult.Success, string.Join("; ", context.UserErrors));
        Assert.Equal(["A-0987 - Harbour View"], values);

        // The 6.5 client, through its COM interop, answers the same lookup.
        (result, values, _) = await Lookup("6.5 and above", "AUPRPARC.PCL_NUM=86", "ASS_NUM");
        Assert.Equal(ActionResult.Success, result);
        Assert.Equal(["A-0986"], values);
    }

    [Fact]
    public async Task Unknown_connection_type_and_a_failed_lookup_are_the_connectors_own_errors()
    {
        var (result, values, context) = await Lookup("7.0", "AUPRPARC.PCL_NUM=87", "ASS_NUM", "previous");

        Assert.Equal(ActionResult.Failed, result);
        Assert.Contains("input_value", Assert.Single(context.UserErrors));
        Assert.Equal(["previous"], values);

        // A query no record meets leaves the field's previous value in place.
        (result, values, context) = await Lookup("6.10 and above", "AUPRPARC.PCL_NUM=99", "ASS_NUM", "previous");
        Assert.Equal(ActionResult.Failed, result);
        Assert.StartsWith("Lookup Value failed: ", Assert.Single(context.UserErrors));
        Assert.Equal(["previous"], values);
    }
}

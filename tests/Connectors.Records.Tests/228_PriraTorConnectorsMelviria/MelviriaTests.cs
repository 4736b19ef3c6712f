/*
 * Checks that the connector's two browse actions undo each other: one turns a numeric patient id
 * into a cipher text and the other turns it back. Both tests drive the actions through Run, which
 * fills the connection and action settings and collects what the action writes into its output
 * list. Each test uses its own ApplicationContext, whose UserErrors gather the connector's
 * messages in the order the calls fail. The static constructor runs before any test, so the
 * code-page provider is in place before the first cipher call.
 */
using Connectors.Tests.Shared;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;

namespace Connectors.Records.Tests.Melviria;

/// <summary>The Melviria connector, loaded through its manifest: a patient id encrypted by one action is read back by the other.</summary>
public sealed class MelviriaTests : IDisposable
{
    private readonly ManifestConnector _connector = new(typeof(PriraTor.Connectors.Melviria.Client.Connector), "Melviria");

    // The connector's cipher goes through the ANSI code page (Strings.Asc/Chr); the applications register the code pages at start (094, 210).
    static MelviriaTests() => System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance);

    public void Dispose() => _connector.Dispose();

    /// <summary>
    /// Connection settings keep every default from the instance's definitions, and only PatientId
    /// and UnlockCode are set on the action's settings. The action puts its output into values
    /// rather than into its return value, so the helper returns both.
    /// </summary>
    private (ActionResult Result, List<string> Values) Run(ApplicationContext context, string action_id, string patient_id, string unlock_code)
    {
        var action = _connector.Action<IAsyncKfiBrowse>(action_id);
        var connection = Settings.Of(_connector.Instance.SettingDefinitions, context);
        var field = Settings.Of(action.SettingDefinitions, context, ("PatientId", patient_id), ("UnlockCode", unlock_code));
        var values = new List<string>();
        // The empty collection goes in the slot the lookup test elsewhere passes hidden values
        // into; only the display values are checked here. The async call is blocked on, since the
        // test methods are synchronous.
        var result = action.ShowBrowseDialogAsync(context, connection, field, values, [], CancellationToken.None).GetAwaiter().GetResult();
        return (result, values);
    }

    [Theory]
    [InlineData("4711")]
    [InlineData("")]
    public void Encrypted_patient_id_decrypts_to_the_same_id(string unlock_code)
    {
        var context = new ApplicationContext();
        // The test runs once with unlock code "4711" and once with an empty one, and both must
        // round-trip. The cipher must also differ from "1234567", so an action that handed the id
        // back unchanged would fail.
        var (encrypted, values) = Run(context, "EncryptPatient", "1234567", unlock_code);
        // On failure the message lists the connector's own errors, joined with "; ".
        Assert.True(encrypted == ActionResult.Success, string.Join("; ", context.UserErrors));
        var cipher = Assert.Single(values);
        Assert.NotEqual("1234567", cipher);

        // The same context is reused, so any error from the decrypt call would sit next to those
        // from the encrypt call.
        var (decrypted, plain) = Run(context, "DecryptPatient", cipher, unlock_code);
        Assert.Equal(ActionResult.Success, decrypted);
        Assert.Equal(["1234567"], plain);
    }

    [Fact]
    public void Wrong_settings_get_the_connectors_own_errors()
    {
        var context = new ApplicationContext();
        Assert.Equal(ActionResult.InvalidSettingsValue, Run(context, "EncryptPatient", "1234567", "key").Result);
        Assert.Equal(ActionResult.InvalidSettingsValue, Run(context, "EncryptPatient", "P-1", "").Result);
        Assert.Equal(ActionResult.InvalidSettingsValue, Run(context, "DecryptPatient", "", "").Result);
        // All three calls share one context, so the errors build up in call order: the non-numeric
        // unlock "key", the non-numeric id "P-1", then the empty id on decrypt. Reordering the
        // calls above changes the list expected here.
        Assert.Equal(["Unlock Code is not a valid number", "Patient ID is not a valid number 'P-1'", "Patient ID is required to perform this operation"], context.UserErrors);
    }
}

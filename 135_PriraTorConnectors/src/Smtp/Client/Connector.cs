/*
 * Describes the SMTP connector to the client host: its fixed identity, its single upload action
 * and the connection settings the user fills in. CreateAndConnectSmtpClient links these settings
 * to the library. It picks the settings source through the USE_GLOBAL_SETTINGS check box, turns
 * the six values into connection settings with the statically imported Parse, and returns a
 * connected SmtpClient that the caller owns and must dispose. Heartbeat, Load and Unload do no
 * work and always report success.
 */
using Microsoft.Extensions.DependencyInjection;
using PriraTor.Connectors.Sdk;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Smtp.Library;
using static PriraTor.Connectors.Smtp.Library.ConnectionSettingNames;

namespace PriraTor.Connectors.Smtp.Client;

/// <summary>
/// The SMTP connector for the desktop and routing server: its upload action sends the document as an
/// email, over the server its connection settings name or, when they say so, the application's own
/// SMTP settings (the Smtp.* system values).
/// </summary>
public class Connector : IConnector
{
	public string Id => "SMTP";

	public string DisplayName => "SMTP";

	public string Description => "SMTP Email Connector";

	public string DocumentationPath => string.Empty;

	public void RegisterActions(IBasicContext context, IConnectorActions actions)
	{
		actions.RegisterType<IUploadDocument, Actions.UploadDocumentProvider>(
			() => new Actions.UploadDocumentProvider(this),
			new ActionDescription("UploadDocument", "Send Email", "Send the document as an email."));
	}

	public bool SettingDefinitions(IContext context, ISettings connection_settings)
	{
		connection_settings.AddCheckBoxSetting(USE_GLOBAL_SETTINGS, "Use Global SMTP Settings",
			"Use the application's SMTP server settings instead of the ones below", "true", "false", false);
		connection_settings.AddTextSetting(SERVER, "Server", "The SMTP server host name");
		// The port stays text here, must be a positive integer and starts as "25"; Parse converts
		// it later.
		connection_settings.AddTextSetting(PORT, "Port", "The SMTP server port", ConnectorTextBoxValidations.PositiveIntegerValidation, "25");
		// Both list settings start at the first entry of their list.
		connection_settings.AddListSetting(SECURITY_TYPE, "Security", "The connection security", ConnectorEditModes.GuidedEntry, SECURITY_TYPES[0], SECURITY_TYPES);
		connection_settings.AddListSetting(AUTHENTICATION_METHOD, "Authentication", "The authentication method", ConnectorEditModes.GuidedEntry, AUTHENTICATION_METHODS[0], AUTHENTICATION_METHODS);
		// SmtpClient also uses this value as the sender address when a message's sender field
		// holds no address of its own.
		connection_settings.AddTextSetting(USERNAME, "Username", "The SMTP account name, also the sender address");
		connection_settings.AddPasswordSetting(PASSWORD, "Password", "The SMTP account password");
		return true;
	}

	public ActionResult Heartbeat(IBasicContext context) => ActionResult.Success;

	public ActionResult Load(IBasicContext context, IServiceCollection service_collection) => ActionResult.Success;

	public ActionResult Unload(IBasicContext context) => ActionResult.Success;

	/// <summary>
	/// A connection that has no such setting counts as unchecked and uses its own server fields.
	/// </summary>
	internal static bool UseGlobalSmtpSettings(ISettings connection_settings) =>
		connection_settings.Contains(USE_GLOBAL_SETTINGS) && connection_settings[USE_GLOBAL_SETTINGS].Checked;

	/// <summary>
	/// The application's value for the name, or empty when it has none.
	/// </summary>
	internal static string GetSystemValue(IContext context, string value_name)
	{
		var value = string.Empty;
		// SystemValue fills value through ref. Any result other than Success, or a null value,
		// gives empty text, so a missing global value reaches Parse as an empty string.
		return context.SystemValue(value_name, ref value) == ActionResult.Success ? value ?? string.Empty : string.Empty;
	}

	internal bool CreateAndConnectSmtpClient(IContext context, ISettings connection_settings, out SmtpClient client, out string error_message)
	{
		// The global path passes the Smtp.* values as stored. The connection path runs server,
		// user name and password through ReplacePlaceholders, and only the password also resolves
		// secure placeholders.
		var settings = UseGlobalSmtpSettings(connection_settings)
			? Parse(GetSystemValue(context, "Smtp.Host"), GetSystemValue(context, "Smtp.Port"), GetSystemValue(context, "Smtp.SecurityType"),
			        GetSystemValue(context, "Smtp.AuthenticationMethod"), GetSystemValue(context, "Smtp.Username"), GetSystemValue(context, "Smtp.Password"))
			: Parse(context.ReplacePlaceholders(connection_settings[SERVER].Value), connection_settings[PORT].Value,
			        connection_settings[SECURITY_TYPE].Value, connection_settings[AUTHENTICATION_METHOD].Value,
			        context.ReplacePlaceholders(connection_settings[USERNAME].Value),
			        context.ReplacePlaceholders(connection_settings[PASSWORD].Value, new ReplacePlaceholderOptions { IncludeSecurePlaceholders = true }));

		client = new SmtpClient(context.Logger);
		if (client.Connect(settings, out error_message))
			return true;

		// On failure the partly opened client is disposed and the out value is nulled, so a client
		// is only handed out on a true return; error_message comes from Connect.
		client.Dispose();
		client = null!;
		return false;
	}
}

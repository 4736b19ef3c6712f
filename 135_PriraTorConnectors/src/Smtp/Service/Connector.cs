/*
 * The SMTP connector for the web-service host. It has the same identity and upload action as the
 * client connector, but its settings have no global-settings option and their values are used
 * exactly as stored, with no placeholder replacement. It offers no interactive authorisation, and
 * CheckUserAuth always answers success, since the SMTP credentials are part of the connection
 * settings. CreateAndConnectSmtpClient has the same contract as on the client: only a true return
 * hands over a connected client, which the caller must dispose.
 */
using Microsoft.Extensions.DependencyInjection;
using PriraTor.Connectors.Sdk;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using PriraTor.Connectors.Smtp.Library;
using static PriraTor.Connectors.Smtp.Library.ConnectionSettingNames;

namespace PriraTor.Connectors.Smtp.Service;

/// <summary>
/// The SMTP connector for the web services: its upload action sends the document as an email over
/// the server its connection settings name.
/// </summary>
public class Connector : IConnector
{
	public string Id => "SMTP";

	public string DisplayName => "SMTP";

	public string Description => "SMTP Email Connector";

	public void RegisterActions(IBasicContext context, IConnectorActions actions)
	{
		actions.RegisterType<Sdk.Service.Actions.IUpload, Actions.UploadDocumentProvider>(
			() => new Actions.UploadDocumentProvider(this),
			new ActionDescription("UploadDocument", "Send Email", "Send the document as an email."));
	}

	public bool Load(IBasicContext context, IServiceCollection service_collection) => true;

	public bool SettingDefinitions(IContext context, ISettings setting_definitions)
	{
		// Server, user name and password all start empty, and only the port is validated.
		setting_definitions.AddTextSetting(SERVER, "Server", "The SMTP server host name", TextBoxValidations.NoValidation, string.Empty);
		setting_definitions.AddTextSetting(PORT, "Port", "The SMTP server port", TextBoxValidations.PositiveIntegerValidation, "25");
		// Both list settings start at the first entry of their list.
		setting_definitions.AddListSetting(SECURITY_TYPE, "Security", "The connection security", SECURITY_TYPES[0], SECURITY_TYPES);
		setting_definitions.AddListSetting(AUTHENTICATION_METHOD, "Authentication", "The authentication method", AUTHENTICATION_METHODS[0], AUTHENTICATION_METHODS);
		setting_definitions.AddTextSetting(USERNAME, "Username", "The SMTP account name, also the sender address", TextBoxValidations.NoValidation, string.Empty);
		setting_definitions.AddPasswordSetting(PASSWORD, "Password", "The SMTP account password", string.Empty);
		return true;
	}

	/// <summary>
	/// Always false: this connector has no interactive authorisation step.
	/// </summary>
	public bool InteractiveAuthorisationParameters(IContext context, ISettings connection_settings, InteractiveAuthorisationParameters authorisation_parameters) => false;

	public ActionResult CheckUserAuth(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation) =>
		new(StatusCodes.Success);

	public bool Heartbeat(IBasicContext context) => true;

	public bool Unload(IBasicContext context) => true;

	internal bool CreateAndConnectSmtpClient(IContext context, ISettings connection_settings, out SmtpClient client, out string error_message)
	{
		// The values reach Parse unchanged; no placeholders are replaced on this host.
		var settings = Parse(connection_settings[SERVER].Value, connection_settings[PORT].Value, connection_settings[SECURITY_TYPE].Value,
		                     connection_settings[AUTHENTICATION_METHOD].Value, connection_settings[USERNAME].Value, connection_settings[PASSWORD].Value);

		client = new SmtpClient(context.Logger);
		if (client.Connect(settings, out error_message))
			return true;

		// The partly opened client is released so that a failed call leaves nothing to dispose.
		client.Dispose();
		client = null!;
		return false;
	}
}

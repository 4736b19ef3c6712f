/*
 * Client connector that exposes two browse actions built from the same Encryption class, one given
 * the decrypting handler and one given the encrypting handler. Its lifecycle members do no work
 * and report success.
 */
using PriraTor.Connectors.Sdk;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Melviria.Client.Actions;
using Microsoft.Extensions.DependencyInjection;

namespace PriraTor.Connectors.Melviria.Client;

public class Connector : IConnector
{
	#region Properties
	public string Id { get; } = "Melviria";

	public string DisplayName { get; } = "Melviria";

	public string Description { get; } = "Melviria Connector";

	public string DocumentationPath { get; } = "Melviria Connector User Guide.pdf";
	#endregion


	#region Public Functions

	public void RegisterActions(IBasicContext context, IConnectorActions actions)
	{
		// The factory lambda creates a fresh Encryption and handler each time it runs. The action
		// id string is what separates decrypt from encrypt.
		actions.RegisterType<IKfiBrowse, Encryption>(() => new Encryption(this, new DecryptionHandler()),
			new ActionDescription("DecryptPatient", "Decrypt Patient", "Decrypt a Patient's Id."));
		actions.RegisterType<IKfiBrowse, Encryption>(() => new Encryption(this, new EncryptionHandler()),
			new ActionDescription("EncryptPatient", "Encrypt Patient", "Encrypt a Patient's Id."));
	}

	/// <summary>
	/// No connector-level settings are declared; each action defines its own fields.
	/// </summary>
	public bool SettingDefinitions(IContext context, ISettings setting_definitions)
	{
		return true;
	}

	ActionResult IConnector.Heartbeat(IBasicContext context)
	{
		return ActionResult.Success;
	}

	ActionResult IConnector.Load(IBasicContext context, IServiceCollection service_collection)
	{
		return ActionResult.Success;
	}

	ActionResult IConnector.Unload(IBasicContext context)
	{
		return ActionResult.Success;
	}
	#endregion
}

/*
 * Service connector that registers the decrypt and encrypt lookups, both built from the same
 * Encryption class with different handlers. Its other members do no work: authorisation,
 * heartbeat, load and unload always report success.
 */
using PriraTor.Connectors.Sdk;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using PriraTor.Connectors.Melviria.Service.Actions;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Linq;

namespace PriraTor.Connectors.Melviria.Service
{
	internal class Connector : IConnector
	{
		#region Properties
		public string Id { get; } = "Melviria";

		public string DisplayName { get; } = "Melviria";

		public string Description { get; } = "Melviria Connector";
		#endregion


		#region Public Functions

		public void RegisterActions(IBasicContext context, IConnectorActions actions)
		{
			// The factory lambda creates a fresh Encryption and handler each time it runs; the
			// action id is what tells the two lookups apart.
			actions.RegisterType<ILookup, Encryption>(() => new Encryption(this, new DecryptionHandler()),
				new ActionDescription("DecryptPatient", "Decrypt Patient", "Decrypt a Patient's Id."));
			actions.RegisterType<ILookup, Encryption>(() => new Encryption(this, new EncryptionHandler()),
				new ActionDescription("EncryptPatient", "Encrypt Patient", "Encrypt a Patient's Id."));
		}

		public bool SettingDefinitions(IContext context, ISettings setting_definitions)
		{
			return true;
		}

		/// <summary>
		/// Every user passes, whatever settings or client authorisation are supplied.
		/// </summary>
		public ActionResult CheckUserAuth(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation)
		{
			return new ActionResult(StatusCodes.Success); ;
		}

		public bool Heartbeat(IBasicContext context)
		{
			return true;
		}

		/// <summary>
		/// Sets Unknown as the interactive authorisation type and still returns true.
		/// </summary>
		public bool InteractiveAuthorisationParameters(IContext context, ISettings connection_settings, InteractiveAuthorisationParameters authorisation_parameters)
		{
			// Set the Authorisation Type
			authorisation_parameters.Type = InteractiveAuthorisationTypes.Unknown;

			return true;
		}

		public bool Load(IBasicContext context, IServiceCollection service_collection)
		{
			return true;
		}

		public bool Unload(IBasicContext context)
		{
			return true;
		}
		#endregion
	}
}

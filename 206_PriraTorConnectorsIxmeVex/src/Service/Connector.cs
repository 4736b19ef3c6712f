/*
 * Acts as the connector entry point. It registers six search actions, each a SearchAction given a
 * different search object, and two upload actions, all built with a reference to this instance.
 * SettingDefinitions declares four text connection settings, and LoadSettings reads the same keys
 * back when CreateClient builds an IxmeVexClient. Every action and CheckUserAuth go through
 * CreateClient before calling the service, and it turns any build failure into ServiceError plus a
 * message instead of throwing. Heartbeat, Load, Unload and InteractiveAuthorisationParameters do
 * no work and report true.
 */
using PriraTor.Connectors.IxmeVex.ApiClients;
using PriraTor.Connectors.IxmeVex.Service.Actions;
using PriraTor.Connectors.Sdk;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using System;

namespace PriraTor.Connectors.IxmeVex.Service
{
	public class Connector : IConnector
	{
		/// <summary>
		/// These keys are used both when defining the settings and when reading them back in
		/// LoadSettings, so each must stay the same in both places.
		/// </summary>
		private const string SERVICE_URL = "ServiceUrl";
		private const string CLIENT_KEY = "ClientKey";
		private const string VENDOR_KEY = "VendorKey";
		private const string USER_KEY = "UserKey";

		public string Id { get; } = "IxmeVex";
		public string DisplayName { get; } = "IxmeVex";
		public string Description { get; } = "IxmeVex Connector";
		
		/// <inheritdocs />
		public void RegisterActions(IBasicContext context, IConnectorActions actions)
		{
			// Searching for a client
			actions.RegisterType<Sdk.Service.Actions.ISearch, SearchAction>(() => new SearchAction(this, new SearchClients()), new ActionDescription("SearchClients", "Search Clients", "Search for a Client."));

			// Searching for a document
			actions.RegisterType<Sdk.Service.Actions.ISearch, SearchAction>(() => new SearchAction(this, new SearchDocuments()), new ActionDescription("SearchDocuments", "Search Documents", "Search for a Document."));

			// Searching for an employee
			actions.RegisterType<Sdk.Service.Actions.ISearch, SearchAction>(() => new SearchAction(this, new SearchEmployees()), new ActionDescription("SearchEmployees", "Search Employees", "Search for an Employee."));

			// Searching for an invoice
			actions.RegisterType<Sdk.Service.Actions.ISearch, SearchAction>(() => new SearchAction(this, new SearchInvoices()), new ActionDescription("SearchInvoices", "Search Invoices", "Search for an Invoice."));

			// Searching for a Matter
			actions.RegisterType<Sdk.Service.Actions.ISearch, SearchAction>(() => new SearchAction(this, new SearchMatters()), new ActionDescription("SearchMatters", "Search Matters", "Search for a Matter."));

			// Searching for a workitem
			actions.RegisterType<Sdk.Service.Actions.ISearch, SearchAction>(() => new SearchAction(this, new SearchWorkitems()), new ActionDescription("SearchWorkitems", "Search Workitems", "Search for a Workitem."));

			// Upload a Document to IxmeVex
			actions.RegisterType<IUpload, DocumentUpload>(() => new DocumentUpload(this), new ActionDescription("DocumentUpload", "Upload a Document", "Upload a Document."));

			// Update a Matter in IxmeVex
			actions.RegisterType<IUpload, MatterUpdatePropertiesUpload>(() => new MatterUpdatePropertiesUpload(this), new ActionDescription("MatterUpdatePropertiesUpload", "Update a Matter's properties", "Update a Matter's properties."));
		}
		
		/// <inheritdocs />
		public bool SettingDefinitions(IContext context, Sdk.Service.ISettings connection_settings)
		{
			// With no validation on the box, a blank or relative service URL is only rejected
			// later, when LoadSettings constructs the Uri.
			connection_settings.AddTextSetting(SERVICE_URL,
				"Service URL",
				"Service URL for the IxmeVex server",
				TextBoxValidations.None,
				"");

			connection_settings.AddTextSetting(CLIENT_KEY,
				"Client Key",
				"Client Key of the registration on the IxmeVex server",
				TextBoxValidations.None,
				"");

			connection_settings.AddTextSetting(VENDOR_KEY,
				"Vendor Key",
				"Vendor Key of the registration on the IxmeVex server",
				TextBoxValidations.None,
				"");

			connection_settings.AddTextSetting(USER_KEY,
				"User Key",
				"User Key of the registration on the IxmeVex server",
				TextBoxValidations.None,
				"");
			
			return true;
		}

		private static ConnectionSettings LoadSettings(IContext context, Sdk.Service.ISettings action_settings)
		{
			return new ConnectionSettings
			{
				ServiceUrl = new Uri(action_settings[SERVICE_URL].Value),
				ClientKey = action_settings[CLIENT_KEY].Value,
				VendorKey = action_settings[VENDOR_KEY].Value,
				UserKey = action_settings[USER_KEY].Value
			};
		}

		/// <summary>
		/// The default max_results of 200 applies to callers that pass none, such as
		/// MatterUpdatePropertiesUpload and CheckUserAuth; DocumentUpload passes its own setting.
		/// </summary>
		internal Sdk.Service.StatusCodes CreateClient(IContext context, Sdk.Service.ISettings connection_settings, out IxmeVexClient client, out string error_message, int max_results = 200)
        {
			// Out parameters must be assigned on every path, including the catch; setting them
			// here means a failure returns a null client, with only error_message filled in.
			client = null;
			error_message = null;

			try
            {
				var settings = LoadSettings(context, connection_settings);

				client = new IxmeVexClient(context.Logger, settings, true, max_results);

				return StatusCodes.Success;
			}
			catch (Exception ex)
            {
				// Every exception, from a bad URL to a failure in the client constructor, is
				// logged and reduced to ServiceError with its message; nothing is rethrown.
				context.Logger.LogWarning(ex, ex.ToString());
				error_message = ex.Message;
				return StatusCodes.ServiceError;
            }
        }

		/// <inheritdocs />
		public bool InteractiveAuthorisationParameters(IContext context, Sdk.Service.ISettings connection_settings, InteractiveAuthorisationParameters authorisation_parameters)
		{
			return true;
		}
		
		/// <summary>
		/// Checks the connection settings by creating the client and running an entity search, as the client
		/// connector's connection test does; an unauthorised answer is Unauthorised.
		/// </summary>
		public ActionResult CheckUserAuth(IContext context, Sdk.Service.ISettings connection_settings, ClientAuthorisation client_authorisation)
		{
			var status_code = CreateClient(context, connection_settings, out var client, out var error_message);
			if (status_code != Sdk.Service.StatusCodes.Success)
				return new ActionResult(status_code, error_message);

			// GetAwaiter().GetResult() blocks the calling thread until the search finishes and
			// lets an exception from it leave this method unwrapped, since nothing here catches
			// it.
			var result = client.EntitySearchAsync(null).GetAwaiter().GetResult();
			if (result.Success)
				return new ActionResult(Sdk.Service.StatusCodes.Success);

			// Only the client's Unauthorised code maps to the SDK's Unauthorised; every other
			// failure code becomes ServiceError, with the client's error message passed along.
			return new ActionResult(
				result.StatusCode == ApiClients.StatusCodes.Unauthorised ? Sdk.Service.StatusCodes.Unauthorised : Sdk.Service.StatusCodes.ServiceError,
				result.ErrorMessage);
		}

		/// <inheritdocs />
		public bool Heartbeat(IBasicContext context)
		{
			// Reports healthy without contacting the service.
			return true;
		}

		/// <inheritdocs />
		public bool Load(IBasicContext context, IServiceCollection service_collection)
		{
			return true;
		}

		/// <inheritdocs />
		public bool Unload(IBasicContext context)
		{
			return true;
		}
	}
}

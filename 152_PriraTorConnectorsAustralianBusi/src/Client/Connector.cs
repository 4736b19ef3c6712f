/*
 * Defines the Australian Business Register connector: it registers three actions, declares the
 * single connection setting holding the authentication GUID, and tests a connection with a live
 * search. Each action factory captures this instance, so the actions reach GetAuthenticationGuid
 * and CreateServiceClient through it. Heartbeat and Unload only return success, and Load only adds
 * the shared UI services.
 */
using PriraTor.Connectors.AustralianBusinessRegister.AbrXmlSearch;
using PriraTor.Connectors.AustralianBusinessRegister.Client.Actions;
using PriraTor.Connectors.AustralianBusinessRegister.Service;
using PriraTor.Connectors.Sdk;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Core;
using Microsoft.Extensions.Logging;
using System;
using System.ServiceModel;
using Microsoft.Extensions.DependencyInjection;
using System.Threading.Tasks;
using System.Threading;

namespace PriraTor.Connectors.AustralianBusinessRegister.Client
{
	public class Connector : IConnector, IConnectionTestFeature
	{
		private const string AUTHENTICATION_GUID = "AuthenticationGuid";

		public string Id => "AustralianBusinessRegister";
		public string DisplayName => "Australian Business Register";
		public string Description => "Australian Business Register";
		public string DocumentationPath => "";

		public void RegisterActions(IBasicContext context, IConnectorActions actions)
		{
			// Each factory passes this connector into the new action, which is how the action
			// reads the GUID and builds a service client.
			actions.RegisterType<IAsyncKfiBrowse, AbnDetailsLookupProvider>(() => new AbnDetailsLookupProvider(this),
				new ActionDescription("AbnDetailsLookup", "ABN Details Lookup", "Lookup details of a business entity using ABN."));
			actions.RegisterType<IAsyncKfiBrowse, AdvancedAbnLookupProvider>(() => new AdvancedAbnLookupProvider(this),
				new ActionDescription("AbnNamesLookup", "ABN Names Lookup", "Lookup names for a given ABN."));
			actions.RegisterType<IValidation, AbnValidationProvider>(() => new AbnValidationProvider(this),
				new ActionDescription("AbnValidation", "Validate ABN Exists", "Validate ABN number exists."));

		}

		public bool SettingDefinitions(IContext context, ISettings setting_definitions)
		{
			// Every search call in these files passes this value as its authentication argument.
			setting_definitions.AddPasswordSetting(AUTHENTICATION_GUID, "Authentication GUID", "Enter your authentication GUID (requires registration at https://abr.business.gov.au/Tools/WebServices)");

			return true;
		}

		internal bool GetAuthenticationGuid(IContext context, ISettings connection_settings, out string authentication_guid)
		{
			// The out value is assigned before the check, so callers receive it even when false is
			// returned.
			authentication_guid = connection_settings[AUTHENTICATION_GUID].Value;
			if (string.IsNullOrEmpty(connection_settings[AUTHENTICATION_GUID].Value))
			{
				context.Logger.LogWarning($"A valid Authentication GUID is required");
				context.LogUserErrorMessage($"A valid Authentication GUID is required");
				return false;
			}

			return true;
		}

		internal AbrXmlClientWithRetry CreateServiceClient(IContext context)
		{
			// Transport security sends the SOAP calls over HTTPS, matching the endpoint's https
			// scheme.
			var binding = new BasicHttpBinding(BasicHttpSecurityMode.Transport);
			var endpointAddress = new EndpointAddress("https://abr.business.gov.au/abrxmlsearch/abrxmlsearch.asmx");

			// The generated SOAP client is wrapped in AbrXmlClientWithRetry with the context
			// logger; callers own the result and dispose it with using.
			var soap_client = new ABRXMLSearchSoapClient(binding, endpointAddress);
			return new AbrXmlClientWithRetry(soap_client, context.Logger);
		}

		/// <summary>
		/// This is called during the PriraTor Designer validation process (before the KFI is being saved)
		/// </summary>
		public ActionResult Heartbeat(IBasicContext context)
		{
			return ActionResult.Success;
		}

		/// <summary>
		/// This is called when the connector is created
		/// </summary>
		public ActionResult Load(IBasicContext context, IServiceCollection service_collection)
		{
			// Adds the SDK's shared UI services to the container when the connector loads.
			service_collection.AddSharedUI();
			return ActionResult.Success;
		}

		/// <summary>
		/// This is called when the connector is being destroyed
		/// </summary>
		public ActionResult Unload(IBasicContext context)
		{
			return ActionResult.Success;
		}

		/// <summary>
		/// Returns true with an empty message only when the fixed ABN search yields a business
		/// entity; otherwise false with the GUID error, the ABR exception description, or the
		/// caught exception's message.
		/// </summary>
		public async Task<(bool, string)> TestConnection(IContext context, ISettings connection_settings, CancellationToken cancellation_token)
		{
			try
			{
				if (!GetAuthenticationGuid(context, connection_settings, out var authentication_guid))
				{
					return (false, "A valid Authentication GUID is required");
				}

				using var client = CreateServiceClient(context);

				// Validate a known ABN number is successful
				var response = (await client.SearchByABNv201408Async("60 120 605 389", "N", authentication_guid).ConfigureAwait(false)).ABRPayloadSearchResults.response.Item;

				// A rejected GUID or other service error arrives as a ResponseException item,
				// whose description becomes the test message.
				if (response is ResponseException ex)
				{
					return (false, ex.exceptionDescription);
				}
				if (response is ResponseBusinessEntity201408)
				{
					return (true, string.Empty);
				}

				return (false, "Unexpected response type");
			}
			catch (OperationCanceledException) { throw; }
			catch(Exception ex)
			{
				return (false, ex.Message);
			}
		}
	}
}

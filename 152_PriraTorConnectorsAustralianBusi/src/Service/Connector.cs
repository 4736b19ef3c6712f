/*
 * Defines the ABR connector. It registers four actions, declares one password setting for the
 * authentication GUID, and verifies credentials by running a real search. The action providers
 * call its two internal helpers in order: GetAuthenticationGuid reads and checks the GUID, then
 * CreateServiceClient builds a fresh disposable retrying client for that call. Load, Unload and
 * Heartbeat do no work and report success.
 */
using PriraTor.Connectors.AustralianBusinessRegister.AbrXmlSearch;
using PriraTor.Connectors.AustralianBusinessRegister.Service.Actions;
using PriraTor.Connectors.Sdk;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using System.ServiceModel;
// The file names both SDK namespaces; this is the service connector.
using ActionResult = PriraTor.Connectors.Sdk.Service.ActionResult;
using IBasicContext = PriraTor.Connectors.Sdk.Service.IBasicContext;
using IConnector = PriraTor.Connectors.Sdk.Service.IConnector;
using IConnectorActions = PriraTor.Connectors.Sdk.Service.IConnectorActions;
using IContext = PriraTor.Connectors.Sdk.Service.IContext;
using ISettings = PriraTor.Connectors.Sdk.Service.ISettings;

namespace PriraTor.Connectors.AustralianBusinessRegister.Service;

/// <summary>
/// ABR (Australian Business Register) connector.
/// </summary>
public class Connector : IConnector
{
    /// <summary>
    /// The authentication setting key.
    /// </summary>
    private const string AUTHENTICATION_GUID = "AuthenticationGuid";

    /// <summary>
    /// Gets the unique ID within a repository.
    /// </summary>
    public string Id => "AustralianBusinessRegister";

    /// <summary>
    /// Gets the display name.
    /// </summary>
    public string DisplayName => "Australian Business Register";

    /// <summary>
    /// Gets the connector description.
    /// </summary>
    public string Description => "Australian Business Register";

    /// <inheritdoc />
    public void RegisterActions(IBasicContext context, IConnectorActions actions)
    {
        // Each registration passes a factory lambda, so each provider is built when needed and
        // receives this connector for GUID lookup and client creation.
        actions.RegisterType<Sdk.Service.Actions.ILookup, AbnDetailsLookupProvider>(
            () => new AbnDetailsLookupProvider(this),
            new ActionDescription("AbnDetailsLookup", "ABN Details Lookup",
                "Lookup details of a business entity using ABN."));

        actions.RegisterType<Sdk.Service.Actions.ISearch, AbnDetailsSearchProvider>(
            () => new AbnDetailsSearchProvider(this),
            new ActionDescription("AbnDetailsSearch", "ABN Details Search",
                "Search details of a business entity using ABN."));

        actions.RegisterType<Sdk.Service.Actions.ILookup, AbnNamesLookupProvider>(
            () => new AbnNamesLookupProvider(this),
            new ActionDescription("AbnNamesLookup", "ABN Names Lookup",
                "Lookup names for a given ABN."));

        actions.RegisterType<Sdk.Service.Actions.ISearch, AbnNamesSearchProvider>(
            () => new AbnNamesSearchProvider(this),
            new ActionDescription("AbnNamesSearch", "ABN Names Search",
                "Search names for a given ABN."));
    }

    /// <inheritdoc />
    public bool Load(IBasicContext context, IServiceCollection service_collection) => true;

    /// <inheritdoc />
    public bool Unload(IBasicContext context) => true;

    /// <inheritdoc />
    public bool SettingDefinitions(IContext context, ISettings setting_definitions)
    {
        // With an empty default, GetAuthenticationGuid returns false until a user enters a GUID.
        setting_definitions.AddPasswordSetting(
            AUTHENTICATION_GUID,
            "Authentication GUID",
            "Enter your authentication GUID (requires registration at https://abr.business.gov.au/Tools/WebServices)",
            "");

        return true;
    }

    /// <inheritdoc />
    public bool InteractiveAuthorisationParameters(
        IContext context,
        ISettings connection_settings,
        InteractiveAuthorisationParameters authorisation_parameters)
    {
        // Only the authorisation type is set here; no other parameters are filled in.
        authorisation_parameters.Type = InteractiveAuthorisationTypes.Username;
        return true;
    }

    /// <inheritdoc />
    public ActionResult CheckUserAuth(
        IContext context,
        ISettings connection_settings,
        ClientAuthorisation client_authorisation)
    {
        // A missing GUID ends the check before any client is built.
        if (!GetAuthenticationGuid(context, connection_settings, out var authentication_guid))
        {
            return new ActionResult(StatusCodes.ERROR_CONNECTION_FAILED,
                "A valid Authentication GUID is required");
        }

        using var client = CreateServiceClient(context);
        // CheckUserAuth returns a plain ActionResult, so the async search runs on a thread-pool
        // task and is waited on. Searching a fixed ABN makes the reply show whether the GUID
        // works. On communication failures the wrapper can wait through 2, 4, 8, 16, 32 and 60
        // second delays before returning or throwing.
        var response = Task.Run(() => client.SearchByABNv201408Async("60 120 605 389", "N", authentication_guid).GetAwaiter().GetResult()).Result;

        var response_body = response.ABRPayloadSearchResults.response.Item;
        // Service-side errors come back as a ResponseException item, not as an exception, so their
        // description is returned directly.
        if (response_body is ResponseException ex_response)
        {
            return new ActionResult(StatusCodes.ERROR_CONNECTION_FAILED, ex_response.exceptionDescription);
        }

        // Only a business-entity body counts as success; any other item type fails.
        return response_body is ResponseBusinessEntity201408
            ? new ActionResult(StatusCodes.SUCCESS, (string)null)
            : new ActionResult(StatusCodes.ERROR_CONNECTION_FAILED, "Unexpected response type");
    }

    /// <inheritdoc />
    public bool Heartbeat(IBasicContext context)
    {
        return true;
    }

    /// <summary>
    /// Gets the Authentication GUID from the settings.
    /// </summary>
    internal bool GetAuthenticationGuid(
        IContext context,
        ISettings connection_settings,
        out string authentication_guid)
    {
        // The out value is assigned before the check, so callers receive the raw value even when
        // the method returns false.
        authentication_guid = connection_settings[AUTHENTICATION_GUID].Value;

        // Null and empty values fail, but whitespace passes because IsNullOrEmpty does not trim.
        if (!string.IsNullOrEmpty(connection_settings[AUTHENTICATION_GUID].Value))
        {
            return true;
        }

        context.Logger.LogWarning("A valid Authentication GUID is required");

        return false;
    }

    /// <summary>
    /// Creates a configured <see cref="ABRXMLSearchSoapClient"/> pointed at the ABR web service endpoint.
    /// </summary>
    internal AbrXmlClientWithRetry CreateServiceClient(IContext context)
    {
        // Transport mode means HTTPS with no message-level security. The endpoint is fixed rather
        // than read from settings.
        var binding = new BasicHttpBinding(BasicHttpSecurityMode.Transport);
        var endpoint_address = new EndpointAddress("https://abr.business.gov.au/abrxmlsearch/abrxmlsearch.asmx");
        var client = new ABRXMLSearchSoapClient(binding, endpoint_address);
        // The caller owns the returned wrapper and must dispose it. The wrapper retries
        // CommunicationException and SecurityNegotiationException up to six times, waiting 2^n
        // seconds capped at 60, then rethrows.
        return new AbrXmlClientWithRetry(client, context.Logger);
    }
}

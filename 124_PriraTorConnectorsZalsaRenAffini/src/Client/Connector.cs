/*
 * Plugs the ZalsaRen Affinity service into the connector SDK. It publishes identity and
 * documentation details, registers the search and upload actions, declares the three connection
 * settings and turns those settings into an AffinityClient. Actions get this connector so they can
 * call CreateClient, which reads the settings back under the same keys SettingDefinitions
 * declares, so the two must stay in step. TestConnection builds a client the same way and makes
 * one small request with it. Load, Heartbeat and Unload do nothing beyond registering shared UI
 * services.
 */
using PriraTor.Connectors.ZalsaRen.Affinity.ApiClients;
using PriraTor.Connectors.Sdk;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;

using System;
using System.Threading.Tasks;
using System.Threading;
using PriraTor.Connectors.ZalsaRen.Affinity.Client.Actions;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Net.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.ZalsaRen.Affinity.Models.Requests;

namespace PriraTor.Connectors.ZalsaRen.Affinity.Client;

public class Connector : IConnector, IConnectionTestFeature
{
    public string Id { get; } = $"ZalsaRen.Affinity";

    public string DisplayName { get; } = "ZalsaRen Affinity";

    public string Description { get; } = "ZalsaRen Affinity Connector";

    public string DocumentationPath { get; } =
        $"https://docs.connector-vendor.example/desktop-server/{Version.Major}.{Version.Minor}/zalsaren-affinity";

    private static readonly Version Version = typeof(Connector).Assembly.GetName().Version!;

	/// <summary>
	/// Keys under which the settings are declared and later read back in CreateClient.
	/// </summary>
	private const string SERVICE_URL = "ServiceUrl";
    private const string USERNAME = "Username";
    private const string PASSWORD = "Password";

    public void RegisterActions(IBasicContext context, IConnectorActions actions)
    {
        // Every search action shares the Search action type and differs only in the search object
        // passed in; each registration takes a factory, so a fresh Search and search object are
        // built each time the factory runs.
        actions.RegisterType<IKfiBrowse, Client.Actions.Search>(() => new Client.Actions.Search(this, new Client.Actions.SearchClients()),
            new ActionDescription("SearchClients", "Search Clients", "Search for a Client."));

        actions.RegisterType<IKfiBrowse, Client.Actions.Search>(() => new Client.Actions.Search(this, new Client.Actions.SearchDocumentProfiles()),
            new ActionDescription("SearchDocumentProfiles", "Search Document Profiles", "Search for a Document Profile."));

        actions.RegisterType<IKfiBrowse, Client.Actions.Search>(() => new Client.Actions.Search(this, new Client.Actions.SearchDocumentTypes()),
            new ActionDescription("SearchDocumentTypes", "Search Document Types", "Search for a Document Type."));

        actions.RegisterType<IKfiBrowse, Client.Actions.Search>(() => new Client.Actions.Search(this, new SearchDocuments()),
            new ActionDescription("SearchDocuments", "Search Documents", "Search for a Document."));

        actions.RegisterType<IKfiBrowse, Client.Actions.Search>(() => new Client.Actions.Search(this, new SearchEmployees()),
            new ActionDescription("SearchEmployees", "Search Employees", "Search for an Employee."));

        actions.RegisterType<IKfiBrowse, Client.Actions.Search>(() => new Client.Actions.Search(this, new SearchMatters()),
            new ActionDescription("SearchMatters", "Search Matters", "Search for a Matter."));

        actions.RegisterType<IKfiBrowse, Client.Actions.Search>(() => new Client.Actions.Search(this, new SearchPhoneBooks()),
            new ActionDescription("SearchPhoneBooks", "Search Phone Books", "Search for a Phone Book."));

        actions.RegisterType<IAsyncUploadDocument, DocumentUpload>(() => new DocumentUpload(this),
            new ActionDescription("DocumentUpload", "Upload a Document", "Upload a Document."));
    }

    public bool SettingDefinitions(IContext context, ISettings connection_settings)
    {
        connection_settings.AddTextSetting(SERVICE_URL, "Service URL", "Service URL for ZalsaRen Affinity");
        connection_settings.AddTextSetting(USERNAME, USERNAME, "Username of the user account on the ZalsaRen Affinity server");
        connection_settings.AddPasswordSetting(PASSWORD, PASSWORD, "Password of the user account on the ZalsaRen Affinity server");

        return true;
    }

    /// <summary>
    /// Used by the actions: it forwards to the tuple overload, writes any failure text to the user
    /// log and hands the client out through the out parameter, which the attribute marks non-null
    /// whenever true is returned. TestConnection disposes the client it creates, but this overload
    /// leaves disposal to the caller.
    /// </summary>
    internal bool CreateClient(IContext context, ISettings connection_settings, [NotNullWhen(true)] out AffinityClient? rest_client, int max_results = 200)
    {
        var result = CreateClient(context, connection_settings, max_results);
        (bool success, string error, rest_client) = result;

        if (!success)
        {
            context.LogUserErrorMessage(error);
        }

        return success;
    }

    /// <summary>
    /// A service URL that is not an absolute URI makes the Uri constructor throw and lands in the
    /// catch; the error text returned there is the whole exception string, stack trace included.
    /// </summary>
    internal (bool success, string error, AffinityClient? rest_client) CreateClient(IContext context, ISettings connection_settings, int max_results)
    {
        AffinityClient? affinity = null;
        try
        {
            var connection = new ConnectionSettings
            {
                ServiceUrl = new Uri(connection_settings[SERVICE_URL].Value),
                Username = connection_settings[USERNAME].Value,
                Password = connection_settings[PASSWORD].Value
            };

            affinity = new AffinityClient(context.Logger, connection, max_results);

            return (true, string.Empty, affinity);
        }
        catch (Exception e)
        {
            context.Logger.LogWarning(e, e.ToString());
            // Disposes a client if one had been built before the failure.
            affinity?.Dispose();
            return (false, e.ToString(), null);
        }
    }

    public ActionResult Heartbeat(IBasicContext context)
    {
        return ActionResult.Success;
    }

    public ActionResult Load(IBasicContext context, IServiceCollection service_collection)
    {
        service_collection.AddSharedUI();
        return ActionResult.Success;
    }

    public ActionResult Unload(IBasicContext context)
    {
        return ActionResult.Success;
    }

    /// <summary>
    /// Builds a client with 200 as the result limit, then asks for page 1 of document types with a
    /// single row; the response's Success flag and ErrorMessage become the test result.
    /// </summary>
    public async Task<(bool, string)> TestConnection(IContext context, ISettings connection_settings, CancellationToken cancellation_token)
    {
        AffinityClient? client = null;
        try
        {
            (bool success, string error, client) = CreateClient(context, connection_settings, 200);
            if (!success)
            {
                return (false, error);
            }

            var request = new BasePaginatedRequest
            {
                Page = 1,
                FetchRows = 1
            };

            var list = await client!.ListDocumentTypesAsync(request).ConfigureAwait(false);
            return (list.Success, list.ErrorMessage);
        }
        catch (OperationCanceledException)
        {
            throw;
        }
        catch (Exception e)
        {
            return (false, e.Message);
        }
        finally
        {
            // Runs on every path; when creation failed, client is null and nothing is disposed.
            client?.Dispose();
        }
    }
}

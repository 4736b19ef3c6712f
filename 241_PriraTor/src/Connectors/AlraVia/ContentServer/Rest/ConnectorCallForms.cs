using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using AlraVia.ContentServer.ExtendedData;
using AlraVia.ContentServer.Rest.Api.Clients;
using AlraVia.ContentServer.Rest.Api.Models.Base;
using AlraVia.ContentServer.Rest.Api.Otds;
using PriraTor.Connectors.AlraVia.ContentServer.Rest.Library;
using PriraTor.Connectors.AlraVia.ContentServer.Rest.Library.Models;
using Web = PriraTor.WebApps.Connectors.Sdk;

namespace PriraTor.Connectors.AlraVia.ContentServer.Rest
{
    /// <summary>
    /// The forms in which this connector's files call the SDKs, the client library (213) and its own classes, where
    /// those hold the member under other parameter names or for other callers: each hands on to the member written.
    /// </summary>
    internal static class ConnectorCallForms
    {
        public static void RegisterType<TAction, TProvider>(this Client.IConnectorActions actions, Func<TProvider> create, PriraTor.Connectors.Sdk.ActionDescription action_description)
            where TAction : class, Client.IActionProvider where TProvider : class, TAction
            => actions.RegisterType<TAction, TProvider>(create, action_description);

        public static bool AddListSetting(this Client.ISettings settings, string id, string display_name, string tooltip,
            Client.ConnectorEditModes connector_edit_mode, string value, IEnumerable<string> values)
            => settings.AddListSetting(id, display_name, tooltip, connector_edit_mode, value, values);

        public static bool AddCheckBoxSetting(this Client.ISettings settings, string id, string display_name, string tooltip,
            string checked_value, string unchecked_value, bool value)
            => settings.AddCheckBoxSetting(id, display_name, tooltip, checked_value, unchecked_value, value);

        public static int GetInt32OrDefault(this Assoc assoc, string key, int defaultValue) => assoc.GetInt32OrDefault(key, default_value: defaultValue);

        public static bool GetBooleanOrDefault(this Assoc assoc, string key, bool defaultValue) => assoc.GetBooleanOrDefault(key, default_value: defaultValue);

        public static Task<ClientResult<NodesV2ResponseElement>> GetNode2Async(this IContentServerClient client, long id, CancellationToken cancellation_token)
            => client.GetNode2Async(id, cancellationToken: cancellation_token);

        /// <summary>The first row of an attribute set's values (AttributeInfo.Values holds RowInfo rows), or null.</summary>
        public static RowInfo? FirstOrDefault(this Array? values) => values?.OfType<RowInfo>().FirstOrDefault();

        public static Task<ClientResult<CategoryInfo>> QueryByIdAsync(this CategoryDefinitionQuery query, long id) => query.QueryByIdAsync(id, CancellationToken.None);

        /// <summary>The member search by type (0 users, 1 groups) with the login taken as the name and the e-mail as the business e-mail.</summary>
        public static Task<ClientResult<MembersV2ResponseMembersSearch>> SearchMember2Async(this IContentServerClient client, int? where_type, string where_name,
            string where_login, string where_email, string where_address_block_name, int? page, int? limit, string fields, string sort, string filters,
            string flags, bool? include_members, CancellationToken cancellation_token = default)
            => client.SearchMember2Async(where_type, where_business_email: where_email, where_name: where_name ?? where_login, limit: limit, page: page, sort: sort,
                fields: fields, cancellationToken: cancellation_token);

        /// <summary>
        /// The Content Server client for the web actions, from the same connection settings as the desktop connector's
        /// (no placeholders and no logon prompt: a missing user name or password is a settings error).
        /// </summary>
        public static (Web.ActionResult, IContentServerClient) CreateContentServerClient(this Connector connector, ILogger logger, Web.ISettings connection_settings)
        {
            var (result, factory, handler, server_address) = CreateAuthentication(logger, connection_settings);
            return (result, factory is null ? null! : factory.CreateBaseApiClient(server_address!, handler!));
        }

        /// <summary>The records-management client for the web actions (see CreateContentServerClient).</summary>
        public static (Web.ActionResult, IRecordsManagementClient) CreateRecordsManagementClient(this Connector connector, ILogger logger, Web.ISettings connection_settings)
        {
            var (result, factory, handler, server_address) = CreateAuthentication(logger, connection_settings);
            return (result, factory is null ? null! : factory.CreateEcmApiClient(server_address!, handler!));
        }

        private static (Web.ActionResult, ApiClientFactory?, IAuthenticationHandler?, Uri?) CreateAuthentication(ILogger logger, Web.ISettings connection_settings)
        {
            static string Value(Web.ISettings settings, string id) => settings[id]?.Value ?? string.Empty;

            var address = Value(connection_settings, "ServerAddress");
            if (!Uri.TryCreate(address, UriKind.Absolute, out var server_address))
            {
                return (new Web.ActionResult(Web.StatusCodes.InvalidSettings, $"A valid Server Address is required. Value='{address}'"), null, null, null);
            }
            var user_name = Value(connection_settings, "Username");
            var password = Value(connection_settings, "Password");
            if (string.IsNullOrWhiteSpace(user_name) || string.IsNullOrWhiteSpace(password))
            {
                return (new Web.ActionResult(Web.StatusCodes.InvalidSettings, "A User Name and Password are required."), null, null, null);
            }
            var factory = new ApiClientFactory(logger);
            var method = Value(connection_settings, "AuthenticationMethod");
            if (method == "AlraVia Directory Services")
            {
                var otds = Value(connection_settings, "OtdsServerAddress");
                if (!Uri.TryCreate(otds, UriKind.Absolute, out var otds_address))
                {
                    return (new Web.ActionResult(Web.StatusCodes.InvalidSettings, $"A valid OTDS Server URL is required. Value='{otds}'"), null, null, null);
                }
                return (new Web.ActionResult(Web.StatusCodes.Success), factory, new OtdsTicketAuthenticationHandler(factory.CreateOtdsAuthenticationClient(
                    new OtdsAuthenticationOptions { BaseAddress = new Uri(otds_address, "otdsws/rest/"), UserName = user_name, Password = password })), server_address);
            }
            return (new Web.ActionResult(Web.StatusCodes.Success), factory, new OtcsTicketAuthenticationHandler(factory.CreateCredentialsAuthenticationClient(
                new CredentialAuthenticationOptions { BaseAddress = server_address, Domain = Value(connection_settings, "Domain"), UserName = user_name, Password = password })),
                server_address);
        }
    }

    /// <summary>The kind of member a user and group browse looks for.</summary>
    public enum MemberSearchTypes
    {
        User,
        Group,
    }

    /// <summary>The owner window handle the application hands in, as a dialog's owner.</summary>
    internal sealed class SimpleNativeWindow(IntPtr handle) : System.Windows.Forms.IWin32Window
    {
        public IntPtr Handle => handle;
    }
}

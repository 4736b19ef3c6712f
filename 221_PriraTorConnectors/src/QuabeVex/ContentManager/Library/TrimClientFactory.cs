/*
 * Builds TrimClient instances over ServiceStack's JsonHttpClient for basic, Windows or OIDC
 * authentication. The static constructor changes process-wide ServiceStack JsConfig settings once,
 * before the type is first used, so they affect all ServiceStack JSON in the process. Create
 * chooses a client builder from the runtime type of the authentication options, then sets the base
 * URI and optional impersonation and wraps the client. Every builder goes through
 * CreateJsonClient, which puts a cookie-enabled, decompressing handler behind a logging handler
 * and an optional authentication handler.
 */
using System.Diagnostics;
using System.Net;
using PriraTor.Connectors.QuabeVex.ContentManager.Authentication;
using PriraTor.Connectors.Shared.Http;
using PriraTor.Connectors.Shared.Http.MessageHandlers;
using HP.HPTRIM.ServiceModel;
using Microsoft.Extensions.Logging;
using ServiceStack;
using ServiceStack.Text;

namespace PriraTor.Connectors.QuabeVex.ContentManager.Library;

/// <summary>
///     Factory class for creating TrimClient instances with different authentication methods.
/// </summary>
internal sealed class TrimClientFactory
{
    private readonly Microsoft.Extensions.Logging.ILogger _logger;
    private readonly HttpClientFactory _httpClientFactory;

    /// <summary>
    /// These settings are global: any other ServiceStack JSON use in the same process sees them
    /// once this type has been touched.
    /// </summary>
    static TrimClientFactory()
    {
        // ServiceStack serializer config...
        JsConfig.ExcludeTypeInfo = false; // do not exlcude as server uses this field to find the C# model implementation
        // Dates are written as ISO 8601 strings.
        JsConfig.DateHandler = DateHandler.ISO8601;
        // A TrimStringProperty is written as its bare string rather than as an object.
        JsConfig<TrimStringProperty>.SerializeFn = obj => obj.Value;
        JsConfig<TrimProperty<bool>>.RawSerializeFn = obj => JsonSerializer.SerializeToString(obj.Value.Value);
        JsConfig<bool?>.RawSerializeFn = obj => JsonSerializer.SerializeToString(obj.Value);
        // An int property with no value is written as 0, so an empty value becomes the JSON number
        // 0.
        JsConfig<TrimProperty<int>>.RawSerializeFn =
            obj => JsonSerializer.SerializeToString(obj.Value.HasValue ? obj.Value.Value : 0);
        JsConfig<TrimProperty<long>>.RawSerializeFn = obj => JsonSerializer.SerializeToString(obj.Value.Value);
        JsConfig<TrimProperty<decimal>>.RawSerializeFn = obj => JsonSerializer.SerializeToString(obj.Value.Value);
        JsConfig<TrimProperty<DateTime>>.RawSerializeFn = obj => JsonSerializer.SerializeToString(obj.Value.Value);
        // Type names are written as namespace plus name without the assembly, so type X in
        // namespace N is written as N.X.
        JsConfig.TypeWriter = tt => tt.Namespace + "." + tt.Name;

        // Deserializers for the following classes
        RegisterDeserialisers();
    }

    /// <summary>
    ///     Register deserializers for trim classses
    /// </summary>
    private static void RegisterDeserialisers()
    {
        // Each Trim dictionary type is parsed by TrimModelSerialiser.ToDictionary, which takes the
        // key type from the dictionary's base type and skips enum keys that the client's enum does
        // not define.
        JsConfig<BaseObjectTypeStringDictionary>.RawDeserializeFn =
            val => TrimModelSerialiser.ToDictionary<BaseObjectTypeStringDictionary, string>(val);
        JsConfig<XdmsSystemsDictionary>.RawDeserializeFn =
            val => TrimModelSerialiser.ToDictionary<XdmsSystemsDictionary, bool>(val);
        JsConfig<XdmsSystemDateTimeDictionary>.RawDeserializeFn =
            val => TrimModelSerialiser.ToDictionary<XdmsSystemDateTimeDictionary, TrimDateTime>(val);
        JsConfig<TrayTypeStringDictionary>.RawDeserializeFn =
            val => TrimModelSerialiser.ToDictionary<TrayTypeStringDictionary, string>(val);
        JsConfig<SearchDefaultsDictionary>.RawDeserializeFn =
            val => TrimModelSerialiser.ToDictionary<SearchDefaultsDictionary, UserSearchDefaults>(val);
        JsConfig<DisposalTypesDictionary>.RawDeserializeFn =
            val => TrimModelSerialiser.ToDictionary<DisposalTypesDictionary, BooleanWithReason>(val);
        JsConfig<PermissionsDictionary>.RawDeserializeFn =
            val => TrimModelSerialiser.ToDictionary<PermissionsDictionary, bool>(val);
        JsConfig<DisposalIssuesDictionary>.RawDeserializeFn =
            val => TrimModelSerialiser.ToDictionary<DisposalIssuesDictionary, bool>(val);
        // For ITrimProperty values, ToDictionary reads the concrete TrimProperty type name from
        // inside the value's JSON string and calls JsonExtensions.Get for that type through
        // reflection.
        JsConfig<FieldDictionary>.RawDeserializeFn =
            val => TrimModelSerialiser.ToDictionary<FieldDictionary, ITrimProperty>(val);
        JsConfig<EnumItemDetailDictionary>.RawDeserializeFn =
            val => TrimModelSerialiser.ToDictionary<EnumItemDetailDictionary, EnumItemList>(val);
        JsConfig<AllEnumByKeyDictionary>.RawDeserializeFn =
            val => TrimModelSerialiser.ToDictionary<AllEnumByKeyDictionary, AllEnumerations>(val);
        JsConfig<BaseObjectTypeByKeyDictionary>.RawDeserializeFn =
            val => TrimModelSerialiser.ToDictionary<BaseObjectTypeByKeyDictionary, BaseObjectTypes>(val);
        JsConfig<FunctionProfilesDictionary>.RawDeserializeFn =
            val => TrimModelSerialiser.ToDictionary<FunctionProfilesDictionary, TrimAccessControlFunction>(val);
        JsConfig<MessagesDictionary>.RawDeserializeFn =
            val => TrimModelSerialiser.ToDictionary<MessagesDictionary, string>(val);
        JsConfig<MainObjectLinkDictionary>.RawDeserializeFn =
            val => TrimModelSerialiser.ToDictionary<MainObjectLinkDictionary, string>(val);
        JsConfig<PropertiesDictionary>.RawDeserializeFn =
            val => TrimModelSerialiser.ToDictionary<PropertiesDictionary, PropertyOrFieldDefList>(val);
        JsConfig<ClausesDictionary>.RawDeserializeFn =
            val => TrimModelSerialiser.ToDictionary<ClausesDictionary, SearchClauseOrFieldDefList>(val);
        JsConfig<UserOptionPropertiesDictionary>.RawDeserializeFn =
            val => TrimModelSerialiser.ToDictionary<UserOptionPropertiesDictionary, UserOptionPropertyDefList>(val);
    }

    /// <summary>
    /// Each factory owns its own logger, which is passed on to every TrimClient and logging handler
    /// it creates.
    /// </summary>
    public TrimClientFactory(Microsoft.Extensions.Logging.ILogger logger)
    {
        _logger = logger;
        _httpClientFactory = new HttpClientFactory(logger);
    }

    /// <summary>
    ///     Create client with options.
    /// </summary>
    /// <param name="options"> The options to create the client. </param>
    /// <returns>New instance of <see cref="TrimClient" />.</returns>
    public TrimClient Create(TrimClientOptions options)
    {
        // Matches on the runtime type of the options. A null value also falls to the discard arm,
        // where the GetType call throws NullReferenceException before the intended exception can
        // be built.
        var jsonClient = options.AuthenticationOptions switch
        {
            BasicAuthenticationOptions basicAuthenticationOptions => CreateWithBasicAuth(basicAuthenticationOptions),
            WindowsAuthenticationOptions windowsAuthenticationOptions => CreateWithWindowsAuth(
                windowsAuthenticationOptions),
            OidcAuthenticationOptions oidcAuthenticationOptions => CreateWithOidcAuth(oidcAuthenticationOptions),
            _ => throw new UnreachableException(
                $"Authentication options type '{options.AuthenticationOptions.GetType().Name}' is not supported")
        };

        // The base URI is applied after the authentication-specific setup, so it is the same for
        // every authentication kind.
        jsonClient.SetBaseUri(options.BaseUrl);

        // An empty or null name skips impersonation entirely.
        if (!string.IsNullOrEmpty(options.ImpersonateUser))
        {
            _logger.LogInformation("Impersonating user '{impersonate_user}'", options.ImpersonateUser);

            jsonClient.SetUserToImpersonate(options.ImpersonateUser);
        }

        return new TrimClient(_logger, jsonClient);
    }

    private JsonHttpClient CreateWithBasicAuth(BasicAuthenticationOptions options)
    {
        var jsonHttpClient = CreateJsonClient();
        // Sends the username and password on every request instead of waiting for an
        // authentication challenge first.
        jsonHttpClient.AlwaysSendBasicAuthHeader = true;
        jsonHttpClient.UserName = options.Username;
        jsonHttpClient.Password = options.Password;

        return jsonHttpClient;
    }

    private JsonHttpClient CreateWithWindowsAuth(WindowsAuthenticationOptions options)
    {
        // Passing explicit credentials turns off UseDefaultCredentials in CreateJsonClient, so
        // only these credentials are offered to the server.
        var jsonHttpClient = CreateJsonClient(options.Credentials);
        jsonHttpClient.AlwaysSendBasicAuthHeader = false;

        return jsonHttpClient;
    }

    private JsonHttpClient CreateWithOidcAuth(OidcAuthenticationOptions options)
    {
        // Credentials stay null here, so UseDefaultCredentials is true and the process identity is
        // available in addition to the OIDC handler.
        var jsonHttpClient = CreateJsonClient(authentication_handler: options.AuthenticationHandler);
        jsonHttpClient.AlwaysSendBasicAuthHeader = false;

        return jsonHttpClient;
    }

    private JsonHttpClient CreateJsonClient(ICredentials? credentials = null,
        AuthenticationHandler? authentication_handler = null)
    {
        // Each client gets its own CookieContainer, so cookies set by the server are kept per
        // client. GZip and Deflate responses are decompressed automatically.
        var client_handler = new HttpClientHandler
        {
            UseCookies = true,
            CookieContainer = new CookieContainer(),
            UseDefaultCredentials = credentials == null,
            Credentials = credentials,
            AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate
        };
        try
        {
            // The logging handler is listed before the optional authentication handler, and the
            // chain is built from the list in this order.
            var handlers = new List<DelegatingHandler>()
            {
                new LoggingMessageHandler(_logger)
            };
            if (authentication_handler != null)
            {
                handlers.Add(authentication_handler);
            }

            var message_handler = HttpClientFactory.CreateMessageHandlerChain(client_handler, handlers);

            return new JsonHttpClient
            {
                HttpClient = new HttpClient(message_handler)
            };
        }
        catch
        {
            // If building the chain or client fails, no HttpClient owns the handler yet, so it is
            // disposed here before the exception is rethrown.
            client_handler.Dispose();

            throw;
        }
    }
}

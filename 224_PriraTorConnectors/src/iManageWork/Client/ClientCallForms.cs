using PriraTor.iManageWork.RestApi.Authentication;

namespace PriraTor.Connectors.iManageWork.Client
{
    /// <summary>
    /// The REST client for the on-premise V2 API in the form the connector builds it (root_uri:,
    /// auth_handler:).
    /// </summary>
    internal class RestClientV2 : PriraTor.iManageWork.RestApi.RestClientV2
    {
        public RestClientV2(Uri root_uri, Microsoft.Extensions.Logging.ILogger logger, IAuthenticationHandler auth_handler, string customer_id, string library_id, int max_results)
            : base(root_uri, logger, auth_handler, customer_id, library_id, max_results)
        {
        }
    }

    /// <summary>
    /// The REST client for the cloud API in the form the connector builds it.
    /// </summary>
    internal class RestClientCloud : PriraTor.iManageWork.RestApi.RestClientCloud
    {
        public RestClientCloud(Uri root_uri, Microsoft.Extensions.Logging.ILogger logger, IAuthenticationHandler auth_handler, string customer_id, string library_id, int max_results)
            : base(root_uri, logger, auth_handler, customer_id, library_id, max_results)
        {
        }
    }
}

namespace PriraTor.Connectors.iManageWork.Client.Actions
{
    /// <summary>
    /// A message box button in the form the browse action makes it (toolTip:).
    /// </summary>
    internal class CustomMessageBoxButton : PriraTor.Connectors.Sdk.UI.CustomMessageBoxButton
    {
        public CustomMessageBoxButton(string text, string toolTip, bool enabled)
            : base(text, toolTip, enabled)
        {
        }
    }

    /// <summary>
    /// Which field a custom attribute lookup matches exactly: the attribute's id (Name) or its
    /// description.
    /// </summary>
    internal enum AttributeSearchType
    {
        Name,
        Description,
    }
}

namespace PriraTor.iManageWork.RestApi
{
    /// <summary>
    /// The service connector names the REST API's OAuth scopes under this name.
    /// </summary>
    internal static class OAuthScopes
    {
        public static IList<string> FromAccessLevel(AccessLevels access_level)
            => PriraTor.iManageWork.RestApi.Authentication.OAuthScopes.FromAccessLevel(access_level);
    }
}

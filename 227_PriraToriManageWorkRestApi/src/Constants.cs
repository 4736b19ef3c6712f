namespace PriraTor.iManageWork.RestApi;

/// <summary>
/// Fixed property codes and service addresses. The named alias codes 1, 2, 29 and 30 all fall
/// inside the custom alias range of 1 to 30 inclusive, so a check against that range also accepts
/// them. The root URL ends in a slash, which relative Uri resolution needs to keep its last
/// segment.
/// </summary>
public static class Constants
{
    /// <summary>
    /// The value of the 'alias' property that indicates a custom property is a Client property
    /// </summary>
    public const int CLIENT_ALIAS = 1;

    /// <summary>
    /// The value of the 'alias' property that indicates a custom property is a Matter property
    /// </summary>
    public const int MATTER_ALIAS = 2;

    /// <summary>
    /// The value of the 'alias' property that indicates a custom property is a Practice property
    /// </summary>
    public const int PRACTICE_ALIAS = 29;

    /// <summary>
    /// The value of the 'alias' property that indicates a custom property is a Matter Type property
    /// </summary>
    public const int MATTER_TYPE_ALIAS = 30;

    /// <summary>
    /// The minimum value of the 'alias' property that indicates a custom property is an Alias property
    /// </summary>
    public const int MIN_CUSTOM_ALIAS = 1;

    /// <summary>
    /// The maximum value of the 'alias' property that indicates a custom property is an Alias property
    /// </summary>
    public const int MAX_CUSTOM_ALIAS = 30;

    /// <summary>
    /// The default iManage Cloud SAAS URL
    /// </summary>
    public static readonly string CLOUD_ROOT_URL = "https://cloudimanage.com/work/web/";

    /// <summary>
    /// The endpoint used for OAuth2 authorisation
    /// </summary>
    public static readonly string CLOUD_AUTHORISATION_ENDPOINT =
        "https://cloudimanage.com/auth/oauth2/authorize";

    /// <summary>
    /// The endpoint used to request OAuth2 tokens
    /// </summary>
    public static readonly string CLOUD_TOKEN_ENDPOINT =
        "https://cloudimanage.com/auth/oauth2/token";
}

/*
 * Holds shared, read-only strings for an OAuth 2 sign-in to an accounting cloud service: the
 * desktop redirect value, the authorisation and token endpoints, the API base address, the
 * requested scope and a company delimiter.
 */
namespace PriraTor.Connectors.MyobAccountRight.Library
{
    public class AccountRightConstants
    {
        public static readonly string DESKTOP_REDIRECT_URL = "http://desktop";
        public static readonly string AUTHORISATION_ENDPOINT = "https://secure.myob.com/oauth2/account/authorize";
        public static readonly string TOKEN_ENDPOINT = "https://secure.myob.com/oauth2/v1/authorize";
        public static readonly string CLOUD_SERVICE_URL = "https://api.myob.com/accountright";
        public static readonly string SCOPE = "CompanyFile";
        public static readonly string COMPANY_DELIMITER = "||";
    }
}

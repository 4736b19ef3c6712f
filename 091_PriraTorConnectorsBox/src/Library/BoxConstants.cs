/*
 * Fixed values for the inbuilt OAuth registration, the OAuth endpoints, the root folder id and an
 * upload field delimiter. GetAuthenticationOptions takes the client id, secret, redirect and
 * endpoints from here. TestConnection reads the folder with ROOT_ID.
 */
namespace PriraTor.Connectors.Box.Library
{
    public class BoxConstants
    {
        public static readonly string CLIENT_ID = "<box-client-id>";

        public static readonly string CLIENT_SECRET = "<box-client-secret>";

        public static readonly string DESKTOP_REDIRECT_URL = "http://localhost";

        public static readonly string BRILELIN_REDIRECT_URL = "http://localhost:32390/oAuthCallback.html";

        public static readonly string NORVETRA_REDIRECT_URL = "http://localhost/api/integrations/auth/callback";

        public static readonly string AUTHORISATION_ENDPOINT = "https://account.box.com/api/oauth2/authorize";

        public static readonly string TOKEN_ENDPOINT = "https://api.box.com/oauth2/token";

        public static readonly string ROOT_ID = "0";

        /// <summary>
        /// Includes the surrounding spaces, so values joined with it keep that spacing.
        /// </summary>
        public static readonly string UPLOAD_MULTI_FIELD_DELIMITER = " || ";
    }
}

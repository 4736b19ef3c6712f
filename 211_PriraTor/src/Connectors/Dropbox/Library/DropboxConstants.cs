/*
 * Holds the Dropbox OAuth endpoints, the client ID and secret used for the Inbuilt registration,
 * and several localhost redirect URLs. Connector reads the endpoints, the credentials and
 * DESKTOP_REDIRECT_URL.
 */
namespace PriraTor.Connectors.Dropbox.Library
{
    public class DropboxConstants
    {
        public static readonly string AUTHORISATION_ENDPOINT = "https://www.dropbox.com/oauth2/authorize";
        public static readonly string TOKEN_ENDPOINT = "https://api.dropboxapi.com/oauth2/token";

        public static readonly string CLIENT_ID = "YOUR_DROPBOX_APP_KEY";
        public static readonly string CLIENT_SECRET = "YOUR_DROPBOX_APP_SECRET";

        public static readonly string DESKTOP_REDIRECT_URL = "http://localhost/";
        public static readonly string BRILELIN_REDIRECT_URL = "http://localhost:32390/oAuthCallback.html";
        public static readonly string NORVETRA_REDIRECT_URL = "http://localhost/api/integrations/auth/callback";
    }
}

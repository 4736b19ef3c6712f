/*
 * Shared values for the OneDrive connector: OAuth client values, redirect addresses, a result
 * limit, delegated and application scopes, and the characters that split folder paths.
 * FOLDER_PATH_SEPARATORS accepts both forward and back slashes, so either style of path separator
 * splits a folder path.
 */
namespace PriraTor.Connectors.Microsoft.OneDrive.Common
{
    public static class Constants
    {
        public const string CLIENT_ID = "<client-id>";

        public const string CLIENT_SECRET = "<client-secret>";

        public const string DESKTOP_REDIRECT_URL = "http://localhost:5000/";

        public const string BRILELIN_REDIRECT_URL = "http://localhost:32390/oAuthCallback.html";

        public const string NORVETRA_REDIRECT_URL = "http://localhost/api/integrations/auth/callback";

        public const int MAX_RESULTS = 200;

        public static readonly string[] SCOPES = { "files.readwrite.all", "sites.readwrite.all", "offline_access" };

        public static readonly string[] ApplicationScopes =  { "https://graph.microsoft.com/.default" };

        public static readonly char[] FOLDER_PATH_SEPARATORS = { '/', '\\' };
    }
}

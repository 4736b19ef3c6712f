// Stand-in for the Box .NET SDK (Box.V2.Core, not served here): the auth types 091's Box connector uses.
namespace Box.V2.Auth
{
    public class OAuthSession
    {
        public OAuthSession(string access_token, string? refresh_token, int expires_in, string token_type)
        {
            AccessToken = access_token;
            RefreshToken = refresh_token;
            ExpiresIn = expires_in;
            TokenType = token_type;
        }

        public string AccessToken { get; }
        public string? RefreshToken { get; }
        public int ExpiresIn { get; }
        public string TokenType { get; }
    }

    public class SessionAuthenticatedEventArgs : EventArgs
    {
        public SessionAuthenticatedEventArgs(OAuthSession session) => Session = session;
        public OAuthSession Session { get; }
    }

    public interface IAuthRepository
    {
        event EventHandler SessionInvalidated;
        event EventHandler<SessionAuthenticatedEventArgs> SessionAuthenticated;
        OAuthSession Session { get; }
        Task<OAuthSession> AuthenticateAsync(string auth_code);
        Task<OAuthSession> RefreshAccessTokenAsync(string access_token);
        Task LogoutAsync();
    }
}

namespace Box.V2.Exceptions
{
    using System.Net;

    public class BoxException : Exception
    {
        public BoxException(string message) : base(message) { }
    }

    /// <summary>
    /// Only the status code and the message are kept. The SDK's BoxAPIException also carries the
    /// parsed error body (its code and description) and the response headers.
    /// </summary>
    public class BoxAPIException : BoxException
    {
        public BoxAPIException(string message, HttpStatusCode status_code) : base(message) => StatusCode = status_code;
        public HttpStatusCode StatusCode { get; }
    }

    public class BoxSessionInvalidatedException : BoxException
    {
        public BoxSessionInvalidatedException() : base("The session has been invalidated") { }
    }
}

namespace Box.V2.Config
{
    public interface IBoxConfig
    {
        Uri BoxApiUri { get; }
        Uri BoxUploadApiUri { get; }
    }

    /// <summary>
    /// The connector gives no addresses; they come from BOX_API_BASE_ADDRESS / BOX_UPLOAD_BASE_ADDRESS (the upload
    /// address defaults to the API address when only that is set), else Box's own.
    /// </summary>
    public class BoxConfig : IBoxConfig
    {
        public BoxConfig(string? client_id, string? client_secret, Uri? redirect_uri)
        {
            ClientId = client_id;
            ClientSecret = client_secret;
            RedirectUri = redirect_uri;
            var api = Environment.GetEnvironmentVariable("BOX_API_BASE_ADDRESS");
            var upload = Environment.GetEnvironmentVariable("BOX_UPLOAD_BASE_ADDRESS");
            BoxApiUri = new Uri(WithSlash(string.IsNullOrEmpty(api) ? "https://api.box.com/2.0/" : api));
            BoxUploadApiUri = new Uri(WithSlash(!string.IsNullOrEmpty(upload) ? upload : !string.IsNullOrEmpty(api) ? api : "https://upload.box.com/api/2.0/"));
        }

        private static string WithSlash(string value) => value.EndsWith('/') ? value : value + "/";

        public string? ClientId { get; }
        public string? ClientSecret { get; }
        public Uri? RedirectUri { get; }
        public Uri BoxApiUri { get; }
        public Uri BoxUploadApiUri { get; }
    }
}

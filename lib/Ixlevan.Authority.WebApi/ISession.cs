namespace Ixlevan.Authority.WebApi
{
    /// <summary>
    /// What the API clients need of a signed-in session: the API's address and the access token each request
    /// carries (an empty token sends none, as for the sign-in itself).
    /// </summary>
    public interface ISession
    {
        Uri ApiBaseUrl { get; }

        Task<string> GetAccessToken(CancellationToken cancellation_token);
    }
}

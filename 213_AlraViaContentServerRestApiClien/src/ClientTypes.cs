// Types the client classes of this part use and no part declares, written from their callers.
namespace AlraVia.ContentServer.Rest.Api.Clients
{
    /// <summary>How a call ended: ClientResult's Status.</summary>
    public enum ResultStatus
    {
        Success,
        Cancelled,
        Error,
        Unauthorised,
        // The names the connector's web actions (241's ResultStatusConverter) map: a success, and a created object.
        OK = Success,
        Created = 4,
    }

    /// <summary>The outcome of a call, with or without a value.</summary>
    public interface IClientResult
    {
        ResultStatus Status { get; }

        bool Success { get; }

        bool Cancelled { get; }

        string? ErrorMessage { get; }
    }

    /// <summary>How a request object is sent: as a JSON body or as form-url-encoded fields.</summary>
    public enum ContentType
    {
        Body,
        FormUrlEncoded,
    }

    /// <summary>The sign-in of the credentials client: the Content Server address and the account.</summary>
    public class CredentialAuthenticationOptions
    {
        public Uri BaseAddress { get; set; } = null!;

        public string? Domain { get; set; }

        public string? UserName { get; set; }

        public string? Password { get; set; }
    }

    /// <summary>
    /// Hands out the ticket that authorises a call (TicketAuthorisationHandler adds it under HeaderName), signing in
    /// when there is none; a refused ticket is invalidated so that the next call signs in again.
    /// </summary>
    public interface IAuthenticationHandler
    {
        string HeaderName { get; }

        Task<string> GetTicketAsync(CancellationToken cancellation_token = default);

        void InvalidateTicket(string ticket);
    }

    /// <summary>A ticket handler over the Content Server's own sign-in (v1/auth): the ticket goes in the OTCSTicket header.</summary>
    public class OtcsTicketAuthenticationHandler(CredentialsAuthenticationClient client) : TicketCache, IAuthenticationHandler
    {
        public string HeaderName => "OTCSTicket";

        protected override async Task<string> AuthenticateAsync(CancellationToken cancellation_token) =>
            (await client.AuthenticateAsync(cancellation_token).ConfigureAwait(false)).Ticket;
    }

    /// <summary>Keeps the ticket of the last sign-in until it is refused; one sign-in at a time.</summary>
    public abstract class TicketCache
    {
        private readonly SemaphoreSlim _lock = new(1, 1);
        private string? _ticket;

        protected abstract Task<string> AuthenticateAsync(CancellationToken cancellation_token);

        public async Task<string> GetTicketAsync(CancellationToken cancellation_token = default)
        {
            await _lock.WaitAsync(cancellation_token).ConfigureAwait(false);
            try
            {
                return _ticket ??= await AuthenticateAsync(cancellation_token).ConfigureAwait(false);
            }
            finally
            {
                _lock.Release();
            }
        }

        public void InvalidateTicket(string ticket) => Interlocked.CompareExchange(ref _ticket, null, ticket);
    }
}

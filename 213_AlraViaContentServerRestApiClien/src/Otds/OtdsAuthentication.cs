using System.Text.Json.Serialization;
using AlraVia.ContentServer.Rest.Api.Clients;

namespace AlraVia.ContentServer.Rest.Api.Otds
{
    /// <summary>The sign-in at the directory service (OTDS): its REST address (…/otdsws/rest/) and the account.</summary>
    public class OtdsAuthenticationOptions
    {
        public Uri BaseAddress { get; set; } = null!;

        public string? UserName { get; set; }

        public string? Password { get; set; }
    }

    /// <summary>The credentials sent to authentication/credentials.</summary>
    public class OtdsCredentialsRequest
    {
        [JsonPropertyName("userName")] public string? UserName { get; set; }

        [JsonPropertyName("password")] public string? Password { get; set; }
    }

    /// <summary>The answer of a directory-service sign-in: its ticket.</summary>
    public class OtdsAuthenticationInfo
    {
        [JsonPropertyName("ticket")] public string Ticket { get; set; } = string.Empty;

        [JsonPropertyName("userId")] public string? UserId { get; set; }
    }

    /// <summary>Signs in at the directory service with a user name and password (POST authentication/credentials, JSON).</summary>
    public class OtdsAuthenticationClient(JsonHttpClient json_client, OtdsAuthenticationOptions options)
    {
        public Task<OtdsAuthenticationInfo> AuthenticateAsync(CancellationToken cancellation_token = default) =>
            json_client.PostWithNormalBodyAsync<OtdsCredentialsRequest, OtdsAuthenticationInfo>("authentication/credentials",
                new OtdsCredentialsRequest { UserName = options.UserName, Password = options.Password }, cancellation_token);
    }

    /// <summary>A ticket handler over the directory-service sign-in: the ticket goes in the OTDSTicket header.</summary>
    public class OtdsTicketAuthenticationHandler(OtdsAuthenticationClient client) : TicketCache, IAuthenticationHandler
    {
        public string HeaderName => "OTDSTicket";

        protected override async Task<string> AuthenticateAsync(CancellationToken cancellation_token) =>
            (await client.AuthenticateAsync(cancellation_token).ConfigureAwait(false)).Ticket;
    }
}

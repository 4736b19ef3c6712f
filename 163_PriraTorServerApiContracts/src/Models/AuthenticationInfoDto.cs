using System.Runtime.Serialization;

namespace PriraTor.Server.Api.Contracts.Models;

/// <summary>
/// Summary information about the status of the session, and configured OAuth providers.
/// </summary>
[DataContract]
public sealed class AuthenticationInfoDto
{
	/// <summary>
	/// Whether sign in is supported
	/// </summary>
	[DataMember( Name = "signInSupported" )]
	public bool SignInSupported { get; set; }

	/// <summary>
	/// OAuth redirect URL for this PriraTor instance.
	/// </summary>
	[DataMember( Name = "oAuthRedirectUrl" )]
	public string? OAuthRedirectUrl { get; set; }

	/// <summary>
	/// Whether an OAuth access token is present
	/// </summary>
	[DataMember( Name = "hasToken" )]
	public bool HasToken { get; set; }

	/// <summary>
	/// Whether the OAuth access token has expired
	/// </summary>
	[DataMember( Name = "hasExpired" )]
	public bool HasExpired { get; set; }

	/// <summary>
	/// Time when the OAuth access token is expected to expire.
	/// </summary>
	[DataMember( Name = "expiresAt" )]
	public DateTimeOffset? ExpiresAt { get; set; }

	/// <summary>
	/// Whether there was an error refreshing the OAuth access token
	/// </summary>
	[DataMember( Name = "hasError" )]
	public bool HasError { get; set; }

	/// <summary>
	/// Error details if a refresh failed.
	/// </summary>
	[DataMember( Name = "errorDetails" )]
	public string? ErrorDetails { get; set; }
}

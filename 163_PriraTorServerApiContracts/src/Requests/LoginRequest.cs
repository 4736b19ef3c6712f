/*
 * Carries a username and password for signing in, sent as two required string members.
 */
using System.Runtime.Serialization;

namespace PriraTor.Server.Api.Contracts.Requests;

[DataContract]
public sealed class LoginRequest
{
	[DataMember( Name = "username" )]
	public required string Username { get; init; }

	[DataMember( Name = "password" )]
	public required string Password { get; init; }
}

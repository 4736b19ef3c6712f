/*
 * Points at another connection profile by uid and name, as the profile shapes' aliasOf member.
 */
using System.Runtime.Serialization;

namespace PriraTor.Server.Api.Contracts.Models;

[DataContract]
public sealed class ConnectionProfileReferenceDto
{
	[DataMember( Name = "uid" )]
	public required string Uid { get; init; }

	[DataMember( Name = "name" )]
	public required string Name { get; init; }
}

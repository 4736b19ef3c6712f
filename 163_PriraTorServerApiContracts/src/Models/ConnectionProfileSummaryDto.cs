/*
 * Lighter form of a connection profile for listings. It has the same members and wire names as
 * ConnectionProfileDto, but leaves out the settings list, and every member is still required.
 */
using System.Runtime.Serialization;

namespace PriraTor.Server.Api.Contracts.Models;

[DataContract]
public sealed class ConnectionProfileSummaryDto
{
	[DataMember( Name = "uid" )]
	public required string Uid { get; init; }

	[DataMember( Name = "name" )]
	public required string Name { get; init; }

	[DataMember( Name = "type" )]
	public required ConnectionTypes Type { get; init; }

	[DataMember( Name = "aliasOf" )]
	public required ConnectionProfileReferenceDto AliasOf { get; init; }

	[DataMember( Name = "targetId" )]
	public required string TargetId { get; init; }

	[DataMember( Name = "targetName" )]
	public required string TargetName { get; init; }
}

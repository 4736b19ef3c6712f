/*
 * Carries one full connection profile between server and client, including its settings list;
 * every member is required, so an object initializer must set all seven.
 */
using System.Runtime.Serialization;

namespace PriraTor.Server.Api.Contracts.Models;

[DataContract]
public sealed class ConnectionProfileDto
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

	/// <summary>
	/// Only this shape has settings, and each entry is typed as the SettingBase base type.
	/// </summary>
	[DataMember( Name = "settings" )]
	public required IList<SettingBase> Settings { get; init; }
}

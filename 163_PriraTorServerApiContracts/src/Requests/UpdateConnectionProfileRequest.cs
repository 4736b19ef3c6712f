/*
 * Updates a connection profile by uid; it lacks DataContract attributes, so wire names follow the
 * serializer's defaults.
 */
using PriraTor.Server.Api.Contracts.Models;

namespace PriraTor.Server.Api.Contracts.Requests;

public sealed class UpdateConnectionProfileRequest
{
	public required string Uid { get; init; }

	public required string Name { get; init; }

	public required string TargetId { get; init; }

	public required IList<SettingValue> SettingValues { get; init; }
}

/*
 * Protobuf request that carries the upload parameters as field 1 of its contract.
 */
using ProtoBuf;

namespace PriraTor.PluginHost.Shared.PluginHostServices.Contracts;

[ProtoContract]
public sealed class AllowArbitraryFieldNameEntryRequest : Request
{
	[ProtoMember(1)]
	public required UserConfigurableParameter[] UploadParameters { get; init; }
}

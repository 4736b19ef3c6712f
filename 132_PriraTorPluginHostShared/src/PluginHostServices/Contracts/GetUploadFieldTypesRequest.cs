using ProtoBuf;

namespace PriraTor.PluginHost.Shared.PluginHostServices.Contracts;

/// <summary>
/// Request for upload field types
/// </summary>
[ProtoContract]
public sealed class GetUploadFieldTypesRequest : Request;

using ProtoBuf;

namespace PriraTor.PluginHost.Shared.PluginHostServices.Contracts;

/// <summary>
/// Request to get upload fields built into the plugin.
/// </summary>
[ProtoContract]
public sealed class GetBuiltInUploadFieldsRequest : Request;

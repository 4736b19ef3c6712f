using ProtoBuf;

namespace PriraTor.PluginHost.Shared.PluginHostServices.Contracts;
/// <summary>
/// Request to get the custom parameters from the plugin
/// </summary>
[ProtoContract]
public sealed class GetCustomParametersRequest : Request;

using ProtoBuf;

namespace PriraTor.PluginHost.Shared.ApplicationServices.Contracts;

///<inheritdoc cref="GetAdhocSettingRequest"/>
[ProtoContract]
public sealed class GetAdhocSettingRequest
{
    ///<inheritdoc cref="GetAdhocSettingRequest.Store"/>
    [ProtoMember(1)]
    public required AdhocSettingStores Store { get; init; }
    ///<inheritdoc cref="GetAdhocSettingRequest.Name"/>
    [ProtoMember(2)]
    public required string Name { get; init; }
    ///<inheritdoc cref="GetAdhocSettingRequest.DefaultValue"/>
    [ProtoMember(3)]
    public required string DefaultValue { get; init; }
    ///<inheritdoc cref="GetAdhocSettingRequest.IsEncrypted"/>
    [ProtoMember(4)]
    public required bool IsEncrypted { get; init; }
    ///<inheritdoc cref="GetAdhocSettingRequest.IsPath"/>
    [ProtoMember(5)]
    public required bool IsPath { get; init; }
}

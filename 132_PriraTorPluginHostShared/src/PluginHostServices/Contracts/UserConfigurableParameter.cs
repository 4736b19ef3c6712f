using ProtoBuf;

namespace PriraTor.PluginHost.Shared.PluginHostServices.Contracts;
///<inheritdoc cref="UserConfigurableParameter"/>
[ProtoContract]
public record class UserConfigurableParameter
{
    ///<inheritdoc cref="UserConfigurableParameter.ID"/>
    [ProtoMember(1)]
    public required string ID { get; init; }
    ///<inheritdoc cref="UserConfigurableParameter.DisplayName"/>
    [ProtoMember(2)]
    public required string DisplayName { get; init; }
    ///<inheritdoc cref="UserConfigurableParameter.Value"/>
    [ProtoMember(3)]
    public required string Value { get; init; }
    ///<inheritdoc cref="UserConfigurableParameter.ParameterType"/>
    [ProtoMember(4)]
    public required ParameterType ParameterType { get; init; }
    ///<inheritdoc cref="UserConfigurableParameter.DefaultValue"/>
    [ProtoMember(5)]
    public required string DefaultValue { get; init; }
    ///<inheritdoc cref="UserConfigurableParameter.LookupValues"/>
    [ProtoMember(6)]
    public required string[] LookupValues { get; init; }
    ///<inheritdoc cref="UserConfigurableParameter.Tooltip"/>
    [ProtoMember(7)]
    public required string Tooltip { get; init; }
    ///<inheritdoc cref="UserConfigurableParameter.ChangeRequiresConnection"/>
    [ProtoMember(8)]
    public required bool ChangeRequiresConnection { get; init; }
}

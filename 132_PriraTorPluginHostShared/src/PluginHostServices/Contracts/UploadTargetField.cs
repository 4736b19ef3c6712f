using ProtoBuf;

namespace PriraTor.PluginHost.Shared.PluginHostServices.Contracts;
/// <summary>
/// A upload field (subset strongly typed properties of WfcUploadTargetField)
/// </summary>
[ProtoContract]
public sealed class UploadTargetField
{
    /// <summary>
    /// The field ID name
    /// </summary>
    [ProtoMember(1)]
    public required string FieldName { get; init; }
    /// <summary>
    /// The field Value
    /// </summary>
    [ProtoMember(2)]
    public required string Value { get; init; }
    /// <summary>
    /// The StaticValue default, if specified
    /// </summary>
    [ProtoMember(3)]
    public required string StaticValueDefault { get; init; }
    /// <summary>
    /// True if the StaticValueDefault is to be used for Value.  This should only be true in the GUI
    /// thread but not become false.
    /// </summary>
    [ProtoMember(4)]
    public required bool DefaultToStaticValue { get; init; }
    /// <summary>
    /// True if the field is to be ignored
    /// </summary>
    [ProtoMember(5)]
    public required bool isIgnored { get; init; }
    /// <summary>
    /// All of the allowed types (e.g. Text, Integer)
    /// </summary>
    [ProtoMember(6)]
    public required string[] FieldTypes { get; init; }
    /// <summary>
    /// The selecte type
    /// </summary>
    [ProtoMember(7)]
    public required string SelectedType { get; init; }
    /// <summary>
    /// The maximum length allowed by the system
    /// </summary>
    [ProtoMember(8)]
    public required int SystemMaxLength { get; init; }
    /// <summary>
    /// The maximum length allowed by the user
    /// </summary>
    [ProtoMember(9)]
    public required int UserMaxLengthDefault { get; init; }
    /// <summary>
    /// True if the system requires the field to have a value
    /// </summary>
    [ProtoMember(10)]
    public required bool isSystemMandatory { get; init; }
    /// <summary>
    /// True if the user has asked for a value to be mandatory
    /// </summary>
    [ProtoMember(11)]
    public required bool UserMandatoryDefault { get; init; }
    /// <summary>
    /// True if the Field should be shown in the Browse form alongside any static fields
    /// </summary>
    [ProtoMember(12)]
    public required bool isCustomLookup { get; init; }
    /// <summary>
    /// True if the user has defined this field as a custom field
    /// </summary>
    [ProtoMember(13)]
    public required bool isUserCustom { get; init; }
}

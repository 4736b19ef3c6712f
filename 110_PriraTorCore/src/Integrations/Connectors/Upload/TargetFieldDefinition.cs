// Joined from 222_PriraTorConnectorHost/src/Client/Upload/TargetFieldDefinition.cs (the connector host's copy, which matches
// the read-only definitions beside it); Core's older TargetFieldDefinition.Older.cs is left out of the build.
using System.Diagnostics.CodeAnalysis;

using PriraTor.Connectors.Sdk.Client.Actions.Upload;

namespace PriraTor.Core.Integrations.Connectors.Upload;

/// <summary>
/// Mutable, editable form of a target field definition; AsReadOnly freezes it.
/// </summary>
internal sealed class TargetFieldDefinition : ICoreFieldDefinitionObject, ITargetFieldDefinition, IReadOnlyTargetFieldDefinition
{
    /// <summary>
    /// Only name and custom flag are set here; the required members must still come from an object
    /// initializer.
    /// </summary>
    public TargetFieldDefinition(string name, bool is_user_custom)
    {
        Name = name;
        IsUserCustom = is_user_custom;
    }

    /// <summary>
    /// Sets every required member, which allows copying without an initializer.
    /// </summary>
    [SetsRequiredMembers]
    public TargetFieldDefinition(IReadOnlyTargetFieldDefinition item_to_copy)
    {
        StaticValueDefault = item_to_copy.StaticValueDefault;
        DefaultToStaticValue = item_to_copy.DefaultToStaticValue;
        // Snapshots the type names so the copy and the source do not share one list.
        FieldTypes = [.. item_to_copy.FieldTypes];
        DefaultFieldType = item_to_copy.DefaultFieldType;
        SystemMaxLength = item_to_copy.SystemMaxLength;
        UserMaxLengthDefault = item_to_copy.UserMaxLengthDefault;
        ValueRequired = item_to_copy.ValueRequired;
        ValueRequiredDefault = item_to_copy.ValueRequiredDefault;
        IsCustomLookup = item_to_copy.IsCustomLookup;
        // Init-only members can be assigned here because this runs inside a constructor.
        Name = item_to_copy.Name;
        IsUserCustom = item_to_copy.IsUserCustom;
        TemplateName = item_to_copy.TemplateName;
    }

    #region CoreFieldDefinitionObject
    /// <summary>
    /// ObjectType is always TargetField for this class.
    /// </summary>
    public FieldDefinitionObjectTypes ObjectType => FieldDefinitionObjectTypes.TargetField;
    /// <summary>
    /// Name has no setter, so a field can only be renamed by building a new definition.
    /// </summary>
    public string Name { get; init; }
    /// <summary>
    /// IsUserCustom and TemplateName are init-only like Name, so after construction only the
    /// required ITargetFieldDefinition members can change.
    /// </summary>
    public bool IsUserCustom { get; init; }
    /// <summary>
    /// The name-and-flag constructor does not assign TemplateName, so it keeps its default unless
    /// an object initializer supplies it.
    /// </summary>
    public string TemplateName { get; init; }
    #endregion

    #region ITargetFieldDefinition
    public required bool DefaultToStaticValue { get; set; }
    public required IEnumerable<string> FieldTypes { get; set; }
    public required bool IsCustomLookup { get; set; }
    public required string DefaultFieldType { get; set; }
    public required string StaticValueDefault { get; set; }
    public required int SystemMaxLength { get; set; }
    public required int UserMaxLengthDefault { get; set; }
    public required ValueRequiredTypes ValueRequired { get; set; }
    public required ValueRequiredTypes ValueRequiredDefault { get; set; }
    #endregion

    #region CoreFieldDefinitionObject
    /// <summary>
    /// Each call makes a new snapshot; later edits to this object do not reach snapshots already
    /// taken.
    /// </summary>
    public ReadOnlyTargetFieldDefinition AsReadOnly() => new(this);
    /// <summary>
    /// Returns the same snapshot as the public AsReadOnly, typed as the read-only interface.
    /// </summary>
    ICoreReadOnlyFieldDefinitionObject ICoreFieldDefinitionObject.AsReadOnly() => AsReadOnly();
    /// <summary>
    /// Because this class also implements IReadOnlyTargetFieldDefinition, it can pass itself to its
    /// own copy constructor, and every clone gets its own FieldTypes array.
    /// </summary>
    ICoreFieldDefinitionObject ICoreFieldDefinitionObject.DeepClone() => new TargetFieldDefinition(this);
    public TargetFieldDefinition DeepClone() => new(this);
    #endregion
}

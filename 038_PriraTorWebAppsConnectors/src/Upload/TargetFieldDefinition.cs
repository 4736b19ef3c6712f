using PriraTor.WebApps.Connectors.Sdk.Actions.Upload;

namespace PriraTor.WebApps.Connectors.Upload;

/// <summary>
/// Mutable, editable form of a target field definition; AsReadOnly freezes it.
/// </summary>
internal sealed class TargetFieldDefinition : ICoreFieldDefinitionObject, ITargetFieldDefinition, IReadOnlyTargetFieldDefinition
{
    /// <summary>
    /// Only name and custom flag are set here; the rest comes from an object initializer.
    /// </summary>
    public TargetFieldDefinition(string name, bool is_user_custom)
    {
        Name = name;
        IsUserCustom = is_user_custom;
    }

    /// <summary>
    /// Copies every member of the source.
    /// </summary>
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
        IsBrowsable = item_to_copy.IsBrowsable;
        Name = item_to_copy.Name;
        IsUserCustom = item_to_copy.IsUserCustom;
        TemplateName = item_to_copy.TemplateName;
    }

    #region CoreFieldDefinitionObject
    public FieldDefinitionObjectTypes ObjectType => FieldDefinitionObjectTypes.TargetField;
    /// <summary>
    /// Name and the custom flag are set only while the definition is built, so a copy made from
    /// a template can take its own name.
    /// </summary>
    public string Name { get; init; }
    public bool IsUserCustom { get; init; }
    public string TemplateName { get; init; }
    #endregion

    #region ITargetFieldDefinition
    public bool DefaultToStaticValue { get; set; }
    public IEnumerable<string> FieldTypes { get; set; }
    public bool IsBrowsable { get; set; }
    public string DefaultFieldType { get; set; }
    public string StaticValueDefault { get; set; }
    public int SystemMaxLength { get; set; }
    public int UserMaxLengthDefault { get; set; }
    public ValueRequiredTypes ValueRequired { get; set; }
    public ValueRequiredTypes ValueRequiredDefault { get; set; }
    #endregion

    #region CoreFieldDefinitionObject
    /// <summary>
    /// Each call makes a new snapshot; later edits to this object do not reach snapshots already
    /// taken.
    /// </summary>
    public ReadOnlyTargetFieldDefinition AsReadOnly() => new(this);
    ICoreReadOnlyFieldDefinitionObject ICoreFieldDefinitionObject.AsReadOnly() => AsReadOnly();
    ICoreFieldDefinitionObject ICoreFieldDefinitionObject.DeepClone() => new TargetFieldDefinition(this);
    public TargetFieldDefinition DeepClone() => new(this);
    #endregion
}

using PriraTor.WebApps.Connectors.Sdk.Actions.Upload;

namespace PriraTor.WebApps.Connectors.Upload;

/// <summary>
/// Read-only snapshot of one target field definition; built from any
/// IReadOnlyTargetFieldDefinition, including a mutable TargetFieldDefinition.
/// </summary>
internal sealed class ReadOnlyTargetFieldDefinition : ICoreReadOnlyFieldDefinitionObject, IReadOnlyTargetFieldDefinition
{
    /// <summary>
    /// The constructor assigns every member itself, so callers need no object initializer.
    /// </summary>
    public ReadOnlyTargetFieldDefinition(IReadOnlyTargetFieldDefinition field)
    {
        StaticValueDefault = field.StaticValueDefault;
        DefaultToStaticValue = field.DefaultToStaticValue;
        // Copies the type list so later edits to the source's collection do not show through.
        FieldTypes = [.. field.FieldTypes];
        DefaultFieldType = field.DefaultFieldType;
        SystemMaxLength = field.SystemMaxLength;
        UserMaxLengthDefault = field.UserMaxLengthDefault;
        ValueRequired = field.ValueRequired;
        ValueRequiredDefault = field.ValueRequiredDefault;
        IsBrowsable = field.IsBrowsable;

        Name = field.Name;
        IsUserCustom = field.IsUserCustom;
        TemplateName = field.TemplateName;
    }

    public FieldDefinitionObjectTypes ObjectType => FieldDefinitionObjectTypes.TargetField;
    public string StaticValueDefault { get; }
    public bool DefaultToStaticValue { get; }
    public IEnumerable<string> FieldTypes { get; private set; }
    public string DefaultFieldType { get; }
    public int SystemMaxLength { get; }
    public int UserMaxLengthDefault { get; }
    public ValueRequiredTypes ValueRequired { get; }
    public ValueRequiredTypes ValueRequiredDefault { get; }
    public bool IsBrowsable { get; }
    public string Name { get; }
    public bool IsUserCustom { get; }
    public string TemplateName { get; }

    /// <summary>
    /// All other members are immutable strings, numbers or enums, so copying them with the list is
    /// a full deep copy.
    /// </summary>
    public ReadOnlyTargetFieldDefinition DeepClone() => new(this);
    ICoreReadOnlyFieldDefinitionObject ICoreReadOnlyFieldDefinitionObject.DeepClone() => new ReadOnlyTargetFieldDefinition(this);
    public ICoreFieldDefinitionObject ToDefinition() => new TargetFieldDefinition(this);
}

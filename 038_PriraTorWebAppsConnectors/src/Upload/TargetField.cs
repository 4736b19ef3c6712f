using System.Diagnostics.CodeAnalysis;

using PriraTor.WebApps.Connectors.Sdk.Actions.Upload;

namespace PriraTor.WebApps.Connectors.Upload;

/// <summary>
/// Runtime value of one target field, paired with its read-only definition.
/// </summary>
internal sealed class TargetField : ICoreFieldObject, ITargetField
{
    public TargetField()
    {
    }

    [SetsRequiredMembers]
    public TargetField(TargetField item_to_copy)
    {
        Definition = item_to_copy.Definition.DeepClone();
        // Root and Parent are copied by reference; the clone still points at the original's
        // containing sets.
        Root = item_to_copy.Root;
        Parent = item_to_copy.Parent;
        Value = item_to_copy.Value;
        SelectedType = item_to_copy.SelectedType;
        Name = item_to_copy.Name;
        IsIgnored = item_to_copy.IsIgnored;
    }

    public required ReadOnlyTargetFieldDefinition Definition { get; init; }
    IReadOnlyTargetFieldDefinition ITargetField.Definition => Definition;
    public IFieldSet? Root { get; set; }
    public IFieldSet? Parent { get; set; }
    public string Value { get; set; }
    public string SelectedType { get; set; }
    public required string Name { get; init; }
    public required bool IsIgnored { get; set; }

    /// <summary>
    /// A field starts ignored unless its definition defaults to a static value; in that case it is
    /// active and starts with that value. For example, DefaultToStaticValue false gives IsIgnored
    /// true and an empty Value.
    /// </summary>
    public static TargetField FromDefinition(ReadOnlyTargetFieldDefinition definition) => new()
    {
        Definition = definition,
        Name = definition.Name,
        SelectedType = definition.DefaultFieldType,
        IsIgnored = !definition.DefaultToStaticValue,
        Value = definition.DefaultToStaticValue ? definition.StaticValueDefault : string.Empty,
    };

    public TargetField DeepClone() => new(this);
    ICoreFieldObject ICoreFieldObject.DeepClone() => new TargetField(this);
}

// Joined from 222_PriraTorConnectorHost/src/Client/Upload (the connector host's copy of this field model), in the namespace 110's callers name.
using System.Collections;

using PriraTor.Connectors.Sdk.Client.Actions.Upload;

namespace PriraTor.Core.Integrations.Connectors.Upload;

/// <summary>
/// Immutable snapshot of a field set: its children keyed by name, the templates it offers and its
/// requirement settings.
/// </summary>
internal sealed class ReadOnlyFieldSetDefinition : ICoreReadOnlyFieldDefinitionObject, IEnumerable<ICoreReadOnlyFieldDefinitionObject>, IReadOnlyFieldSetDefinition
{
    private readonly Dictionary<string, ICoreReadOnlyFieldDefinitionObject> _items;

    public ReadOnlyFieldSetDefinition(ReadOnlyFieldSetDefinition item_to_copy)
    {
        // Copies each child through its own DeepClone so the copy shares no mutable child state
        // with the source, and keeps the case-insensitive comparer so name lookups behave the same
        // on both.
        _items = item_to_copy._items.ToDictionary(x => x.Key, x => x.Value.DeepClone(), StringComparer.CurrentCultureIgnoreCase);

        AllowArbitraryFieldNameEntry = item_to_copy.AllowArbitraryFieldNameEntry;
        // Snapshots the type names into a new collection instead of sharing the source's
        // enumerable.
        AvailableFieldTypes = [.. item_to_copy.AvailableFieldTypes];
        Templates = item_to_copy.Templates.DeepClone();

        Name = item_to_copy.Name;
        ValueRequired = item_to_copy.ValueRequired;
        ValueRequiredDefault = item_to_copy.ValueRequiredDefault;
        IsUserCustom = item_to_copy.IsUserCustom;
        TemplateName = item_to_copy.TemplateName;
    }

    public ReadOnlyFieldSetDefinition(FieldSetDefinition field_set)
    {
        // Only entries that implement ICoreFieldDefinitionObject are kept; others are dropped
        // silently. Two children whose names differ only in case make ToDictionary throw.
        _items = field_set
            .OfType<ICoreFieldDefinitionObject>()
            .Select(item => item.AsReadOnly())
            .ToDictionary(item => item.Name, StringComparer.CurrentCultureIgnoreCase);

        AllowArbitraryFieldNameEntry = field_set.AllowArbitraryFieldNameEntry;
        // The enumerable is taken as given here, unlike the copy constructor, which snapshots it.
        AvailableFieldTypes = field_set.AvailableFieldTypes;
        Templates = field_set.Templates.AsReadOnly();

        Name = field_set.Name;
        ValueRequired = field_set.ValueRequired;
        ValueRequiredDefault = field_set.ValueRequiredDefault;
        IsUserCustom = field_set.IsUserCustom;
        TemplateName = field_set.TemplateName;
    }

    #region CoreReadOnlyFieldSetDefinition
    /// <summary>
    /// Index order follows the dictionary's Values enumeration, and ElementAt walks it each call,
    /// so indexed access is linear in Count.
    /// </summary>
    public ICoreReadOnlyFieldDefinitionObject this[int index] => _items.Values.ElementAt(index);
    IReadOnlyFieldDefinitionObject IReadOnlyList<IReadOnlyFieldDefinitionObject>.this[int index] => this[index];

    /// <summary>
    /// Lookup ignores case under the current culture and throws KeyNotFoundException for an unknown
    /// name; call Contains first when the name may be absent.
    /// </summary>
    public ICoreReadOnlyFieldDefinitionObject this[string name] => _items[name];
    IReadOnlyFieldDefinitionObject IFieldsView<IReadOnlyFieldDefinitionObject>.this[string name] => this[name];

    public bool AllowArbitraryFieldNameEntry { get; }
    public IEnumerable<string> AvailableFieldTypes { get; }
    public ReadOnlyFieldTemplates Templates { get; }
    IReadOnlyFieldTemplates IReadOnlyFieldSetDefinition.Templates => Templates;

    public string Name { get; }
    public FieldDefinitionObjectTypes ObjectType => FieldDefinitionObjectTypes.FieldSet;
    public ValueRequiredTypes ValueRequired { get; }
    public ValueRequiredTypes ValueRequiredDefault { get; }
    public bool IsUserCustom { get; }
    public string TemplateName { get; }

    public int Count => _items.Count;

    public bool Contains(string name) => _items.ContainsKey(name);
    #endregion

    #region IReadOnlyFieldSetDefinition
    /// <summary>
    /// Builds a fresh view on every access, filtered to target fields only; cache it when reading
    /// repeatedly.
    /// </summary>
    public IFieldsView<IReadOnlyTargetFieldDefinition> Fields => new FieldsView<IReadOnlyTargetFieldDefinition>(_items.Values.OfType<IReadOnlyTargetFieldDefinition>(), field => field.Name);
    public IFieldsView<IReadOnlyFieldSetDefinition> FieldSets => new FieldsView<IReadOnlyFieldSetDefinition>(_items.Values.OfType<IReadOnlyFieldSetDefinition>(), field => field.Name);
    #endregion

    public IEnumerator<ICoreReadOnlyFieldDefinitionObject> GetEnumerator() => _items.Values.GetEnumerator();
    IEnumerator<IReadOnlyFieldDefinitionObject> IEnumerable<IReadOnlyFieldDefinitionObject>.GetEnumerator() => GetEnumerator();
    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

    ICoreReadOnlyFieldDefinitionObject ICoreReadOnlyFieldDefinitionObject.DeepClone() => new ReadOnlyFieldSetDefinition(this);

    public ReadOnlyFieldSetDefinition DeepClone() => new(this);
}

// Joined from 222_PriraTorConnectorHost/src/Client/Upload (the connector host's copy of this field model), in the namespace 110's callers name.
using System.Collections;

using PriraTor.Connectors.Sdk.Client.Actions.Upload;

namespace PriraTor.Core.Integrations.Connectors.Upload;

/// <summary>
/// Immutable, name-keyed collection of template field and field-set definitions.
/// </summary>
internal sealed class ReadOnlyFieldTemplates : IEnumerable<ICoreReadOnlyFieldDefinitionObject>, IReadOnlyFieldTemplates
{
    private readonly IReadOnlyDictionary<string, ICoreReadOnlyFieldDefinitionObject> _items;

    public ReadOnlyFieldTemplates(FieldTemplates templates)
    {
        // Non-core entries are skipped, and names that collide ignoring case throw while building.
        _items = templates
            .OfType<ICoreFieldDefinitionObject>()
            .Select(item => item.AsReadOnly())
            .ToDictionary(item => item.Name, StringComparer.CurrentCultureIgnoreCase);
    }

    public ReadOnlyFieldTemplates(ReadOnlyFieldTemplates item_to_copy)
    {
        // Each template is deep-cloned so the copy is independent of the source.
        _items = item_to_copy._items.ToDictionary(x => x.Key, x => x.Value.DeepClone(), StringComparer.CurrentCultureIgnoreCase);
    }

    #region IReadOnlyFieldTemplates
    public ICoreReadOnlyFieldDefinitionObject this[string name] => _items[name];
    IReadOnlyFieldDefinitionObject IFieldsView<IReadOnlyFieldDefinitionObject>.this[string name] => this[name];

    /// <summary>
    /// Position follows dictionary enumeration order and costs a linear walk per call.
    /// </summary>
    public ICoreReadOnlyFieldDefinitionObject this[int index] => _items.Values.ElementAt(index);
    IReadOnlyFieldDefinitionObject IReadOnlyList<IReadOnlyFieldDefinitionObject>.this[int index] => this[index];

    public int Count => _items.Count;

    public bool Contains(string name) => _items.ContainsKey(name);

    /// <summary>
    /// A new filtered view is created on every access.
    /// </summary>
    public IFieldsView<IReadOnlyTargetFieldDefinition> Fields => new FieldsView<IReadOnlyTargetFieldDefinition>(_items.Values.OfType<IReadOnlyTargetFieldDefinition>(), field => field.Name);

    public IFieldsView<IReadOnlyFieldSetDefinition> FieldSets => new FieldsView<IReadOnlyFieldSetDefinition>(_items.Values.OfType<IReadOnlyFieldSetDefinition>(), field => field.Name);
    #endregion

    public IEnumerator<ICoreReadOnlyFieldDefinitionObject> GetEnumerator() => _items.Values.GetEnumerator();
    IEnumerator<IReadOnlyFieldDefinitionObject> IEnumerable<IReadOnlyFieldDefinitionObject>.GetEnumerator() => GetEnumerator();
    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

    public ReadOnlyFieldTemplates DeepClone() => new(this);
}

/*
 * Keeps a set of field and field-set definition templates keyed by name, ignoring case under the
 * current culture. Templates are added through AddField and AddFieldSet, or copied from a
 * read-only set through the copy constructor. They are read by index, by name, or through typed
 * views. AsReadOnly and DeepClone produce a read-only wrapper and an independent copy.
 */
using PriraTor.WebApps.Connectors.Sdk.Actions.Upload;
using System.Collections;

namespace PriraTor.WebApps.Connectors.Upload;

internal class FieldTemplates : IEnumerable<ICoreFieldDefinitionObject>, IFieldTemplates
{
    public FieldTemplates()
    {
        // Keys ignore case, so "Name" and "NAME" refer to the same template.
        _items = new Dictionary<string, ICoreFieldDefinitionObject>(StringComparer.CurrentCultureIgnoreCase);
    }
    public FieldTemplates(ReadOnlyFieldTemplates itemToCopy)
    {
        // Each read-only item is turned back into an editable definition; ToDictionary throws if
        // two items share a name that differs only by case.
        _items = itemToCopy
            .OfType<ICoreReadOnlyFieldDefinitionObject>()
            .Select(item => item.ToDefinition())
            .ToDictionary(item => item.Name, StringComparer.CurrentCultureIgnoreCase);
    }
    
    private Dictionary<string, ICoreFieldDefinitionObject> _items;

    /// <summary>
    /// ElementAt walks the dictionary values each time, so index lookups cost time in proportion to
    /// the index.
    /// </summary>
    public ICoreFieldDefinitionObject this[int index] => _items.Values.ElementAt(index);
    IFieldDefinitionObject IReadOnlyList<IFieldDefinitionObject>.this[int index] => this[index];
    public ICoreFieldDefinitionObject this[string name] => _items[name];
    IFieldDefinitionObject IFieldsView<IFieldDefinitionObject>.this[string name] => this[name];

    public int Count => _items.Count;
    
    public bool Contains(string name) => _items.ContainsKey(name);

    /// <summary>
    /// Each call builds a new view that filters the live dictionary values by type, so later
    /// additions show up in views already handed out.
    /// </summary>
    public IFieldsView<ITargetFieldDefinition> Fields => new FieldsView<ITargetFieldDefinition>(
        _items.Values.OfType<ITargetFieldDefinition>(),
        field => field.Name);

    public IFieldsView<IFieldSetDefinition> FieldSets => new FieldsView<IFieldSetDefinition>(
        _items.Values.OfType<IFieldSetDefinition>(),
        field => field.Name);

    public ITargetFieldDefinition AddField(string name, string staticValueDefault, bool defaultToStaticValue,
        IEnumerable<string>? fieldTypes, string selectedType, int systemMaxLength, int userMaxLengthDefault,
        ValueRequiredTypes valueRequiredDefault)
    {
        // The duplicate check uses the case-insensitive keys, so adding "Name" after "name"
        // throws.
        if (Contains(name)) throw new ArgumentException("Item with the same name has already been added", nameof(name));
        // ValueRequired starts equal to ValueRequiredDefault, so a new template begins at its
        // default requirement.
        var newItem = new TargetFieldDefinition(name, true)
        {
            DefaultToStaticValue = defaultToStaticValue,
            FieldTypes = fieldTypes?.ToList(),
            DefaultFieldType = selectedType,
            StaticValueDefault = staticValueDefault,
            SystemMaxLength = systemMaxLength,
            UserMaxLengthDefault = userMaxLengthDefault,
            ValueRequiredDefault = valueRequiredDefault,
            ValueRequired = valueRequiredDefault
        };

        _items.Add(name, newItem);
        return newItem;
    }

    public IFieldSetDefinition AddFieldSet(string name, IEnumerable<string>? fieldTypes, bool allowArbitraryFieldNameEntry, ValueRequiredTypes valueRequiredDefault)
    {
        if (Contains(name)) throw new ArgumentException("Item with the same name has already been added", nameof(name));
        var newItem = new FieldSetDefinition(name, true)
        {
            AvailableFieldTypes = fieldTypes,
            AllowArbitraryFieldNameEntry = allowArbitraryFieldNameEntry,
            ValueRequired = valueRequiredDefault,
            ValueRequiredDefault = valueRequiredDefault
        };

        _items.Add(newItem.Name, newItem);
        return newItem;
    }
    
    public IEnumerator<ICoreFieldDefinitionObject> GetEnumerator() => _items.Values.GetEnumerator();
    IEnumerator<IFieldDefinitionObject> IEnumerable<IFieldDefinitionObject>.GetEnumerator() => GetEnumerator();
    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

    /// <summary>
    /// Wraps this instance rather than a snapshot.
    /// </summary>
    public ReadOnlyFieldTemplates AsReadOnly() => new(this);

    /// <summary>
    /// Creates a deep-copy of this instance
    /// </summary>
    /// <returns></returns>
    public FieldTemplates DeepClone()
    {
        // MemberwiseClone alone would leave the clone sharing _items, so the dictionary is rebuilt
        // next.
        var newItem = (FieldTemplates)MemberwiseClone();

        // Each definition is deep-cloned, so edits to the clone's templates leave the original
        // unchanged.
        newItem._items = _items
            .Select(kvp => kvp.Value.DeepClone())
            .ToDictionary(item => item.Name, StringComparer.CurrentCultureIgnoreCase);

        return newItem;
    }
}

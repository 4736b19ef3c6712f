/*
 * Builds in-memory service-side field sets for upload action tests. Each Of overload creates a
 * root FieldSet named "Root" and fills it with plain name/value fields, fields with definitions,
 * custom fields of a chosen type, or one nested field set. FieldSet keeps built-in fields and
 * nested sets together in Items and custom fields apart in Custom. Its views filter those lists,
 * and each view is a copy taken when the property is read. Root is found by following parent links
 * up to the set that has no parent.
 */
using System.Collections;
using PriraTor.Connectors.Sdk.Service.Actions.Upload;

namespace Connectors.Tests.Shared;

/// <summary>
/// A service-side upload field set (188's IFieldSet) as the routing server hands one to a service upload action:
/// one root set of named fields with their values (type "String"). It carries no definitions, unless given them
/// (the TRIM .NET connector, 209, reads each field's definition).
/// </summary>
internal static class ServiceFieldSets
{
    public static IFieldSet Of(params (string Name, string Value)[] fields)
    {
        var root = new FieldSet("Root");
        foreach (var (name, value) in fields)
        {
            root.Items.Add(new TargetField(name, value, root));
        }
        return root;
    }

    public static IFieldSet Of(IEnumerable<(string Name, string Value, IReadOnlyTargetFieldDefinition Definition)> fields)
    {
        var root = new FieldSet("Root");
        foreach (var (name, value, definition) in fields)
        {
            root.Items.Add(new TargetField(name, value, root, definition));
        }
        return root;
    }

    /// <summary>The root set with custom fields (of the given types, as the user picked them) beside the built-in ones.</summary>
    public static IFieldSet Of((string Name, string Value)[] builtin, (string Name, string Value, string Type)[] custom)
    {
        // The cast holds because the first Of overload always returns a FieldSet.
        var root = (FieldSet)Of(builtin);
        foreach (var (name, value, type) in custom)
        {
            // Custom fields go into Custom, not Items, so they appear in Fields and CustomFields
            // but not in BuiltinFields, the indexers, Count or enumeration.
            root.Custom.Add(new TargetField(name, value, root) { SelectedType = type });
        }
        return root;
    }

    /// <summary>The root set with a field set of its own (e.g. a profile's fields) beside the built-in fields.</summary>
    public static IFieldSet Of((string Name, string Value)[] builtin, string field_set_name, params (string Name, string Value)[] field_set_fields)
    {
        var root = (FieldSet)Of(builtin);
        // The root is the nested set's parent, so the nested set and its fields all report the
        // root as their Root.
        var field_set = new FieldSet(field_set_name, root);
        foreach (var (name, value) in field_set_fields)
        {
            field_set.Items.Add(new TargetField(name, value, field_set));
        }
        // The nested set is added after its own fields are in place, so root[field_set_name] finds
        // it and FieldSets lists it after the built-in fields.
        root.Items.Add(field_set);
        return root;
    }

    private sealed class FieldSet(string name, IFieldSet? parent = null) : IFieldSet
    {
        public List<IFieldObject> Items { get; } = [];
        public List<ITargetField> Custom { get; } = [];
        public string Name => name;
        public bool IsIgnored => false;
        public IFieldSet Root => parent?.Root ?? this;
        public IFieldSet Parent => parent!;
        public IReadOnlyFieldSetDefinition Definition => null!;
        /// <summary>
        /// Lists built-in fields first and custom ones after them, e.g. built-in A and B with
        /// custom C give A, B, C.
        /// </summary>
        public IFieldsView<ITargetField> Fields => new View<ITargetField>(Items.OfType<ITargetField>().Concat(Custom));
        public IFieldsView<ITargetField> BuiltinFields => new View<ITargetField>(Items.OfType<ITargetField>());
        public IFieldsView<ITargetField> CustomFields => new View<ITargetField>(Custom);
        public IFieldsView<IFieldSet> FieldSets => new View<IFieldSet>(Items.OfType<IFieldSet>());
        public IFieldsView<IFieldSet> BuiltinFieldSets => FieldSets;
        public IFieldsView<IFieldSet> CustomFieldSets => new View<IFieldSet>([]);
        public IFieldObject this[int index] => Items[index];
        /// <summary>
        /// Takes the first item with that name and throws InvalidOperationException when none has
        /// it, while Contains simply returns false; View's string indexer behaves the same way.
        /// </summary>
        public IFieldObject this[string field_name] => Items.First(item => item.Name == field_name);
        public int Count => Items.Count;
        public bool Contains(string field_name) => Items.Any(item => item.Name == field_name);
        public IEnumerator<IFieldObject> GetEnumerator() => Items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    private sealed class TargetField(string name, string value, IFieldSet parent, IReadOnlyTargetFieldDefinition? definition = null) : ITargetField
    {
        public string Name => name;
        public bool IsIgnored => false;
        public IFieldSet Root => parent.Root;
        public IFieldSet Parent => parent;
        public IReadOnlyTargetFieldDefinition Definition => definition!;
        public string Value { get; set; } = value;
        /// <summary>
        /// Stays "String" unless the caller sets it, which only the custom-field overload does.
        /// </summary>
        public string SelectedType { get; set; } = "String";
    }

    private sealed class View<T>(IEnumerable<T> items) : IFieldsView<T> where T : IFieldObject
    {
        /// <summary>
        /// The items are copied into a list once, so a view shows the set as it was when the
        /// property was read.
        /// </summary>
        private readonly List<T> _items = items.ToList();
        public T this[int index] => _items[index];
        public T this[string field_name] => _items.First(item => item.Name == field_name);
        public int Count => _items.Count;
        public bool Contains(string field_name) => _items.Any(item => item.Name == field_name);
        public IEnumerator<T> GetEnumerator() => _items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}

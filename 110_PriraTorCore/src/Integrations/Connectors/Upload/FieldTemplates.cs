// Joined from 222_PriraTorConnectorHost/src/Client/Upload (the connector host's copy of this field model), in the namespace 110's callers name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PriraTor.Connectors.Sdk.Client.Actions.Upload;

namespace PriraTor.Core.Integrations.Connectors.Upload
{
    /// <summary>
    /// Holds reusable field and field-set definitions, keyed by name without regard to case under
    /// the current culture. Every item created here is marked user custom.
    /// </summary>
    internal sealed class FieldTemplates
        : IEnumerable<ICoreFieldDefinitionObject>
        , IFieldTemplates
    {
        private readonly Dictionary<string, ICoreFieldDefinitionObject> _items;

        public FieldTemplates()
        {
            _items = new Dictionary<string, ICoreFieldDefinitionObject>(StringComparer.CurrentCultureIgnoreCase);
        }

        public FieldTemplates(FieldTemplates item_to_copy)
        {
            // Each entry is deep-cloned and the comparer is passed again, so a copy shares no
            // definitions with its source and keeps case-insensitive lookup.
            _items = item_to_copy._items.ToDictionary(x => x.Key,
                                                      x => x.Value.DeepClone(),
                                                      StringComparer.CurrentCultureIgnoreCase);
        }

        public FieldTemplates(IReadOnlyFieldTemplates item_to_copy)
        {
            // Items of other types are skipped, and names that collide when case is ignored make
            // ToDictionary throw.
            _items = item_to_copy.OfType<ICoreReadOnlyFieldDefinitionObject>()
                                 .Select(item => FieldHelper.ConvertToCoreFieldDefinitionObject(item))
                                 .ToDictionary(item => item.Name,
                                               StringComparer.CurrentCultureIgnoreCase);
        }

        public ICoreFieldDefinitionObject this[int index] => _items.Values.ElementAt(index);
        IFieldDefinitionObject IReadOnlyList<IFieldDefinitionObject>.this[int index] => this[index];

        public ICoreFieldDefinitionObject this[string name] => _items[name];
        IFieldDefinitionObject IFieldsView<IFieldDefinitionObject>.this[string name] => this[name];

        public int Count => _items.Count;

        public bool Contains(string name) => _items.ContainsKey(name);

        /// <summary>
        /// Builds a new view on each access. The view is filtered by type, so its indexes count
        /// only fields and can differ from this[int].
        /// </summary>
        public IFieldsView<ITargetFieldDefinition> Fields => new FieldsView<ITargetFieldDefinition>(_items.Values.OfType<ITargetFieldDefinition>(), field => field.Name);
        public IFieldsView<IFieldSetDefinition> FieldSets => new FieldsView<IFieldSetDefinition>(_items.Values.OfType<IFieldSetDefinition>(), field => field.Name);

        public ITargetFieldDefinition AddField(string name,
                                               string static_value_default,
                                               bool default_to_static_value,
                                               IEnumerable<string> field_types,
                                               string? selected_type,
                                               int system_max_length,
                                               int user_max_length_default,
                                               ValueRequiredTypes value_required_default,
                                               bool is_custom_lookup)
        {
            if (Contains(name)) throw new ArgumentException("Item with the same name has already been added", nameof(name));
            var result = new TargetFieldDefinition(name, true)
            {
                DefaultToStaticValue = default_to_static_value,
                FieldTypes = field_types.ToArray(),
                IsCustomLookup = is_custom_lookup,
                DefaultFieldType = selected_type,
                StaticValueDefault = static_value_default,
                SystemMaxLength = system_max_length,
                UserMaxLengthDefault = user_max_length_default,
                ValueRequiredDefault = value_required_default,
                ValueRequired = value_required_default,
            };
            _items.Add(name, result);
            return result;
        }

        public IFieldSetDefinition AddFieldSet(string name,
                                               IEnumerable<string> field_types,
                                               bool allow_arbitrary_field_name_entry,
                                               ValueRequiredTypes value_required_default)
        {
            if (Contains(name)) throw new ArgumentException("Item with the same name has already been added", nameof(name));
            var result = new FieldSetDefinition(name, true)
            {
                AvailableFieldTypes = field_types,
                AllowArbitraryFieldNameEntry = allow_arbitrary_field_name_entry,
                ValueRequired = value_required_default,
                ValueRequiredDefault = value_required_default,
            };
            // Keyed by result.Name, which is the same as name because the constructor set it.
            _items.Add(result.Name, result);
            return result;
        }

        public IEnumerator<ICoreFieldDefinitionObject> GetEnumerator() => _items.Values.GetEnumerator();
        IEnumerator<IFieldDefinitionObject> IEnumerable<IFieldDefinitionObject>.GetEnumerator() => GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        public ReadOnlyFieldTemplates AsReadOnly() => new ReadOnlyFieldTemplates(this);

        public FieldTemplates DeepClone() => new FieldTemplates(this);
    }
}

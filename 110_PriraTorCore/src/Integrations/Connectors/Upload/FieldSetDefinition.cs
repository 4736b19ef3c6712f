// Joined from 222_PriraTorConnectorHost/src/Client/Upload (the connector host's copy of this field model), in the namespace 110's callers name.
using System;
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.Core.Integrations.Connectors.Upload
{
    /// <summary>
    /// Mutable set of upload fields and nested field sets, keyed by name without regard to case
    /// under the current culture, so "Amount" and "amount" count as one name and a second add
    /// throws.
    /// </summary>
    internal sealed class FieldSetDefinition
        : ICoreFieldDefinitionObject
        , IEnumerable<ICoreFieldDefinitionObject>
        , PriraTor.Connectors.Sdk.Client.Actions.Upload.IFieldSetDefinition
    {
        /// <summary>
        /// Keys must equal each item's Name; both add paths and both copy constructors keep them in
        /// step. Renaming an item after it is added leaves it findable only under the old key.
        /// </summary>
        private readonly Dictionary<string, ICoreFieldDefinitionObject> _items;

        public IEnumerable<string> AvailableFieldTypes { get; set; } = Array.Empty<string>();

        public FieldSetDefinition(string name, bool isParameterSet)
        {
            Name = name;
            IsUserCustom = isParameterSet;
            // The culture-sensitive comparer means name matching can shift with the thread
            // culture, so a lookup can behave differently when run under another culture.
            _items = new Dictionary<string, ICoreFieldDefinitionObject>(StringComparer.CurrentCultureIgnoreCase);
            Templates = new FieldTemplates();
        }

        public FieldSetDefinition(FieldSetDefinition item_to_copy)
        {
            // Each child is cloned so that editing the copy never reaches into the source set; the
            // comparer is passed again because ToDictionary would otherwise fall back to the
            // default case-sensitive comparer.
            _items = item_to_copy._items.ToDictionary(x => x.Key,
                                                      x => x.Value.DeepClone(),
                                                      StringComparer.CurrentCultureIgnoreCase);
            AllowArbitraryFieldNameEntry = item_to_copy.AllowArbitraryFieldNameEntry;
            // Copied into a fresh array so the copy does not share a mutable sequence with the
            // source.
            AvailableFieldTypes = item_to_copy.AvailableFieldTypes.ToArray();
            Templates = item_to_copy.Templates.DeepClone();

            Name = item_to_copy.Name;
            ValueRequired = item_to_copy.ValueRequired;
            ValueRequiredDefault = item_to_copy.ValueRequiredDefault;
            IsUserCustom = item_to_copy.IsUserCustom;
            TemplateName = item_to_copy.TemplateName;
        }

        public FieldSetDefinition(PriraTor.Connectors.Sdk.Client.Actions.Upload.IReadOnlyFieldSetDefinition item_to_copy)
        {
            // Items that are not ICoreReadOnlyFieldDefinitionObject are dropped silently. Two
            // items whose names differ only in case make ToDictionary throw ArgumentException.
            _items = item_to_copy.OfType<ICoreReadOnlyFieldDefinitionObject>()
                                 .Select(item => FieldHelper.ConvertToCoreFieldDefinitionObject(item))
                                 .ToDictionary(item => item.Name,
                                               StringComparer.CurrentCultureIgnoreCase);
            AllowArbitraryFieldNameEntry = item_to_copy.AllowArbitraryFieldNameEntry;
            AvailableFieldTypes = item_to_copy.AvailableFieldTypes.ToArray();
            Templates = new FieldTemplates(item_to_copy.Templates);

            Name = item_to_copy.Name;
            ValueRequired = item_to_copy.ValueRequired;
            ValueRequiredDefault = item_to_copy.ValueRequiredDefault;
            IsUserCustom = item_to_copy.IsUserCustom;
            TemplateName = item_to_copy.TemplateName;
        }

        public PriraTor.Connectors.Sdk.Client.Actions.Upload.FieldDefinitionObjectTypes ObjectType => PriraTor.Connectors.Sdk.Client.Actions.Upload.FieldDefinitionObjectTypes.FieldSet;

        public string Name { get; set; }
        public bool IsUserCustom { get; set; }
        public string? TemplateName { get; set; }
        public PriraTor.Connectors.Sdk.Client.Actions.Upload.ValueRequiredTypes ValueRequired { get; set; }
        public PriraTor.Connectors.Sdk.Client.Actions.Upload.ValueRequiredTypes ValueRequiredDefault { get; set; }
        public bool AllowArbitraryFieldNameEntry { get; set; }

        /// <summary>
        /// ElementAt walks the dictionary values, so a call costs O(index), and the order is the
        /// dictionary's enumeration order, which removals can disturb. A bad index throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public ICoreFieldDefinitionObject this[int index] => _items.Values.ElementAt(index);
        PriraTor.Connectors.Sdk.Client.Actions.Upload.IFieldDefinitionObject IReadOnlyList<PriraTor.Connectors.Sdk.Client.Actions.Upload.IFieldDefinitionObject>.this[int index] => this[index];

        /// <summary>
        /// A missing name throws KeyNotFoundException; call Contains first when a miss is expected.
        /// </summary>
        public ICoreFieldDefinitionObject this[string name] => _items[name];
        PriraTor.Connectors.Sdk.Client.Actions.Upload.IFieldDefinitionObject PriraTor.Connectors.Sdk.Client.Actions.Upload.IFieldsView<PriraTor.Connectors.Sdk.Client.Actions.Upload.IFieldDefinitionObject>.this[string name] => this[name];
        public bool Contains(string name) => _items.ContainsKey(name);
        public int Count => _items.Count;

        public TargetFieldDefinition AddField(string name,
                                              string static_value_default,
                                              bool default_to_static_value,
                                              string value,
                                              IEnumerable<string> field_types,
                                              string? selected_type,
                                              int system_max_length,
                                              int user_max_length_default,
                                              PriraTor.Connectors.Sdk.Client.Actions.Upload.ValueRequiredTypes value_required,
                                              PriraTor.Connectors.Sdk.Client.Actions.Upload.ValueRequiredTypes value_required_default,
                                              bool is_custom_lookup,
                                              bool is_user_custom,
                                              bool is_ignored)
        {
            // A duplicate check under the same case-insensitive rule as the dictionary, so a name
            // that differs only in case is rejected here with a clear message.
            if (Contains(name)) throw new ArgumentException("Item with the same name has already been added", nameof(name));
            var result = new TargetFieldDefinition(name, is_user_custom)
            {
                DefaultToStaticValue = default_to_static_value,
                FieldTypes = field_types.ToArray(),
                IsCustomLookup = is_custom_lookup,
                DefaultFieldType = selected_type,
                StaticValueDefault = static_value_default,
                SystemMaxLength = system_max_length,
                UserMaxLengthDefault = user_max_length_default,
                ValueRequiredDefault = value_required_default,
                ValueRequired = value_required,
            };
            _items.Add(name, result);
            return result;
        }

        public PriraTor.Connectors.Sdk.Client.Actions.Upload.ITargetFieldDefinition AddField(string field_name,
                                                                                    string static_value_default,
                                                                                    bool default_to_static_value,
                                                                                    IEnumerable<string> field_types,
                                                                                    string? selected_type,
                                                                                    int system_max_length,
                                                                                    int user_max_length_default,
                                                                                    PriraTor.Connectors.Sdk.Client.Actions.Upload.ValueRequiredTypes value_required_default,
                                                                                    bool is_custom_lookup)
        {
            // Value takes the static default only when default_to_static_value is set, and
            // otherwise an empty string; the field is marked ignored in exactly that second case.
            // Both required levels come from value_required_default, and a field added here is
            // never user custom.
            return AddField(field_name,
                            static_value_default,
                            default_to_static_value,
                            default_to_static_value ? static_value_default : string.Empty,
                            field_types,
                            selected_type,
                            system_max_length,
                            user_max_length_default,
                            value_required_default,
                            value_required_default,
                            is_custom_lookup,
                            false,
                            !default_to_static_value);
        }

        public PriraTor.Connectors.Sdk.Client.Actions.Upload.IFieldSetDefinition AddFieldSet(string name,
                                                                                    IEnumerable<string> field_types,
                                                                                    bool allow_arbitrary_field_name_entry,
                                                                                    PriraTor.Connectors.Sdk.Client.Actions.Upload.ValueRequiredTypes value_required_default)
        {
            // Name and IsUserCustom repeat what the constructor already set; the initializer
            // assigns them again to the same values.
            var result = new FieldSetDefinition(name, false)
            {
                Name = name,
                AvailableFieldTypes = field_types,
                AllowArbitraryFieldNameEntry = allow_arbitrary_field_name_entry,
                ValueRequired = value_required_default,
                ValueRequiredDefault = value_required_default,
                IsUserCustom = false,
            };
            AddFieldSetInternal(result);
            return result;
        }

        /// <summary>
        /// Builds a child set by deep-cloning a template held by this set's own Templates, found by
        /// the template's name, so later edits to the template do not change the child.
        /// </summary>
        public PriraTor.Connectors.Sdk.Client.Actions.Upload.IFieldSetDefinition AddFieldSet(string name,
                                                                                    PriraTor.Connectors.Sdk.Client.Actions.Upload.IFieldSetDefinition copy_from_template,
                                                                                    PriraTor.Connectors.Sdk.Client.Actions.Upload.ValueRequiredTypes value_required_default)
        {
            // Only the name of copy_from_template is used; a template registered elsewhere under a
            // matching name still passes this check.
            if (!Templates.FieldSets.Contains(copy_from_template.Name)) throw new Exception($"Could not find template '{copy_from_template.Name}'");
            // The cast assumes every field set in Templates is a FieldSetDefinition, and
            // FieldTemplates.AddFieldSet only ever creates that type.
            var result = ((FieldSetDefinition)Templates.FieldSets[copy_from_template.Name]).DeepClone();

            // The name is set before AddFieldSetInternal because the duplicate check and the
            // dictionary key both read Name.
            result.Name = name;
            result.TemplateName = copy_from_template.Name;
            result.ValueRequired = value_required_default;
            result.ValueRequiredDefault = value_required_default;
            result.IsUserCustom = false;

            AddFieldSetInternal(result);
            return result;
        }

        private void AddFieldSetInternal(FieldSetDefinition field_set)
        {
            if (Contains(field_set.Name)) throw new ArgumentException("Item with the same name has already been added", nameof(field_set));
            _items.Add(field_set.Name, field_set);
        }

        public FieldTemplates Templates { get; }
        PriraTor.Connectors.Sdk.Client.Actions.Upload.IFieldTemplates PriraTor.Connectors.Sdk.Client.Actions.Upload.IFieldSetDefinition.Templates => Templates;

        public IEnumerator<ICoreFieldDefinitionObject> GetEnumerator() => _items.Values.GetEnumerator();
        IEnumerator<PriraTor.Connectors.Sdk.Client.Actions.Upload.IFieldDefinitionObject> IEnumerable<PriraTor.Connectors.Sdk.Client.Actions.Upload.IFieldDefinitionObject>.GetEnumerator() => GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
        public ReadOnlyFieldSetDefinition AsReadOnly() => new ReadOnlyFieldSetDefinition(this);
        ICoreReadOnlyFieldDefinitionObject ICoreFieldDefinitionObject.AsReadOnly() => new ReadOnlyFieldSetDefinition(this);

        /// <summary>
        /// Both clone routes go through the copy constructor, so a clone is deep at every nesting
        /// level.
        /// </summary>
        ICoreFieldDefinitionObject ICoreFieldDefinitionObject.DeepClone() => new FieldSetDefinition(this);
        public FieldSetDefinition DeepClone() => new FieldSetDefinition(this);
    }
}

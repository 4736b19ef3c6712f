/*
 * Describes the shape a field set may take: its named field and nested set definitions, held in a
 * dictionary keyed by name ignoring case under the current culture, along with its templates and
 * value-required settings. AddField and AddFieldSet build child definitions and reject a name that
 * is already present; a nested set can also be made by deep-cloning one from Templates. AsReadOnly
 * wraps a definition for reading, and the copy constructor turns such a wrapper back into an
 * editable definition by converting each child. DeepClone returns a copy whose templates and
 * children are separate objects.
 */
using System.Collections;
using PriraTor.WebApps.Connectors.Sdk.Actions.Upload;

namespace PriraTor.WebApps.Connectors.Upload
{
    internal class FieldSetDefinition : IEnumerable<ICoreFieldDefinitionObject>, IFieldSetDefinition, ICoreFieldDefinitionObject
    {
        public FieldDefinitionObjectTypes ObjectType { get; } = FieldDefinitionObjectTypes.FieldSet;

        /// <summary>
        /// Keyed by each child's Name at the moment it is added; renaming a child afterwards does
        /// not change its key.
        /// </summary>
        private Dictionary<string, ICoreFieldDefinitionObject> _items;

        public FieldSetDefinition(string name, bool isUserCustom)
        {
            Name = name;
            IsUserCustom = isUserCustom;
            _items = new Dictionary<string, ICoreFieldDefinitionObject>(StringComparer.CurrentCultureIgnoreCase);
            Templates = new FieldTemplates();
        }

        /// <summary>
        /// A built-in (not user custom) set, such as the upload's root.
        /// </summary>
        public FieldSetDefinition(string name)
            : this(name, false)
        {
        }

        public FieldSetDefinition(ReadOnlyFieldSetDefinition itemToCopy)
        {
            // Only children that are ICoreReadOnlyFieldDefinitionObject are kept, each converted
            // to an editable definition. ToDictionary throws ArgumentException if two names match
            // ignoring case.
            _items = itemToCopy
                .OfType<ICoreReadOnlyFieldDefinitionObject>()
                .Select(item => item.ToDefinition())
                .ToDictionary(item => item.Name, StringComparer.CurrentCultureIgnoreCase);
            AllowArbitraryFieldNameEntry = itemToCopy.AllowArbitraryFieldNameEntry;
            AvailableFieldTypes = itemToCopy.AvailableFieldTypes;
            Templates = new FieldTemplates(itemToCopy.Templates);
            Name = itemToCopy.Name;
            // Allowed because ObjectType is a get-only auto-property, which a constructor may
            // still assign.
            ObjectType = itemToCopy.ObjectType;
            ValueRequired = itemToCopy.ValueRequired;
            ValueRequiredDefault = itemToCopy.ValueRequiredDefault;
            IsUserCustom = itemToCopy.IsUserCustom;
            TemplateName = itemToCopy.TemplateName;
        }

        public string Name { get; set; }

        public bool IsUserCustom { get; set; }

        public string TemplateName { get; set; }

        /// <summary>
        /// ElementAt walks the dictionary's values, so the cost grows with the index. The order
        /// follows dictionary enumeration, which Dictionary does not guarantee to match insertion
        /// order.
        /// </summary>
        public ICoreFieldDefinitionObject this[int index] => _items.Values.ElementAt(index);

        IFieldDefinitionObject IReadOnlyList<IFieldDefinitionObject>.this[int index] => this[index];

        /// <summary>
        /// Throws KeyNotFoundException for an unknown name, whereas Contains just returns false.
        /// </summary>
        public ICoreFieldDefinitionObject this[string name] => _items[name];

        IFieldDefinitionObject IFieldsView<IFieldDefinitionObject>.this[string name] => this[name];

        public bool Contains(string name)
        {
            return _items.ContainsKey(name);
        }

        public IEnumerable<ICoreFieldDefinitionObject> Items => _items.Values;

        /// <summary>
        /// Only concrete TargetFieldDefinition and FieldSetDefinition children appear here, each
        /// wrapped read-only anew on every access.
        /// </summary>
        public IFieldsView<IReadOnlyTargetFieldDefinition> Fields => new FieldsView<IReadOnlyTargetFieldDefinition>(_items.Values.OfType<TargetFieldDefinition>().Select(field => field.AsReadOnly()), field => field.Name);

        public IFieldsView<IReadOnlyFieldSetDefinition> FieldSets => new FieldsView<IReadOnlyFieldSetDefinition>(_items.Values.OfType<FieldSetDefinition>().Select(fieldSet => fieldSet.AsReadOnly()), field => field.Name);

        public int Count => _items.Count;

        public TargetFieldDefinition AddField(string name, string staticValueDefault, bool defaultToStaticValue, string value, IEnumerable<string> fieldTypes,
            string selectedType, int systemMaxLength, int userMaxLengthDefault, ValueRequiredTypes valueRequired, ValueRequiredTypes valueRequiredDefault,
            bool isUserCustom, bool isIgnored)
        {
            // The check ignores case, so "Name" and "name" cannot both be added.
            if (Contains(name))
            {
                throw new ArgumentException("Item with the same name has already been added", nameof(name));
            }

            var item = new TargetFieldDefinition(name, isUserCustom)
            {
                DefaultToStaticValue = defaultToStaticValue,
                FieldTypes = fieldTypes != null ? fieldTypes.ToList() : null,
                DefaultFieldType = selectedType,
                StaticValueDefault = staticValueDefault,
                SystemMaxLength = systemMaxLength,
                UserMaxLengthDefault = userMaxLengthDefault,
                ValueRequiredDefault = valueRequiredDefault,
                ValueRequired = valueRequired,
            };

            _items.Add(name, item);
            return item;
        }

        public ITargetFieldDefinition AddField(string fieldName, string staticValueDefault, bool defaultToStaticValue,
            IEnumerable<string> fieldTypes, string selectedType, int systemMaxLength, int userMaxLengthDefault,
            ValueRequiredTypes valueRequiredDefault)
        {
            // Fills in the full overload from the defaults: ValueRequired equals
            // valueRequiredDefault, the field is built-in, and value and isIgnored follow
            // defaultToStaticValue. With defaultToStaticValue true and staticValueDefault "N/A",
            // value is "N/A" and isIgnored is false; with it false, value is empty and isIgnored
            // is true.
            return AddField(fieldName, staticValueDefault, defaultToStaticValue, defaultToStaticValue ? staticValueDefault : string.Empty, fieldTypes, selectedType,
                systemMaxLength, userMaxLengthDefault, valueRequiredDefault, valueRequiredDefault, false, !defaultToStaticValue);
        }

        public IFieldSetDefinition AddFieldSet(string name, IEnumerable<string> fieldTypes, bool allowArbitraryFieldNameEntry, ValueRequiredTypes valueRequiredDefault)
        {
            // A built-in set that starts with a fresh, empty FieldTemplates from the constructor.
            var fieldSet = new FieldSetDefinition(name, false)
            {
                Name = name, TemplateName = null,
                AvailableFieldTypes = fieldTypes, AllowArbitraryFieldNameEntry = allowArbitraryFieldNameEntry,
                ValueRequired = valueRequiredDefault, ValueRequiredDefault = valueRequiredDefault, IsUserCustom = false
            };

            AddFieldSetInternal(fieldSet);

            return fieldSet;
        }

        public IFieldSetDefinition AddFieldSet(string name, IFieldSetDefinition copyFromTemplate, ValueRequiredTypes valueRequiredDefault)
        {
            // Only the template's name is used. The template stored under that name in this set's
            // own Templates is what gets copied, and a missing name throws a plain Exception.
            if (!Templates.FieldSets.Contains(copyFromTemplate.Name))
            {
                throw new Exception($"Could not find template '{copyFromTemplate.Name}'");
            }

            // Cloned so that later edits to the new set leave the stored template untouched; the
            // cast assumes the template is a FieldSetDefinition.
            var fieldSet = ((FieldSetDefinition)Templates.FieldSets[copyFromTemplate.Name]).DeepClone();

            // Renamed before AddFieldSetInternal so the duplicate check and the dictionary key use
            // the new name, while TemplateName records the source.
            fieldSet.Name = name;
            fieldSet.TemplateName = copyFromTemplate.Name;
            fieldSet.ValueRequired = valueRequiredDefault;
            fieldSet.ValueRequiredDefault = valueRequiredDefault;
            fieldSet.IsUserCustom = false;
            
            AddFieldSetInternal(fieldSet);

            return fieldSet;
        }

        private void AddFieldSetInternal(FieldSetDefinition fieldSet)
        {
            if (Contains(fieldSet.Name))
            {
                throw new ArgumentException("Item with the same name has already been added", nameof(fieldSet));
            }

            _items.Add(fieldSet.Name, fieldSet);
        }

        public bool AllowArbitraryFieldNameEntry { get; set; }

        public IEnumerable<string> AvailableFieldTypes { get; set; }

        public ValueRequiredTypes ValueRequired { get; set; }

        public ValueRequiredTypes ValueRequiredDefault { get; set; }

        public FieldTemplates Templates { get; private set; }

        IFieldTemplates IFieldSetDefinition.Templates => Templates;

        public IEnumerator<ICoreFieldDefinitionObject> GetEnumerator()
        {
            return _items.Values.GetEnumerator();
        }

        IEnumerator<IFieldDefinitionObject> IEnumerable<IFieldDefinitionObject>.GetEnumerator()
        {
            return GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public ReadOnlyFieldSetDefinition AsReadOnly()
        {
            return new ReadOnlyFieldSetDefinition(this);
        }

        ICoreReadOnlyFieldDefinitionObject ICoreFieldDefinitionObject.AsReadOnly()
        {
            return new ReadOnlyFieldSetDefinition(this);
        }

        ICoreFieldDefinitionObject ICoreFieldDefinitionObject.DeepClone() => DeepClone();

        public FieldSetDefinition DeepClone()
        {
            // The memberwise copy at first shares Templates, AvailableFieldTypes and the item
            // dictionary with the source. Templates and items are then replaced, but
            // AvailableFieldTypes stays shared.
            var clone = (FieldSetDefinition)MemberwiseClone();

            clone.Templates = Templates?.DeepClone();

            if (_items != null)
            {
                // Children are cloned recursively and re-keyed by their current Name with the same
                // case-insensitive comparer, so lookups on the clone match lookups on the source.
                clone._items = _items.Select(kvp => kvp.Value.DeepClone())
                    .ToDictionary(item => item.Name, StringComparer.CurrentCultureIgnoreCase);
            }

            return clone;
        }
    }
}

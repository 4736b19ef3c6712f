/*
 * Holds a connector's custom field and field-set definitions in one name-keyed, case-insensitive
 * dictionary, next to a read-only set of templates. Fields and field sets are added through the
 * public AddField and AddFieldSet overloads, which build a definition and pass it to a private
 * helper that rejects duplicate names before storing it. Lookups work by name or by position, and
 * the Fields and FieldSets views split the stored items by their interface type. The explicit
 * interface members forward to the public indexers and enumerator, so both the core and the base
 * definition interfaces see the same items.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using PriraTor.WebApps.Connectors.Poco;
using PriraTor.WebApps.Connectors.Sdk.Actions.Upload;
using PriraTor.WebApps.Connectors.Sdk.TrimConnector;
using PriraTor.WebApps.Integrations.Abstractions;

namespace PriraTor.WebApps.Connectors.Upload
{
    internal class CustomFields : IEnumerable<ICoreFieldDefinitionObject>, ICustomFields
    {
        /// <summary>
        /// Keys compare with current-culture ignore-case, so "Title" and "title" are one entry;
        /// fields and field sets share this key space.
        /// </summary>
        private readonly Dictionary<string, ICoreFieldDefinitionObject> _items;

        public CustomFields(IEnumerable<ICoreFieldDefinitionObject> items, ReadOnlyFieldTemplates templates)
        {
            // ToDictionary throws if two items' names differ only in case, so the input must
            // already have unique names.
            _items = items.ToDictionary(item => item.Name, StringComparer.CurrentCultureIgnoreCase);
            Templates = templates;
        }


        public ICoreFieldDefinitionObject this[int index]
        {
            // Walks the dictionary values up to the position, so each call costs time in
            // proportion to the index; an out-of-range index throws.
            get => _items.Values.ElementAt(index);
        }

        IFieldDefinitionObject IReadOnlyList<IFieldDefinitionObject>.this[int index]
        {
            get => this[index];
        }
        public ICoreFieldDefinitionObject this[string name]
        {
            // A missing name throws KeyNotFoundException; call Contains first when the name may be
            // absent.
            get => _items[name];
        }

        IFieldDefinitionObject IFieldsView<IFieldDefinitionObject>.this[string name]
        {
            get => this[name];
        }

        public bool Contains(string name)
        {
            return _items.ContainsKey(name);
        }

        /// <summary>
        /// Each access builds a new view that keeps only the items implementing
        /// ITargetFieldDefinition; field sets are left out.
        /// </summary>
        public IFieldsView<ITargetFieldDefinition> Fields => new FieldsView<ITargetFieldDefinition>(_items.Values.OfType<ITargetFieldDefinition>(), field => field.Name);
        /// <summary>
        /// Keeps only items implementing IFieldSetDefinition, so plain target fields do not appear
        /// here.
        /// </summary>
        public IFieldsView<IFieldSetDefinition> FieldSets => new FieldsView<IFieldSetDefinition>(_items.Values.OfType<IFieldSetDefinition>(), field => field.Name);

        public IReadOnlyFieldTemplates Templates { get; }

        public int Count => _items.Count;

        private TargetFieldDefinition AddFieldInternal(string name, string staticValueDefault, bool defaultToStaticValue, string value, IEnumerable<string> fieldTypes, string selectedType, int systemMaxLength, int userMaxLengthDefault, ValueRequiredTypes valueRequired, ValueRequiredTypes valueRequiredDefault, bool isIgnored)
        {
            // Duplicate names are rejected with ArgumentException, case-insensitively, whether the
            // existing item is a field or a field set.
            if (Contains(name))
                throw new ArgumentException("Item with the same name has already been added", nameof(name));

            // A null fieldTypes stays null; otherwise the sequence is copied into a list.
            var field = new TargetFieldDefinition(name, true)
            {
                DefaultToStaticValue = defaultToStaticValue,
                FieldTypes = fieldTypes?.ToList(),
                DefaultFieldType = selectedType,
                StaticValueDefault = staticValueDefault,
                SystemMaxLength = systemMaxLength,
                UserMaxLengthDefault = userMaxLengthDefault,
                ValueRequiredDefault = valueRequiredDefault,
                ValueRequired = valueRequired
            };

            _items.Add(name, field);

            return field;
        }
        public ITargetFieldDefinition AddField(
            string fieldName,
            string staticValueDefault,
            bool defaultToStaticValue,
            IEnumerable<string> fieldTypes,
            string selectedType,
            int systemMaxLength,
            int userMaxLengthDefault,
            ValueRequiredTypes valueRequiredDefault)
        {

            // The same valueRequiredDefault is passed as both the current and the default required
            // setting, so a new field starts at its default.
            return AddFieldInternal(fieldName, staticValueDefault, defaultToStaticValue, defaultToStaticValue ? staticValueDefault : string.Empty, fieldTypes, selectedType, systemMaxLength, userMaxLengthDefault, valueRequiredDefault, valueRequiredDefault, !defaultToStaticValue);
        }

        public IFieldSetDefinition AddFieldSet(
            string name,
            IEnumerable<string> fieldTypes,
            bool allowArbitraryFieldNameEntry,
            ValueRequiredTypes valueRequiredDefault)
        {

            // A blank user field set that is tied to no template, so TemplateName is null.
            var fieldSet = new FieldSetDefinition(name, true)
            {
                Name = name,
                TemplateName = null,
                IsUserCustom = true,
                ValueRequired = valueRequiredDefault,
                ValueRequiredDefault = valueRequiredDefault,
            };

            AddFieldSetInternal(fieldSet);

            return fieldSet;
        }

        public IFieldSetDefinition AddFieldSet(
            string name,
            IReadOnlyFieldSetDefinition copyFromTemplate,
            ValueRequiredTypes valueRequiredDefault)
        {

            // Only the template's name is used: the definition copied is the one stored under that
            // name in Templates, not the object passed in.
            if (Templates.Contains(copyFromTemplate.Name) == false)
                throw new ArgumentException($"Could not find template '{copyFromTemplate.Name}' in current view");

            var templateFile = Templates.FieldSets[copyFromTemplate.Name];

            // The stored template must be a ReadOnlyFieldSetDefinition or the cast throws; the
            // copy is then renamed and remembers its source through TemplateName.
            var fieldSet = new FieldSetDefinition((ReadOnlyFieldSetDefinition)templateFile)
            {
                Name = name,
                TemplateName = copyFromTemplate.Name,
                IsUserCustom = true,
                ValueRequired = valueRequiredDefault,
                ValueRequiredDefault = valueRequiredDefault,
            };

            AddFieldSetInternal(fieldSet);

            return fieldSet;
        }
        private void AddFieldSetInternal(
                FieldSetDefinition fieldSet)
        {
            // A name already present as a field or a field set throws ArgumentException, whatever
            // its case.
            if (Contains(fieldSet.Name))
                throw new ArgumentException("Item with the same name has already been added", nameof(fieldSet));

            _items.Add(fieldSet.Name, fieldSet);
        }

        public IEnumerator<ICoreFieldDefinitionObject> GetEnumerator()
        {
            // Yields the stored definitions, fields and field sets mixed, in the dictionary's
            // value order.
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
    }

}

/*
 * Builds a read-only snapshot of an editable field set, holding each child definition in its
 * read-only form in a dictionary keyed by name without regard to case. Lookups by name or by
 * position, enumeration, and the Fields and FieldSets views all read from that one dictionary.
 * ToDefinition turns the snapshot back into an editable FieldSetDefinition, and DeepClone copies
 * it along with its children.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using CApi = PriraTor.WebApps.Connectors.Sdk.Actions.Upload;

namespace PriraTor.WebApps.Connectors.Upload
{
    [SuppressMessage("ReSharper", "PossibleMultipleEnumeration")]
    internal class ReadOnlyFieldSetDefinition : ICoreReadOnlyFieldDefinitionObject, IEnumerable<ICoreReadOnlyFieldDefinitionObject>, CApi.IReadOnlyFieldSetDefinition
    {
        private Dictionary<string, ICoreReadOnlyFieldDefinitionObject> _items;

        public ReadOnlyFieldSetDefinition(FieldSetDefinition fieldSet)
        {
            // Items that are not ICoreFieldDefinitionObject are dropped. Two children whose names
            // differ only in case make ToDictionary throw ArgumentException.
            _items = (fieldSet)
                .OfType<ICoreFieldDefinitionObject>()
                .Select(item => item.AsReadOnly())
                .ToDictionary(item => item.Name, StringComparer.CurrentCultureIgnoreCase);

            AllowArbitraryFieldNameEntry = fieldSet.AllowArbitraryFieldNameEntry;

            AvailableFieldTypes = fieldSet.AvailableFieldTypes;

            Templates = fieldSet.Templates.AsReadOnly();

            Name = fieldSet.Name;

            ObjectType = fieldSet.ObjectType;

            ValueRequired = fieldSet.ValueRequired;

            ValueRequiredDefault = fieldSet.ValueRequiredDefault;

            IsUserCustom = fieldSet.IsUserCustom;

            TemplateName = fieldSet.TemplateName;
        }

        /// <summary>
        /// ElementAt walks the values in the same order that GetEnumerator yields them. An index
        /// outside 0 to Count-1 throws.
        /// </summary>
        public ICoreReadOnlyFieldDefinitionObject this[int index] => _items.Values.ElementAt(index);
        CApi.IReadOnlyFieldDefinitionObject IReadOnlyList<CApi.IReadOnlyFieldDefinitionObject>.this[int index] => this[index];

        /// <summary>
        /// Matching ignores case, so "Title" also finds "title". A missing name throws
        /// KeyNotFoundException, so check Contains first when absence is expected.
        /// </summary>
        public ICoreReadOnlyFieldDefinitionObject this[string name] => _items[name];
        CApi.IReadOnlyFieldDefinitionObject CApi.IFieldsView<CApi.IReadOnlyFieldDefinitionObject>.this[string name] => this[name];

        public bool AllowArbitraryFieldNameEntry { get; }

        public IEnumerable<string> AvailableFieldTypes { get; }

        public ReadOnlyFieldTemplates Templates { get; private set; }

        CApi.IReadOnlyFieldTemplates CApi.IReadOnlyFieldSetDefinition.Templates => Templates;

        public string Name { get; }

        public PriraTor.WebApps.Connectors.Sdk.Actions.Upload.FieldDefinitionObjectTypes ObjectType { get; }

        public bool IsUserCustom { get; }

        public string TemplateName { get; }

        public int Count => _items.Count;

        public bool Contains(string name)
            => _items.ContainsKey(name);

        public IEnumerable<CApi.IReadOnlyFieldDefinitionObject> Items => _items.Values;

        /// <summary>
        /// A new view is built on each access and holds only the children that are target fields,
        /// so nested field sets are left out.
        /// </summary>
        public CApi.IFieldsView<CApi.IReadOnlyTargetFieldDefinition> Fields => new FieldsView<CApi.IReadOnlyTargetFieldDefinition>(
            _items.Values.OfType<CApi.IReadOnlyTargetFieldDefinition>(),
            field => field.Name
        );

        /// <summary>
        /// This is the complement of Fields: only nested field sets are listed.
        /// </summary>
        public CApi.IFieldsView<CApi.IReadOnlyFieldSetDefinition> FieldSets => new FieldsView<CApi.IReadOnlyFieldSetDefinition>(
            _items.Values.OfType<CApi.IReadOnlyFieldSetDefinition>(),
            field => field.Name
        );

        public CApi.ValueRequiredTypes ValueRequired { get; }

        public CApi.ValueRequiredTypes ValueRequiredDefault { get; }

        public IEnumerator<ICoreReadOnlyFieldDefinitionObject> GetEnumerator()
            => _items.Values.GetEnumerator();

        IEnumerator<CApi.IReadOnlyFieldDefinitionObject> IEnumerable<CApi.IReadOnlyFieldDefinitionObject>.GetEnumerator()
            => GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator()
            => GetEnumerator();

        public ICoreFieldDefinitionObject ToDefinition()
            => new FieldSetDefinition(this);

        public ICoreReadOnlyFieldDefinitionObject DeepClone()
        {
            // MemberwiseClone shares every member with the source, including Templates and
            // AvailableFieldTypes.
            var i = (ReadOnlyFieldSetDefinition)MemberwiseClone();
            // _items is then replaced so the clone does not share the source's dictionary. Each
            // child is cloned and keyed again by the clone's own Name.
            i._items = _items
                .Select(kvp => (ICoreReadOnlyFieldDefinitionObject)(kvp.Value.DeepClone()))
                .ToDictionary(item => item.Name, StringComparer.CurrentCultureIgnoreCase);
            return i;
        }
    }
}

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PriraTor.WebApps.Connectors.Sdk.Actions.Upload;

namespace PriraTor.WebApps.Connectors.Upload
{
    /// <summary>
    /// Implements a read-only view of the field definitions for connector authors to see and use.
    /// </summary>
    internal class ReadOnlyFieldTemplates : IEnumerable<ICoreReadOnlyFieldDefinitionObject>, 
        IReadOnlyFieldTemplates
    {
        private IReadOnlyDictionary<string, ICoreReadOnlyFieldDefinitionObject> _items;

        /// <summary>
        /// Initializes a new instance of the <see cref="ReadOnlyFieldTemplates"/> class.
        /// </summary>
        public ReadOnlyFieldTemplates(FieldTemplates templates)
        {
            // Only entries that are ICoreFieldDefinitionObject are kept; anything else in the
            // templates is silently dropped. Two names differing only by case throw an
            // ArgumentException, since the keys ignore case.
            this._items = templates.OfType<ICoreFieldDefinitionObject>()
                .Select(item => item.AsReadOnly())
                .ToDictionary(item => item.Name, StringComparer.CurrentCultureIgnoreCase);
        }

        /// <summary>
        /// Throws KeyNotFoundException for an unknown name; call Contains first when the field may
        /// be absent.
        /// </summary>
        public ICoreReadOnlyFieldDefinitionObject this[string name] => this._items[name];

        IReadOnlyFieldDefinitionObject IFieldsView<IReadOnlyFieldDefinitionObject>.this[string name] => this[name];

        /// <summary>
        /// Position follows the dictionary's value order, not a sorted order, and ElementAt walks
        /// the values each call, so indexed loops cost quadratic time.
        /// </summary>
        public ICoreReadOnlyFieldDefinitionObject this[int index] => this._items.Values.ElementAt(index);

        IReadOnlyFieldDefinitionObject IReadOnlyList<IReadOnlyFieldDefinitionObject>.this[int index] => this[index];

        public int Count => this._items.Count;

        /// <summary>
        /// Checks whether a field with the provided <paramref name="name"/> exists.
        /// </summary>
        /// <param name="name">
        /// The name to check.
        /// </param>
        /// <returns>
        /// Returns <c>true</c> if a field with the name provided exists, ignoring case,
        /// otherwise returns <c>false</c>.
        /// </returns>
        public bool Contains(string name)
        {
            return this._items.ContainsKey(name);
        }

        /// <inheritdoc />
        public IFieldsView<IReadOnlyTargetFieldDefinition> Fields => new FieldsView<IReadOnlyTargetFieldDefinition>(this._items.Values.OfType<IReadOnlyTargetFieldDefinition>(), field => field.Name);

        /// <inheritdoc />
        public IFieldsView<IReadOnlyFieldSetDefinition> FieldSets => new FieldsView<IReadOnlyFieldSetDefinition>(this._items.Values.OfType<IReadOnlyFieldSetDefinition>(), field => field.Name);

        public IEnumerator<ICoreReadOnlyFieldDefinitionObject> GetEnumerator()
        {
            return this._items.Values.GetEnumerator();
        }

        IEnumerator<IReadOnlyFieldDefinitionObject> IEnumerable<IReadOnlyFieldDefinitionObject>.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        public ReadOnlyFieldTemplates DeepClone()
        {
            // MemberwiseClone alone would share the dictionary with the original.
            var clone = (ReadOnlyFieldTemplates)this.MemberwiseClone();
            // Rebuilding the dictionary gives the clone its own copies of every field, so changes
            // to the clone's fields never reach the original. The same comparer keeps lookups in
            // the clone case-insensitive.
            clone._items = this._items.Select(kvp => kvp.Value.DeepClone()).ToDictionary(item => item.Name, StringComparer.CurrentCultureIgnoreCase);

            return clone;
        }
    }
}

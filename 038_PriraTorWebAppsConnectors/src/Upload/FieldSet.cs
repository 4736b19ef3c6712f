/*
 * Models one node of an upload's field tree: an ordered list of child fields and nested field
 * sets, found by position or by name ignoring case. Add links each child to this set as its Parent
 * and gives nested sets this set's current Root, so Root must be set before children are added for
 * them to receive it. The typed views filter the same list by item type and by the definition's
 * IsUserCustom flag. DeepClone copies the definition and every child, so the copy can be edited
 * apart from the source.
 */
using System.Collections;
using PriraTor.WebApps.Connectors.Sdk.Actions.Upload;

namespace PriraTor.WebApps.Connectors.Upload
{
    internal class FieldSet :  ICoreFieldObject, IFieldSet
    {
        public ICoreFieldObject this[int index] => _items[index];

        IFieldObject IReadOnlyList<IFieldObject>.this[int index] => this[index];

        /// <summary>
        /// First throws InvalidOperationException when no item matches, so check with Contains
        /// first. Add does not reject duplicate names, so a duplicate resolves to the earliest
        /// added item; the comparison follows the current culture.
        /// </summary>
        public ICoreFieldObject this[string name] => _items.First(item => string.Equals(item.Name, name, StringComparison.CurrentCultureIgnoreCase));

        IFieldObject IFieldsView<IFieldObject>.this[string name] => this[name];

        public bool Contains(string name)
        {
            return _items.Any(item => string.Equals(item.Name, name, StringComparison.CurrentCultureIgnoreCase));
        }

        public ReadOnlyFieldSetDefinition Definition { get; set; }
        IReadOnlyFieldSetDefinition IFieldSet.Definition => Definition;

        public string Name { get; set; }

        public IFieldSet Root { get; set; }

        public IFieldSet Parent { get; set; }

        public bool IsIgnored { get; set; }

        /// <summary>
        /// Each access builds a new view. Items that are neither ITargetField nor IFieldSet appear
        /// in no typed view, yet they still count in Count and in enumeration.
        /// </summary>
        public IFieldsView<ITargetField> Fields => new FieldsView<ITargetField>(_items.OfType<ITargetField>(), field => field.Name);

        public IFieldsView<ITargetField> BuiltinFields => new FieldsView<ITargetField>(_items.OfType<ITargetField>().Where(item => !item.Definition.IsUserCustom), field => field.Name);

        public IFieldsView<ITargetField> CustomFields => new FieldsView<ITargetField>(_items.OfType<ITargetField>().Where(item => item.Definition.IsUserCustom), field => field.Name);

        public IFieldsView<IFieldSet> FieldSets => new FieldsView<IFieldSet>(_items.OfType<IFieldSet>(), field => field.Name);

        public IFieldsView<IFieldSet> BuiltinFieldSets => new FieldsView<IFieldSet>(_items.OfType<IFieldSet>().Where(item => !item.Definition.IsUserCustom), field => field.Name);

        public IFieldsView<IFieldSet> CustomFieldSets => new FieldsView<IFieldSet>(_items.OfType<IFieldSet>().Where(item => item.Definition.IsUserCustom), field => field.Name);

        public void Add(ICoreFieldObject field)
        {
            // Items of any other type are added without a parent link.
            if (field is TargetField field1)
            {
                field1.Parent  = this;
            }
            else if (field is FieldSet fieldset)
            {
                fieldset.Parent = this;
                fieldset.Root = Root;
            }
            _items.Add(field);
        }

        public int Count => _items.Count;
        public IEnumerator<IFieldObject> GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        private List<ICoreFieldObject> _items = new List<ICoreFieldObject>();

        public FieldSet DeepClone()
        {
            var clone = (FieldSet)MemberwiseClone();
            // Replaced so the clone does not share the definition object; the cast assumes the
            // definition's DeepClone returns a ReadOnlyFieldSetDefinition. Name, Root and Parent
            // keep the values the memberwise copy gave them.
            clone.Definition = (ReadOnlyFieldSetDefinition)Definition.DeepClone();

            clone._items = _items.Select(item => item.DeepClone()).ToList();

            return clone;
        }

        ICoreFieldObject ICoreFieldObject.DeepClone() => DeepClone();
    }
}

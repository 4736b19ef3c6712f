// Joined from 222_PriraTorConnectorHost/src/Client/Upload (the connector host's copy of this field model), in the namespace 110's callers name.
using PriraTor.Connectors.Sdk.Client.Actions.Upload;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace PriraTor.Core.Integrations.Connectors.Upload
{
	/// <summary>
	/// Ordered collection of fields and nested field sets; names are matched case-insensitively and
	/// duplicates are not prevented.
	/// </summary>
	internal sealed class FieldSet : ICoreFieldSet
	{
		public FieldSet()
		{
			_items = [];
		}

		[SetsRequiredMembers]
		public FieldSet(FieldSet item_to_copy)
		{
			// Children are deep-cloned, but Root and Parent still point at the original tree until
			// the copy is added somewhere.
			_items = [.. item_to_copy._items.Select(x => x.DeepClone())];

			Name = item_to_copy.Name;
			Root = item_to_copy.Root;
			Parent = item_to_copy.Parent;
			IsIgnored = item_to_copy.IsIgnored;
			Definition = item_to_copy.Definition.DeepClone();
		}

		private readonly List<ICoreFieldObject> _items;

		public bool Contains(string name)
		{
			return _items.Any(item => string.Equals(item.Name, name, StringComparison.CurrentCultureIgnoreCase));
		}

		public ICoreFieldObject this[int index] => _items[index];

		IFieldObject IReadOnlyList<IFieldObject>.this[int index] => this[index];

		/// <summary>
		/// Throws InvalidOperationException when no item matches; call Contains first.
		/// </summary>
		public ICoreFieldObject this[string name] => _items.First(item => string.Equals(item.Name, name, StringComparison.CurrentCultureIgnoreCase));

		IFieldObject IFieldsView<IFieldObject>.this[string name] => this[name];

		public ReadOnlyFieldSetDefinition Definition { get; set; }

		IReadOnlyFieldSetDefinition IFieldSet.Definition => this.Definition;

		public required string Name { get; set; }

		public IFieldSet Root { get; set; }

		public IFieldSet Parent { get; set; } 

		public required bool IsIgnored { get; set; }

		public IFieldsView<ITargetField> Fields => new FieldsView<ITargetField>(_items.OfType<ITargetField>(), (@field) => @field.Name);

		/// <summary>
		/// Built-in and custom views split on the definition's IsUserCustom flag.
		/// </summary>
		public IFieldsView<ITargetField> BuiltinFields => new FieldsView<ITargetField>(_items.OfType<ITargetField>().Where(item => !item.Definition.IsUserCustom), (@field) => @field.Name);

		public IFieldsView<ITargetField> CustomFields => new FieldsView<ITargetField>(_items.OfType<ITargetField>().Where(item => item.Definition.IsUserCustom), (@field) => @field.Name);

		public IFieldsView<IFieldSet> FieldSets => new FieldsView<IFieldSet>(_items.OfType<IFieldSet>(), (@field) => @field.Name);

		public IFieldsView<IFieldSet> BuiltinFieldSets => new FieldsView<IFieldSet>(_items.OfType<IFieldSet>().Where(item => !item.Definition.IsUserCustom), (@field) => @field.Name);

		public IFieldsView<IFieldSet> CustomFieldSets => new FieldsView<IFieldSet>(_items.OfType<IFieldSet>().Where(item => item.Definition.IsUserCustom), (@field) => @field.Name);

		/// <summary>
		/// Adding re-parents the child; a nested set inherits this set's Root, which is null unless
		/// one was assigned first.
		/// </summary>
		public void Add(ICoreFieldObject field)
		{
			switch (field)
			{
				case TargetField item:
					item.Parent = this;
					break;
				case FieldSet item:
					item.Parent = this;
					item.Root = Root;
					break;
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

		public static FieldSet FromDefinition(ReadOnlyFieldSetDefinition definition)
		{
			// Sets built from definitions start out ignored.
			var result = new FieldSet
			{
				Definition = definition,
				Name = definition.Name,
				IsIgnored=true
			};
			foreach (var childDefinition in definition)
			{
				ICoreFieldObject field = null;
				// Children of any other object type are skipped silently.
				switch (childDefinition.ObjectType)
				{
					case FieldDefinitionObjectTypes.TargetField:
						field = TargetField.FromDefinition((ReadOnlyTargetFieldDefinition) childDefinition);
						break;
					case FieldDefinitionObjectTypes.FieldSet:
						field = FromDefinition((ReadOnlyFieldSetDefinition) childDefinition);
						break;
				}
				if (field != null)
				{
					result.Add(field);
				}
			}
			return result;
		}

		public FieldSet DeepClone()
		{
			return new FieldSet(this);
		}

		ICoreFieldObject ICoreFieldObject.DeepClone() => new FieldSet(this);
	}
}

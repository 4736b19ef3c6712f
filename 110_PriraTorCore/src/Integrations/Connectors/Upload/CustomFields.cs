// Joined from 222_PriraTorConnectorHost/src/Client/Upload/CustomFields.cs (the connector host's copy, which matches the
// SDK's ICustomFields and the FieldSet class beside it); Core's older CustomFields.Older.cs is left out of the build.
using PriraTor.Connectors.Sdk.Client.Actions.Upload;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.Core.Integrations.Connectors.Upload
{
	internal sealed class CustomFields : IEnumerable<ICoreFieldDefinitionObject>, ICustomFields
	{		
		/// <summary>
		/// Fields and field sets share this single key space, so a field and a field set can never
		/// have the same name, even if the names differ only in case.
		/// </summary>
		private readonly Dictionary<string, ICoreFieldDefinitionObject> _items;

		public CustomFields(IEnumerable<ICoreFieldDefinitionObject> items, ReadOnlyFieldTemplates templates)
		{
			// ToDictionary throws an ArgumentException if two incoming items have the same name
			// ignoring case, for example "Title" and "TITLE", and it throws an
			// ArgumentNullException for a null name.
			_items = items.ToDictionary(item => item.Name, StringComparer.CurrentCultureIgnoreCase);
			Templates = templates;
		}

		private TargetFieldDefinition AddFieldInternal(string name, string static_value_default, bool default_to_static_value, string value, IEnumerable<string> field_types, string selected_type, int system_max_length, int user_max_length_default, ValueRequiredTypes value_required, ValueRequiredTypes value_required_default, bool is_custom_lookup)
		{
			// The name is checked before anything is built, so a duplicate fails with this message
			// and the collection is left unchanged.
			if (Contains(name))
			{
				throw new ArgumentException("Item with the same name has already been added", nameof(name));
			}

			// ToArray takes a snapshot of the field types, so later changes to the caller's
			// sequence do not reach the definition.
			var definition = new TargetFieldDefinition(name, true)
			{
				DefaultToStaticValue = default_to_static_value,
				FieldTypes = field_types.ToArray(),
				IsCustomLookup = is_custom_lookup,
				DefaultFieldType = selected_type,
				StaticValueDefault = static_value_default,
				SystemMaxLength = system_max_length,
				UserMaxLengthDefault = user_max_length_default,
				ValueRequiredDefault = value_required_default,
				ValueRequired = value_required
			};
			_items.Add(name, definition);
			return definition;
		}

		public ICoreFieldDefinitionObject this[int index]
        {
            // Values does not support indexing, so ElementAt walks the items in dictionary
            // enumeration order. An index outside zero to Count minus one throws an
            // ArgumentOutOfRangeException.
            get => _items.Values.ElementAt(index);
		}

		IFieldDefinitionObject IReadOnlyList<IFieldDefinitionObject>.this[int index] => this[index];

		public ITargetFieldDefinition AddField(string field_name, string static_value_default, bool default_to_static_value, IEnumerable<string> field_types, string selected_type, int system_max_length, int user_max_length_default,  ValueRequiredTypes value_required_default, bool is_custom_lookup)
		{
			// The computed value is the static default only when default_to_static_value is true;
			// for example "N/A" with true gives "N/A", and with false gives an empty string.
			// value_required_default is passed as both the current required level and the default
			// required level.
			return AddFieldInternal(field_name, static_value_default, default_to_static_value, default_to_static_value ? static_value_default : string.Empty, field_types, selected_type, system_max_length, user_max_length_default, value_required_default, value_required_default, is_custom_lookup);
		}

		public IFieldSetDefinition AddFieldSet(string name, IEnumerable<string> field_types, bool allow_arbitrary_field_name_entry, ValueRequiredTypes value_required_default)
		{
			var definition = new FieldSetDefinition(name, true)
			{
				Name = name,
				IsUserCustom = true,
				AllowArbitraryFieldNameEntry = allow_arbitrary_field_name_entry,
				AvailableFieldTypes = [ .. field_types ],
				ValueRequired = value_required_default,
				ValueRequiredDefault = value_required_default,
			};
			AddFieldSetInternal(definition);
			return definition;
		}

		public IFieldSetDefinition AddFieldSet(string name, IReadOnlyFieldSetDefinition copy_from_template, ValueRequiredTypes value_required_default)
		{
			// The template has to be present in Templates. Otherwise an ArgumentException is
			// thrown before anything is created.
			if (!Templates.Contains(copy_from_template.Name))
			{
				throw new ArgumentException($"Could not find template '{copy_from_template.Name}' in current view");
			}
			// The cast throws an InvalidCastException if the template entry is not a
			// ReadOnlyFieldSetDefinition.
			var template = (ReadOnlyFieldSetDefinition) Templates.FieldSets[copy_from_template.Name]; // Get from source rather than cloning as not necessarily part of this view

			// The copy starts from the template's settings. Only the name, the template link, the
			// custom flag and the required levels are overridden.
			var definition = new FieldSetDefinition(template)
			{
				Name = name,
				TemplateName = copy_from_template.Name,
				IsUserCustom = true,
				ValueRequired = value_required_default,
				ValueRequiredDefault = value_required_default,
			};
			AddFieldSetInternal(definition);
			return definition;
		}

		private void AddFieldSetInternal(FieldSetDefinition field_set)
		{
			// This duplicate check runs against fields and field sets together, ignoring case.
			if (Contains(field_set.Name))
			{
				throw new ArgumentException("Item with the same name has already been added", nameof(field_set));
			}
			_items.Add(field_set.Name, field_set);
		}

		public IReadOnlyFieldTemplates Templates { get; }


		public bool Contains(string name)
		{
			return _items.ContainsKey(name);
		}

		public ICoreFieldDefinitionObject this[string name] => _items[name];

		IFieldDefinitionObject IFieldsView<IFieldDefinitionObject>.this[string name] => this[name];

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

		/// <summary>
		/// A new view is built on every access. It contains only the items that are
		/// ITargetFieldDefinition, keyed by their Name.
		/// </summary>
		public IFieldsView<ITargetFieldDefinition> Fields => new FieldsView<ITargetFieldDefinition>(_items.Values.OfType<ITargetFieldDefinition>(), (@field) => @field.Name);

		public IFieldsView<IFieldSetDefinition> FieldSets => new FieldsView<IFieldSetDefinition>(_items.Values.OfType<IFieldSetDefinition>(), (@field) => @field.Name);

		/// <summary>
		/// This count covers fields and field sets together.
		/// </summary>
		public int Count => _items.Count;
	}
}

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PriraTor.Connectors.Sdk.Client.Actions.Upload;
using Field = PriraTor.Connectors.Sdk.Client.Actions.Upload.ITargetFieldDefinition;
using FieldSet = PriraTor.Connectors.Sdk.Client.Actions.Upload.IFieldSetDefinition;

namespace PriraTor.Core.Integrations.Connectors.Upload;

/// <summary>
/// The collection of definitions for custom fields defined by the user
/// </summary>
internal sealed class CustomFields : IEnumerable<ICoreFieldDefinitionObject>, ICustomFields
{
    /// <summary>
    /// Private collection of fields
    /// </summary>
    private readonly Dictionary<string, ICoreFieldDefinitionObject> _items;

    /// <summary>
    /// Initialises a new instance of the CustomFields class
    /// </summary>
    /// <param name="items">Pre-built collection of ICoreFieldDefinitionObjects</param>
    /// <param name="templates">The read only collection of IReadOnlyFieldTemplates</param>
    public CustomFields(IEnumerable<ICoreFieldDefinitionObject> items, ReadOnlyFieldTemplates templates)
    {
        // Names are unique regardless of case under the current culture. If the input has
        // duplicate names, ToDictionary throws ArgumentException.
        _items = items.ToDictionary(item => item.Name, StringComparer.CurrentCultureIgnoreCase);
        Templates = templates;
    }

    /// <summary>
    /// Gets the ICoreFieldDefinitionObject definition at the specified index location
    /// </summary>
    /// <param name="index">The index</param>
    /// <returns>The ICoreFieldDefinitionObject</returns>
    public ICoreFieldDefinitionObject this[int index] => _items.Values.ElementAt(index);

    /// <summary>
    /// Gets the ICoreFieldDefinitionObject definition at the specified index location
    /// </summary>
    /// <param name="index">The index</param>
    /// <returns>The ICoreFieldDefinitionObject</returns>
    IFieldDefinitionObject IReadOnlyList<IFieldDefinitionObject>.this[int index] => this[index];

    /// <summary>
    /// Gets the ICoreFieldDefinitionObject definition with the specified name
    /// </summary>
    /// <param name="name">The name of ICoreFieldDefinitionObject definition</param>
    /// <returns>The ICoreFieldDefinitionObject</returns>
    public ICoreFieldDefinitionObject this[string name] => _items[name];

    /// <summary>
    /// Gets the ICoreFieldDefinitionObject definition with the specified name
    /// </summary>
    /// <param name="name">The name of ICoreFieldDefinitionObject definition</param>
    /// <returns>The ICoreFieldDefinitionObject</returns>
    IFieldDefinitionObject IFieldsView<IFieldDefinitionObject>.this[string name] => this[name];

    /// <summary>
    /// Checls to see if the named collection of fields contains a specific value
    /// </summary>
    /// <param name="name">The name to find</param>
    /// <returns>True if the value was found, otherwise false</returns>
    public bool Contains(string name) => _items.ContainsKey(name);

    /// <summary>
    /// Gets IFieldsView object containing the item in this collection that are IReadonlyFieldDefinition instances
    /// </summary>
    public IFieldsView<Field> Fields =>
        new FieldsView<Field>(_items.Values.OfType<Field>(), field => field.Name);

    /// <summary>
    /// Gets IFieldsView object containing the item in this collection that are IReadonlyFieldSetDefinition instances
    /// </summary>
    public IFieldsView<FieldSet> FieldSets =>
        new FieldsView<FieldSet>(_items.Values.OfType<FieldSet>(), field_set => field_set.Name);

    /// <summary>
    /// Gets the number of item in the collection
    /// </summary>
    public int Count => _items.Count;

    /// <summary>
    /// Adds a new field definition in the custom collection
    /// </summary>
    /// <param name="name">The unique name to give the field</param>
    /// <param name="static_value_default">The default value to use if StaticValue is true</param>
    /// <param name="default_to_static_value">True if the value should default to StaticValue</param>
    /// <param name="value">The value to store in the field</param>
    /// <param name="field_types">A list of valid field types for the field</param>
    /// <param name="selected_type">The selected field type</param>
    /// <param name="system_max_length">The maximum length allowed by the target system</param>
    /// <param name="user_max_length_default">The maximum length the user has specified for the field</param>
    /// <param name="value_required">If and when a value is required for the field</param>
    /// <param name="value_required_default">The user defined default level of required for the field</param>
    /// <param name="is_custom_lookup">True if custom lookup is supported by the target system</param>
    /// <returns>Th new TargetFieldDefinition object created</returns>
    private TargetFieldDefinition AddFieldInternal(string name, string static_value_default, bool default_to_static_value, string value, IEnumerable<string> field_types,
        string selected_type, int system_max_length, int user_max_length_default, ValueRequiredTypes value_required, ValueRequiredTypes value_required_default,
        bool is_custom_lookup)
    {
        // The duplicate check uses the same case-insensitive comparer, so "Field" and "field"
        // clash.
        if (Contains(name))
        {
            throw new ArgumentException("Item with the same name has already been added", nameof(name));
        }

        // The value parameter is not copied into the definition here. Only the static default, the
        // types and the limits are set.
        var item = new TargetFieldDefinition(name, true)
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

        _items.Add(name, item);

        return item;
    }

    /// <summary>
    /// Adds a new field definition in the custom collection
    /// </summary>
    /// <param name="field_name">The unique name to give the field</param>
    /// <param name="static_value_default">The default value to use if StaticValue is true</param>
    /// <param name="default_to_static_value">True if the value should default to StaticValue</param>
    /// <param name="field_types">A list of valid field types for the field</param>
    /// <param name="selected_type">The selected field type</param>
    /// <param name="system_max_length">The maximum length allowed by the target system</param>
    /// <param name="user_max_length_default">The maximum length the user has specified for the field</param>
    /// <param name="value_required_default">The user defined default level of required for the field</param>
    /// <param name="is_custom_lookup">True if custom lookup is supported by the target system</param>
    /// <returns>Th new TargetFieldDefinition object created</returns>
    public Field AddField(string field_name, string static_value_default, bool default_to_static_value, IEnumerable<string> field_types, string selected_type,
        int system_max_length, int user_max_length_default, ValueRequiredTypes value_required_default, bool is_custom_lookup)
    {
        // Worked example: with default_to_static_value true and a default of "X", the value is
        // "X"; with it false, the value is empty.
        var value = default_to_static_value ? static_value_default : string.Empty;

        // The required default is passed as both the current and the default required level, so a
        // new field starts at its default.
        return AddFieldInternal(field_name, static_value_default, default_to_static_value, value, field_types, selected_type, system_max_length,
            user_max_length_default, value_required_default, value_required_default, is_custom_lookup);
    }

    /// <summary>
    /// Adds a new field set definition in the custom collection
    /// </summary>
    /// <param name="name">The unique name to give the field set</param>
    /// <param name="field_types">The value types that a field in the set is allowed to use</param>
    /// <param name="allow_arbitrary_field_name_entry">True if an arbitrary name value is allowed for a field in the set, otherwise false to restrict to the template names</param>
    /// <param name="value_required_default">The user defined default level of required for the field</param>
    /// <returns>The new FieldSetDefinition object created</returns>
    public FieldSet AddFieldSet(string name, IEnumerable<string> field_types, bool allow_arbitrary_field_name_entry, ValueRequiredTypes value_required_default)
    {
        // Name and IsUserCustom are set again after the constructor, so they keep these values
        // whatever the constructor assigns.
        var item = new FieldSetDefinition(name, true)
        {
            Name = name,
            IsUserCustom = true,
            AllowArbitraryFieldNameEntry = allow_arbitrary_field_name_entry,
            AvailableFieldTypes = field_types.ToArray(),
            ValueRequired = value_required_default,
            ValueRequiredDefault = value_required_default
        };

        AddFieldSetInternal(item);
        return item;
    }

    /// <summary>
    /// Adds a new field set definition in the custom collection
    /// </summary>
    /// <param name="name">The unique name to give the field set</param>
    /// <param name="copy_from_template">Copy the values from the named template field set</param>
    /// <param name="value_required_default">The user defined default level of required for the field</param>
    /// <returns>The new FieldSetDefinition object created</returns>
    public FieldSet AddFieldSet(string name, IReadOnlyFieldSetDefinition copy_from_template, ValueRequiredTypes value_required_default)
    {
        // Only the template's name is looked up. The field set built below copies Templates' own
        // definition under that name, not the object passed in.
        if (!Templates.Contains(copy_from_template.Name))
        {
            throw new ArgumentException("Could not find template '" + copy_from_template.Name + "' in current view");
        }

        // The cast assumes the templates collection holds ReadOnlyFieldSetDefinition objects; any
        // other type throws InvalidCastException.
        var item = new FieldSetDefinition((ReadOnlyFieldSetDefinition)Templates.FieldSets[copy_from_template.Name])
        {
            Name = name,
            TemplateName = copy_from_template.Name,
            IsUserCustom = true,
            ValueRequired = value_required_default,
            ValueRequiredDefault = value_required_default
        };

        AddFieldSetInternal(item);
        return item;
    }

	/// <summary>
	/// Addes a new field set internally
	/// </summary>
	/// <param name="field_set">The field set to add</param>
	/// <exception cref="ArgumentException">Thrown if an item with the same name has already been added</exception>
	private void AddFieldSetInternal(FieldSetDefinition field_set)
	{
		// The check comes before Add so that a duplicate fails with a clear message and the
		// collection is left unchanged.
		if (Contains(field_set.Name))
		{
			throw new ArgumentException("Item with the same name has already been added", nameof(field_set));
		}

		_items.Add(field_set.Name, field_set);
	}

	#region IReadOnlyList<IFieldDefinitionObject

	/// <summary>
	/// Gets the read only templates collection for custom fields
	/// </summary>
	public IReadOnlyFieldTemplates Templates { get; }

	#endregion

	#region IEnumerator

	/// <summary>
	/// Returns an enumerator that iterates through the collection
	/// </summary>
	/// <returns>An enumerator that can be used to iterate through the collection</returns>
	public IEnumerator<ICoreFieldDefinitionObject> GetEnumerator() => _items.Values.GetEnumerator();

	/// <summary>
	/// Returns an enumerator that iterates through the collection
	/// </summary>
	/// <returns>The read only fields</returns>
	IEnumerator<IFieldDefinitionObject> IEnumerable<IFieldDefinitionObject>.GetEnumerator() => GetEnumerator();

	/// <summary>
	/// Returns an enumerator that iterates through the collection
	/// </summary>
	/// <returns>The read only fields</returns>
	IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

	#endregion
}

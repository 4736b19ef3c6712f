using System;
using System.Linq;
using PriraTor.Connectors.AlraVia.ContentServer.Library.Models;
using PriraTor.Connectors.AlraVia.ContentServer.UI.Controls;

namespace PriraTor.Connectors.AlraVia.ContentServer.Library;

/// <summary>
/// Reads the category attribute a field names and adds its values to a CategoryValue (called by the upload actions;
/// not shipped, written for the build from those calls).
/// </summary>
public static class CategoryValueBuilder {
	/// <summary>
	/// Reads "{category id}{separator}{version}{separator}{attribute name}", or for an attribute of a set
	/// "{category id}{separator}{version}{separator}{set name}{separator}{row index}{separator}{attribute name}". A text
	/// of another form gives a link with CategoryId 0.
	/// </summary>
	public static AttributeLink ParseAttributeInfoString(string text, string separator, AttributeTypes type) {
		var link = new AttributeLink { Type = type };
		var parts = (text ?? string.Empty).Split(new[] { separator }, StringSplitOptions.None);
		if (parts.Length < 3 || !long.TryParse(parts[0], out var category_id) || !int.TryParse(parts[1], out var category_version)) {
			return link;
		}

		link.CategoryId = category_id;
		link.CategoryVersion = category_version;
		if (parts.Length >= 5 && int.TryParse(parts[3], out var row_index)) {
			link.SetName = parts[2];
			link.RowIndex = row_index;
			link.Name = string.Join(separator, parts.Skip(4));
		} else {
			link.Name = string.Join(separator, parts.Skip(2));
		}
		return link;
	}

	/// <summary>
	/// Sets the values of the named attribute, replacing earlier ones. With a set name the attribute goes into row
	/// row_index (zero-based) of that set, the rows before it added empty.
	/// </summary>
	public static void UpdateCategoryWithAttributeValue(CategoryValue category, string set_name, int row_index, string name, AttributeTypes type, object[] values) {
		if (string.IsNullOrEmpty(set_name)) {
			SetAttribute(category.Attributes ??= Array.Empty<AttributeValue>(), attributes => category.Attributes = attributes, name, type, values);
			return;
		}

		AttributeValue set = null;
		SetAttribute(category.Attributes ??= Array.Empty<AttributeValue>(), attributes => category.Attributes = attributes, set_name, AttributeTypes.Set, null, existing => set = existing);
		var rows = (set.Values ?? Array.Empty<object>()).ToList();
		while (rows.Count <= row_index) {
			rows.Add(new RowValue { Attributes = Array.Empty<AttributeValue>() });
		}
		var row = (RowValue)rows[row_index];
		SetAttribute(row.Attributes ??= Array.Empty<AttributeValue>(), attributes => row.Attributes = attributes, name, type, values);
		set.Values = rows.ToArray();
	}

	private static void SetAttribute(AttributeValue[] attributes, Action<AttributeValue[]> store, string name, AttributeTypes type, object[] values, Action<AttributeValue> found = null) {
		var attribute = attributes.FirstOrDefault(item => string.Equals(item.Name, name, StringComparison.OrdinalIgnoreCase));
		if (attribute == null) {
			attribute = new AttributeValue { Name = name, Type = type };
			store(attributes.Append(attribute).ToArray());
		}
		if (values != null) {
			attribute.Values = values;
		}
		found?.Invoke(attribute);
	}
}

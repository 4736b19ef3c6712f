using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

namespace PriraTor.Connectors.AustralianBusinessRegister.Common
{
	/// <summary>
	/// Used for inspecting an object's properties to get a value (support for properties on child objects/arrays is provided using a period (.) character to seperate properties as well as an [index] suffix for arrays.
	/// </summary>
	public static class ObjectPropertyInspector
	{
		/// <summary>
		/// Gets the value of the item's property for a supplied property_path
		/// </summary>
		public static object GetPropertyValue(object item, string property_path)
		{
			// A null anywhere along the path ends the walk with null instead of an exception.
			if (item == null) return null;

			// Break out the first component of the path and extract a possible array index value
			var component = property_path.Split('.').First();
			var property_name = Regex.Match(component, @"^[^\[]+").Value;
			// Only a trailing "[n]" counts as an index, so "Abn[0]" gives name "Abn" and index
			// "0"; "Abn[x]" gives no index and the whole property value is used.
			var index = Regex.Match(component, @"(?<=\[)\d+(?=\]$)").Value;

			// Get what remains of the property_path (if anything)
			var tail_path = property_path.Substring(component.Length);
			tail_path = tail_path.TrimStart('.');

			// Get the property value
			var properties = item.GetType().GetProperties();
			if (properties == null || !properties.Any()) return null;

			// Name matching is ordinal and case-sensitive, unlike the case-insensitive placeholder
			// regex.
			var property = properties.FirstOrDefault(p => string.Equals(property_name, p.Name));
			if (property == default(PropertyInfo)) return null;

			var value = property.GetValue(item, null);

			// If an array index was specified then use it
			if (value != null && !string.IsNullOrEmpty(index))
			{
				var array_index = int.Parse(index);
				// The cast needs an enumerable of reference types; an array of value types throws
				// here. An index past the end yields null.
				value = ((IEnumerable<object>)value).ElementAtOrDefault(array_index);
			}

			// If there are more properties in the chain, move to the next one
			if (value != null && !string.IsNullOrEmpty(tail_path))
			{
				value = GetPropertyValue(value, tail_path);
			}

			return value;
		}

		/// <summary>
		/// Lists every placeholder path a user could pick, descending into child types and using
		/// "[0]" for collections, e.g. "ABN[0].identifierValue".
		/// </summary>
		public static IEnumerable<string> GetObjectPlaceholderNames(Type object_type, string prefix = "")
		{
			var results = new List<string>();
			var separator = ".";
			var index = "[0]";

			var properties = object_type.GetProperties();
			if (properties == null) return results;

			foreach (var property in properties)
			{
				var property_type = property.PropertyType;

				if (IsPrimitiveObjectType(property_type))
				{
					results.Add(prefix + property.Name);
				}
				else if (property_type.IsArray || (property_type.IsAssignableFrom(typeof(IEnumerable<>)) && property_type.IsGenericType))
				{
					// If the type is an array or IEnumerable<> then extract the element type and use it (plus an index placeholder suffix)
					property_type = property_type.IsArray ? property_type.GetElementType(): property_type.GetGenericArguments().FirstOrDefault();
					var placeholder = prefix + property.Name + index;

					if (IsPrimitiveObjectType(property_type))
					{
						results.Add(placeholder);
					}
					else
					{
						var child_results = GetObjectPlaceholderNames(property_type, placeholder + separator);
						results.AddRange(child_results);
					}
				}
				else
				{
					// Recursion has no depth limit, so a type that refers back to itself would not
					// terminate.
					var child_results = GetObjectPlaceholderNames(property_type, prefix + property.Name + separator);
					results.AddRange(child_results);
				}
			}

			return results;
		}

		private static bool IsPrimitiveObjectType(Type object_type)
		{
			return object_type.IsPrimitive || object_type == typeof(DateTime) || object_type == typeof(decimal) || object_type == typeof(string);
		}
	}
}

/*
 * Stores parsed field values for one numbered object, keyed by the members of an enum that each
 * subclass chooses. Subclasses pass a list of FieldValue items to ParseAndRemoveFields. It claims
 * each item whose first key names a member of that enum, records both the parsed value and the raw
 * text, and removes the item from the list, so the caller can treat whatever is left as invalid.
 */
using PriraTor.Connectors.Shared.Core;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.Connectors.SharePointOnline.Client.Model
{
	internal abstract class ModelBase<ObjectFields> where ObjectFields : Enum
	{
		private readonly int _keyNumber;
		private readonly ILogger _logger;

		private readonly Dictionary<ObjectFields, object> _fieldValues;
		private readonly Dictionary<ObjectFields, string> _rawFieldValues;

		internal ModelBase(int key_number, ILogger logger)
		{
			_keyNumber = key_number;

			_fieldValues = new();
			_rawFieldValues = new();

			_logger = logger;
		}

		protected void ParseAndRemoveFields(List<FieldValue> field_values)
		{
			// Note: Removing the fields as we go allows the caller's validation logic to
			// discover incorrectly set fields easier. Because of this, the enumeration
			// had to go backwards rather than the usual forwards direction.
			for (int index = (field_values.Count() - 1); index >= 0; index--)
			{
				var field = field_values[index];

				// Peek reads the first key without removing it; an empty Keys queue makes Peek
				// throw InvalidOperationException.
				var success = EnumUtil.TryGetValue<ObjectFields>(field.Keys.Peek(), out var object_field);

				if (success)
				{
					AddFieldValue(object_field, field);
					field_values.RemoveAt(index);
				}
			}
		}

		internal int KeyNumber { get { return _keyNumber; } }

		internal Dictionary<ObjectFields, object> FieldValues {
			get
			{
				return _fieldValues;
			} 
		}

		internal void AddFieldValue(ObjectFields object_field, FieldValue field_value)
		{
			AddFieldValue(object_field, field_value.FieldName, field_value.RawValue, field_value.Value);
		}

		internal void AddFieldValue(ObjectFields object_field, string field_name, string text_value, object parsed_value)
		{
			_logger.LogDebug($"Added object field: SourceField='{field_name}'; Value='{text_value}'");
			// Dictionary.Add throws ArgumentException if the same enum field arrives twice, so a
			// duplicate field for one object fails parsing.
			_fieldValues.Add(object_field, parsed_value);
            _rawFieldValues.Add(object_field, text_value);
        }
	}
}

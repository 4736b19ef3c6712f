/*
 * Extension helpers that read a named field's text from a field set and fall back to a default
 * when the field is absent or empty. A second helper parses that text as a boolean.
 */
using PriraTor.Connectors.Sdk.Client.Actions.Upload;

namespace PriraTor.Connectors.Norvetra.Client.Actions.Upload
{
	public static class IFieldSetExtensions
	{
		public static string GetFieldValue(this IFieldSet field_set, string field_name, string default_value = "")
		{
			if (field_set.Fields.Contains(field_name))
			{
				var value = field_set.Fields[field_name].Value;
				if (!string.IsNullOrEmpty(value))
					return value;

				return default_value;
			}

			return default_value;
		}

		public static bool GetFieldValueAsBoolean(this IFieldSet field_set, string field_name, bool default_value = false)
		{
			var bool_as_string = field_set.GetFieldValue(field_name, string.Empty);

			// The match ignores case, so "TRUE" gives true. Any other text, such as "yes", and an
			// empty or missing field all return default_value.
			switch (bool_as_string.ToLowerInvariant())
			{
				case "true":
					return true;
				case "false":
					return false;
				default:
					return default_value;
			}
		}
	}
}

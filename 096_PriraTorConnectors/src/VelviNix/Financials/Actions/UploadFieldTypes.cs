/*
 * Defines the field type names used by upload field definitions and converts a field's text value
 * according to its selected type. ParseFieldValue dispatches on SelectedType. Dates and times come
 * back as zero-padded strings, decimals and integers as numbers, and strings unchanged. An
 * unrecognised type throws.
 */
using System.Globalization;
using PriraTor.WebApps.Connectors.Sdk.Actions.Upload;

namespace PriraTor.Connectors.VelviNix.Financials.Actions
{
	internal static class UploadFieldTypes
	{
		public const string DateFieldType = "Date";
		public const string DecimalFieldType = "Decimal";
		public const string IntegerFieldType = "Integer";
		public const string StringFieldType = "String";
		public const string TimeFieldType = "Time";

		/// <summary>
		/// Standard field types list that can be specified as <see cref="IFieldSetDefinition.AvailableFieldTypes"/> property
		/// if the available user-selectable types are to be restricted.
		/// </summary>
		public static readonly string[] AllFieldTypes = new[]
		{
			StringFieldType,
			DateFieldType,
			DecimalFieldType,
			IntegerFieldType,
			TimeFieldType,
		};
		
		/// <summary>
		/// Single-type lists, used in place of AllFieldTypes to restrict a field to one type.
		/// </summary>
		public static readonly string[] DateOnlyFieldTypes = new[]
		{
			DateFieldType,
		};

		public static readonly string[] DecimalOnlyFieldTypes = new[]
		{
			DecimalFieldType,
		};

		public static readonly string[] IntegerOnlyFieldTypes = new[]
		{
			IntegerFieldType,
		};

		public static readonly string[] StringOnlyFieldTypes = new[]
		{
			StringFieldType,
		};

		public static object ParseFieldValue(ITargetField field)
		{
			// Matching is exact and case-sensitive, so a selected type of "decimal" reaches the
			// NotSupportedException.
			return field.SelectedType switch
			{
				DateFieldType => ParseDateFieldValue(field),
				DecimalFieldType => ParseDecimalFieldValue(field),
				IntegerFieldType => ParseIntegerFieldValue(field),
				StringFieldType => field.Value,
				TimeFieldType => ParseTimeFieldValue(field),
				_ => throw new NotSupportedException(
					$"Unable to parse to field value. Field type '{field.SelectedType}' is not supported"),
			};
		}

		/// <summary>
		/// Single-digit months and days are accepted and returned padded to two digits. AssumeLocal
		/// only sets the Kind, which the output format ignores.
		/// </summary>
		public static string ParseDateFieldValue(ITargetField field)
		{
			// Assuming that date format is yyyy-m-d
			if (!DateTime.TryParseExact(field.Value,
					"yyyy'-'M'-'d",
					CultureInfo.InvariantCulture,
					DateTimeStyles.AssumeLocal, out var value))
				throw new Exception($"Unable to convert field value '{field.Value}' to date. Field='{field.Name}'");

			return value.ToString("yyyy'-'MM'-'dd");
		}
		
		public static decimal ParseDecimalFieldValue(ITargetField field)
		{
			// Decimal values are parsed with the invariant culture, so the decimal separator is
			// always a point.
			if (!decimal.TryParse(field.Value, NumberStyles.Number, CultureInfo.InvariantCulture, out var value))
				throw new Exception($"Unable to convert field value '{field.Value}' to decimal. Field='{field.Name}'");

			return value;
		}
		
		public static int ParseIntegerFieldValue(ITargetField field)
		{
			// Unlike the decimal parser, this uses the current culture. Values outside the int
			// range fail.
			if (!int.TryParse(field.Value, out var value))
				throw new Exception($"Unable to convert field value '{field.Value}' as integer. Field='{field.Name}'");

			return value;
		}
		

		public static string ParseTimeFieldValue(ITargetField field)
		{
			// Assuming that time format is H:m:s
			if (!DateTime.TryParseExact(field.Value,
					"H':'m':'s",
					CultureInfo.InvariantCulture,
					DateTimeStyles.AssumeLocal, out var value))
				throw new Exception($"Unable to convert field value '{field.Value}' to time. Field='{field.Name}'");

			// For example, "9:5:7" becomes "09:05:07". Hours use the 24-hour clock on both input
			// and output.
			return value.ToString("HH':'mm':'ss");
		}
	}
}

/*
 * Names the value types an upload field may be given and converts a field's text to a matching
 * value. Dates and times come back as normalized strings, decimals and integers as numbers, and
 * strings unchanged. Every failed conversion throws rather than returning a default.
 */
using System.Globalization;
using PriraTor.Connectors.Sdk.Client.Actions.Upload;

namespace PriraTor.Connectors.VelviNix.Financials.Client.Actions;

internal static class UploadFieldTypes
{
	public const string DateFieldType = "Date";
	public const string DecimalFieldType = "Decimal";
	public const string IntegerFieldType = "Integer";
	public const string StringFieldType = "String";
	public const string TimeFieldType = "Time";

	public static readonly string[] AllFieldTypes = new[]
	{
		"String",
		"Date",
		"Decimal",
		"Integer",
		"Time",
	};

	public static readonly string[] DateOnlyFieldTypes = new[]
	{
		"Date",
	};

	public static readonly string[] DecimalOnlyFieldTypes = new[]
	{
		"Decimal",
	};

	public static readonly string[] IntegerOnlyFieldTypes = new[]
	{
		"Integer",
	};

	public static readonly string[] StringOnlyFieldTypes = new[]
	{
		"String",
	};

	/// <summary>
	/// The switch compares SelectedType with the constants exactly, so a type spelled in a
	/// different case, or any value outside the five, reaches the default and throws
	/// NotSupportedException.
	/// </summary>
	public static object? ParseFieldValue(
		ITargetField field)
	{
		switch (field.SelectedType)
		{
			case DateFieldType:
				return ParseDateFieldValue(field);

			case DecimalFieldType:
				return ParseDecimalFieldValue(field);

			case IntegerFieldType:
				return ParseIntegerFieldValue(field);

			case StringFieldType:
				return field.Value;

			case TimeFieldType:
				return ParseTimeFieldValue(field);

			default:
				throw new NotSupportedException(
					$"Unable to parse to field value. Field type '{field.SelectedType}' is not supported");
		}
	}

	public static string ParseDateFieldValue(
		ITargetField field)
	{
		// Attempts to use a user defined format such as dd/MM/yyyy
		// are relatively problematic.
		// Reduce the number of formats supported by asking the user to double check the field type.
		// Using an exact parse instead of TryParse which is more lax.

		var success = DateTime.TryParseExact(
			field.Value,
			"yyyy'-'M'-'d",
			CultureInfo.InvariantCulture,
			DateTimeStyles.AssumeLocal,
			out var value);

		if (!success)
		{
			throw new Exception(
				$"Unable to convert field value '{field.Value}' to date. Field='{field.Name}'");
		}

		// The parse accepts a one- or two-digit month and day, and the output pads both to two
		// digits, so the service always receives the four-two-two digit form.
		return $"{value:yyyy'-'MM'-'dd}";
	}

	public static decimal ParseDecimalFieldValue(
		ITargetField field)
	{
		// Parses with the invariant culture, so the decimal separator is always a point.
		var success = decimal.TryParse(
			field.Value,
			NumberStyles.Number,
			CultureInfo.InvariantCulture,
			out var value);

		// NumberStyles.Number also allows a leading sign and comma group separators, so
		// "-1,234.50" parses to -1234.50.
		if (!success)
		{
			throw new Exception(
				$"Unable to convert field value '{field.Value}' to decimal. Field='{field.Name}'");
		}

		return value;
	}

	public static int ParseIntegerFieldValue(
		ITargetField field)
	{
		// Unlike the decimal parse, no culture is passed here, so the current culture's sign rules
		// apply; group separators and a decimal point are rejected.
		var success = int.TryParse(
			field.Value,
			out var value);

		if (!success)
		{
			throw new Exception(
				$"Unable to convert field value '{field.Value}' as integer. Field='{field.Name}'");
		}

		return value;
	}

	public static string ParseTimeFieldValue(
		ITargetField field)
	{
		var success = DateTime.TryParseExact(
			field.Value,
			"H':'m':'s",
			CultureInfo.InvariantCulture,
			DateTimeStyles.AssumeLocal,
			out var value);

		if (!success)
		{
			throw new Exception(
				$"Unable to convert field value '{field.Value}' to time. Field='{field.Name}'");
		}

		// For example, "9:5:0" parses under "H:m:s" and is returned as "09:05:00"; only the time
		// part of the parsed DateTime is used.
		return $"{value:HH':'mm':'ss}";
	}
}

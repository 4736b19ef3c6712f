/*
 * Shifts date and date-time search variables by relative modifiers such as '-1D12H', and formats
 * date-time values for a search. ApplyModifier picks the variable's before-search or after-search
 * modifier. ApplyModifierToValue acts only on non-empty modifiers of Date or DateTime variables.
 * ApplyDateModifier parses the offset, moves the value and keeps the result only if it stays
 * within the optional Minimum and Maximum. GetFormattedValue converts a date-time value to UTC
 * with a trailing 'Z'.
 */
using System.Globalization;
using System.Text.RegularExpressions;
using PriraTor.Connectors.Sdk.Client;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.QuabeVex.ContentManager.Import;

internal static class SearchVariableExtensions
{
	private const string DATE_FORMAT = "yyyy'-'MM'-'dd";
	private const string DATE_TIME_INPUT_FORMAT = "yyyy'-'MM'-'dd'T'HH':'mm':'sszzz";
	private const string DATE_TIME_OUTPUT_FORMAT = "yyyy'-'MM'-'dd'T'HH':'mm':'ss'Z'";

	public static void ApplyModifier(this SearchVariable search_variable, IContext context, ModifierTypes type)
	{
		// Values other than these two fall through and change nothing.
		switch (type)
		{
			case ModifierTypes.BeforeSearch:
				ApplyModifierToValue(search_variable, context, search_variable.BeforeSearchModifier!);
				break;
			case ModifierTypes.AfterSearch:
				ApplyModifierToValue(search_variable, context, search_variable.AfterSearchModifier!);
				break;
		}
	}

	private static void ApplyModifierToValue(this SearchVariable search_variable, IContext context, string modifier)
	{
		if (!string.IsNullOrEmpty(modifier))
		{
			switch (search_variable.DataType)
			{
				case VariableDataTypes.Date:
					ApplyDateModifier(search_variable, context, modifier, DATE_FORMAT);
					break;
				case VariableDataTypes.DateTime:
					ApplyDateModifier(search_variable, context, modifier, DATE_TIME_INPUT_FORMAT);
					break;
			}
		}
	}

	private static void ApplyDateModifier(this SearchVariable search_variable, IContext context, string modifier, string date_format)
	{
		// Each unit is optional and they must appear in the order days, hours, minutes; the match
		// is anchored only at the start, so '+2Dxyz' acts as '+2D' and a bare '+' gives a zero
		// shift.
		var pattern = @"^(?<sign>[+-])((?<days>\d+)D)?((?<hours>\d+)H)?((?<minutes>\d+)M)?";
		var match = Regex.Match(modifier, pattern);

		if (match.Success)
		{
			var sign = match.Groups["sign"].Value;
			var timeSpan = new TimeSpan();

			if (match.Groups["days"].Success)
			{
				// A digit run too large for int makes int.Parse throw.
				var days = int.Parse(match.Groups["days"].Value);

				timeSpan = timeSpan.Add(TimeSpan.FromDays(days));
			}

			if (match.Groups["hours"].Success)
			{
				var hours = int.Parse(match.Groups["hours"].Value);

				timeSpan = timeSpan.Add(TimeSpan.FromHours(hours));
			}

			if (match.Groups["minutes"].Success)
			{
				var minutes = int.Parse(match.Groups["minutes"].Value);

				timeSpan = timeSpan.Add(TimeSpan.FromMinutes(minutes));
			}

			// The current value must already be in the same format or ParseExact throws, and a zzz
			// offset is converted into local time.
			var value = DateTime.ParseExact(search_variable.Value, date_format, CultureInfo.InvariantCulture);

			switch (sign)
			{
				case "+":
					context.Logger.LogDebug($"Adding timespan '{timeSpan}' to variable '{search_variable.Name}'");
					value = value.Add(timeSpan);
					break;
				case "-":
					context.Logger.LogDebug($"Subtracting timespan '{timeSpan}' to variable '{search_variable.Name}'");
					// Example: for a Date variable, '-1D12H' moves midnight back 36 hours to noon
					// two days earlier, and the date-only output keeps just that day.
					value = value.Subtract(timeSpan);
					break;
			}

			if (!string.IsNullOrEmpty(search_variable.Minimum))
			{
				var minimum = DateTime.ParseExact(context.ReplacePlaceholders(search_variable.Minimum), date_format, CultureInfo.InvariantCulture);

				// An out-of-range result is discarded rather than clamped, so the variable keeps
				// its previous value; each limit passes through ReplacePlaceholders and the same
				// format first.
				if (value < minimum)
				{
					context.Logger.LogDebug($"Cannot apply new value '{value.ToString(date_format)}', it is less than the minimum value '{search_variable.Minimum}'");

					return;
				}
			}

			if (!string.IsNullOrEmpty(search_variable.Maximum))
			{
				var maximum = DateTime.ParseExact(context.ReplacePlaceholders(search_variable.Maximum), date_format, CultureInfo.InvariantCulture);

				if (value > maximum)
				{
					context.Logger.LogDebug($"Cannot apply new value '{value.ToString(date_format)}', it is greater than the maximum value '{search_variable.Maximum}'");

					return;
				}
			}

			search_variable.Value = value.ToString(date_format);

			context.Logger.LogInformation($"Variable '{search_variable.Name}' = '{search_variable.Value}'");
		}
	}


	public static string GetFormattedValue(this SearchVariable search_variable)
	{
		if (search_variable.DataType == VariableDataTypes.DateTime)
		{
			var value = DateTime.ParseExact(search_variable.Value, DATE_TIME_INPUT_FORMAT, CultureInfo.InvariantCulture);

			// Example: a value ending 'T10:00:00+02:00' is written ending 'T08:00:00Z'.
			return value.ToUniversalTime().ToString(DATE_TIME_OUTPUT_FORMAT);
		}

		return search_variable.Value;
	}
}

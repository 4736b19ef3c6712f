/*
 * Picks one text formatter for a field, checking date, then numeric, then grid, so a field flagged
 * with several types gets the first match. Grid fields get null, and every other field falls back
 * to the alpha formatter.
 */
using PriraTor.Configuration.Models;
using PriraTor.Core.Kfis.InputTextFormatting;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Kfis;

public static class InputTextFormatterFactory
{
	public static IInputTextFormatter Create(
		KfiFieldConfiguration field,
		ILogger logger)
	{
		if (field.IsDate)
		{
			return new DateTextFormatter(field.Format, field.DateMask, field.UseLegacyInputFilters, logger);
		}

		if (field.IsNumeric)
		{
			// Range limits apply only when both bounds parse as integers; otherwise neither is
			// passed.
			if (int.TryParse(field.RangeFrom, out int rangeFromValue)
				&& int.TryParse(field.RangeTo, out int rangeToValue))
			{
				return new NumericTextFormatter(field.Format, field.FillZeros, rangeFromValue, rangeToValue, field.UseLegacyInputFilters);
			}

			return new NumericTextFormatter(field.Format, field.FillZeros, null, null, field.UseLegacyInputFilters);
		}

		if (field.IsGrid)
		{
			return null;
		}

		return new AlphaTextFormatter(field.Format, field.UseLegacyInputFilters);
	}
}

/*
 * Lazily builds the ordered chain of validators for one field from its configuration and the
 * formatter chosen for it. The order follows the yield statements: mask and pattern checks,
 * mandatory, length, the formatter itself, equality checks, spelling, ODBC, value comparison,
 * integration, then checksum. As an iterator it builds nothing until enumerated, and each
 * enumeration creates new validator instances.
 */
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Core.Common.Notifications;
using PriraTor.Core.Data;
using PriraTor.Core.Integrations;
using PriraTor.Core.Kfis.InputTextFormatting;
using PriraTor.Core.Kfis.InputTextValidation;
using PriraTor.Core.Kfis.Text;
using PriraTor.Core.Kfis.ViewManagers;
using PriraTor.Kfis;
using PriraTor.Kfis.ViewManagers;
using Microsoft.Extensions.Logging;
using System.Collections.Generic;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Core.Kfis;

public static class InputTextValidatorFactory
{
	public static IEnumerable<IInputTextValidator> GetValidatorChain(
		AppContext app_context,
		KfiFieldConfiguration field,
		ISpellCheckerPrompt spell_checker_prompt,
		IInputTextFormatter input_text_formatter,
		IOdbcImageViewer odbc_image_viewer,
		IDataSourceLookupHandlerFactory data_source_lookup_handler_factory,
		IIntegrationEvents integration_events,
		IEventNotifier event_notifier,
		ILogger logger)
	{
		// Mask and pattern validators apply only to alpha formatting with the "All" format.
		if (input_text_formatter is AlphaTextFormatter && field.Format == "All")
		{
			if (!string.IsNullOrWhiteSpace(field.InputValidationMask))
			{
				yield return new InputMaskValidator(field.InputValidationMask, logger);
			}

			if (!string.IsNullOrWhiteSpace(field.KfiFieldValidationString))
			{
				yield return new LikeComparisonValidator(field.KfiFieldValidationString);
			}
		}

		if (field.IsMandatory)
		{
			yield return new MandatoryValidator();
		}

		// Length limits are skipped for grid fields and for dates with a fixed format or a date
		// mask. Example: a date field with a variable format and no mask still gets a
		// LengthValidator.
		if (!HasSpecificDateFormat(field) && !field.IsGrid)
		{
			yield return new LengthValidator(field.MinLength, field.MaxLength);
		}

		if (input_text_formatter != null)
		{
			// The formatter doubles as a validator here, so the null returned for grid fields
			// simply leaves it out.
			yield return input_text_formatter;
		}

		if (!string.IsNullOrEmpty(field.SetErrorWhenInputStringEquals))
		{
			yield return new SetErrorWhenTextValidator(field.SetErrorWhenInputStringEquals, SetErrorWhenTextConditions.TextEquals);
		}

		if (!string.IsNullOrEmpty(field.SetErrorWhenInputStringNotEquals))
		{
			yield return new SetErrorWhenTextValidator(field.SetErrorWhenInputStringNotEquals, SetErrorWhenTextConditions.TextNotEquals);
		}

		// A dictionary named "None", in any letter case, disables spelling checks.
		if (!string.IsNullOrEmpty(field.DictionaryName) && !string.Equals(field.DictionaryName, "None", System.StringComparison.CurrentCultureIgnoreCase))
		{
			yield return new SpellingValidator(SpellChecker.Instance, spell_checker_prompt, field.DictionaryName, false, logger);
		}

		if (field.EnableOdbcValidation)
		{
			yield return new OdbcValidator(odbc_image_viewer, data_source_lookup_handler_factory, event_notifier, logger);
		}

		if (field.EnableComparisonValidation && !string.IsNullOrWhiteSpace(field.ComparisonValidationToFieldValue))
		{
			yield return new ValueComparisonValidator(field.ComparisonValidationOperator, field.ComparisonValidationToFieldValue, field.ValidateCompareFailMessage, logger);
		}

		if (field.EnablePluginValidation)
		{
			yield return new IntegrationValidationValidator(app_context.Integrations, integration_events, logger);
		}

		if (field.ChecksumValidation != ChecksumValidationTypes.None)
		{
			if (field.ChecksumValidation == ChecksumValidationTypes.Modulo)
			{
				// Mod N needs both a modulo value and a weighting mask or no checksum validator is
				// added; an unparsable modulo becomes -1.
				if (!string.IsNullOrEmpty(field.ModuloValue) && !string.IsNullOrEmpty(field.ModuloWeightingMask))
				{
					yield return new ChecksumValidator(field.ChecksumValidation, ToInt32(field.ModuloValue, -1), field.ModuloWeightingMask, logger);
				}
			}
			else
			{
				// Other checksum types get no modulo (-1) and no weighting mask.
				yield return new ChecksumValidator(field.ChecksumValidation, -1, null, logger);
			}
		}
	}

	private static bool HasSpecificDateFormat(KfiFieldConfiguration field)
	{
		// True only for date fields whose format is fixed or that carry a date mask.
		return
			field.IsDate
			&& (!PriraTor.Kfis.FieldDateTimeFormatter.IsVariableFormat(field.Format) || !string.IsNullOrEmpty(field.DateMask));
	}

	private static int ToInt32(string value, int default_value)
	{
		// Example: "11" gives 11, while "abc" or null gives the default.
		if (!int.TryParse(value, out int result))
		{
			return default_value;
		}
		return result;
	}
}

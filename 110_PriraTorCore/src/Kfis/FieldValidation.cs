/*
 * Turns a raw recognized zone value into cleansed field text plus a list of field errors. It first
 * places the zone value into a value proxy so the ignore rules see the candidate value. It then
 * cleans and formats the text, merges warnings and errors, and applies error substitution text.
 * Last come the length and confidence erase filters. A failure anywhere is logged and reported as
 * one fatal error with empty text.
 */
using PriraTor.Configuration.Models;
using PriraTor.Core.Kfis.Contexts;
using PriraTor.Kfis;
using PriraTor.Kfis.Contexts;
using PriraTor.Kfis.Models;
using PriraTor.Placeholders;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.Core.Kfis;

public static class FieldValidation
{

	public static ValidateRecognitionValueResult ValidateRecognitionValue(IKfiContext kfi_context, IKfiFieldContext field_context, PlaceholderReplacer placeholder_replacer, string zone_value, IEnumerable<FieldError> recognition_warnings, ILogger logger)
	{
		try
		{
			var kfiConfiguration = kfi_context.KfiConfiguration;
			KfiFieldConfiguration fieldConfiguration = field_context.FieldConfiguration;

			// override the field value with the zone value
			FieldValueProxy fieldValueProxy = new FieldValueProxy(kfi_context);
			// The override lives only in this proxy, and the field's stored state value is
			// untouched, so the ignore check below evaluates against the candidate value.
			fieldValueProxy.OverrideFieldValue(field_context.Index, zone_value);

			// if field is ignorable and has no result then ignore it
			if (FieldAutomation.FieldIgnoresItself(kfi_context, field_context, placeholder_replacer, logger, fieldValueProxy) && string.IsNullOrEmpty(zone_value))
			{
				// Ignored results skip every later filter and do not set ProcessingFiltersApplied.
				return new ValidateRecognitionValueResult
				{
					CleansedText = string.Empty,
					Ignored = true
				};
			}

			// collect errors
			List<FieldError> fieldErrors = new List<FieldError>();

			if (recognition_warnings != null)
			{
				fieldErrors.AddRange(recognition_warnings);
			}

			// capture the raw zone value
			zone_value = zone_value ?? string.Empty;

			// ignore confidence scores in certain circumstances
			bool ignoreLowConfidence = false;

			if (fieldConfiguration.RecognitionType == RecognitionTypes.Ocr)
			{
				// A zero threshold for the field's recognition type disables confidence checking.
				// For any other recognition type this stays false, so substitution errors are
				// kept.
				ignoreLowConfidence = fieldConfiguration.OcrConfidenceThreshold == 0;
			}
			else if (fieldConfiguration.RecognitionType == RecognitionTypes.Icr)
			{
				ignoreLowConfidence = fieldConfiguration.IcrConfidenceThreshold == 0;
			}
			else if (fieldConfiguration.RecognitionType == RecognitionTypes.ImgXMicr)
			{
				ignoreLowConfidence = fieldConfiguration.MicrConfidenceThreshold == 0;
			}
			else if (fieldConfiguration.RecognitionType == RecognitionTypes.Discovery)
			{
				ignoreLowConfidence = fieldConfiguration.DiscoveryConfidenceThreshold == 0;
			}

			CleanAndFormatInputTextResult result;

			result = FieldProcessing.CleanAndFormatInputTextForDisplay(
					fieldConfiguration,
					zone_value,
					placeholder_replacer,
					logger);

			// the formatted text is the validated text
			string fieldText = result.FormattedText;

			// Substitution errors are dropped when confidence is ignored, while formatting errors
			// below are kept either way.
			if (!ignoreLowConfidence
				&& result.SubstitutionErrors != null
				&& result.SubstitutionErrors.Any())
			{
				fieldErrors.AddRange(result.SubstitutionErrors);
			}

			if (result.FormattingErrors != null && result.FormattingErrors.Any())
			{
				fieldErrors.AddRange(result.FormattingErrors);
			}

			// set error substitution text
			if (string.IsNullOrEmpty(fieldText) || fieldErrors.Any())
			{
				// Substitution text replaces empty or erroneous text and clears every error
				// gathered so far, recognition warnings included. Without substitution text, the
				// text and errors stay as they are.
				if (!string.IsNullOrEmpty(fieldConfiguration.ErrorSubstitutionText))
				{
					fieldText = fieldConfiguration.ErrorSubstitutionText;
					fieldErrors.Clear();
				}
			}

			// trim value to removed odd empty whitepsace characters from the ends
			fieldText = fieldText.Trim();

			// erase value if it is short and configured to do so
			if (fieldConfiguration.EraseValueIfLengthLessThan > 0
				&& fieldText.Length < fieldConfiguration.EraseValueIfLengthLessThan
				&& fieldText.Length > 0)
			{
				// Example: with a limit of 4, the text "AB" (length 2) is logged, gets a
				// ValueErasedDueToFilter error and is emptied. Empty text is left alone because
				// its length must be above 0.
				logger.LogInformation($"Erasing field because only {fieldText.Length} characters were read. This is less than {fieldConfiguration.EraseValueIfLengthLessThan}");
				fieldErrors.Add(new FieldError
				{
					Level = ErrorLevels.Error,
					Code = FieldErrorCodes.ValueErasedDueToFilter,
					Message = $"Value cleared due to a length of {fieldText.Length}"
				});
				fieldText = string.Empty;
			}

			// erase value if it is unsure and configured to do so
			if (fieldConfiguration.EraseValueIfConfidenceLessThan > 0
				&& field_context.State.RecognitionConfidence < fieldConfiguration.EraseValueIfConfidenceLessThan
				&& fieldText.Trim().Length > 0
				&& fieldConfiguration.RecognitionType != RecognitionTypes.Omr
				&& fieldConfiguration.RecognitionType != RecognitionTypes.WebCamPhoto)
			{
				// This runs after the length erase, so text already emptied there is not checked
				// again, and OMR and webcam photo fields are exempt. Example: a confidence of 55
				// under a limit of 70 clears the text.
				logger.LogInformation($"Erasing field because only recognition confidence {field_context.State.RecognitionConfidence} is less than {fieldConfiguration.EraseValueIfConfidenceLessThan}");
				fieldErrors.Add(new FieldError
				{
					Level = ErrorLevels.Error,
					Code = FieldErrorCodes.ValueErasedDueToFilter,
					Message = $"Value cleared due to a low confidence of {field_context.State.RecognitionConfidence}%"
				});
				fieldText = string.Empty;
			}

			// ProcessingFiltersApplied marks that the full path ran, unlike the ignored and
			// exception results.
			return new ValidateRecognitionValueResult()
			{
				CleansedText = fieldText,
				Errors = fieldErrors,
				ProcessingFiltersApplied = true,
			};
		}
		catch (Exception ex)
		{
			logger.LogError("{ex}", ex);
			return new ValidateRecognitionValueResult
			{
				CleansedText = string.Empty,
				Errors = [new FieldError
				{
					Level = ErrorLevels.Fatal,
					Code = FieldErrorCodes.FatalKfiProcessingError,
					Message = $"Validate recognition value exception",
				}]
			};
		}
	}
}

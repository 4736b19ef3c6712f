/*
 * Parses, reformats and validates date text against a fixed layout or, when the format is
 * variable, against any layout the date helpers recognise. The constructor derives two flags once:
 * whether the format is variable, and whether it may contain letters; these decide how cleansing
 * and display filtering treat letters and spaces. Cleansing normalises separators and maps letters
 * to digits, ApplyDisplayFormat parses and re-renders the date through the mask or format, and
 * ValidateValue delegates to the static ExtractDateValue, which callers can also use without an
 * instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using PriraTor.Core.Kfis.InputTextValidation;
using PriraTor.DateAndTime;
using PriraTor.Kfis;
using PriraTor.Kfis.Models;
using FluentResults;
using Microsoft.Extensions.Logging;
using ValidationErrorCodes = PriraTor.Kfis.ValidationErrorCodes;
using IInputTextValidatorState = PriraTor.Kfis.InputTextValidation.IInputTextValidatorState;

namespace PriraTor.Core.Kfis.InputTextFormatting
{
    public class DateTextFormatter : IInputTextFormatter, IInputTextValidator
    {
        public string Name => "Date";

        public string Format { get; }
        public bool FormatIsVariable { get; }
        public bool FormatContainsAlphas { get; }
        public string DateMask { get; }
        public bool UseLegacyInputFilters { get; }

        private readonly ILogger _logger;

        public DateTextFormatter(string format, string date_mask, bool use_legacy_input_filters, ILogger logger)
        {
            Format = format;
            FormatIsVariable = FieldDateTimeFormatter.IsVariableFormat(Format);
            // Case-insensitive, so a format such as "DD-MMM-YYYY" counts as containing letters and
            // keeps month names through the legacy filters.
            FormatContainsAlphas = FormatIsVariable || Regex.IsMatch(Format, "ddd|mmm", RegexOptions.IgnoreCase);
            DateMask = date_mask;
            UseLegacyInputFilters = use_legacy_input_filters;

            _logger = logger;
        }
        
		public CleanseCaptureTextResult CleanseCapturedTextBeforeFormat(string input_text)
		{
			if (UseLegacyInputFilters)
			{
				if (FormatIsVariable)
				{
					// Variable formats lose only apostrophes and semicolons; other separators are
					// left for the unknown-format parser.
					input_text = Regex.Replace(input_text, "[';]", string.Empty);
				}
				else
				{
					// A comma typed where the format uses dots becomes a dot: format "DD.MM.YYYY"
					// with input "12,05,2024" gives "12.05.2024".
					if (Format.Contains('.') && !Format.Contains(',') && input_text.Contains(','))
					{
						input_text = input_text.Replace(',', '.');
					}

					// Any dot, comma, space, colon or semicolon that the format lacks is then
					// removed, so "12.05.2024" against "DDMMYYYY" becomes "12052024".
					foreach (var sep in "., :;".Where(c => !Format.Contains(c) && input_text.Contains(c)))
					{
						input_text = input_text.Replace(sep.ToString(), string.Empty);
					}
				}

				List<FieldError> errors = null;
				
				// Letter-to-digit mapping is skipped when the format may hold letters, since it
				// would rewrite day or month names.
				if (!FormatContainsAlphas)
				{
					string orig_inp = input_text;
					// Most mappings ignore case, but the char overloads are case-sensitive, so
					// 'Q', 'g', 'b', 'e', 'B' and '@' map only as written. Example: "2o24" becomes
					// "2024".
					input_text = input_text.Replace("o", "0", StringComparison.CurrentCultureIgnoreCase);
					input_text = input_text.Replace('Q', '0');
					input_text = input_text.Replace("i", "1", StringComparison.CurrentCultureIgnoreCase);
					input_text = input_text.Replace("l", "1", StringComparison.CurrentCultureIgnoreCase);
					input_text = input_text.Replace(']', '1');
					input_text = input_text.Replace("s", "5", StringComparison.CurrentCultureIgnoreCase);
					input_text = input_text.Replace("T", "7", StringComparison.CurrentCultureIgnoreCase);
					input_text = input_text.Replace('g', '9');
					input_text = input_text.Replace(",", string.Empty);
					input_text = input_text.Replace("z", "2", StringComparison.CurrentCultureIgnoreCase);
					input_text = input_text.Replace('b', '6');
					input_text = input_text.Replace('e', '8');
					input_text = input_text.Replace('B', '8');
					input_text = input_text.Replace('@', '9');
					
					if (orig_inp != input_text)
					{
						errors = new List<FieldError>
						{
							new FieldError
							{
								Level = ErrorLevels.WARNING,
								Code = FieldErrorCodes.EXTRACT_REPLACE,
								Message = "Invalid characters were replaced",
							},
						};
					}
				}

				return new CleanseCaptureTextResult
				{
					CleansedText = input_text,
					Errors = errors,
				};
			}
			
			return new CleanseCaptureTextResult
			{
				CleansedText = input_text,
			};
		}
		
		public InputTextFormatResult ApplyDisplayFormat(string input_text, int max_length)
		{
			bool valid_date = false;
			DateTime dt;
			
			if (FormatIsVariable)
			{
				dt = DateUtil.ConvertDateUnknownFormat(input_text, out valid_date, _logger);
			}
			else
			{
				valid_date = DateUtil.DateFromFormat(input_text, Format ?? string.Empty, out dt);
				
				if (!valid_date && UseLegacyInputFilters)
				{
					// The legacy retry strips dot, comma, space, colon and semicolon from both the
					// input and the format, so "12 05 2024" is tried as "12052024" against
					// "DDMMYYYY" when the format is "DD.MM.YYYY".
					valid_date = DateUtil.DateFromFormat(Regex.Replace(input_text, "[., :;]", string.Empty), Regex.Replace(Format ?? string.Empty, "[., :;]", string.Empty), out dt);
				}
			}

			List<FieldError> errors = null;
			
			if (valid_date)
			{
				// A parsed date is re-rendered through the mask if one is set, otherwise through
				// the fixed format; a variable format without a mask keeps the text as typed.
				if (!string.IsNullOrEmpty(DateMask))
				{
					input_text = dt.ToString(DateUtil.DateFormatToNative(DateMask));
				}
				else if (!FormatIsVariable)
				{
					input_text = dt.ToString(DateUtil.DateFormatToNative(Format ?? string.Empty));
				}
			}
			else if (!string.IsNullOrEmpty(input_text))
			{
				errors = new List<FieldError>
				{
					new FieldError
					{
						Level = ErrorLevels.ERROR,
						Code = FieldErrorCodes.FORMAT_ERROR,
						Message = "Formatting error",
					},
				};
			}
			
			if (UseLegacyInputFilters)
			{
				// The legacy character filter runs on the re-rendered or original text and stops
				// once max_length characters are kept.
				string x = string.Empty;

				for (int i = 0; i < input_text.Length && x.Length < max_length; i++)
				{
					string c = input_text.Substring(i, 1);

					switch (c)
					{
						case " ":
						{
							// Spaces survive only when the format may contain letters, as in "25
							// Jan 2025".
							if (!FormatContainsAlphas)
							{
								c = string.Empty;
							}
							break;
						}

						case "/":
						case "-":
						case ".":
						{
							// For fixed formats that use dots, slash, dash and dot are all
							// dropped, so "25.01.2025" becomes "25012025"; otherwise they are
							// kept.
							if (!FormatIsVariable)
							{
								if ((Format ?? string.Empty).Contains('.'))
								{
									c = string.Empty;
								}
							}
							break;
						}
						case "\b":
						{
							continue;
						}
						default:
						{
							// Letters are kept only when the format may contain them; any other
							// non-digit is dropped.
							if (!char.IsDigit(c[0]))
							{
								if (!char.IsLetter(c[0]) || !FormatContainsAlphas)
								{
									c = string.Empty;
								}
							}
							break;
						}
					}

					x += c;
				}
				
				return new InputTextFormatResult
				{
					FormattedText = x, 
					Errors = errors,
				};
			}
			
			// Without legacy filters the text is returned unfiltered and untruncated, with any
			// parse error attached.
			return new InputTextFormatResult
			{
				FormattedText = input_text, 
				Errors = errors,
			};
		}
		
		public IInputTextValidatorState CreateInitialState()
		{
			return null;
		}
		
        public InputTextValidationResult ValidateValue(string input_text, IInputTextValidatorState state, IInputTextValidationContext context)
        {
            if (string.IsNullOrEmpty(input_text) && !context.Field.IsMandatory)
            {
                return InputTextValidationResult.Success();
            }

            Result<DateTime> result = ExtractDateValue(input_text, Format, DateMask, _logger);
			
			if (result.IsFailed)
            {
                return InputTextValidationResult.Failure(result.Errors.First().Message, ValidationErrorCodes.FORMAT_FAILED);
            }

            return InputTextValidationResult.Success();
        }

		/// <summary>
		/// Returns the parsed date or a failure whose message names the expected layout. For
		/// variable formats with a mask it tries the mask, then the unknown-format parser, then the
		/// mask again, and finally requires the input to equal the date rendered through the mask,
		/// so a value that parses only in another layout fails.
		/// </summary>
		public static Result<DateTime> ExtractDateValue(string field_value, string date_format, string date_mask, ILogger logger)
		{
			string native_date_format;
			DateTime dt;

			if (FieldDateTimeFormatter.IsVariableFormat(date_format))
			{
				if (!string.IsNullOrEmpty(date_mask))
				{
					// We first try to parse input-date using date_mask directly (for example, when user inputs 1/25/2025 but the date_mask is DD/MM/YYYY)
					if (DateUtil.DateFromFormat(field_value, date_mask, out dt))
					{
						return Result.Ok(dt);
					}
				}

				// If the above did not work, we try to parse input-date normally (with several formats such as YYYYMMDD, DDMMYYYY, YYYY/MM/DD,...)
				if (!DateUtil.ConvertDateUnknownFormat(field_value, out dt, logger))
				{
					// If the date could not be parsed normally, try again
					if (string.IsNullOrEmpty(date_mask))
					{
						return Result.Fail("Invalid Date");
					}

					if (!DateUtil.DateFromFormat(field_value, date_mask, out dt))
					{
						return Result.Fail($"Invalid Date Format, requires {date_mask}");
					}
				}

				// Without a mask, whatever the unknown-format parser accepted is returned.
				if (string.IsNullOrEmpty(date_mask))
				{
					return dt;
				}

				native_date_format = dt.ToString(DateUtil.DateFormatToNative(date_mask));
				if (field_value != native_date_format)
				{
					return Result.Fail($"Invalid Date Format, requires {date_mask}");
				}

				return Result.Ok(dt);
			} 

			// For fixed formats a set mask replaces the format entirely rather than being tried as
			// an alternative.
			string valid_format = !string.IsNullOrEmpty(date_mask) ? date_mask : date_format;

			if (!DateUtil.DateFromFormat(field_value, valid_format, out dt))
			{
				return Result.Fail($"Invalid Date Format, requires {valid_format}");
			}

			return Result.Ok(dt);
		}
	}
}

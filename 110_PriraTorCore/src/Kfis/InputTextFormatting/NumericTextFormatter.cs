/*
 * Cleans, formats and validates numeric text for a set of pattern strings: integers ("999"),
 * decimals ("999.99", "999.9999", "9.0"), times ("99:99"), dotted addresses ("9P9P9P9") and a
 * fixed list of space-grouped digit layouts. Each method compares Format against these literals,
 * so another format keeps every character in display formatting and is checked only by
 * NumericMatchesFormat in validation. Under legacy filters cleansing maps letters and symbols to
 * digits; ApplyDisplayFormat filters characters by format, then pads, scales or regroups the
 * result; ValidateValue checks shape and an optional range, then applies zero-fill by changing the
 * input text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using PriraTor.Core.Kfis.InputTextValidation;
using PriraTor.Kfis;
using PriraTor.Kfis.Models;
using ValidationErrorCodes = PriraTor.Kfis.ValidationErrorCodes;
using IInputTextValidatorState = PriraTor.Kfis.InputTextValidation.IInputTextValidatorState;

namespace PriraTor.Core.Kfis.InputTextFormatting
{
    public class NumericTextFormatter : IInputTextFormatter, IInputTextValidator
    {
	    /// <summary>
	    /// A format in this list is trimmed, limited to its own length and regrouped by
	    /// ApplyDisplayFormat, and validated by digit count.
	    /// </summary>
	    public static readonly string[] PREDEFINED_NUMERIC_FORMATS =
	    {
		    "99 9999 9999",
		    "9999 999 999",
		    "999 999",
		    "999 999 999",
		    "99 999 999 999",
		    "9999 9999 9999 9999",
		    "9999 999999 99999",
	    };

	    public string Name => "Numeric";

        public string Format { get; }
        public bool IsPredefinedNumericFormat { get; }
        public int FillZeros { get; }
        public int? RangeFrom { get; }
        public int? RangeTo { get; }
        public bool UseLegacyInputFilters { get; }

        public NumericTextFormatter(string format, int fill_zeros, int? range_from, int? range_to, bool use_legacy_input_filters)
        {
            Format = format;
            // Exact string match, so a layout differing only in spacing is not treated as
            // predefined.
            IsPredefinedNumericFormat = PREDEFINED_NUMERIC_FORMATS.Contains(format);
            FillZeros = fill_zeros;
            RangeFrom = range_from;
            RangeTo = range_to;
            UseLegacyInputFilters = use_legacy_input_filters;
        }
        
		public CleanseCaptureTextResult CleanseCapturedTextBeforeFormat(string input_text)
		{
			if (UseLegacyInputFilters)
			{
				bool replace_error = false;

				List<FieldError> errors;
				if (Format == "999.99" || Format == "9.0")
				{
					// A comma with no dot is read as a decimal comma and forces the warning,
					// because the orig_inp snapshot below is taken after SimplifyDecimalString has
					// already changed the text. Example: "12,50" becomes "12.50".
					replace_error = input_text.Contains(',') && !input_text.Contains('.');
					input_text = SimplifyDecimalString(input_text);
				}

				string orig_inp = input_text;
				input_text = input_text.Replace("o", "0", StringComparison.CurrentCultureIgnoreCase);
				input_text = input_text.Replace('Q', '0');
				input_text = input_text.Replace("i", "1", StringComparison.CurrentCultureIgnoreCase);
				input_text = input_text.Replace("l", "1", StringComparison.CurrentCultureIgnoreCase);
				input_text = input_text.Replace(']', '1');

				if (Format == "999.99")
				{
					// For "999.99" a leading s or ~ marks a currency sign, and then every s or ~
					// in the text becomes '$'; in other formats s maps to 5.
					if (input_text.StartsWith("s", StringComparison.CurrentCultureIgnoreCase) || input_text.StartsWith("~"))
					{
						input_text = input_text.Replace('~', '$');
						input_text = input_text.Replace("s", "$", StringComparison.CurrentCultureIgnoreCase);
					}
				}
				else
				{
					input_text = input_text.Replace("s", "5", StringComparison.CurrentCultureIgnoreCase);
				}

				if (Format == "9.0" || Format == "999.99")
				{
					// A dash between digits at the end becomes a decimal point: "12-50" gives
					// "12.50".
					input_text = Regex.Replace(input_text, "([0-9])-([0-9]+)$", "$1.$2");
				}

				input_text = input_text.Replace("T", "7", StringComparison.CurrentCultureIgnoreCase);
				input_text = input_text.Replace('g', '9');
				// For decimal formats SimplifyDecimalString has already removed stray commas;
				// other formats lose all commas here.
				input_text = input_text.Replace(",", string.Empty);
				input_text = input_text.Replace("z", "2", StringComparison.CurrentCultureIgnoreCase);
				input_text = input_text.Replace('b', '6');
				input_text = input_text.Replace('e', '8');
				input_text = input_text.Replace('B', '8');
				input_text = input_text.Replace('@', '9');

				errors = null;
				// The warning appears if a mapping changed the text or a comma stood in for the
				// decimal point.
				if (orig_inp != input_text | replace_error)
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
			string num = string.Empty;
			bool format_error = false;

			if (IsPredefinedNumericFormat)
			{
				input_text = input_text.Trim();
			}
			
			// Predefined layouts are capped at the format's length including its spaces, ignoring
			// max_length; other formats are capped at max_length.
			for (var i = 0; i < input_text.Length && ((!IsPredefinedNumericFormat && num.Length < max_length) || (IsPredefinedNumericFormat && num.Length < (Format?.Length ?? 0))); i++)
			{
				string c = input_text.Substring(i, 1);
				
				if (string.Equals(Format, "999"))
				{
					// A sign is kept only while num is still empty, so it can lead but never
					// follow a digit; spaces and backspace always pass.
					if (!char.IsDigit(c[0]) && c != " " && c != "\b" && (!string.IsNullOrEmpty(num) || (c != "+" && c != "-")))
					{
						c = string.Empty;
					}
				}
				else if (string.Equals(Format, "999.99") || string.Equals(Format, "999.9999") || string.Equals(Format, "9.0"))
				{
					// Decimal formats also keep the first dot and drop later ones: "+1.2.3"
					// becomes "+1.23".
					if (!char.IsDigit(c[0]) && c != " " && c != "\b" && (!string.IsNullOrEmpty(num) || (c != "+" && c != "-")) && (c != "." || num.Contains('.')))
					{
						c = string.Empty;
					}
				}
				else if (string.Equals(Format, "99:99"))
				{
					// The time format keeps digits and the first colon only; spaces are dropped.
					if (!char.IsDigit(c[0]) && c != "\b" && (c != ":" || num.Contains(':')))
					{
						c = string.Empty;
					}
				}
				else if (IsPredefinedNumericFormat)
				{
					if (!char.IsDigit(c[0]) && c != " " && c != "\b")
					{
						c = string.Empty;
					}
				}
				else if (string.Equals(Format, "9P9P9P9"))
				{
					// The address format keeps digits and several separators without checking
					// their order; ValidateValue enforces the dotted shape.
					if (!char.IsDigit(c[0]) && c != "\b" && c != " " && c != "+" && c != "-" && c != "." && c != ":" && c != "_")
					{
						c = string.Empty;
					}
				}

				num += c;
			}

			if (!string.IsNullOrEmpty(num))
			{
				if (string.Equals(Format, "999"))
				{
					// Zero-fill pads through a custom format, so 7 with FillZeros 3 gives "007";
					// text long.TryParse rejects, such as digits with an inner space, becomes a
					// format error.
					if (FillZeros > 0)
					{
						if (long.TryParse(num, out var res))
						{
							num = res.ToString(new string('0', FillZeros));
						}
						else
						{
							format_error = true;
						}
					}
				}
				else if (string.Equals(Format, "999.99"))
				{
					if (double.TryParse(num, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out var res))
					{
						// Digits with no dot are read as cents: "1234" gives "12.34", while a
						// single digit "5" gives "5.00".
						if (!num.Contains('.') && num.Length > 1)
						{
							res /= 100;
						}
						num = res.ToString("#0.00", CultureInfo.InvariantCulture);
					}
					else
					{
						format_error = true;
					}
				}
				else if (string.Equals(Format, "99:99"))
				{
					// Bare digits become hh:mm: "930" pads to "0930" and splits into "09:30"; a
					// longer number keeps only its first four digits, and text with a colon is
					// left alone.
					if (!num.Contains(':') && int.TryParse(num, out var res))
					{
						num = res.ToString("0###");
						num = num.Substring(0, 2) + ":" + num.Substring(2, 2);
					}
				}
				else if (IsPredefinedNumericFormat)
				{
					// Regrouping happens only when the digit count matches the layout: for "999
					// 999", "012345" parses to 12345 and renders through "0## ###" as "012 345".
					if ((Format ?? string.Empty).Replace(" ", string.Empty).Length == num.Replace(" ", string.Empty).Length)
					{
						if (long.TryParse(num.Replace(" ", string.Empty), out var res))
						{
							num = res.ToString("0" + Format?.Substring(1).Replace('9', '#'));
						}
						else
						{
							format_error = true;
						}
					}
				}
			}
			
			List<FieldError> errors = null;
			
			if (format_error)
			{
				errors = new List<FieldError>
				{
					new FieldError
					{
						Level = ErrorLevels.ERROR,
						Code = FieldErrorCodes.FORMAT_ERROR,
						Message = "Format error",
					},
				};
			}
			
			return new InputTextFormatResult
			{
				FormattedText = num, 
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
            
            var not_matched = false;

            switch (Format)
			{
				case "999":
				{
					// The integer check compares against as many nines as the field's MaxLength,
					// so the field length, not the format, limits the digit count.
					not_matched = !NumericMatchesFormat(input_text, new string('9', context.Field.MaxLength));
					break;
				}
				case "999.99":
				{
					// These checks only require the dot or colon at a fixed place from the end:
					// "12.34" passes "999.99", while "12.3" and "1234" fail.
					not_matched = !(input_text.IndexOf('.') == input_text.Length - 3);
					break;
				}
				case "999.9999":
				{
					not_matched = !(input_text.IndexOf('.') == input_text.Length - 5);
					break;
				}
				case "99:99":
				{
					not_matched = !(input_text.IndexOf(':') == input_text.Length - 3);
					break;
				}
				case "9.0":
				{
					// Parses with the current culture, unlike the range check below.
					not_matched = !double.TryParse(input_text, out var doublevalue);
					break;
				}
				case "9P9P9P9":
				{
					not_matched = !IsIPAddressPattern(input_text);
					break;
				}
				default:
				{
					// Predefined layouts need the same digit count ignoring spaces; any other
					// format goes to NumericMatchesFormat with spaces removed.
					if (PREDEFINED_NUMERIC_FORMATS.Contains(Format) && (Format.Replace(" ", string.Empty).Length != input_text.Replace(" ", string.Empty).Length))
					{
						not_matched = true;
					}
					else
					{
						not_matched = !NumericMatchesFormat(input_text.Replace(" ", string.Empty), Format?.Replace(" ", string.Empty) ?? string.Empty);
					}

					break;
				}
			}

            if (not_matched)
            {
                return InputTextValidationResult.Failure($"Invalid field format, requires {Format} number format", ValidationErrorCodes.FORMAT_FAILED);
            }

			if (RangeFrom != null && RangeTo != null)
			{
				// Values that passed format checks but are not numbers fail the format rule;
				// ranges run only when both ends are set.
				if (!double.TryParse(input_text, NumberStyles.Float, CultureInfo.InvariantCulture, out var range_value))
				{
					return InputTextValidationResult.Failure($"Invalid field format, requires {Format} number format", ValidationErrorCodes.FORMAT_FAILED);
				}
				// Both bounds are inclusive: with 1 to 10, 10 passes and 10.5 fails.
				if (range_value < RangeFrom)
				{
					return InputTextValidationResult.Failure($"Minimum range rule violated, this field requires a value >= {RangeFrom}", ValidationErrorCodes.FORMAT_FAILED);
				}
				if (range_value > RangeTo)
				{
					return InputTextValidationResult.Failure($"Maximum range rule violated, this field requires a value <= {RangeTo}", ValidationErrorCodes.FORMAT_FAILED);
				}
			}
			
			var success_result = InputTextValidationResult.Success();
			
			// Zero-fill rewrites the accepted value as Internal text, so "42" with FillZeros 5
			// becomes "00042"; a value long.TryParse rejects, such as "4.2", is left as typed.
			if (FillZeros > 0)
			{
				if (long.TryParse(input_text, out var res))
				{
					string numstr = res.ToString(new string('0', FillZeros));
					success_result.ChangeInputText(InputTextSourceTypes.Internal, numstr);
				}
			}

			return success_result;
        }

        private static bool IsIPAddressPattern(string address_value)
        {
            return address_value != null && Regex.IsMatch(address_value, "^(?:(?:25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)\\.){3}(?:25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)$");
        }
        
        /// <summary>
        /// Splits text and format on the separator and requires no more text parts than format
        /// parts, each no longer than its format part and made of digits. Example: "123.45" against
        /// "999.99" passes; "1234" against "999" fails on length; "1.2.3" fails on part count.
        /// </summary>
        public static bool NumericMatchesFormat(string numeric_text, string numeric_format, string numeric_separator = ".", bool allow_signed = true)
		{
			// The time format always matches here; ValidateValue checks the colon position itself.
			if (numeric_format == "99:99") 
			{
				return true;
			}

			if (allow_signed)
			{
				// One leading sign is stripped from both sides, so "-12" matches "99".
				numeric_text = Regex.Replace(numeric_text, "^[+-]", string.Empty);
				numeric_format = Regex.Replace(numeric_format, "^[+-]", string.Empty);
			}

			string[] numeric_parts = numeric_text.Split([numeric_separator], System.StringSplitOptions.None);
			string[] format_parts = numeric_format.Split([numeric_separator], System.StringSplitOptions.None);
		
			if (numeric_parts.Length <= format_parts.Length)
			{
				for (int i = 0; i < numeric_parts.Length; i++)
				{
					if (numeric_parts[i].Length > format_parts[i].Length)
					{
						return false;
					}

					// Empty parts pass, so "12." and ".5" both match "999.99".
					if (!string.IsNullOrEmpty(numeric_parts[i]))
					{
						if (!ulong.TryParse(numeric_parts[i], out _))
						{
							return false;
						}
					}
				}
			}
			else
			{
				return false;
			}
				
			return true;
		}
		
		/// <summary>
		/// Keeps only the last dot or comma as the decimal point and removes the rest. Trace
		/// "1.234,56": the final separator is marked as "\." giving "1.234\.56", unmarked
		/// separators are removed giving "1234\.56", and removing the marker yields "1234.56".
		/// </summary>
		public static string SimplifyDecimalString(string value)
		{
			// Existing backslashes are stripped first because a backslash marks the kept separator
			// below.
			if (value.Contains('\\'))
			{
				value = value.Replace("\\", string.Empty);
			}

			value = Regex.Replace(value, "[.,](?=[^,.]*$)", "\\.");
			value = Regex.Replace(value, "(?<!\\\\)[.,]+", string.Empty);

			if (value.Contains('\\'))
			{
				value = value.Replace("\\", string.Empty);
			}

			return value;
		}
	}
}

/*
 * Restricts free text to one of five character classes chosen by a format name. The constructor
 * maps the name to an enum once, and cleansing, display formatting and validation all switch on
 * that enum. CleanseCapturedTextBeforeFormat runs first and, only under legacy filters, swaps
 * certain digits for letters. ApplyDisplayFormat drops characters outside the class and caps the
 * length. ValidateValue rejects a value that still holds a character outside the class.
 */
using System.Collections.Generic;
using System.Linq;
using PriraTor.Core.Kfis.InputTextValidation;
using PriraTor.Kfis;
using PriraTor.Kfis.Models;
using ValidationErrorCodes = PriraTor.Kfis.ValidationErrorCodes;
using IInputTextValidatorState = PriraTor.Kfis.InputTextValidation.IInputTextValidatorState;

namespace PriraTor.Core.Kfis.InputTextFormatting
{
    public class AlphaTextFormatter : IInputTextFormatter, IInputTextValidator
    {	
		/// <summary>
		/// These strings are the accepted format names; FormatFromName and GetFormatName convert
		/// between them and the enum, so changing one changes both mappings.
		/// </summary>
		public const string ALL = "All";
        public const string ALPHA = "A-Z";
        public const string ALPHA_NUMERIC = "A-Z,0-9";
        public const string ALPHA_NUMERIC_PUNCTUATION = "A-Z,0-9,Punc";
        public const string ALPHA_PUNCTUATION = "A-Z,Punc";

        public string Name => "Alpha";

        public AlphaTextFormats Format { get; }
        public bool UseLegacyInputFilters { get; }

        public AlphaTextFormatter(string format, bool use_legacy_input_filters)
        {
	        // An unknown or null name falls back to All, the loosest class.
	        Format = FormatFromName(format);
            UseLegacyInputFilters = use_legacy_input_filters;
		}
        
		public CleanseCaptureTextResult CleanseCapturedTextBeforeFormat(string input_value)
		{
			if (UseLegacyInputFilters)
			{
				List<FieldError> errors = null;
				
				// Only the letter-only classes get digit replacement; the numeric classes keep
				// digits as typed. Example: "J0hn" becomes "John" and a warning is raised.
				if (Format == AlphaTextFormats.Alpha || Format == AlphaTextFormats.AlphaPunctuation)
				{
					string orig_inp = input_value;
					input_value = input_value.Replace('0', 'o');
					input_value = input_value.Replace('1', 'l');
					input_value = input_value.Replace('2', 'z');
					input_value = input_value.Replace('5', 's');
					input_value = input_value.Replace('7', 't');
					input_value = input_value.Replace('9', 'g');
					
					// The warning is raised only when a replacement actually changed the text;
					// otherwise Errors stays null.
					if (input_value != orig_inp)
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
					CleansedText = input_value,
					Errors = errors,
				};
			}
			
			// Without legacy filters the text passes through unchanged and Errors is left unset.
			return new CleanseCaptureTextResult
			{
				CleansedText = input_value,
			};
		}
		
		public InputTextFormatResult ApplyDisplayFormat(string input_value, int max_length)
		{
			string str = string.Empty;
			
			// max_length bounds the output, not the input: dropped characters don't count, so with
			// max_length 3 in Alpha format "a1bc" yields "abc".
			for (int i = 0; i < input_value.Length && str.Length < max_length; i++)
			{
				string c = input_value.Substring(i, 1);
			
				switch (Format)
				{
					case AlphaTextFormats.All:
					{
						// In All format, legacy filters drop only double quotes; without them
						// every character is kept.
						if (UseLegacyInputFilters)
						{
							if (c == "\"")
							{
								c = string.Empty;
							}
						}
						break;
					}

					case AlphaTextFormats.Alpha:
					{
						// Space and backspace pass through in each restricted class alongside the
						// allowed letters or digits.
						if (c != " " && c != "\b" && !char.IsLetter(c[0]))
						{
							c = string.Empty;
						}
						break;
					}

					case AlphaTextFormats.AlphaPunctuation:
					{
						// The allowed symbols are exactly these six plus space and backspace; any
						// other non-letter, such as '!', is dropped.
						if (c == "\b" || c == " " || c == "'" || c == "+" || c == "," || c == "-" || c == "." || c == "_")
						{
							break;
						}
						
						if (!char.IsLetter(c[0]))
						{
							c = string.Empty;
						}
						break;
					}

					case AlphaTextFormats.AlphaNumeric:
					{
						if (c != " " && c != "\b" && !char.IsLetter(c[0]) && !char.IsDigit(c[0]))
						{
							c = string.Empty;
						}
						break;
					}

					case AlphaTextFormats.AlphaNumericPunctuation:
					{
						if (c == "\b" || c == " " || c == "'" || c == "+" || c == "," || c == "-" || c == "." || c == "_")
						{
							break;
						}
						
						if (!(char.IsLetter(c[0]) || char.IsDigit(c[0])))
						{
							c = string.Empty;
						}
						break;
					}
				}

				// A dropped character was set to empty, so appending it changes nothing.
				str += c;
			}

			return new InputTextFormatResult
			{
				FormattedText = str,
			};
		}
        
		/// <summary>
		/// No per-value state is needed; ValidateValue ignores its state argument.
		/// </summary>
		public IInputTextValidatorState CreateInitialState()
		{
			return null;
		}
		
        public InputTextValidationResult ValidateValue(string input_value, IInputTextValidatorState state, IInputTextValidationContext context)
        {
            // An empty value passes when the field is optional, before any format check.
            if (string.IsNullOrEmpty(input_value) && !context.Field.IsMandatory)
            {
                return InputTextValidationResult.Success();
            }
            
            input_value = input_value ?? string.Empty;
            var is_valid = true;
            
            // All has no case here, so is_valid stays true and any text passes.
            switch (Format) 
            {
                case AlphaTextFormats.Alpha:
                    is_valid = input_value.All(c => char.IsLetter(c));
                    break;

                case AlphaTextFormats.AlphaPunctuation:
                    // The punctuation classes here use char.IsPunctuation, a different set from
                    // the six symbols kept by ApplyDisplayFormat, and also allow spaces.
                    is_valid = input_value.All(c => char.IsLetter(c) || char.IsPunctuation(c) || c == ' ');
                    break;

                case AlphaTextFormats.AlphaNumeric:
                    is_valid = input_value.All(c => char.IsLetter(c) || char.IsDigit(c));
                    break;

                case AlphaTextFormats.AlphaNumericPunctuation:
                    is_valid = input_value.All(c => char.IsLetter(c) || char.IsDigit(c) || char.IsPunctuation(c) || c == ' ');
                    break;
            }

            if (!is_valid)
            {
                // The message names the format by its string form, for example 'A-Z,0-9'.
                return InputTextValidationResult.Failure($"Invalid field format, requires a format of '{GetFormatName(Format)}'", ValidationErrorCodes.FORMAT_FAILED);
            }
            
            return InputTextValidationResult.Success();
        }

		/// <summary>
		/// A null name also reaches the default branch and maps to All.
		/// </summary>
		public static AlphaTextFormats FormatFromName(string format_name)
		{
			switch (format_name)
			{
				case ALL: return AlphaTextFormats.All;
				case ALPHA: return AlphaTextFormats.Alpha;
				case ALPHA_NUMERIC: return AlphaTextFormats.AlphaNumeric;
				case ALPHA_NUMERIC_PUNCTUATION: return AlphaTextFormats.AlphaNumericPunctuation;
				case ALPHA_PUNCTUATION: return AlphaTextFormats.AlphaPunctuation;
				default: return AlphaTextFormats.All;
			}
		}
		
		public static string GetFormatName(AlphaTextFormats format)
		{
			switch (format)
			{
				case AlphaTextFormats.All: return ALL;
				case AlphaTextFormats.Alpha: return ALPHA;
				case AlphaTextFormats.AlphaNumeric: return ALPHA_NUMERIC;
				case AlphaTextFormats.AlphaNumericPunctuation: return ALPHA_NUMERIC_PUNCTUATION;
				case AlphaTextFormats.AlphaPunctuation: return ALPHA_PUNCTUATION;
				default: return ALL;
			}
		}
    }
}

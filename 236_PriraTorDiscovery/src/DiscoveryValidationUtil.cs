/*
 * Checks text found during discovery against the rules of a discovery profile.
 * GetValidationOptionsFromFieldSettings runs first and turns a field and its profile into a
 * ValidationOptions, resolving placeholders and relative dates into fixed bounds.
 * ValidateSearchResult then applies those options to each search result. Its checks run in a fixed
 * order: data type, then confidence, length, height, numeric range and required substrings. The
 * first failing check logs a warning and returns false. Checksum and date-format work goes to the
 * injected checksum validator and date converter.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using PriraTor.Configuration.Models;
using PriraTor.Placeholders;
using Microsoft.Extensions.Logging;

namespace PriraTor.Discovery
{
	public class DiscoveryValidationUtil
	{
		/// <summary>
		/// ValidateSearchResult uses these with IgnoreCase, so letters of either case are accepted.
		/// Spaces are allowed anywhere, so "ab 12" passes the alphanumeric pattern but not the
		/// alpha one.
		/// </summary>
		private const string VALIDATE_ALPHA_REGEX = "^[A-Z ]+$";
		private const string VALIDATE_NUMERIC_REGEX = "^[0-9 ]+$";
		private const string VALIDATE_ALPHANUMERIC_REGEX = "^[A-Z0-9 ]+$";
		/// <summary>
		/// Accepts an optional A or AUD prefix and an optional dollar sign. Then come one to three
		/// digits and up to two more groups of three digits, each optionally preceded by a comma or
		/// space, and exactly two decimal places. "AUD$1,200.50" matches as AUD, $, 1, ",200",
		/// ".50". "1200.5" fails for lack of a second decimal digit, and "1234567890.00" fails
		/// because only nine digits fit before the point.
		/// </summary>
		private const string VALIDATE_CURRENCY_REGEX = @"^(A|AUD)?\$?\d{1,3}([, ]?\d{3}([, ]?\d{3})?)?[.]\d\d$";

		// Validates a 9-10 digit number with option 2 letter program indicator and and 4 digit reference number, allowing specific separator characters used 
		// See: https://www.canada.ca/en/revenue-agency/services/forms-publications/publications/rc4082/business-number-program-account-identifiers-used-cra-bn.html
		private const string CANADIAN_GST_NUMBER_REGEX = @"^(?<number>[0-9]{9,10})((?<program>[a-zA-Z]{2})(?<reference>[0-9]{4}))?$";

		readonly ILogger _logger;
		readonly RegexUtil _regexUtil;
		readonly IChecksumValidator _checksumValidator;
		readonly IDateConverter _dateConverter;

		public DiscoveryValidationUtil(ILogger logger, RegexUtil regex_util, IChecksumValidator checksum_validator, IDateConverter date_converter)
		{
			_logger = logger;
			_regexUtil = regex_util;
			_checksumValidator = checksum_validator;
			_dateConverter = date_converter;
		}

		/// <summary>
		/// Copies the profile's data type, custom pattern, business number type and length and
		/// height limits, plus the field's confidence threshold. Date bounds are computed only for
		/// the Date type, and only from non-blank profile text. Numeric bounds are
		/// placeholder-replaced and parsed, and end up null when blank or unparsable. MustContain
		/// is not filled here. A date bound that DateTime.Parse rejects throws out of this method.
		/// </summary>
		public ValidationOptions GetValidationOptionsFromFieldSettings(KfiFieldConfiguration field, DiscoveryProfileConfiguration discovery_profile,
			PlaceholderReplacer placeholder_replacer)
		{
			var result = new ValidationOptions();

			result.DataType = discovery_profile.TargetWordDataType;
			// A null profile pattern becomes an empty string, so the Custom check is never handed
			// null.
			result.CustomRegex = discovery_profile.TargetWordValidationRegex ?? string.Empty;
			result.BusinessNumberType = discovery_profile.BusinessNumberValidationType;

			if (result.DataType == TargetWordDataTypes.Date)
			{
				if (!string.IsNullOrWhiteSpace(discovery_profile.DiscoveryDateFrom))
				{
					// Relative bounds such as "-30D" are fixed against today's date when the
					// options are built, not when each result is validated.
					result.DateRangeMinimum = ConvertDateRangeStringToDate(discovery_profile.DiscoveryDateFrom, placeholder_replacer);
				}

				if (!string.IsNullOrWhiteSpace(discovery_profile.DiscoveryDateTo))
				{
					result.DateRangeMaximum = ConvertDateRangeStringToDate(discovery_profile.DiscoveryDateTo, placeholder_replacer);
				}

			}

			result.MinimumConfidence = field.DiscoveryConfidenceThreshold;
			result.MinimumLength = discovery_profile.TargetWordMinimumLength;
			result.MaximumLength = discovery_profile.TargetWordMaximumLength;
			result.MinimumHeight = discovery_profile.TargetWordMinimumHeight;
			result.MaximumHeight = discovery_profile.TargetWordMaximumHeight;
			// Each bound is optional; a null bound skips that side of the numeric range check in
			// ValidateSearchResult.
			result.NumericRangeMinimum = ConvertCurrencyPlaceholderTextToDecimal(discovery_profile.NumericRangeValidationMinimum, placeholder_replacer);
			result.NumericRangeMaximum = ConvertCurrencyPlaceholderTextToDecimal(discovery_profile.NumericRangeValidationMaximum, placeholder_replacer);

			return result;
		}

		// returns true if the search result matches discovery profile
		public bool ValidateSearchResult(DiscoverResult search_result, ValidationOptions validation_options)
		{
			_logger.LogInformation("Validating search result: " + search_result.Text);

			// The trimmed text drives the data type, length and MustContain checks. The numeric
			// range check parses the untrimmed Text instead, which NumberStyles.Currency tolerates
			// because it allows leading and trailing white space.
			var result_text = search_result.Text.Trim();

			// None skips type checking, but the confidence, length, height, range and substring
			// checks still run.
			if (validation_options.DataType != TargetWordDataTypes.None)
			{
				var failure_reason = string.Empty;

				switch (validation_options.DataType)
				{
					case TargetWordDataTypes.Alpha:
						if (!_regexUtil.IsMatchNoThrow(result_text, VALIDATE_ALPHA_REGEX, RegexOptions.IgnoreCase))
						{
							_logger.LogWarning("Search result text failed Alpha data type validation");
							return false;
						}
						break;

					case TargetWordDataTypes.Numeric:
						if (!_regexUtil.IsMatchNoThrow(result_text, VALIDATE_NUMERIC_REGEX, RegexOptions.IgnoreCase))
						{
							_logger.LogWarning("Search result text failed Numeric data type validation");
							return false;
						}
						break;

					case TargetWordDataTypes.Currency:
						if (!_regexUtil.IsMatchNoThrow(result_text, VALIDATE_CURRENCY_REGEX, RegexOptions.IgnoreCase))
						{
							_logger.LogWarning("Search result text failed Currency data type validation");
							return false;
						}
						break;

					case TargetWordDataTypes.AlphaNumeric:
						if (!_regexUtil.IsMatchNoThrow(result_text, VALIDATE_ALPHANUMERIC_REGEX, RegexOptions.IgnoreCase))
						{
							_logger.LogWarning("Search result text failed AlphaNumeric data type validation");
							return false;
						}
						break;

					case TargetWordDataTypes.Date:
						// IsDateStringValid sets failure_reason on every return path, so it is
						// filled before being logged here.
						if (!IsDateStringValid(result_text, validation_options.DateRangeMinimum, validation_options.DateRangeMaximum, out failure_reason))
						{
							_logger.LogWarning("Search result text failed Date data type validation - " + failure_reason);
							return false;
						}
						break;

					case TargetWordDataTypes.Custom:
						if (!_regexUtil.IsMatchNoThrow(result_text, validation_options.CustomRegex, RegexOptions.IgnoreCase))
						{
							_logger.LogWarning("Search result text failed Custom data type validation");
							return false;
						}
						break;

					case TargetWordDataTypes.BusinessNumber:
						// A BusinessNumberType not listed below performs no check, so the result
						// passes this stage.
						switch (validation_options.BusinessNumberType)
						{
							case BusinessNumberValidationTypes.Australian:
								if (!_checksumValidator.ValidateStringUsingAbnChecksum(result_text, out failure_reason))
								{
									_logger.LogWarning("Search result text failed BusinessNumber data type validation - " + failure_reason);
									return false;
								}
								break;
							case BusinessNumberValidationTypes.TaxFileNumber:
								if (!_checksumValidator.ValidateStringUsingTfnChecksum(result_text, out failure_reason))
								{
									_logger.LogWarning("Search result text failed BusinessNumber data type validation - " + failure_reason);
									return false;
								}
								break;
							case BusinessNumberValidationTypes.NewZealand:
								if (!_checksumValidator.ValidateStringUsingIrdChecksum(result_text, out failure_reason))
								{
									_logger.LogWarning("Search result text failed BusinessNumber data type validation - " + failure_reason);
									return false;
								}
								break;
							case BusinessNumberValidationTypes.Canadian:
								if (!IsValidCandaianBusinessNumber(result_text, out failure_reason))
								{
									_logger.LogWarning("Search result text failed BusinessNumber data type validation - " + failure_reason);
									return false;
								}
								break;
						}
						break;

					case TargetWordDataTypes.CreditCard:
						try
						{
							// Removing spaces lets grouped card numbers such as "4111 1111 1111
							// 1111" be checked as one digit string.
							var input_number = result_text.Replace(" ", string.Empty);
							// validate the credit card using Luhn Algorithm
							var is_valid_checksum = _checksumValidator.ValidateStringUsingLuhnChecksum(input_number);
							if (!is_valid_checksum)
							{
								_logger.LogWarning("Search result text failed Credit Card Number (Luhn) validation");
								return false;
							}
						}
						catch (Exception ex)
						{
							// An exception from the checksum work is logged and counted as a
							// failed validation instead of being propagated.
							_logger.LogError("{ex}", ex);
							return false;
						}
						break;
				}
			}

			// Each limit from here on is disabled by zero or less. With MinimumConfidence 80, a
			// result whose lowest character confidence is 79 is rejected, while 0 accepts any
			// confidence.
			if (validation_options.MinimumConfidence > 0)
			{
				if (search_result.MinimumCharacterConfidence < validation_options.MinimumConfidence)
				{
					_logger.LogWarning(string.Format("Search result validation failed, confidence {0} is less than minimum confidence {1}",
						search_result.MinimumCharacterConfidence, validation_options.MinimumConfidence));
					return false;
				}
			}

			if (validation_options.MinimumLength > 0)
			{
				if (result_text.Length < validation_options.MinimumLength)
				{
					_logger.LogWarning(string.Format("Search result validation failed, length {0} is less than minimum length {1}",
						result_text.Length, validation_options.MinimumLength));
					return false;
				}
			}

			if (validation_options.MaximumLength > 0)
			{
				if (result_text.Length > validation_options.MaximumLength)
				{
					_logger.LogWarning(string.Format("Search result validation failed, length {0} is greater than maximum length {1}",
						result_text.Length, validation_options.MaximumLength));
					return false;
				}
			}

			// The smallest character height is compared with the minimum and the largest with the
			// maximum, so every character must fall inside the range.
			if (validation_options.MinimumHeight > 0)
			{
				if (search_result.MinimumCharacterHeight < validation_options.MinimumHeight)
				{
					_logger.LogWarning(string.Format("Search result validation failed, height {0} is less than minimum height {1}",
						search_result.MinimumCharacterHeight, validation_options.MinimumHeight));
					return false;
				}
			}

			if (validation_options.MaximumHeight > 0)
			{
				if (search_result.MaximumCharacterHeight > validation_options.MaximumHeight)
				{
					_logger.LogWarning(string.Format("Search result validation failed, height {0} is greater than minimum height {1}",
						search_result.MaximumCharacterHeight, validation_options.MaximumHeight));
					return false;
				}
			}

			if (validation_options.NumericRangeMinimum.HasValue || validation_options.NumericRangeMaximum.HasValue)
			{
				// The parse failure is logged at Debug because the warning just below already
				// reports it.
				var result_value = ConvertCurrencyTextToDecimalAllowingNull(search_result.Text, LogLevel.Debug);
				if (!result_value.HasValue)
				{
					_logger.LogWarning("Search result numeric range validation failed, could not parse text for comparison");
					return false;
				}

				if (validation_options.NumericRangeMinimum.HasValue)
				{
					// The bounds are inclusive. With minimum 100 and maximum 500, the values 100
					// and 500 pass while 99.99 and 500.01 fail.
					if (result_value < validation_options.NumericRangeMinimum)
					{
						_logger.LogWarning(string.Format("Search result numeric range validation failed, value {0} is less than minimum {1}", result_value, validation_options.NumericRangeMinimum));
						return false;
					}
				}

				if (validation_options.NumericRangeMaximum.HasValue)
				{
					if (result_value > validation_options.NumericRangeMaximum)
					{
						_logger.LogWarning(string.Format("Search result numeric range validation failed, value {0} is greater than maximum {1}", result_value, validation_options.NumericRangeMaximum));
						return false;
					}
				}
			}


			// Every entry must appear in the text, matched ordinally and ignoring case. An empty
			// array skips the check.
			if (validation_options.MustContain != null && validation_options.MustContain.Length > 0)
			{
				foreach (var string_to_find in validation_options.MustContain)
				{
					if (result_text.IndexOf(string_to_find, StringComparison.OrdinalIgnoreCase) == -1)
					{
						_logger.LogWarning("Search result validation failed, text '" + result_text + "' does not contain string '" + string_to_find + "'");
						return false;
					}
				}
			}

			return true;
		}

		/// <summary>
		/// Resolves placeholders, then accepts either a relative offset or an absolute date. A
		/// relative offset is a signed whole number followed by D, M or Y in either case, applied
		/// to today at midnight: "-30D" is thirty days before today and "+1Y" is the same day next
		/// year. Any other text goes to DateTime.Parse with the current culture, which throws if
		/// the text is not a date.
		/// </summary>
		DateTime ConvertDateRangeStringToDate(string date_string, PlaceholderReplacer placeholder_replacer)
		{
			// A null from the replacer becomes an empty string, which fails the relative pattern
			// and reaches DateTime.Parse.
			date_string = placeholder_replacer.Replace(date_string) ?? string.Empty;

			if (_regexUtil.IsMatchNoThrow(date_string, @"^[+-]?[0-9]+[DMY]$", RegexOptions.IgnoreCase))
			{
				var result = DateTime.Today;

				var int_value = int.Parse(Regex.Replace(date_string, @"^([+-]?[0-9]+)[DMY]$", "$1", RegexOptions.IgnoreCase));
				var letter_value = Regex.Replace(date_string, @"^[+-]?[0-9]+([DMY])$", "$1", RegexOptions.IgnoreCase).ToUpper();

				switch (letter_value)
				{
					case "D":
						result = result.AddDays(int_value);
						break;
					case "M":
						result = result.AddMonths(int_value);
						break;
					case "Y":
						result = result.AddYears(int_value);
						break;
				}

				return result;
			}

			return DateTime.Parse(date_string);
		}

		/// <summary>
		/// Tries DateTime.TryParse first and falls back to the date converter for other formats. An
		/// exception from either becomes a failure reason instead of propagating. Both bounds are
		/// inclusive, so a date equal to the minimum or maximum passes. failure_reason is empty on
		/// success.
		/// </summary>
		bool IsDateStringValid(string date_string, DateTime? date_range_minimum, DateTime? date_range_maximum, out string failure_reason)
		{
			var test_date = DateTime.Now;

			try
			{
				if (!DateTime.TryParse(date_string, out test_date))
				{
					if (!_dateConverter.ConvertDateUnknownFormat(date_string, out test_date))
					{
						failure_reason = "Value '" + date_string + "' is not a recognised date";
						return false;
					}
				}
			}
			catch (Exception ex)
			{
				failure_reason = "Date format for value '" + date_string + "' could not be recognised. Error = " + ex.Message;
				return false;
			}

			if (date_range_minimum.HasValue)
			{
				// Full DateTime values are compared, so a parsed date carrying a time of day is
				// later than a midnight bound on the same day.
				if (test_date.CompareTo(date_range_minimum.Value) < 0)
				{
					failure_reason = "Input date is before the minimum date " + date_range_minimum.Value.ToShortDateString();
					return false;
				}
			}

			if (date_range_maximum.HasValue)
			{
				if (test_date.CompareTo(date_range_maximum.Value) > 0)
				{
					failure_reason = "Input date is after the maximum date " + date_range_maximum.Value.ToShortDateString();
					return false;
				}
			}

			failure_reason = string.Empty;
			return true;
		}

		/// <summary>
		/// Used for configured bounds, so a value that cannot be parsed is logged at Warning and
		/// the bound becomes null.
		/// </summary>
		decimal? ConvertCurrencyPlaceholderTextToDecimal(string input_text, PlaceholderReplacer placeholder_replacer)
		{
			var placeholder_replaced_text = placeholder_replacer.Replace(input_text ?? string.Empty);
			return ConvertCurrencyTextToDecimalAllowingNull(placeholder_replaced_text, LogLevel.Warning);
		}

		/// <summary>
		/// Returns null for null or empty text without logging. Text that is present but does not
		/// parse is logged at the caller's level.
		/// </summary>
		decimal? ConvertCurrencyTextToDecimalAllowingNull(string input_text, LogLevel log_level)
		{
			if (!string.IsNullOrEmpty(input_text))
			{
				// NumberStyles.Currency allows a currency symbol, thousands separators and
				// parentheses. The symbol is set to the dollar sign and an A or AUD prefix is
				// removed, so "$1,200.50" and "AUD$1,200.50" parse as 1200.50.
				var number_format = (NumberFormatInfo)CultureInfo.InvariantCulture.NumberFormat.Clone();
				number_format.CurrencySymbol = "$";
				// Only a leading AUD or A, after optional white space, is removed. AUD is tried
				// first so it is stripped whole instead of leaving "UD".
				var currency_text = Regex.Replace(input_text, @"^\s*(AUD|A)", string.Empty, RegexOptions.IgnoreCase);
				if (decimal.TryParse(currency_text, NumberStyles.Currency, number_format, out decimal value))
				{
					return value;
				}

				_logger.Log(log_level, "Unable to parse '" + input_text + "' as decimal (invariant culture)");
			}

			return null;
		}

		/// <summary>
		/// Strips spaces, then splits the text into a number, an optional program code and a
		/// reference. Nine versus ten digits and the presence of a program code only change the log
		/// message; only the number is Luhn-checked. For "123456789 RT 0001" the number is
		/// "123456789", the program "RT" and the reference "0001", and the Luhn check of the number
		/// decides the result.
		/// </summary>
		internal bool IsValidCandaianBusinessNumber(string input_value, out string failure_reason)
		{
			try
			{

				// Null input becomes an empty string, which fails the pattern and reaches the
				// non-match return below.
				input_value = Regex.Replace(input_value ?? string.Empty, @" ", String.Empty);
				var regex_match = Regex.Match(input_value, CANADIAN_GST_NUMBER_REGEX, RegexOptions.None);

				if (regex_match.Success)
				{
					var number = regex_match.Groups["number"].Value;
					var program = regex_match.Groups["program"].Value;
					var reference = regex_match.Groups["reference"].Value;

					if (number.Length == 9)
					{
						if (!string.IsNullOrEmpty(program))
						{
							_logger.LogInformation("Input value appears to be a Canadian GST/HST Number");
						}
						else
						{
							_logger.LogInformation("Input value appears to be a Canadian Business Number");
						}
					}
					else
					{
						if (!string.IsNullOrEmpty(program))
						{
							_logger.LogInformation("Input value appears to be a Québec QST Number");
						}
						else
						{
							_logger.LogInformation("Input value appears to be a Québec Enterprise Number");
						}
					}

					_logger.LogInformation("Validating number '" + number + "' using Luhn");
					if (_checksumValidator.ValidateStringUsingLuhnChecksum(number))
					{
						failure_reason = String.Empty;
						return true;
					}
					failure_reason = "Checksum validation failed";
					return false;
				}
				failure_reason = "IRD length is invalid, or contains invalid characters";
				return false;
			}
			catch (Exception ex)
			{
				_logger.LogError("{ex}", ex);
				failure_reason = ex.Message;
				return false;
			}
		}
	}
}

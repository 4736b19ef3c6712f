/*
 * Turns a form field's configuration into field values. Values can come from integration browse
 * providers, ODBC lookups, earlier fields, import-file paths, environment and batch data,
 * barcodes, or custom extraction expressions. The code also completes, offsets and toggles date
 * and mark values. Fetched lists go through ProcessLookupResult, which loads the field's list and
 * a partner field's parallel list, then picks a selection. Extracted text goes through
 * CleanAndFormatInputTextForDisplay, which cleanses, filters, formats and changes case in that
 * order. Values are written through a FieldValueManager that records their source, and per-field
 * state and session data are shared across the methods. Several public methods catch and log
 * exceptions and report failure through a false return or an unchanged value.
 */
using PriraTor.Core.Abstractions.Integrations;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Core.Common.Notifications;
using PriraTor.Core.Data;
using PriraTor.Core.IO;
using PriraTor.Core.Kfis.Contexts;
using PriraTor.Core.Kfis.Contexts.Extensions;
using PriraTor.Core.Kfis.InputTextFilters;
using PriraTor.Core.Kfis.InputTextFormatting;
using PriraTor.Core.Kfis.InputTextValidation;
using PriraTor.Core.Kfis.Managers;
using PriraTor.Core.Kfis.Odbc;
using PriraTor.Core.Kfis.Placeholders;
using PriraTor.Core.Integrations;
using PriraTor.Core.Integrations.Connectors;
using PriraTor.Core.Text;
using PriraTor.Data;
using PriraTor.DateAndTime;
using PriraTor.Documents;
using PriraTor.IO;
using PriraTor.Kfis;
using PriraTor.Kfis.Contexts;
using PriraTor.Kfis.Data;
using PriraTor.Kfis.Documents.Models;
using PriraTor.Kfis.Models;
using PriraTor.Kfis.Placeholders;
using PriraTor.Kfis.Session;
using PriraTor.Ocr;
using PriraTor.Placeholders;
using PriraTor.Primitives.Extensions;
using PriraTor.Text;
using Microsoft.Extensions.Logging;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Core.Kfis
{
    /// <summary>
    /// Stateless helpers: every piece of state they read or change lives on the contexts, managers
    /// and session objects passed in by the caller.
    /// </summary>
    public static class FieldProcessing
    {
		/// <summary>
		/// Controls how ProcessLookupResult loads and selects a fetched list. BrowsePlugin allows
		/// blank entries and passes the caller's retain flag. The reusable ODBC path disallows
		/// blanks and uses the field session's Retain flag.
		/// </summary>
		public class ProcessLookupResultOptions
		{
			/// <summary>
			/// Passed straight to AppendListItems for both the main list and the partner list, so
			/// it decides whether empty strings become list entries.
			/// </summary>
			public bool AllowBlankListValues { get; set; }
			/// <summary>
			/// When true, the session's retained value is tried before any other selection rule,
			/// and a successful match ends selection.
			/// </summary>
			public bool ApplyRetainedValue { get; set; }
		}


		/// <summary>
		/// Runs an integration's browse action for a field and applies the accepted values. It
		/// returns true only when the provider reports UserAccepted. Cancel, error, and any caught
		/// exception all end in false. With returns_a_list the provider fills a list without a
		/// dialog, as ProcessFieldLookup uses it; otherwise a browse dialog is shown.
		/// </summary>
		public static async Task<bool> BrowsePlugin(AppContext app_context, KfiContext kfi_context, KfiFieldContext field_context,
			FieldValueManager field_value_manager,
			PlaceholderReplacer placeholder_replacer,
			bool returns_a_list, bool apply_retained_value,
			IWrappedWindowReference owner_window, CancellationToken cancellation_token, ILogger logger)
		{
			try
			{
				KfiConfiguration kfi = kfi_context.KfiConfiguration;

				KfiFieldConfiguration field = field_context.FieldConfiguration;

				// A non-zero PartnerOffset means a second field receives the hidden values that
				// run parallel to the displayed ones. Its context and value manager are built from
				// PartnerIndex, and both stay null when there is no partner.
				bool has_partner_field = field.PartnerOffset != 0;
				KfiFieldContext partner_field_context = has_partner_field
					? KfiFieldManager.CreateFieldContext(kfi_context, field.PartnerIndex)
					: null;
				FieldValueManager partner_value_manager = has_partner_field
					? kfi_context.CreateValueManagerForField(partner_field_context.Index, logger)
					: null;

				var display_values = new List<String>();
				var hidden_values = new List<String>();

				// The current values seed the two lists handed to the provider, so the provider
				// receives the field's present value and, when there is a partner, the partner's
				// present value at position 0.
				string value = field_context.State.FieldValue ?? string.Empty;
				display_values.Add(value);
				if (has_partner_field)
				{
					hidden_values.Add(partner_field_context.State.FieldValue ?? string.Empty);
				}

				string edrms_string = string.Empty;
				bool alternative_edrms;
				// A field-level AlternativeEdrms overrides the form-wide integration type. The
				// flag tells LoadKfiOrFieldConnectionSettings which of the two settings sources to
				// load.
				if (string.IsNullOrEmpty(field.AlternativeEdrms))
				{
					edrms_string = kfi.EdrmsIntegrationType;
					alternative_edrms = false;
				}
				else
				{
					edrms_string = field.AlternativeEdrms;
					alternative_edrms = true;
				}

				string integration_name = app_context.Integrations.IdToName(edrms_string);

				// Starts as UserCancelled, but every branch below reassigns it, so the switch
				// always sees the outcome of this call.
				IntegrationActionResult result = IntegrationActionResult.UserCancelled;
				string connector_message = string.Empty;

				// Only integrations that pass the SupportsKfiBrowsing filter are used. Any other
				// id goes straight to the error branch and ends in a warning notification.
				if (app_context.Integrations.IntegrationExistsFiltered(edrms_string, IntegrationFilters.SupportsKfiBrowsing))
				{
					IntegrationContext integration_context =
						new IntegrationContext(app_context, owner_window, kfi_context.ItemProgressFactory, placeholder_replacer, kfi_context.IsRouting)
						{
							PluginAdhocSettings = field.PluginSettings.SystemProperties
						};

					IIntegrationWrapper integration_wrapper =
						app_context.Integrations.GetIntegration(app_context, edrms_string, integration_context, IntegrationFilters.SupportsKfiBrowsing, kfi_context.IntegrationEvents);

					IIntegrationSettings integration_settings =
						integration_context.LoadKfiOrFieldConnectionSettings(integration_wrapper, kfi_context.KfiConfiguration, field, alternative_edrms, logger);

					string browse_action_id = field.ConnectorBrowseActionId;

					// browse_action_id is passed by ref, so the error message below shows whatever
					// value the lookup leaves in it.
					var action_provider = integration_wrapper.KfiBrowseProviders.GetActionProviderByName<IIntegrationKfiBrowseProvider>(ref browse_action_id, logger);
					if (action_provider is not null)
					{

						var action_setting = new ActionSettingsContainerBuilder().ForKfiBrowse(field);
						var action_settings = action_provider.LoadSettings(integration_context, action_setting, null);

						if (returns_a_list)
						{
							(result, connector_message) = await action_provider.GetListValuesAsync(
								integration_context,
								integration_settings, action_settings,
								placeholder_replacer, display_values, hidden_values,
								cancellation_token);
						}
						else
						{
							(result, connector_message) = await action_provider.ShowBrowseDialogAsync(
								integration_context, integration_settings, action_settings,
								placeholder_replacer, display_values, hidden_values,
								cancellation_token);
						}
					}
					else
					{
						connector_message = $"Could not find action type '{browse_action_id}' for integration '{integration_name}'";
						logger.LogError("BrowsePluginKfiField() - " + connector_message);
						result = IntegrationActionResult.Error;
					}
				}
				else
				{
					connector_message = $"Integration {integration_name} not found or does not support browsing";
					logger.LogError("BrowsePluginKfiField() - " + connector_message);
					result = IntegrationActionResult.Error;
				}

				// UserAccepted is the only case that returns true. The other cases break out of
				// the switch and reach the final false.
				switch (result)
				{
					case IntegrationActionResult.UserCancelled:
					{
						logger.LogDebug("User cancelled");
						break;
					}


					case IntegrationActionResult.UserAccepted:
					{
						// Earlier discovery and query results are cleared before the new list is
						// applied. QueryResults is disposed before being nulled so its data table
						// is released rather than just dropped.
						field_context.State.DiscoveryResults = null;
						field_context.State.QueryResults?.Dispose();
						field_context.State.QueryResults = null;

						// Blank entries are allowed here because the display and hidden lists must
						// keep equal length and the same positions. PartnerFieldSetValue relies on
						// that, since it copies the main field's list index onto the partner.
						var process_lookup_options = new ProcessLookupResultOptions
						{
							AllowBlankListValues = true,
							ApplyRetainedValue = apply_retained_value
						};

						ProcessLookupResult(kfi_context,
							field_context, field_value_manager, display_values, placeholder_replacer,
							 process_lookup_options, logger,
							partner_field_context, partner_value_manager, hidden_values);

						// The partner's value came from the provider, so it is marked valid and
						// processed directly instead of going through its own validation and
						// processing.
						if (has_partner_field)
						{
							partner_value_manager.SetValidationResult(FieldValidationResult.Valid());
							partner_field_context.State.IsInitialised = true;
							partner_field_context.State.IsProcessed = true;
						}

						return true;
					}

					case IntegrationActionResult.Error:
					{
						// The message may be empty when the provider reports Error without text;
						// the title still names the integration.
						kfi_context.EventNotifier.NotifyWarning(new NotificationEvent(connector_message ?? string.Empty, $"Browse {integration_name} Failed"));
						break;
					}
				}
			}
			catch (Exception ex)
			{
				// Any failure, including provider exceptions, is only logged, and the method falls
				// through to return false.
				logger.LogError(ex, "{ex}", (object)ex);
			}

			return false;
		}


		/// <summary>
		/// Variable-format date fields take their pattern from DateMask; all other date fields use
		/// Format itself. A null pattern becomes an empty string.
		/// </summary>
		private static string GetDateDisplayFormat(KfiFieldConfiguration field)
		{
			return FieldDateTimeFormatter.IsVariableFormat(field.Format) ? (field.DateMask ?? string.Empty) : (field.Format ?? string.Empty);
		}


		/// <summary>
		/// Tries to turn partial date text into a full date in the field's display pattern. It
		/// first tries DateUtil.AutoCompleteDateString. Only for variable-format fields does it
		/// then try to parse the text in an unknown format and re-render it with the native form of
		/// the pattern. Text that already matches the pattern is returned unchanged as
		/// AlreadyMatches.
		/// </summary>
		public static AutoCompleteDateResult AutoCompleteDateText(
			KfiFieldConfiguration field,
			string current_value,
			ILogger logger)
		{
			// Check if value already matches format
			if (current_value.DateMatchesFormat(GetDateDisplayFormat(field)))
			{
				return new AutoCompleteDateResult
				{
					Status = AutoCompleteDateStatus.AlreadyMatches,
					NewVaue = current_value
				};
			}

			string date_format = GetDateDisplayFormat(field);
			// Stays false unless one of the two conversion attempts succeeds; a failed result
			// keeps the original text as NewVaue.
			bool convert_succeeded = false;

			string new_value;
			if (DateUtil.AutoCompleteDateString(date_format, current_value, out new_value, logger))
			{
				logger.LogInformation($"Auto complete date succeeded for field #{field.Index + 1} '{field.Name}' with value '{current_value}' and format '{date_format}' and completed date '{new_value}'");
				convert_succeeded = true;
			}
			else
			{
				if (FieldDateTimeFormatter.IsVariableFormat(field.Format))
				{
					// For variable-format fields, the unknown-format parser sets convert_succeeded
					// itself. The pattern is converted with DateFormatToNative before rendering
					// because the configured pattern style differs from .NET's.
					DateTime blest_date = DateUtil.ConvertDateUnknownFormat(current_value, out convert_succeeded, logger);
					if (convert_succeeded)
					{
						new_value = blest_date.ToString(DateUtil.DateFormatToNative(date_format));
					}
				}
			}

			if (convert_succeeded)
			{
				return new AutoCompleteDateResult
				{
					Status = AutoCompleteDateStatus.Success,
					NewVaue = new_value
				};
			}

			logger.LogWarning($"Auto complete date failed for field #{field.Index + 1} '{field.Name}' with value '{current_value}' and format '{date_format}'");
			return new AutoCompleteDateResult
			{
				Status = AutoCompleteDateStatus.Failed,
				NewVaue = current_value
			};
		}



		/// <summary>
		/// Shifts a date value by offset_days, which may be negative, and renders the result in the
		/// field's pattern. If the value can't be parsed, it returns Success false and the original
		/// text. Because it uses AddDays, a date on the last day of a month with an offset of 1
		/// moves into the next month.
		/// </summary>
		public static DateOffsetResult ApplyDateOffset(
			KfiFieldConfiguration field,
			string current_value,
			int offset_days,
			ILogger logger)
		{
			string date_format = GetDateDisplayFormat(field);
			DateTime parsed_date = default;
			bool parse_succeeded = false;

			// Variable-format fields parse against their mask first and fall back to
			// unknown-format parsing. Fixed-format fields get one strict parse against Format and
			// no fallback.
			if (FieldDateTimeFormatter.IsVariableFormat(field.Format))
			{
				// With no mask, DD/MM/YYYY becomes the output pattern only. parse_succeeded stays
				// false, so the value is still read by the unknown-format parser below.
				if (string.IsNullOrEmpty(date_format))
				{
					date_format = "DD/MM/YYYY";
				}
				else
				{
					parse_succeeded = DateUtil.DateFromFormat(current_value, date_format, out parsed_date);
				}

				if (!parse_succeeded)
				{
					parsed_date = DateUtil.ConvertDateUnknownFormat(current_value, out parse_succeeded, logger);
				}
			}
			else
			{
				parse_succeeded = DateUtil.DateFromFormat(current_value, date_format, out parsed_date);
			}

			if (parse_succeeded)
			{
				// AddDays throws if the result falls outside DateTime's range. Nothing in this
				// method catches that.
				DateTime result_date = parsed_date.AddDays(offset_days);
				string new_value = result_date.ToString(DateUtil.DateFormatToNative(date_format));
				return new DateOffsetResult
				{
					Success = true,
					NewValue = new_value
				};
			}

			return new DateOffsetResult
			{
				Success = false,
				NewValue = current_value
			};
		}



		/// <summary>
		/// Formats the current date according to the Kfi field configuration rules and returns the string.
		/// </summary>
		/// <param name="field">The field.</param>
		public static string FormatCurrentDate(KfiFieldConfiguration field)
		{
			if (!FieldDateTimeFormatter.IsVariableFormat(field.Format))
			{
				// Fixed formats are lowercased before conversion to the native pattern, so the
				// configured format's letter case does not reach DateFormatToNative.
				return DateTime.Now.ToString(DateUtil.DateFormatToNative((field.Format?.ToLower() ?? string.Empty)));
			}
			else
			{
				// Variable-format fields use their mask when one is set and otherwise the
				// formatter's VARIABLE_DATE_FORMAT constant, which is used as a ready-made .NET
				// pattern without conversion.
				string format = !string.IsNullOrEmpty(field.DateMask)
					? DateUtil.DateFormatToNative(field.DateMask)
					: FieldDateTimeFormatter.VARIABLE_DATE_FORMAT;
				return DateTime.Now.ToString(format);
			}
		}


		/// <summary>
		/// Returns the next value in a mark field's cycle, matching case-sensitively under the
		/// current culture. With no NAValue it is a two-way toggle: Hit becomes Miss, and any other
		/// value, including empty, becomes Hit. With NAValue set it cycles Hit to NA, NA to Miss,
		/// and anything else to Hit.
		/// </summary>
		public static string ToggleOmrValue(KfiFieldConfiguration field, string current_value)
		{
			if (string.IsNullOrEmpty(field.NAValue))
			{
				if (string.Equals(current_value, field.HitValue, StringComparison.CurrentCulture))
				{
					return field.MissValue;
				}
				else
				{
					return field.HitValue;
				}
			}
			else
			{
				if (string.Equals(current_value, field.HitValue, StringComparison.CurrentCulture))
				{
					return field.NAValue;
				}
				else if (string.Equals(current_value, field.NAValue, StringComparison.CurrentCulture))
				{
					return field.MissValue;
				}
				else
				{
					return field.HitValue;
				}
			}
		}


		/// <summary>
		/// Computes a value from the field's CustomExtractCharacters expression and returns it,
		/// extracted and display-formatted, in return_value. The return is true whenever an
		/// expression is configured, even if the result is empty. It returns false when no
		/// expression is set or an exception is caught, and return_value stays empty if the failure
		/// happens before extraction.
		/// </summary>
		public static bool ExtractValueFromCustomExtract(KfiContext kfi_context, IKfiFieldContext field_context, FieldValueManager field_value_manager,
			PlaceholderReplacer placeholder_replacer,
			ILogger logger, out string return_value)
		{
			return_value = string.Empty;

			try
			{
				bool will_extract = false;

				var field = field_context.FieldConfiguration;

				string extraction_string = field.CustomExtractCharacters;
				if (!string.IsNullOrEmpty(extraction_string))
				{
					will_extract = true;

					// The numeric <<Fn>> replacement runs before the general placeholder pass. It
					// fills empty fields with 0, so an arithmetic expression such as =<<F2>>*2
					// with field 2 empty becomes =0*2 and stays calculable.
					if (extraction_string.StartsWith("="))
					{
						extraction_string = ReplaceNumericKfiPlaceHolders(extraction_string, kfi_context, logger);
					}

					extraction_string = placeholder_replacer.Replace(extraction_string) ?? string.Empty;

					// The leading "=" is checked again after placeholders are replaced, so a
					// placeholder that expands to an expression starting with "=" is evaluated as
					// well.
					if( extraction_string.StartsWith("=") )
					{
						extraction_string = extraction_string.Substring(1);

						// A quoted body after "=" is a literal. Its quotes are stripped and no
						// calculation is done.
						if (extraction_string.StartsWith("\"") && extraction_string.EndsWith("\""))
						{
							extraction_string = extraction_string.StripSurroundingQuotes("\"");
						}
						else
						{
							var calculator = new NumericExpressionCalculator(logger);
							// A failed calculation leaves the expression text, minus its "=", as
							// the value passed to extraction.
							CalculationResult calc_result = calculator.Calculate(extraction_string.Trim(), false);
							if (calc_result.Success)
							{
								extraction_string = calc_result.Value ?? string.Empty;
                    
								// If the result's trailing digit count differs from the count
								// returned for the field's Format, a parsable result is
								// re-rendered with exactly the format's count of decimal places.
								// The format string is "0." followed by that many zeros, so a
								// count of 2 turns 3.5 into 3.50.
								int format_digits = calculator.GetTrailingDigitCount(field.Format ?? string.Empty);
								if( calculator.GetTrailingDigitCount(extraction_string) != format_digits &&
									decimal.TryParse(extraction_string, out decimal dp_value))
								{

									extraction_string = dp_value.ToString("0." + new String('0', format_digits));
									// With a count of 0 the pattern ends in a bare decimal point.
									// Any trailing "." is removed so the result is a whole number.
									extraction_string = extraction_string.RemoveTrailing(".");
								}
							}
						}
					}

					var field_value_extractor = new FieldValueExtraction(logger, placeholder_replacer);
					return_value = field_value_extractor.Extract(extraction_string ?? string.Empty, field, true);

                    // The extracted value goes through the same cleanse, filter, format and case
                    // steps as other captured text before it is returned.
                    return_value = CleanAndFormatInputTextForDisplay(field, return_value, placeholder_replacer, logger).FormattedText;
				}

				return will_extract;
			}
			catch (Exception ex)
			{
				logger.LogError(ex, "{ex}", ex);
			}

			return false;
		}


		/// <summary>
		/// Extraction from previous field if required (This is a special function field)
		/// </summary>
		public static void ExtractValueFromPreviousField(AppContext app_context, KfiContext kfi_context, KfiFieldContext field_context, FieldValueManager field_value_manager,
			PlaceholderReplacer placeholder_replacer,
			BatchPropertiesForKfi batch_context, ILogger logger)
		{
			try
			{
				var field = field_context.FieldConfiguration;
				var app_config = app_context.AppConfig;

				string current_value = string.Empty;
				bool apply_filters = true;

				// A non-positive PreviousValueField selects a built-in source by its negative
				// code. A positive value names a 1-based field whose current value is copied. 0
				// sets no value and also skips the filter and assignment step below.
				switch (field.PreviousValueField)
				{
					case 0:
						apply_filters = false;
						break;
					case -1:
						// Uses the import file's original name without its extension. If the
						// document has no source import file, the value stays empty, but filters
						// still run and the empty value is assigned.
						var import_file_name = kfi_context.DocumentSummary.SourceImportFile?.SourceDetails;
						if (import_file_name != null)
						{
							current_value = Path.GetFileNameWithoutExtension(import_file_name.OriginalFileName);
						}

						break;
					case -2:

						var import_file_details = kfi_context.DocumentSummary.SourceImportFile?.SourceDetails;
						if (import_file_details != null && !string.IsNullOrEmpty(field.SplitDelimiter))
						{
							// Works on the source location's directory relative to the batch's
							// base import folder. Both the -2 source and its ExtractItem selection
							// only run when a split delimiter is configured.
							string relative_dir_path = FileSystemUtil.GetRelativePath(
								Path.GetDirectoryName(import_file_details.SourceLocation),
								kfi_context.BatchSummary.BaseImportFolder);
							// Removes one leading ".\" or one leading "\". A leading double
							// backslash is left in place by the negative lookahead.
							relative_dir_path = Regex.Replace(relative_dir_path, @"^\.\\|^\\(?!\\)", string.Empty);

							switch (field.ExtractItem)
							{
								case -3:
									current_value = PathUtil.Combine(relative_dir_path, import_file_details.OriginalFileName);
									break;
								case -2:
									current_value = relative_dir_path;
									break;
								case -1:
									current_value = import_file_details.OriginalFileName;
									break;
								case 0:
									apply_filters = false;
									break;
								default:
									// Positive ExtractItem values pick a 1-based piece of the
									// relative path joined with the original file name, split on
									// the delimiter. With delimiter "\", a relative path A\B and
									// file F.pdf give A, B and F.pdf for items 1 to 3, and an
									// empty value for item 4.
									if (field.ExtractItem > 0)
									{
										string[] parts = (PathUtil.Combine(relative_dir_path, import_file_details.OriginalFileName) ?? string.Empty).Split(new string[] { field.SplitDelimiter },
											StringSplitOptions.None);
										if (field.ExtractItem <= parts.Length)
										{
											current_value = parts[field.ExtractItem - 1];
										}
										else
										{
											current_value = string.Empty;
										}
									}
									break;
							}
						}


						break;
					case -3:
						var import_file_details3 = kfi_context.DocumentSummary.SourceImportFile?.SourceDetails;
						// Same choices as -2 but on the absolute source location. Here positive
						// items split SourceLocation alone, not the location joined with the file
						// name.
						if (import_file_details3 != null && !string.IsNullOrEmpty(field.SplitDelimiter))
						{
							switch (field.ExtractItem)
							{
								case -3:
									current_value = import_file_details3.SourceLocation;
									break;
								case -2:
									current_value = Path.GetDirectoryName(import_file_details3.SourceLocation);
									break;
								case -1:
									current_value = import_file_details3.OriginalFileName;
									break;
								case 0:
									apply_filters = false;
									break;
								default:
									if (field.ExtractItem > 0)
									{
										string[] parts = (import_file_details3.SourceLocation ?? string.Empty).Split(new string[] { field.SplitDelimiter },
											StringSplitOptions.None);
										if (field.ExtractItem <= parts.Length)
										{
											current_value = parts[field.ExtractItem - 1];
										}
										else
										{
											current_value = string.Empty;
										}
									}
									break;
							}
						}

						break;
					case -4:
						logger.LogWarning("String Extraction AAA.BBB.CCC.DDD is no longer supported and has been replaced with alternate extraction options");
						current_value = string.Empty;
						break;
					case -5:
						// Queries a window title only when a title and a delimiter are set.
						// ExtractItem 0 keeps the whole title.
						if (!string.IsNullOrEmpty(field.SplitDelimiter))
						{
							if (!string.IsNullOrEmpty(field.WindowTitle))
							{
								current_value = kfi_context.WindowTitleQueryService.Query(field.WindowTitle);
							}

							if (!string.IsNullOrEmpty(current_value) && field.ExtractItem != 0)
							{
								string[] parts = current_value.Split(new string[] { field.SplitDelimiter }.ToArray(), StringSplitOptions.None);

								switch (field.ExtractItem)
								{
									// -4 takes the last piece. -1 to -3 join the first one to
									// three pieces back with the delimiter. For "A - B - C" with
									// delimiter " - " and item -2, the result is "A - B", and
									// asking for more pieces than exist returns them all.
									case -4:
										current_value = parts.LastOrDefault();
										break;
									case -3:
									case -2:
									case -1:
										{
											var take = Math.Min(parts.Length, Math.Abs(field.ExtractItem));
											current_value = string.Join(field.SplitDelimiter, parts.Take(take));
											break;
										}
									// Positive items pick a 1-based piece. Any other negative
									// item, such as -5, makes a negative index, which is out of
									// range for the array.
									default:
										{
											if ((field.ExtractItem - 1) < parts?.Length)
											{
												current_value = parts[field.ExtractItem - 1];
											}
											else
											{
												current_value = string.Empty;
											}

											break;
										}
								}
							}
						}

						break;
					case -6:
						current_value = System.Environment.MachineName;
						break;
					case -7:
						current_value = System.Environment.UserName;
						break;
					case -8:
						current_value = kfi_context.JobOrRoute.Job?.Name;
						break;
					case -9:
						current_value = kfi_context.BatchSummary.Id?.Prefix;
						break;
					case -10:
						current_value = kfi_context.BatchSummary.Id?.IncrementingSuffix?.GetValue();
						break;
					case -11:
						current_value = kfi_context.BatchSummary.Id?.Value;
						break;
					case -12:
						current_value = kfi_context.DocumentSummary.Id?.BatchDocumentId?.GetValue();
						break;
					case -13:
						current_value = kfi_context.DocumentSummary.Id?.GlobalDocumentId?.GetValue();
						break;
					case -14:
						current_value = app_context.DocumentReferences?.ItemByType(IntegrationDocumentReferenceTypes.CurrentEdrmsDocumentId)?.InternalValue;
						break;
					case -15:
						current_value = app_config.SmtpReplyAddress;
						break;
					case -16:
						current_value = batch_context.PromptedIndexBaseName;
						break;
					case -17:
						current_value = kfi_context.JobOrRoute.IsJob ? kfi_context.JobOrRoute.Job.ImageBaseFilename : string.Empty;
						break;
					case -18:
						current_value = kfi_context.JobOrRoute.IsJob ? kfi_context.JobOrRoute.Job.ImageBaseNumber.ToString() : String.Empty;
						break;
					case -19:
						current_value = kfi_context.JobOrRoute.IsJob
							? $"{kfi_context.JobOrRoute.Job.ImageBaseFilename}{kfi_context.JobOrRoute.Job.ImageBaseNumber}"
							: String.Empty;
						break;
					case -20:
						current_value = kfi_context.DocumentSummary.OutputPageCount.ToString();
						break;
					case -21:
						current_value = kfi_context.DocumentSummary.Id?.GlobalDocumentIdForDay?.GetValue();
						break;
					case -22:
						current_value = kfi_context.BatchSummary.OriginalPageCount.ToString();
						break;
					default:
						// For example, PreviousValueField 3 reads Fields[2], the third field. A
						// null value there becomes empty.
						if (field.PreviousValueField > 0)
						{
							current_value = kfi_context.Fields[field.PreviousValueField - 1].State.FieldValue ?? string.Empty;
						}

						break;
				}

				// FillZeros of -1 strips leading zeros only from all-digit values. "00042" becomes
				// "42" and "000" becomes "0", while "0A1" is left as it is.
				if (field.FillZeros == -1)
				{
					current_value = Regex.Replace(current_value ?? string.Empty, @"^0*([0-9]+)$", @"$1");
				}

				if (apply_filters)
				{
					// is_url is true only for codes -2 through -5. In that case the extractor's
					// final argument is false; every other source passes true.
					bool is_url = !((field.PreviousValueField < -5) || (field.PreviousValueField > -2));
					var field_value_extractor = new FieldValueExtraction(logger, placeholder_replacer);
					current_value = field_value_extractor.Extract(current_value ?? string.Empty, field, !is_url);
					current_value = CleanAndFormatInputTextForDisplay(field, current_value, placeholder_replacer, logger).FormattedText;
					// Value needs to be kept in memory to be used in calculations e.g. for leeway
					field_value_manager.SelectListItemOrSetText(field, current_value, FieldSourceInformation.Automatic(AutomaticValueSources.ExtractFromPrevious));
					field_context.State.ProcessingFiltersApplied = true;
				}
			}
			catch (Exception ex)
			{
				logger.LogError(ex, "{ex}", ex);
			}
		}




		/// <summary>
		/// Add field number to re-use value if required (This is a special function field)
		/// </summary>
		public static bool AddFieldToReusePreviousValue(KfiContext kfi_context, KfiFieldContext field_context, FieldValueManager field_value_manager, ILogger logger)
		{
			// Builds a field's value from its session's retained value plus another field's
			// current value. It only acts when ReusePreviousFieldValue is set and
			// FieldToAddToReusePreviousValue names a 1-based field. Date fields are left
			// unchanged. The return is true unless an exception is caught.
			KfiFieldConfiguration field = field_context.FieldConfiguration;

			try
			{
				if (field.ReusePreviousFieldValue)
				{
					if (field.FieldToAddToReusePreviousValue > 0)
					{
						IKfiFieldSession field_session = kfi_context.Session.Fields[field_context.Index];

						// Text fields join the retained value and the other field's value with a
						// space and trim the result. For example, retained "Box" and "12" give
						// "Box 12", and an empty retained value gives "12".
						if (!field.IsDate && !field.IsNumeric)
						{
							IKfiFieldContext previous_fld = kfi_context.Fields[field.FieldToAddToReusePreviousValue - 1];

							field_value_manager.AutomaticFieldValue($"{field_session.RetainedValue} {previous_fld.State.FieldValue}".Trim(), AutomaticValueSources.ReusePreviousValue);
						}
						else
						{
							if (field.IsNumeric)
							{
								// Numeric fields add the two values as decimals. Empty or
								// unparsable text counts as 0, so retained "5" plus "2.5" sets
								// "7.5".
								string this_field_value = field_session?.RetainedValue;
								if (string.IsNullOrEmpty(this_field_value))
								{
									this_field_value = "0";
								}

								string previous_fld_value = kfi_context.Fields[field.FieldToAddToReusePreviousValue - 1].State.FieldValue;
								if (string.IsNullOrEmpty(previous_fld_value))
								{
									previous_fld_value = "0";
								}

								field_value_manager.AutomaticFieldValue(((decimal.TryParse(this_field_value, out decimal val1) ? val1 : 0)
									+ (decimal.TryParse(previous_fld_value, out decimal val2) ? val2 : 0)).ToString(), AutomaticValueSources.ReusePreviousValue);

								// The sum is then reshaped according to the Format. "999.99"
								// forces two decimals, so "7.5" becomes "7.50". "9.0" re-renders
								// with default decimal formatting. "999" and any other format keep
								// the sum as set. Both reshaping cases write an internal value,
								// after the automatic value has already been set.
								switch (field.Format)
								{
									case "999":
										{
											break;
										}
									case "999.99":
										{
											if (decimal.TryParse(field_context.State.FieldValue, out decimal val_out2))
											{
												field_value_manager.InternalFieldValue(val_out2.ToString("0.00"));
											}

											break;
										}
									case "9.0":
										{
											if (decimal.TryParse(field_context.State.FieldValue, out decimal val_out1))
											{
												field_value_manager.InternalFieldValue(val_out1.ToString());
											}

											break;
										}
								}
							}
						}
					}
				}

				return true;
			}
			catch (Exception ex)
			{
				logger.LogError(ex, "{ex}", ex);
			}

			return false;
		}



		/// <summary>
		/// Process the lookup command for the field, if required: ODBC or plugin (combobox fill)
		/// </summary>
		public static async Task<bool> ProcessFieldLookup(AppContext app_context, KfiContext kfi_context, KfiFieldContext field_context, FieldValueManager field_value_manager,
			PlaceholderReplacer placeholder_replacer, IWrappedWindowReference owner,
			CancellationToken cancellation_token, ILogger logger)
		{
			try
			{
				if (field_context.FieldConfiguration.EnableOdbcLookup)
				{
					// Execute lookup
					string[] query_values = Array.Empty<string>();
					var data_source_lookup_handler_factory = app_context.ConnectorServices.CreateDataSourceLookupHandlerFactory(
						placeholder_replacer,
						kfi_context.ConnectorUIContext, kfi_context.IntegrationEvents);
					if (field_context.FieldConfiguration.RebuildOdbcLookupList == OdbcLookupTypes.Reusable)
					{
						logger.LogInformation("Performing ODBC lookup using placeholder field value(s)");

						// The synchronous query is run on the thread pool, and query_values comes
						// back through its out parameter once the awaited task finishes.
						await Task.Run(() => ExecuteReusableOdbcQuery(kfi_context, field_context, placeholder_replacer, data_source_lookup_handler_factory, logger, out query_values))
							.ConfigureAwait(false);

						var process_lookup_options = new ProcessLookupResultOptions()
						{
							AllowBlankListValues = false,
							ApplyRetainedValue = field_context.Session.Retain
						};
						ProcessLookupResult(kfi_context, field_context, field_value_manager, query_values?.ToList(),
							 placeholder_replacer, process_lookup_options,
							logger);
					}
					else if (field_context.FieldConfiguration.RebuildOdbcLookupList == OdbcLookupTypes.ImageThumbnails)
					{
						logger.LogInformation("Performing ODBC lookup for an image using placeholder field value(s)");

						string blob_file_path;
						// For BlobToNamedFile a fresh temp path is reserved and any file already
						// there is deleted before the query writes the blob to it. Other retrieval
						// options pass an empty path.
						if (field_context.FieldConfiguration.OdbcImageRetrievalOption == OdbcImageReturnTypes.BlobToNamedFile)
						{
							blob_file_path = FileSystemUtil.GenerateTempFilePathInApplicationTempFolder("tmp", logger);

							FileDeleter.Instance.Delete(blob_file_path);
						}
						else
						{
							blob_file_path = string.Empty;
						}

						var lookup_settings = KfiOdbc.CreateFieldOdbcLookupSettings(field_context.FieldConfiguration, true, placeholder_replacer);
						using (var db_result = await KfiOdbc.ExecuteFieldOdbcLookupReturningPlaceholdersAsync(
							data_source_lookup_handler_factory,
							lookup_settings, kfi_context.KfiConfiguration, field_context.State.FieldValue ?? string.Empty,
							blob_file_path,
							placeholder_replacer,
							kfi_context.EventNotifier,
							cancellation_token,
							logger).ConfigureAwait(false))
						{
							// Results are copied into an array only when rows came back. The using
							// block then disposes the result, so later code reads only the array.
							if (db_result.RowsAffected > 0)
							{
								query_values = db_result.FlattenedResults.ToArray(); // Loads list into memory
							}
						}

						logger.LogInformation("Filling combobox with query results");

						field_value_manager.AppendListItems(query_values, true);
						// A list of zero or one item is selected automatically, or left empty.
						// Longer lists select their first row, so the image for row 0 is the one
						// shown.
						if (field_context.State.ListCount <= 1)
						{
							field_value_manager.SelectSingleListItemOrNoneIfEmpty(FieldSourceInformation.Automatic(AutomaticValueSources.Odbc));
						}
						else
						{
							field_value_manager.SelectListItemAtIndex(0, FieldSourceInformation.Automatic(AutomaticValueSources.Odbc));
						}

						if (field_context.State.ListCount == 0)
						{
							logger.LogInformation("Zero rows returned by ODBC query");

							field_value_manager.SetValidationResult(
								FieldValidationResult.FromError(new FieldError { Code = FieldErrorCodes.ZeroResults, Level = ErrorLevels.Error, Message = "No results found" }));
						}
						else
						{
							field_value_manager.SetValidationResult(FieldValidationResult.Valid());

							switch (field_context.FieldConfiguration.OdbcImageRetrievalOption)
							{
								case OdbcImageReturnTypes.BlobToNamedFile:
									{
										kfi_context.OdbcImageViewer.ShowInSecondaryViewer(blob_file_path);
										break;
									}
								case OdbcImageReturnTypes.FilePath:
									{
										// For FilePath retrieval the first value is treated as a
										// file path, trimmed, and opened with the default program.
										string file_path = query_values[0]?.Trim() ?? string.Empty;
										kfi_context.OdbcImageViewer.OpenWithDefaultProgram(file_path);

										break;
									}
							}
						}

						// The temp blob file is deleted at the end whatever the outcome. For the
						// non-blob options the path is empty.
						FileDeleter.Instance.Delete(blob_file_path);
					}
				}
                else
                {
                    if (FieldSupportsIntegrationBrowse(kfi_context.KfiConfiguration, field_context.FieldConfiguration) && FieldIntegrationUsesList(kfi_context, field_context.FieldConfiguration, placeholder_replacer, app_context, logger))
                    {
                        await BrowsePlugin(app_context, kfi_context, field_context, field_value_manager,
                            placeholder_replacer,
                            true, field_context.Session.Retain, owner, cancellation_token, logger);
                    }
                }

                return true;
			}
			catch (Exception ex)
			{
				logger.LogError(ex, "{ex}", ex);
			}

			return false;
		}


		/// <summary>
		/// Runs the field's list query synchronously and returns the display values through
		/// values_out. For retained fields whose SQL text, after placeholders are replaced, matches
		/// the session's last query, the session's earlier values are returned and no query runs.
		/// Otherwise the query's table replaces State.QueryResults, and the old table is disposed
		/// first.
		/// </summary>
		private static bool ExecuteReusableOdbcQuery(KfiContext kfi_context, KfiFieldContext field_context, PlaceholderReplacer placeholder_replacer,
			IDataSourceLookupHandlerFactory data_source_lookup_handler_factory, ILogger logger, out string[] values_out)
		{
			values_out = Array.Empty<string>();

			try
			{
				var lookup_settings = KfiOdbc.CreateFieldOdbcLookupSettings(field_context.FieldConfiguration, true, placeholder_replacer);

				if (field_context.FieldConfiguration.Retain)
				{
					if (field_context.Session.OdbcSqlQuery == lookup_settings.SqlStatement)
					{
						values_out = field_context.Session.OdbcSqlResults;
						logger.LogInformation("Reusing previous query results as query text has not changed");
						return true;
					}
					else
					{
						logger.LogInformation("Unable to reuse previous query results as query text has changed");
					}
				}

				var query_result = KfiOdbc.ExecuteFieldOdbcLookupReturningPlaceholdersAsync(data_source_lookup_handler_factory, lookup_settings,
					kfi_context.KfiConfiguration, field_context.State.FieldValue ?? string.Empty,
					String.Empty,
					placeholder_replacer,
					kfi_context.EventNotifier,
					CancellationToken.None,
					logger).GetAwaiter().GetResult();
				field_context.State.QueryResults?.Dispose();
				field_context.State.QueryResults = query_result.DataTable;

				if (query_result.Succeeded)
				{
					// Each successful run gets a new QueryResultsId. A failed run clears the id,
					// while QueryResults still holds whatever table the failed result carried.
					field_context.State.QueryResultsId = Guid.NewGuid();

					if (!string.IsNullOrEmpty(field_context.FieldConfiguration.OdbcFieldValue))
					{
						// OdbcFieldValue is a template rendered once per row on a cloned replacer,
						// so the column handler is registered on the clone and not on the caller's
						// replacer.
						var field_placeholder_replacer = placeholder_replacer.Clone();

						var db_column_placeholder_handler = new KfiFieldDbColumnPlaceholderHandler(
							field_context.Number,
							query_result.DataTable,
							logger,
							0);

						field_placeholder_replacer.RegisterHandler(db_column_placeholder_handler);

						// Each projection sets RowIndex before calling Replace, so the template
						// sees that row's columns. ToArray runs the projection immediately, while
						// the handler and table are still the current ones.
						values_out = Enumerable.Range(0, query_result.RowsAffected)
							.Select((i) =>
							{
								db_column_placeholder_handler.RowIndex = i;
								return field_placeholder_replacer.Replace(field_context.FieldConfiguration.OdbcFieldValue);
							}).ToArray();
					}
					else
					{
						// Without a template, the result's flattened values are used directly.
						values_out = query_result.FlattenedResults.ToArray();
					}

					if (field_context.FieldConfiguration.Retain)
					{
						// The session keeps its own Copy of the table, which copies structure and
						// data. Disposing or replacing State.QueryResults later therefore does not
						// affect the retained data, and the previous retained table is disposed
						// before it is replaced.
						field_context.Session.OdbcData?.Dispose();
						field_context.Session.OdbcData = query_result.DataTable?.Copy();
						field_context.Session.OdbcSqlQuery = lookup_settings.SqlStatement;
						field_context.Session.OdbcSqlResults = values_out;
					}
				}
				else
				{
					field_context.State.QueryResultsId = null;
				}

				return query_result.Succeeded;
			}
			catch (Exception ex)
			{
				logger.LogError(ex, "{ex}", ex);
			}

			return false;
		}


		/// <summary>
		/// Loads a fetched list into the field, plus a parallel list into the partner when one is
		/// given, and picks the selection. The order is: retained value when requested; automatic
		/// pick for lists of zero or one item; the previous value matched exactly, then by prefix;
		/// the configured default item; and finally no selection. After each successful choice,
		/// PartnerFieldSetValue brings the partner into line.
		/// </summary>
		private static void ProcessLookupResult(KfiContext kfi_context, KfiFieldContext field_context, FieldValueManager field_value_manager, List<string> list_values,
			PlaceholderReplacer placeholder_replacer,
			ProcessLookupResultOptions options, ILogger logger,
			KfiFieldContext partner_field_context = null,
			FieldValueManager partner_value_manager = null,
			List<string> partner_list_values = null)
		{
			try
			{
				// Both current values are captured before the lists are loaded, because the
				// restore step below needs the values the fields had before this lookup.
				string existing_value = field_context.State.FieldValue ?? string.Empty;
                string partner_value_current = partner_field_context?.State?.FieldValue ?? string.Empty;

                // CaseChange rewrites list entries in place, so the caller's lists come back
                // changed and the list items match the field's case setting.
                CaseChange(field_context.FieldConfiguration.IndexCase, list_values);
				field_value_manager.AppendListItems(list_values, true, options.AllowBlankListValues);
				if (partner_field_context is not null)
				{
					CaseChange(partner_field_context.FieldConfiguration.IndexCase, partner_list_values);
					partner_value_manager.AppendListItems(partner_list_values, true, options.AllowBlankListValues);
				}

				if (options.ApplyRetainedValue)
				{
					var retained_value = field_context.Session.RetainedValue;

					logger.LogInformation($"Retained value '{retained_value}'");

					// SelectListItemOrSetText returning false means the retained value could not
					// be applied, so selection goes on to the later rules.
					if (!string.IsNullOrEmpty(retained_value) &&
						field_value_manager.SelectListItemOrSetText(field_context.FieldConfiguration, retained_value,
							FieldSourceInformation.Automatic(AutomaticValueSources.Retained)))
					{
						logger.LogInformation($"Reusing retained value '{retained_value}'");

                        if (partner_field_context is not null)
                        {
                            // The partner takes its own retained value from the form session,
                            // indexed by the partner's field index.
                            string partner_retained_value = kfi_context.Session.Fields[partner_field_context.Index].RetainedValue ?? string.Empty;
                            PartnerFieldSetValue(partner_retained_value, FieldSourceInformation.Automatic(AutomaticValueSources.Retained),
                                field_context, ref partner_value_manager);
                        }

                        return;
					}
				}

				// A list of zero or one item selects its only entry or nothing, ignoring any
				// previous value.
				if (field_context.State.ListCount <= 1)
				{
					field_value_manager.SelectSingleListItemOrNoneIfEmpty(FieldSourceInformation.Automatic(AutomaticValueSources.DropDown));

                    if (partner_field_context is not null)
                    {
                        PartnerFieldSetValue(partner_value_current, FieldSourceInformation.Automatic(AutomaticValueSources.DropDown),
                            field_context, ref partner_value_manager);
                    }
                }
				else
				{
					if (!string.IsNullOrEmpty(existing_value))
					{
						logger.LogDebug("Restoring previous selection: " + existing_value);

						// The exact match is case-sensitive and tried first. A prefix match
						// follows, so a previous value "Ab" can select a longer entry "Abc" when
						// no entry equals "Ab". Both keep the field's earlier source information.
						if (field_value_manager.SelectListItemByText(existing_value,
							field_context.State.ValueSourceInformation, ignore_case: false))
						{
                            if (partner_field_context is not null)
                            {
                                PartnerFieldSetValue(partner_value_current, partner_field_context.State.ValueSourceInformation,
                                    field_context, ref partner_value_manager);
                            }

                            return;
						}
						else if (field_value_manager.SelectListItemThatStartsWith(existing_value,
							field_context.State.ValueSourceInformation, ignore_case: false))
						{
                            if (partner_field_context is not null)
                            {
                                PartnerFieldSetValue(partner_value_current, partner_field_context.State.ValueSourceInformation,
                                    field_context, ref partner_value_manager);
                            }

                            return;
						}
						else
						{
							logger.LogDebug("Could not find item in list");
						}
					}

					// A true result means a default item was selected, and the partner is then set
					// to match it.
					if (FieldListValue.SelectDefaultItem(field_context, field_value_manager, placeholder_replacer,
						logger))
					{
                        if (partner_field_context is not null)
                        {
                            PartnerFieldSetValue(partner_value_current, partner_field_context.State.ValueSourceInformation,
                                field_context, ref partner_value_manager);
                        }

                        return;
					}

					//set the field value to nothing so the integration field events (field changed) will raise an event which will refresh any other fields based off it
					field_value_manager.SelectListItemAtIndex(-1, FieldSourceInformation.Manual(ManualValueSources.Typed));
					partner_value_manager?.SelectListItemAtIndex(-1, FieldSourceInformation.Manual(ManualValueSources.Typed));
				}
			}
			catch (Exception ex)
			{
				logger.LogError(ex, "{ex}", ex);
			}
		}


		/// <summary>
		/// True only when the field has BrowseViaPlugin set and its integration id, the field
		/// override or else the form's, is neither empty nor "(none)", compared ignoring case. The
		/// integration's existence is not checked here.
		/// </summary>
		public static bool FieldSupportsIntegrationBrowse(KfiConfiguration kfi, KfiFieldConfiguration field)
		{
			string edrms_string = string.IsNullOrEmpty(field.AlternativeEdrms)
				? kfi.EdrmsIntegrationType
				: field.AlternativeEdrms;

			if (!string.IsNullOrEmpty(edrms_string) && !string.Equals(edrms_string, "(none)", StringComparison.InvariantCultureIgnoreCase))
			{
				if (field.BrowseViaPlugin)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// True when the resolved provider's browse type includes the SimpleList flag. When no
		/// provider is found the type is BrowseDialog, so the result depends on that value's flags.
		/// </summary>
		public static bool FieldIntegrationUsesList(KfiContext kfi_context, KfiFieldConfiguration field, PlaceholderReplacer placeholder_replacer,
			AppContext app_context, ILogger logger)
		{
			return GetFieldIntegrationBrowseTypes(
				kfi_context, field,
				placeholder_replacer,
				app_context, logger).HasFlag(FieldBrowseTypes.SimpleList);
		}

		/// <summary>
		/// Resolves the same integration and browse provider as BrowsePlugin and asks the provider
		/// which browse type it offers. It returns BrowseDialog when the integration is missing or
		/// lacks browse support, or when no provider matches the action id. This method takes its
		/// owner window from the form context.
		/// </summary>
		internal static FieldBrowseTypes GetFieldIntegrationBrowseTypes(KfiContext kfi_context, KfiFieldConfiguration field,
			PlaceholderReplacer placeholder_replacer,
			AppContext app_context, ILogger logger)
		{


			// SPECIAL CASE: Field uses an integration (and not (none)/plugin)
			string edrms_string;
			bool alternative_edrms;
			if (string.IsNullOrEmpty(field.AlternativeEdrms))
			{
				edrms_string = kfi_context.KfiConfiguration.EdrmsIntegrationType ?? string.Empty;
				alternative_edrms = false;
			}
			else
			{
				edrms_string = field.AlternativeEdrms ?? string.Empty;
				alternative_edrms = true;
			}

			if (app_context.Integrations.IntegrationExistsFiltered(
				edrms_string,
				IntegrationFilters.SupportsKfiBrowsing))
			{
				IntegrationContext integration_context =
					new IntegrationContext(app_context, kfi_context.OwnerWindow, kfi_context.ItemProgressFactory, placeholder_replacer, kfi_context.IsRouting)
					{
						PluginAdhocSettings = field.PluginSettings.SystemProperties
					};

				IIntegrationWrapper integration_wrapper =
					app_context.Integrations.GetIntegration(app_context, edrms_string,
						integration_context, IntegrationFilters.SupportsKfiBrowsing);

				IIntegrationSettings integration_settings =
					integration_context.LoadKfiOrFieldConnectionSettings(integration_wrapper, kfi_context.KfiConfiguration, field, alternative_edrms, logger);

				string browse_action_id = field.ConnectorBrowseActionId;

				var action_provider = integration_wrapper.KfiBrowseProviders.GetActionProviderByName<IIntegrationKfiBrowseProvider>(ref browse_action_id, logger);
				if (action_provider is not null)
				{
					var action_setting = new ActionSettingsContainerBuilder().ForKfiBrowse(field);
					var action_settings = action_provider.LoadSettings(integration_context, action_setting, null);
					var type = action_provider.GetKfiBrowseType(integration_context, integration_settings, action_settings);
					return type;
				}

			}


			return FieldBrowseTypes.BrowseDialog;
		}


		/// <summary>
		/// Replaces each &lt;&lt;Fn&gt;&gt; token, where n is a 1-based field number, with that
		/// field's current value, or "0" when the value is empty. References past the configured
		/// field count are left as written. On an exception it logs and returns the text with
		/// whatever replacements were already made.
		/// </summary>
		public static string ReplaceNumericKfiPlaceHolders(string value, KfiContext kfi_context, ILogger logger)
		{
			try
			{
				if (value.Contains("<<F", StringComparison.CurrentCultureIgnoreCase))
				{
					// Numeric Fx token
					KfiPlaceholders.ExtractFieldReferences(value).Where(i => i < kfi_context.KfiConfiguration.Fields.Count).ToList().ForEach(
						 (i) =>
						 {
							 string num_field_value = kfi_context.Fields[i].State.FieldValue;
							 // ExtractFieldReferences yields 0-based indexes here, so index i is
							 // written back as token number i+1. For example, index 1 replaces
							 // <<F2>> with the second field's value.
							 value = value.Replace($"<<F{i + 1}>>", (string.IsNullOrEmpty(num_field_value) ? "0" : num_field_value));
						 });
				}
			}
			catch (Exception ex)
			{
				logger.LogError(ex, "{ex}", ex);
			}

			return value;
		}


		/// <summary>
		/// Copies one barcode value into the field. Flags are checked in a fixed order: batch
		/// header value 1, header value 2, then document barcode 1 value 1 and value 2, then
		/// document barcode 2 value 1 and value 2. Only the first flag set applies. A missing
		/// barcode object passes null as the text, and every case records the BatchBarcode source.
		/// </summary>
		public static void ApplyBatchBarcodeValues(KfiFieldContext field_context, KfiFieldConfiguration field, IBatchSummary batch_summary, IDocumentSummary document_summary, FieldValueManager field_value_manager)
		{
			if (field.UseBatchHeaderBarcode)
			{
				field_value_manager.SelectListItemOrSetText(field, batch_summary.HeaderBarcode?.Value1, FieldSourceInformation.Automatic(AutomaticValueSources.BatchBarcode));
				return;
			}

			if (field.UseBatchHeaderBarcode2)
			{
				field_value_manager.SelectListItemOrSetText(field, batch_summary.HeaderBarcode?.Value2, FieldSourceInformation.Automatic(AutomaticValueSources.BatchBarcode));
				return;
			}

			if (field.UseBarcode)
			{
				field_value_manager.SelectListItemOrSetText(field, document_summary.Barcode1?.Value1, FieldSourceInformation.Automatic(AutomaticValueSources.BatchBarcode));
				return;
			}

			if (field.UseBarcode2)
			{
				field_value_manager.SelectListItemOrSetText(field, document_summary.Barcode1?.Value2, FieldSourceInformation.Automatic(AutomaticValueSources.BatchBarcode));
				return;
			}

			if (field.UseDoc2Barcode)
			{
				field_value_manager.SelectListItemOrSetText(field, document_summary.Barcode2?.Value1, FieldSourceInformation.Automatic(AutomaticValueSources.BatchBarcode));
				return;
			}

			if(field.UseDoc2Barcode2)
			{
				field_value_manager.SelectListItemOrSetText(field, document_summary.Barcode2?.Value2, FieldSourceInformation.Automatic(AutomaticValueSources.BatchBarcode));
			}
		}

		/// <summary>
		/// Runs the field's filter chain, feeding each filter's output to the next. A filter that
		/// throws is logged and skipped, and the text carries on unchanged to the next filter. The
		/// returned source is Automatic if any filter changed the text with an Automatic source,
		/// and Internal otherwise.
		/// </summary>
		public static InputTextFilterResult ApplyProcessingFilters(string input_text, KfiFieldConfiguration field,
			ReplacePlaceholdersDelegate placeholder_replacer, ILogger logger
		)
		{
			var formatters = InputTextFilterFactory.GetFilterChain(field, logger);
			var context = new InputTextFilterContext(placeholder_replacer);

			bool automatic_source = false;
			foreach (var filter in formatters)
			{
				try
				{
					logger.LogDebug("Applying input text filter " + filter.Name);
					var result = filter.Filter(input_text, context);
					// Only a non-null result whose text differs from the current text counts as a
					// change. A filter that returns the same text cannot affect the reported
					// source.
					if (result != null && !string.Equals(input_text, result.NewText))
					{
						logger.LogDebug($"Text was modified: NewValue='{result.NewText}' Source='{result.TextSource}'");
						input_text = result.NewText;
						switch (result.TextSource)
						{
							case InputTextSourceTypes.Internal:
								break;
							case InputTextSourceTypes.Automatic:
								automatic_source = true;
								break;
							// This throw happens after input_text has already taken the filter's
							// text. The catch below logs it, so the changed text stays and the
							// chain continues.
							case InputTextSourceTypes.Manual:
								throw new NotSupportedException("Manual field value source is not supported in this context");
						}
					}
				}
				catch (Exception ex)
				{
					logger.LogError(ex, "{ex}", ex);
				}
			}

			var result2 = new InputTextFilterResult { NewText = input_text, TextSource = automatic_source ? InputTextSourceTypes.Automatic : InputTextSourceTypes.Internal };
			return result2;
		}

		/// <summary>
		/// Prepares captured text for display in fixed stages: the formatter's cleansing, extra
		/// mask cleansing for all-character alpha fields with an input mask, the processing
		/// filters, display formatting limited to MaxLength, and the field's case change. Cleansing
		/// errors and formatting errors are returned in separate lists, and a field with no
		/// formatter still gets filtering and case change.
		/// </summary>
		public static CleanAndFormatInputTextResult CleanAndFormatInputTextForDisplay(KfiFieldConfiguration field, string input_text,
			PlaceholderReplacer placeholder_replacer, ILogger logger)
        {
            var formatter = InputTextFormatterFactory.Create(field, logger);

			var substitution_errors = new List<FieldError>();
			var formatting_errors = new List<FieldError>();

			string work_text = input_text;

			if (formatter != null)
			{
				CleanseCaptureTextResult cleanser_result1 = formatter.CleanseCapturedTextBeforeFormat(work_text);
				work_text = cleanser_result1.CleansedText;
				if (cleanser_result1.Errors?.Any() == true)
				{
					substitution_errors.AddRange(cleanser_result1.Errors);
				}

				// The extra pass only applies when the formatter is an AlphaTextFormatter, Format
				// is exactly "All", and an input validation mask exists. It cleanses the
				// already-cleansed text against that mask.
				if (formatter is AlphaTextFormatter
					&& field.Format == "All" && !string.IsNullOrEmpty(field.InputValidationMask))
				{
					// Extra cleaning for value capture  - override Alpha formatter cleaning
					var cleanser_result2 = InputMaskValidator.CleanseCapturedTextBeforeFormat(field.InputValidationMask, work_text);
					work_text = cleanser_result2.CleansedText;
					if (cleanser_result2.Errors?.Any() == true)
					{
						substitution_errors.AddRange(cleanser_result2.Errors);
					}
				}
			}

			// Filters run between cleansing and display formatting, so display formatting and
			// MaxLength apply to the text the filters produce.
			work_text = ApplyProcessingFilters(work_text, field, (v) => placeholder_replacer.Replace(v), logger).NewText;

			if (formatter != null)
			{
				// SECOND STAGE - FINAL DISPLAY FORMATTING

				// Apply display format from field configuration
				var formatter_result3 = formatter.ApplyDisplayFormat(work_text, field.MaxLength);
				work_text = formatter_result3.FormattedText;
				if (formatter_result3.Errors?.Any() == true)
				{
					formatting_errors.AddRange(formatter_result3.Errors);
				}
			}

			// Final support on index case for all fields (Not just Alpha like the above original implementation)
			if (field.IndexCase != CaseChanges.NotSet)
			{
				work_text = TextCase.ChangeTo(work_text, field.IndexCase);
			}

			return new CleanAndFormatInputTextResult
			{
				FormattedText = work_text,
				SubstitutionErrors = substitution_errors,
				FormattingErrors = formatting_errors
			};
		}

		/// <summary>
		/// Rewrites list entries in place to the given case. A NotSet case or a null list leaves
		/// everything as it is.
		/// </summary>
		internal static void CaseChange(CaseChanges case_change, List<string> items)
		{
			if (case_change != CaseChanges.NotSet && items is not null)
			{
				for (int i = 0; i < items.Count; i++)
				{
					items[i] = TextCase.ChangeTo(items[i], case_change);
				}
			}
		}

        /// <summary>
        /// Keeps the partner in step with the main field. If the main field has a list selection,
        /// the partner selects the same index in its parallel list, and it is cleared to no
        /// selection if that index can't be selected. If the main field has no selection, the
        /// partner's list index is cleared and the given text is set as its value.
        /// </summary>
        private static void PartnerFieldSetValue(string text, FieldSourceInformation source_information,
            KfiFieldContext field_context, ref FieldValueManager partner_value_manager)
        {
            if (field_context.State.ListIndex > -1)
            {
                if (!partner_value_manager.SelectListItemAtIndex(field_context.State.ListIndex, source_information))
                {
                    partner_value_manager.SelectListItemAtIndex(-1, FieldSourceInformation.Manual(ManualValueSources.Typed));
                }
            }
            else
            {
                partner_value_manager.SetListIndex(-1);
                partner_value_manager.SetFieldValue(text, source_information);
            }
        }
    }
}

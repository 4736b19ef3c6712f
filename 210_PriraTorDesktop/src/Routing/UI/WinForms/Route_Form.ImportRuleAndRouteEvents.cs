/*
 * Edits the route configuration shown in the route editor form. It imports a single delimited rule
 * line into the current route's rules, lets the user choose which barcode routes take part in
 * forms recognition, and maps tab pages to and from RouteFormTab values. It also handles the
 * buttons and combo boxes for creating, copying, renaming, deleting, saving and running routes.
 * The _isLoading flag is raised around programmatic reloads so that change handlers such as the
 * route and tab selection handlers skip their work. RunRouting_Button_Click keeps the live host in
 * _routeServiceHost and sets _routingIsRunning, which StopRouting_Button_Click and the tab handler
 * depend on. Handlers that create, copy, rename or run a route first call SaveRouteSettings and
 * only continue when it returns true.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using PriraTor.Barcodes.UI.WinForms;
using PriraTor.Core;
using PriraTor.Core.Abstractions;
using PriraTor.Core.AuthorityServer;
using PriraTor.Core.Common;
using PriraTor.Core.Conversion;
using PriraTor.Core.Conversion.Enum;
using PriraTor.Core.Conversion.Images;
using PriraTor.Core.Conversion.Images.Enhancement;
using PriraTor.Core.Conversion.Images.Resize;
using PriraTor.Core.Data;
using PriraTor.Core.Data.Initialisers;
using PriraTor.Core.Data.Models.Extensions;
using PriraTor.Core.Documents;
using PriraTor.Core.Documents.Fields;
using PriraTor.Core.Documents.Models.Entities;
using PriraTor.Core.Documents.Models.Extensions;
using PriraTor.Core.PriratorWebClient;
using PriraTor.Core.PriratorWebClient.Data;
using PriraTor.Core.Forms;
using PriraTor.Core.Integrations.Connector;
using PriraTor.Core.Integrations.Integrator;
using PriraTor.Core.Integrations.TokenService;
using PriraTor.Core.Integrity;
using PriraTor.Core.LocalServer;
using PriraTor.Core.Logging;
using PriraTor.Core.OcrJobs;
using PriraTor.Core.ProcessHost;
using PriraTor.Core.Routing;
using PriraTor.Core.Routing.Model;
using PriraTor.Core.Routing.Queue;
using PriraTor.Core.Routing.Utilities;
using PriraTor.Core.ScannerIo;
using PriraTor.Core.Services.Host.Utilities;
using PriraTor.Core.Settings;
using PriraTor.Core.Settings.Models.Extensions;
using PriraTor.Core.Storage;
using PriraTor.Core.Uploading;
using PriraTor.Core.Uploads;
using PriraTor.Desktop.Barcodes;
using PriraTor.Desktop.Barcodes.UI.WinForms;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Data.Windows;
using PriraTor.Desktop.Data.Windows.RightClickHelpers;
using PriraTor.Desktop.Data.Windows.Safe;
using PriraTor.Desktop.IntegrationConnector.UI.WinForms;
using PriraTor.Desktop.IntegrationConnector.UI.WinForms.Data;
using PriraTor.Desktop.IntegrationConnector.UI.WinForms.Input;
using PriraTor.Desktop.IntegrationConnector.UI.WinForms.Output;
using PriraTor.Desktop.IntegrationConnector.UI.WinForms.Relationships;
using PriraTor.Desktop.IO.Windows;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.Routing.UI.Wpf.RouteEditor;
using PriraTor.Desktop.Routing.UI.WinForms.Cascading;
using PriraTor.Desktop.Routing.UI.WinForms.Controllers.EmailTemplate;
using PriraTor.Desktop.Routing.UI.WinForms.Controllers.Identifiers;
using PriraTor.Desktop.Routing.UI.WinForms.Controllers.Profiling;
using PriraTor.Desktop.Routing.UI.WinForms.Controllers.RouteRule;
using PriraTor.Desktop.Routing.UI.WinForms.Default;
using PriraTor.Desktop.Routing.UI.WinForms.Dlgs;
using PriraTor.Desktop.Routing.UI.WinForms.DownloadsFix;
using PriraTor.Desktop.Routing.UI.WinForms.Rules;
using PriraTor.Desktop.Routing.UI.WinForms.Rules.Events;
using PriraTor.Desktop.Routing.UI.WinForms.Rules.KeywordMatch;
using PriraTor.Desktop.Routing.UI.WinForms.Rules.RuleRunner;
using PriraTor.Desktop.Routing.UI.WinForms.Rules.RuleUtils;
using PriraTor.Desktop.Routing.UI.WinForms.Rules.Status;
using PriraTor.Desktop.Routing.UI.WinForms.Settings;
using PriraTor.Desktop.Routing.UI.WinForms.Validation;
using PriraTor.Desktop.Routing.UI.WinForms.View;
using PriraTor.Desktop.Scanning;
using PriraTor.Desktop.Scanning.ScannerSelection.UI.WinForms;
using PriraTor.Desktop.Settings;
using PriraTor.Desktop.Settings.Forms.UI.WinForms;
using PriraTor.Desktop.ToolBox.Enhance;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Desktop.UI.WinForms.Controls;
using PriraTor.Desktop.UI.WinForms.Imaging;
using PriraTor.Desktop.UploadProviders.UI.WinForms;
using PriraTor.Desktop.Uploads;
using PriraTor.Uploads;
using PriraTor.WebServices.Hosting;
using FluentResults;
using PriraTor.Core.Forms.Data;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using System.Security.Principal;
using System.Linq.Expressions;
using System.Diagnostics;
using PriraTor.Data.Windows;

namespace PriraTor.Desktop.Routing.UI.WinForms
{
	internal partial class Route_Form : FenveTia, IRouteEditorPresenter, IRouteFolderValidator
	{
		/// <summary>
		/// Applies one import line to the current route and returns true when it was applied. The
		/// column numbers in field_columns are 1-based and 0 means the column is absent, so every
		/// read is guarded by "&gt; 0" and uses index minus one. Any rejected or failing line is
		/// logged and returns false.
		/// </summary>
		bool ImportRule(string rule_string, ImportRuleFieldColumns field_columns)
		{
			try
			{
				// Tracks the highest column number requested, so one length check covers every
				// field read later.
				int max_required_index = 0;

				// Splits the raw line into fields and gives up with false if it cannot be read.
				if (!ReadInputLine(rule_string, out string[] field_list)) return false;

				// find the max number of fields we are required to have in our list                                                        
				max_required_index = Math.Max(max_required_index, field_columns.EmailAddress);
				max_required_index = Math.Max(max_required_index, field_columns.EmailMessage);
				max_required_index = Math.Max(max_required_index, field_columns.ExclusionKeywords);
				max_required_index = Math.Max(max_required_index, field_columns.FileType);
				max_required_index = Math.Max(max_required_index, field_columns.MatchingKeywords);
				max_required_index = Math.Max(max_required_index, field_columns.MinimumExcludeCount);
				max_required_index = Math.Max(max_required_index, field_columns.MinimumMatchCount);
				max_required_index = Math.Max(max_required_index, field_columns.OutputDirectoryPath);
				max_required_index = Math.Max(max_required_index, field_columns.RuleName);

				// For example, RuleName=1, MatchingKeywords=2 and OutputDirectoryPath=5 give
				// max_required_index 5. A 4-field line is rejected, while a 5-field line reads the
				// directory from field_list[4].
				if (field_list.Length >= max_required_index)
				{
					// have enough fields, import export rule   
					if (field_columns.RuleName > 0 && string.IsNullOrEmpty(field_list[field_columns.RuleName - 1]))
					{
						// not valid
						LoggingNotification.LogWarningAndShowUser("Skipping line, missing rule name: \n" + rule_string, string.Empty);
						return false;
					}

					if (field_columns.MatchingKeywords > 0 && string.IsNullOrEmpty(field_list[field_columns.MatchingKeywords - 1]))
					{
						// not valid
						LoggingNotification.LogWarningAndShowUser("Skipping line, missing matching keyword: \n" + rule_string, string.Empty);
						return false;
					}

					// The output directory must already exist on disk at import time, otherwise
					// the line is skipped.
					if (field_columns.OutputDirectoryPath > 0 && !Directory.Exists(field_list[field_columns.OutputDirectoryPath - 1]))
					{
						// not valid
						LoggingNotification.LogWarningAndShowUser("Skipping line, invalid output directory: \n" + rule_string, string.Empty);
						return false;
					}
					// The email address check only requires an '@' somewhere in the field, and it
					// applies only when that column is mapped.
					if (field_columns.EmailAddress > 0 && !field_list[field_columns.EmailAddress - 1].Contains("@"))
					{
						// not valid
						LoggingNotification.LogWarningAndShowUser("Skipping line, invalid email address format: \n" + rule_string, string.Empty);
						return false;
					}

					if (!string.IsNullOrEmpty(field_list[field_columns.RuleName - 1]))
					{
						// does rule exist?
						string rule_name = field_list[field_columns.RuleName - 1];
						// Rule names are matched against the route's existing rules, so
						// re-importing a name adds to that rule instead of creating a duplicate.
						if (!this.CurrentRoute.RoutingRules.ContainsName(rule_name))
						{
							// no, create it
							_logger.LogInformation("Creating imported rule: " + rule_name);
							_ = this.CurrentRoute.RoutingRules.AddNew(rule_name);

							// _isLoading is raised while the new rule is made current and its
							// settings are loaded into the controls, so change handlers ignore
							// those programmatic updates.
							this._isLoading = true;
							this.CurrentRoute.CurrentRuleName = rule_name;
							LoadRulesSettings();
							this._isLoading = false;

						}
						else
						{
							// yes, make it the active rule
							_ = this.RuleNames_ComboBox.SafeComboBoxTextSelect_Deprecated(rule_name, ApplicationConstants.DEFAULT_RULE, 0, StringComparison.CurrentCultureIgnoreCase);
						}

						// Every later assignment goes to whichever rule is current after the
						// create or select above.
						var active_rule = this.CurrentRoute.CurrentRule();

						// matching keywords
						if (field_columns.MatchingKeywords > 0)
						{
							// Keywords are stored upper-cased, and a keyword already in the list
							// box is not added again. A null field becomes an empty string.
							string keyword = field_list[field_columns.MatchingKeywords - 1]?.ToUpper() ?? string.Empty;
							if (!KeywordMatch_ListBox.Items.Contains(keyword))
							{
								_logger.LogDebug("Setting MatchingKeywords");
								KeywordMatch_ListBox.Items.Add(keyword);
							}

							// The match threshold is read only when the matching keyword column is
							// also mapped. It is copied as raw text, with no parsing here.
							if (field_columns.MinimumMatchCount > 0)
							{
								_logger.LogDebug("Setting MinimumMatchCount");
								this.KeywordMatchThreshold_TextBox.Text = field_list[field_columns.MinimumMatchCount - 1];
							}
						}

						// exclusion keywords
						if (field_columns.ExclusionKeywords > 0)
						{
							// Exclusion keywords follow the same upper-case, no-duplicate rule as
							// matching keywords.
							string keyword = field_list[field_columns.ExclusionKeywords - 1]?.ToUpper() ?? string.Empty;
							if (!KeywordExclusion_ListBox.Items.Contains(keyword))
							{
								_logger.LogDebug("Setting ExclusionKeywords");
								KeywordExclusion_ListBox.Items.Add(keyword);
							}

							if (field_columns.MinimumExcludeCount > 0)
							{
								_logger.LogDebug("Setting MinimumExcludeCount");
								this.KeywordExclusionThreshold_TextBox.Text = field_list[field_columns.MinimumExcludeCount - 1];
							}
						}

						// setup default values for output tab
						active_rule.OutputOption = new[] { false, false };

						// output directory
						if (field_columns.OutputDirectoryPath > 0)
						{
							_logger.LogDebug("Setting OutputDirectoryPath");
							var directory_path = field_list[field_columns.OutputDirectoryPath - 1];
							// Stores the path through CollapseTargetPathOrEmptyIfDefault instead
							// of the raw text. The flag on the next line is still based on the raw
							// field.
							active_rule.TargetPath = _routeDefaultValues.CollapseTargetPathOrEmptyIfDefault(directory_path);
							active_rule.OutputOption[0] = !string.IsNullOrWhiteSpace(field_list[field_columns.OutputDirectoryPath - 1]);
						}

						// settle down email address
						if (field_columns.EmailAddress > 0)
						{
							_logger.LogDebug("Setting EmailAddress");
							active_rule.EmailToAddress = field_list[field_columns.EmailAddress - 1];
							active_rule.OutputOption[1] = !string.IsNullOrWhiteSpace(field_list[field_columns.EmailAddress - 1]);
						}

						// setup email message
						if (field_columns.EmailMessage > 0)
						{
							_logger.LogDebug("Setting EmailMessage");
							// The email message is stored through the rule's helper, which is also
							// given the application name.
							active_rule.SetTargetEmailMessageOrEmptyIfDefault(ApplicationInstance.ApplicationInfo.ApplicationName, field_list[field_columns.EmailMessage - 1]);
						}

						// setup file type
						if (field_columns.FileType > 0)
						{
							string output_format = field_list[field_columns.FileType - 1];
							// Only "PDF" and "TSPDF" count as text-searchable, matched
							// case-insensitively as whole strings.
							bool textSearchable = output_format.IsMatchNoThrow("^(PDF|TSPDF)$", RegexOptions.IgnoreCase, this._logger);
							// "PDF", "IOPDF" and "TSPDF" all produce PDF output. For example,
							// "iopdf" gives PDF with UseTextSearchablePdf false, and "TSPDF" gives
							// PDF with it true. Any other value, such as "JPG" or an empty field,
							// gives TIFF and leaves UseTextSearchablePdf unchanged.
							string output_ext = output_format.IsMatchNoThrow("^(PDF|IOPDF|TSPDF)$", RegexOptions.IgnoreCase, this._logger) ? "PDF" : "TIF";// treat all PDFs the same

							switch (output_ext)
							{
								case "PDF":
									active_rule.OutputFileType = global::PriraTor.Configuration.Models.OutputFileTypes.PDF;
									active_rule.UseTextSearchablePdf = textSearchable;
									break;
								default:
									active_rule.OutputFileType = global::PriraTor.Configuration.Models.OutputFileTypes.TIFF;
									break;
							}
						}

						// Clears the output property grid and refreshes the keyword and rules-tab
						// controls before the rule is saved, so the form and the saved rule both
						// reflect the import.
						RuleOutputOptions_PropertyGrid.Clear();
						UpdateKeywordControls();
						EnableRulesTabControls();
						SaveRuleSettings(active_rule);
					}
					return true;
				}
				else
				{
					// Reached when the line has fewer fields than the highest mapped column
					// number.
					LoggingNotification.LogWarningAndShowUser("Skipping line, invalid number of fields: \n" + rule_string, string.Empty);
					return false;
				}
			}
			catch (Exception ex)
			{
				// Exceptions, such as an index that falls outside the field list, are logged and
				// reported as a failed import instead of propagating.
				_logger.LogError("{ex}", ex);
				return false;
			}
		}

		/// <summary>
		/// Shows a multi-select list of eligible routes and, on OK, stores the chosen routes and
		/// the rotation-check answer on the current route. If no route is eligible, only a warning
		/// is shown.
		/// </summary>
		void SelectRecognitionRoutes()
		{
			try
			{
				string[] available_routes = GetRoutesWithRecognitionKFIs();
				if (available_routes.Any())
				{
					using (ChooseFromList_Form dlg = new ChooseFromList_Form(_appContext, _logger))
					{
						// Captures the current rotation setting so the Yes/No prompt later
						// defaults to it.
						bool check_rotated_docs = CurrentRoute.RecognitionRotate;
						string[] selected_routes = CurrentRoute.RecognitionRoutes.Select(r => r.Name).ToArray();
						if (selected_routes.Length > 0)
						{
							// ensure there are no selected routes which do not have a recognition KFI
							selected_routes = selected_routes.Where(selected_route =>
							{
								// Previous selections are kept only if they still appear among the
								// eligible routes, compared case-insensitively. Stale names are
								// logged and dropped before the dialog opens.
								if (available_routes.Contains(selected_route, StringComparer.CurrentCultureIgnoreCase))
									return true;

								_logger.LogWarning("Removing selection '" + selected_route + "' - route could not be found");
								return false;
							}).ToArray();
						}
						// The dialog writes the user's choice back into selected_routes through
						// its out parameter. Nothing on the route changes unless the user confirms
						// with OK.
						if (dlg.ShowChooseFromListForm("Select Recognition Routes", "Select Recognition Routes", available_routes, selected_routes, true, "Select Recognition Jobs", out selected_routes, this, ApplicationInstance.ApplicationInfo.ApplicationName) == DialogResult.OK)
						{
							// ask user if we should check for rotated docs
							MessageBoxDefaultButton default_button = (check_rotated_docs ? MessageBoxDefaultButton.Button1 : MessageBoxDefaultButton.Button2);
							check_rotated_docs = (MessageBox.Show(this, "Check for rotated documents during forms recognition?", "Check for Rotated Documents?", MessageBoxButtons.YesNo, MessageBoxIcon.Question, default_button) == DialogResult.Yes);
							CurrentRoute.RecognitionRotate = check_rotated_docs;

							// Each chosen name becomes a reference holding the route's
							// configuration Uid, or an empty string when the route lookup or its
							// Uid yields null.
							CurrentRoute.RecognitionRoutes = selected_routes.Select(name => new global::PriraTor.Configuration.Models.NamedObjectReference<global::PriraTor.Configuration.Models.RouteConfiguration>
							{
								Name = name,
								Uid = _appContext.AppConfig.Routes[name]?.Meta.Uid
								?? string.Empty
							}).ToList();
						}
					}
				}
				else
				{
					LoggingNotification.LogWarningAndShowUser("There are currently no Routes which are linked to recognition KFIs.\nRecognition KFIs can be created by selecting the \"Use as Form ID\" option for rego points", "No Recognition Routes Available");
				}
			}
			catch (Exception ex)
			{
				_logger.LogError("{ex}", ex);
			}
		}
		/// <summary>
		/// Iterates through all routes and returns a list of those routes which
		/// have a recognition KFI type assigned
		/// </summary>
		/// <returns></returns>
		string[] GetRoutesWithRecognitionKFIs()
		{
			// Returns the names of routes whose mode is Barcode, whose KFI name exists in the
			// configuration and whose KFI has recognition points. Routes that fail any of these
			// checks are left out.
			_logger.LogInformation("Finding Routes with Recognition KFI");
			List<string> result = new List<string>();
			foreach (global::PriraTor.Configuration.Models.RouteConfiguration route_setting in _appContext.AppConfig.Routes)
			{
				if (route_setting.RoutingType == global::PriraTor.Configuration.Models.RoutingModes.Barcode &&
					_appContext.AppConfig.Kfis.ContainsName(route_setting.Kfi.Name) &&
					PriraTor.Core.Settings.Models.Extensions.KfiExtensions.HasRecognitionPoints(_appContext.AppConfig.Kfis[route_setting.Kfi.Name]))
				{
					_logger.LogDebug("Detected Route with Recognition KFI - " + route_setting.Name);
					result.Add(route_setting.Name);
				}
			}
			return result.ToArray();
		}
		/// <summary>
		/// Maps the selected tab page to its RouteFormTab value by comparing page instances. If no
		/// page matches, for example when nothing is selected, the result is None.
		/// </summary>
		RouteFormTab GetSelectedTab()
		{
			if (Main_TabControl.SelectedTab == Mode_TabPage)
			{
				return RouteFormTab.Mode;
			}
			else if (Main_TabControl.SelectedTab == Import_TabPage)
			{
				return RouteFormTab.Import;
			}
			else if (Main_TabControl.SelectedTab == Enhancement_TabPage)
			{
				return RouteFormTab.Enhancement;
			}
			else if (Main_TabControl.SelectedTab == Profiling_TabPage)
			{
				return RouteFormTab.Profiling;
			}
			else if (Main_TabControl.SelectedTab == Rules_TabPage)
			{
				return RouteFormTab.Rules;
			}
			else if (Main_TabControl.SelectedTab == Logging_TabPage)
			{
				return RouteFormTab.Logging;
			}
			else if (Main_TabControl.SelectedTab == Cascading_TabPage)
			{
				return RouteFormTab.Cascading;
			}
			else if (Main_TabControl.SelectedTab == Processing_TabPage)
			{
				return RouteFormTab.Processing;
			}
			else if (Main_TabControl.SelectedTab == Ocr_TabPage)
			{
				return RouteFormTab.Ocr;
			}
			else if (Main_TabControl.SelectedTab == Schedule_TabPage)
			{
				return RouteFormTab.Schedule;
			}
			else if (Main_TabControl.SelectedTab == Identifiers_TabPage)
			{
				return RouteFormTab.Identifiers;
			}
			return RouteFormTab.None;
		}
		/// <summary>
		/// Selects the page for the given value only if that page is currently visible. A hidden
		/// page, or None, leaves the current selection unchanged.
		/// </summary>
		void SelectTab(RouteFormTab tab)
		{
			if (tab == RouteFormTab.Mode && Main_TabControl.TabIsVisible(Mode_TabPage)) Main_TabControl.SelectedTab = Mode_TabPage;
			if (tab == RouteFormTab.Import && Main_TabControl.TabIsVisible(Import_TabPage)) Main_TabControl.SelectedTab = Import_TabPage;
			if (tab == RouteFormTab.Enhancement && Main_TabControl.TabIsVisible(Enhancement_TabPage)) Main_TabControl.SelectedTab = Enhancement_TabPage;
			if (tab == RouteFormTab.Profiling && Main_TabControl.TabIsVisible(Profiling_TabPage)) Main_TabControl.SelectedTab = Profiling_TabPage;
			if (tab == RouteFormTab.Rules && Main_TabControl.TabIsVisible(Rules_TabPage)) Main_TabControl.SelectedTab = Rules_TabPage;
			if (tab == RouteFormTab.Logging && Main_TabControl.TabIsVisible(Logging_TabPage)) Main_TabControl.SelectedTab = Logging_TabPage;
			if (tab == RouteFormTab.Cascading && Main_TabControl.TabIsVisible(Cascading_TabPage)) Main_TabControl.SelectedTab = Cascading_TabPage;
			if (tab == RouteFormTab.Processing && Main_TabControl.TabIsVisible(Processing_TabPage)) Main_TabControl.SelectedTab = Processing_TabPage;
			if (tab == RouteFormTab.Ocr && Main_TabControl.TabIsVisible(Ocr_TabPage)) Main_TabControl.SelectedTab = Ocr_TabPage;
			if (tab == RouteFormTab.Schedule && Main_TabControl.TabIsVisible(Schedule_TabPage)) Main_TabControl.SelectedTab = Schedule_TabPage;
			if (tab == RouteFormTab.Identifiers && Main_TabControl.TabIsVisible(Identifiers_TabPage)) Main_TabControl.SelectedTab = Identifiers_TabPage;
		}
		/// <summary>
		/// Parses the text, falls back to the default when parsing fails, then clamps the value.
		/// For example, with default 5 and range 1 to 10, "abc" gives "5", "42" gives "10" and "-3"
		/// gives "1". The max is applied last, so it wins if min exceeds max.
		/// </summary>
		string FormatIntegerPropertyValue(string input_string, int default_value, int min_value, int max_value)
		{
			if (!int.TryParse(input_string, out int value)) value = default_value;
			value = Math.Max(min_value, value);
			value = Math.Min(max_value, value);
			return $"{value}";
		}
		/// <summary>
		/// Uses the same parse, default and clamp steps as the integer version, using the current
		/// culture. The result is formatted to two decimals, so "2.5" gives "2.50".
		/// </summary>
		string FormatDecimalPropertyValue(string input_string, decimal default_value, decimal min_value, decimal max_value)
		{
			if (!decimal.TryParse(input_string, out decimal value)) value = default_value;
			value = Math.Max(min_value, value);
			value = Math.Min(max_value, value);
			return $"{value:0.00}";
		}
		void CascadedRoutes_ComboBox_TextChanged(object sender, EventArgs e)
		{
			// Keeps the tooltip in step with the selected text, because a long value may be cut
			// off in the box.
			Main_ToolTip.SetToolTip(CascadedRoutes_ComboBox, CascadedRoutes_ComboBox.Text + "\n\nSelect a route type from this list");
		}
		void KFI_ComboBox_TextChanged(object sender, EventArgs e)
		{
			Main_ToolTip.SetToolTip(KFI_ComboBox, KFI_ComboBox.Text + "\n\nSelect the KFI to use with this route");
		}
		void RouteName_ComboBox_TextChanged(object sender, EventArgs e)
		{
			Main_ToolTip.SetToolTip(RouteName_ComboBox, RouteName_ComboBox.Text + "\n\nSelect from the list of available routes");
		}
		void FixedPageCount_TextBox_KeyPress(object sender, KeyPressEventArgs e)
		{
			sender.AllowDigitsOnly(e);
		}
		/// <summary>
		/// Opens the barcode settings dialog modally for separator settings on the current route,
		/// supplying a placeholder replacer built for that route. The dialog's result is not
		/// examined.
		/// </summary>
		void BarcodeDetectionSettings_Button_Click(object sender, EventArgs e)
		{
			try
			{
				using (BarcodeSettings_Form frm = new BarcodeSettings_Form(_appContext, _logger))
				{
					_logger.LogDebug("Showing BarcodeSettings_Form");
                    BarcodeSettings_Form.ShowReasons reason = BarcodeSettings_Form.ShowReasons.RoutingSeparators;
                    RoutePlaceholderReplacerFactory routePlaceholderReplacerFactory = new RoutePlaceholderReplacerFactory(_appContext, _logger);
                    frm.ShowDialog(this, reason, null, CurrentRoute, null, 0, routePlaceholderReplacerFactory.Create(CurrentRoute));
                    _logger.LogDebug("Closed BarcodeSettings_Form");
				}
			}
			catch (Exception ex)
			{
				_logger.LogError("{ex}", ex);
			}
		}
		void CascadedRoutes_ComboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			try
			{
				// Ignores programmatic changes made during loading and index 0, the "(None)"
				// entry. Resetting to 0 below therefore re-enters this handler without repeating
				// the checks.
				if (!_isLoading && CascadedRoutes_ComboBox.SelectedIndex > 0)
				{
					// return false if user is attempting to cascade to itself or current route results in circular reference

					var cascaded_to_route_name = CascadedRoutes_ComboBox.Text;
					// string.Compare here is culture-sensitive and case-sensitive. Equal names are
					// treated as a self-reference, and any other name goes through the cycle
					// check.
					if (string.Compare(cascaded_to_route_name, CurrentRoute.Name) != 0)
					{
						var cascaded_to_route = _appContext.AppConfig.Routes[cascaded_to_route_name];

						// Asks the cycle query whether the chosen target route leads back to the
						// current route's name. A true result is treated as a circular reference.
						var check_for_cycle_result = new PriraTor.Core.Routing.CircularReferenceQuery(_appContext, _logger).Execute(cascaded_to_route, CurrentRoute.Name);

						if (check_for_cycle_result)
						{
							_ = MessageBox.Show(@"Cascading the route " + CurrentRoute.Name + " to " + cascaded_to_route_name + " will cause a circular reference. It's Cascaded route value has now been reset to (None)",
								string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Warning);
							CascadedRoutes_ComboBox.SelectedIndex = 0;
						}

					}
					else
					{
						_ = MessageBox.Show("The route " + CurrentRoute.Name + " cannot point to itself", string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Warning);
						CascadedRoutes_ComboBox.SelectedIndex = 0;
					}
				}
			}
			catch (Exception ex)
			{
				_logger.LogError("{ex}", ex);
			}
		}
		/// <summary>
		/// Reloads the form for the newly selected route. _isLoading is raised so that control
		/// changes made by the load, including this handler firing again, are ignored.
		/// </summary>
		void RouteName_ComboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (!_isLoading)
			{
				this._isLoading = true;
				LoadRouteSettings();
				this._isLoading = false;
			}
		}
		void Save_Button_Click(object sender, EventArgs e)
		{
			SaveRouteSettings();
		}
		void Close_Button_Click(object sender, EventArgs e)
		{
			// Closes with Cancel and does not save, so unsaved edits are not written by this
			// handler.
			DialogResult = DialogResult.Cancel;
			Close();
		}

		void NewRoute_Button_Click(object sender, EventArgs e)
		{
			try
			{
				// SaveRouteSettings returns false when the current route fails validation or is
				// cancelled. In that case no new route is created.
				if (SaveRouteSettings()) // save current route first (if validated)
				{
					CreateRoute(string.Empty); // new route (no copy)
				}
			}
			catch (Exception ex)
			{
				_logger.LogError("{ex}", ex);
			}
		}
		private void CopyRoute_Button_Click(object sender, EventArgs e)
		{
			try
			{
				if (SaveRouteSettings()) // save current route first (if validated)
				{
					// Passes the current route name so the new route starts as a copy, whereas New
					// passes an empty string.
					CreateRoute(RouteName_ComboBox.Text); // new route (copy current)
				}
			}
			catch (Exception ex)
			{
				_logger.LogError("{ex}", ex);
			}
		}
		private void DeleteRoute_Button_Click(object sender, EventArgs e)
		{
			try
			{
				// Deleting does not save first, unlike New, Copy and Rename.
				DeleteRoute(RouteName_ComboBox.Text);
			}
			catch (Exception ex)
			{
				_logger.LogError("{ex}", ex);
			}
		}
		private void RenameRoute_Button_Click(object sender, EventArgs e)
		{
			try
			{
				if (SaveRouteSettings()) // save current route first (if validated)
				{
					RenameRoute(RouteName_ComboBox.Text); // rename current route
				}
			}
			catch (Exception ex)
			{
				_logger.LogError("{ex}", ex);
			}
		}
		void Explorer_Button_Click(object sender, EventArgs e)
		{
			try
			{
				// Placeholders in the import path are replaced for the current route before the
				// folder is checked and opened.
				var placeholderReplacer = new RoutePlaceholderReplacerFactory(_appContext, _logger).Create(CurrentRoute);
				string directory = placeholderReplacer.Replace(ImportPath_TextBox.Text);

				if (!ValidateAndCreateFolderPath(directory, "Inbound Directory")) return;

                new LaunchExplorer(_logger).OpenPath(directory);
			}
			catch (Exception ex)
			{
				_logger.LogError("{ex}", ex);
			}
		}
		void ViewErrorLog_Button_Click(object sender, EventArgs e)
		{
			try
			{
				var placeholderReplacer = new RoutePlaceholderReplacerFactory(_appContext, _logger).Create(CurrentRoute);
				string directory = placeholderReplacer.Replace(ErrorPath_TextBox.Text);

				if (!ValidateAndCreateFolderPath(directory, "Error Folder")) return;

				// Looks for error.log in a subfolder named after today's local date in yyyyMMdd
				// form, under the resolved error folder.
				string log_file_path = Path.Combine(directory, DateTime.Today.ToString("yyyyMMdd"), "error.log");

				_logger.LogDebug("Error file path = {log_file_path}", log_file_path);

				if (File.Exists(log_file_path))
				{
					_logger.LogDebug("Starting Notepad. Args=" + log_file_path);
					// Opens the log in Notepad. The process handle is discarded and not awaited.
					_ = Process.Start(@"notepad.exe", log_file_path);
				}
				else
				{
					_ = MessageBox.Show("Error.log has not been created yet", ApplicationInstance.ApplicationInfo.ApplicationInstanceName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
			}
			catch (Exception ex)
			{
				_logger.LogError("{ex}", ex);
			}
		}
		void ViewAuditLog_Button_Click(object sender, EventArgs e)
		{
			try
			{
				var placeholderReplacer = new RoutePlaceholderReplacerFactory(_appContext, _logger).Create(CurrentRoute);
				string directory = placeholderReplacer.Replace(LoggingPath_TextBox.Text);

				if (!ValidateAndCreateFolderPath(directory, "Logging Folder")) return;

				// Uses the same dated-subfolder layout as the error log, with audit.log under the
				// resolved logging folder.
				string log_file_path = Path.Combine(directory, DateTime.Today.ToString("yyyyMMdd"), "audit.log");

				_logger.LogDebug("Audit file path = {log_file_path}", log_file_path);

				if (File.Exists(log_file_path))
				{
					_logger.LogDebug("Starting Notepad. Args={log_file_path}", log_file_path);
					_ = Process.Start(@"notepad.exe", log_file_path);
				}
				else
				{
					_ = MessageBox.Show("Audit.log has not been created yet", ApplicationInstance.ApplicationInfo.ApplicationInstanceName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
			}
			catch (Exception ex)
			{
				_logger.LogError("{ex}", ex);
			}
		}
		/// <summary>
		/// Saves the route, refuses to start while unrecoverable errors are recorded, then runs the
		/// route service host until it finishes. Nested finally blocks restore dialogs, the running
		/// flag, the host field and the form layout even if the run throws. Because this is an
		/// async void handler, every exception is caught here.
		/// </summary>
		async void RunRouting_Button_Click(object sender, EventArgs e)
		{
			try	
			{
				if (!SaveRouteSettings())
				{
					// user has cancelled
					_logger.LogDebug("User clicked RunRouting_Button");
					return;
				}

				// prior to starting routing, ensure there are no un-recoverable errors outstanding
				if (ApplicationInstance.Errors.UnrecoverableErrors.Count > 0)
				{
					LoggingNotification.LogWarningAndShowUser("Unable to run routing, unrecoverable errors were detected. Please restart PriraTor to correct this problem.", string.Empty);
					return;
				}

				// Switches the form into its running layout, and the outer finally switches it
				// back using _restrictedMode. Selecting the Processing tab afterwards is ignored
				// by the tab handler because _routingIsRunning is set.
				SetupForm(true, true);
				try
				{
					// make sure we are displaying the correct panel
					Main_TabControl.SelectedTab = Processing_TabPage;

					// setup start date/time label
					StartDateTimeValue_Label.Text = DateTime.Now.ToString();


					// configure application object
					ApplicationInstance.SuppressDialogs = true;
					try
					{
						// set up adapter to receive events from RouteService and pass on to this form
						var route_form_route_event_sink = new RouteFormRouteEventSink(this, _logger);
						// The event sink passes route service events to this form, and both
						// objects are handed to the host factory.
						var route_form_host_lifetime = new RouteFormHostLifetime();

						_routingIsRunning = true;
						// The host is kept in _routeServiceHost so the Stop button can reach it
						// while RunAsync is awaited on the UI thread.
						using (_routeServiceHost = _routeServiceHostFactory.Create(route_form_route_event_sink, route_form_host_lifetime))
						{
							// Server-style authority client options apply only for the duration of
							// the run and are restored in finally whether RunAsync completes or
							// throws.
							_appContext.AuthorityServer.OverrideDefaultClientFactoryOptions(AuthorityServerClientFactoryOptionsDefaults.ForServer());
							try
							{
								await _routeServiceHost.RunAsync();
							}
							finally
							{
								_appContext.AuthorityServer.RestoreDefaultClientFactoryOptions();
							}
						}
					}
					finally
					{
						// Turns dialogs back on, clears the running flag and drops the host
						// reference, in that order, after the host has been disposed.
						ApplicationInstance.SuppressDialogs = false;
						_routingIsRunning = false;
						_routeServiceHost = null;
					}
				}
				finally
				{
					SetupForm(_restrictedMode, false);
				}
			}
			catch (Exception exc)
			{
				_logger.LogError("{ex}", exc);
			}
		}
		async void StopRouting_Button_Click(object sender, EventArgs e)
		{
			try
			{
				_logger.LogDebug("User clicked StopRouting_Button");
				// StopAsync is started on a thread-pool task with no cancellation. RunAsync then
				// completes and the run handler's cleanup follows.
				await Task.Run(() => _routeServiceHost.StopAsync(CancellationToken.None));
			}
			catch (Exception exc)
			{
				_logger.LogError("{ex}", exc);
			}
		}
		async void Main_TabControl_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Tab changes during loading or routing are ignored, so _lastSelectedTab keeps the
			// user's last choice and not the Processing tab forced by a run.
			if (_isLoading) return;
			if (_routingIsRunning) return;

			_lastSelectedTab = GetSelectedTab();

			// So far this is only required for IDs, we pre-load it everytime the window is opened so this is just if the
			// users needs to check any changes they may have made to the list in the Console before Routing is restarted.
			if (_lastSelectedTab == RouteFormTab.Identifiers)
			{
				// The server ID lists are reloaded each time the Identifiers tab is chosen, so
				// changes made elsewhere show up without reopening the form.
				await RefreshServerIDComboBoxes();
			}

		}
		void EditNotes_Button_Click(object sender, EventArgs e)
		{
			using (var notes_form = new NotesEditor_Dialog(_appContext, _logger))
			{
				string notes = CurrentRoute.Notes;
				// The notes are passed by reference and copied back to the route only when the
				// editor returns OK. Cancelling leaves the route's notes unchanged.
				if (notes_form.ShowNotesEditor(this, CurrentRoute.Name, ref notes) == DialogResult.OK)
				{
					CurrentRoute.Notes = notes;
				}
			}
		}
    }
}

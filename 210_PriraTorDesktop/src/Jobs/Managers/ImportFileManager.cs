/*
 * Lets the user pick files to import into a job, either through a file-open dialog or from an
 * integration (a connector profile first, then a plugin), and packages the choice as an
 * ImportFileSelectionResult. SelectFileToImport drives the flow: it builds dialog filters with
 * AddFileTypesToOpenFileDialog and, when several files are picked, asks how to combine them via
 * ShowJobCombinePrompt, which wraps ShowCombinePrompt. The prompts write the last combine action
 * back to the job and the last order to the app configuration. A successful integration import
 * stores its document references on the app context. Exceptions are logged and returned in the
 * result rather than thrown.
 */
using PriraTor.Configuration.Models;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Core.Abstractions.Integrations;
using PriraTor.Core.Common;
using PriraTor.Core.Integrations;
using PriraTor.Core.Integrations.Connectors;
using PriraTor.Core.Integrations.Connectors.Commands;
using PriraTor.Core.Integrations.Plugins;
using PriraTor.Core.IO;
using PriraTor.Desktop.Dialogs;
using PriraTor.Desktop.Integrations.Connectors;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.Settings.Models.Extensions;
using PriraTor.Integrations.Plugins;
using PriraTor.IO;
using PriraTor.Placeholders;
using PriraTor.Windows.Native;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using AppContext = PriraTor.Core.Common.AppContext;


namespace PriraTor.Desktop.Jobs.Managers
{
	internal static class ImportFileManager
	{
		public static ImportFileSelectionResult SelectFileToImport(JobConfiguration job, AppContext app_context, PlaceholderReplacer placeholder_replacer, bool import_from_edrms, IWin32Window owner, ILogger logger)
		{
			string error_message = default;
			try
			{
				var result = new ImportFileSelectionResult();
				var combine_order = CombineFileOrders.None;
				var combine_action = CombineFileActions.OK;
				IIntegrationDocumentReferences document_references = null;
				string initial_file = string.Empty;
				List<string> import_files = new List<string>();

				if (import_from_edrms)
				{
					// Only the first enabled connector profile is used, because each of its three
					// outcomes returns; if none is enabled, the plugin route below runs.
					foreach (ImportConnectorProfile profile in job.ImportFileConnectorProfiles)
					{
						if (profile.Enabled == false)
							continue;

						var ui_context = WinFormsConnectorUIContextFactory.Create(owner, logger);
						var executor_factory = app_context.ConnectorServices.CreateConnectorActionExecutorFactory();
						var temp_folder = PathUtil.Combine(ApplicationInstance.TempFolder, "Integrations");
						System.IO.Directory.CreateDirectory(temp_folder);
						var connector_result = ConnectorsUtil.ImportFileFromConnector(executor_factory, job, profile, temp_folder, placeholder_replacer, ui_context, logger);
						if (connector_result.Result == ActionProviderResult.Ok)
						{
							// Success returns at once with a single file and the connector's
							// references; no combine prompt or sorting applies.
							app_context.DocumentReferences = connector_result.DocumentReferences;
							return new ImportFileSelectionResult
							{
								ImportFileDetails = new ImportFileDetails
								{
									ImportFilePath = connector_result.ImportedDocumentPath,
									FilePaths = new string[] { connector_result.ImportedDocumentPath },
									ImportingFromEdrms = true,
									DocumentReferences = connector_result.DocumentReferences
								}
							};
						}
						else if (connector_result.Result == ActionProviderResult.Cancel)
						{
							return new ImportFileSelectionResult { UserCancelled = true };
						}
						else
						{
							// A connector failure is shown to the user and reported as an
							// exception, not as a cancel.
							LoggingNotification.LogWarningAndShowUser(connector_result.ErrorMessage, "Import Failed");
							return new ImportFileSelectionResult { Exception = new Exception(connector_result.ErrorMessage) };
						}
					}

					var imported_file_path = string.Empty;

					// With IntegrationType "NONE" (any case) nothing is imported and
					// imported_file_path stays empty, so the result below is a cancel.
					if (!string.Equals(job.IntegrationType, "NONE", StringComparison.CurrentCultureIgnoreCase))
					{
						if (job.ImportFromEdrms && string.Equals(job.IntegrationType, "TRIM43", StringComparison.CurrentCultureIgnoreCase))
						{
							// Builds the name shown in the warning, e.g. "TRIM43" becomes "TRIM
							// Captura 4.3"; no file is imported, so this also ends as a cancel.
							var plugin_name = Regex.Replace(job.IntegrationType ?? string.Empty, "TRIM43", "TRIM Captura 4.3", RegexOptions.IgnoreCase);
							LoggingNotification.LogWarningAndShowUser($"Unable to use plugin '{plugin_name}' - it is either missing or unlicenced.", $"Failed to import from {plugin_name}");
						}
						else
						{
							// The plugin must be registered and pass the IncludeExports filter;
							// otherwise only a warning is logged and the selection ends as a
							// cancel.
							if (job.ImportFromEdrms && app_context.Integrations.Plugins.IdExistsFiltered(job.IntegrationType, PluginFilters.IncludeExports))
							{
								var plugin = app_context.Integrations.Plugins.ItemById(job.IntegrationType);
								var context = app_context.PluginServices.CreateContext(plugin.Id, false, owner?.Handle ?? IntPtr.Zero, placeholder_replacer, job.PluginSettings.SystemProperties,
									job.FilesToImport, job.FilesToDelete);
								document_references = new IntegrationDocumentReferences(plugin.DisplayName);

								var temp_folder = PathUtil.Combine(ApplicationInstance.TempFolder, "Integrations");
								System.IO.Directory.CreateDirectory(temp_folder);

								var result_code = PluginsUtil.ImportFromPlugin(context, temp_folder, app_context, job, app_context.Integrations.Plugins, document_references, logger,
									out imported_file_path, out error_message);

								// Codes: 1 success, 0 cancel, negative error. The flag set here is
								// overridden below whenever a path came back, and an error with no
								// path ends as a cancel.
								if (result_code == 1) // succeeded.
								{
									app_context.DocumentReferences = document_references;
								}
								else if (result_code == 0) // cancel.
								{
									result.UserCancelled = true;
								}
								else if (result_code < 0) // error.
								{
									LoggingNotification.LogWarningAndShowUser(error_message, $"Import From {plugin.DisplayName} Failed");
								}
							}
							else
							{
								logger.LogWarning("Unable to import from Integration, destination type is missing or does not support importing");
							}
						}
					}

					// The outcome rests on the path alone: any non-empty path counts as a
					// selection, an empty one as a cancel.
					if (!string.IsNullOrEmpty(imported_file_path))
					{
						initial_file = imported_file_path;

						import_files.Add(initial_file);
						result.UserCancelled = false;
					}
					else
					{
						result.UserCancelled = true;
					}
				}
				else
				{
					using (var file_dialog = new OIFileDialog(FileDialogTypes.Open, false))
					{
						// FilesToImport is a '|'-separated pattern list, e.g. "*.tif|*.pdf"; null
						// gives one empty entry, which the filter builder drops.
						var import_file_types = (job.FilesToImport ?? string.Empty).Split('|');

						AddFileTypesToOpenFileDialog(file_dialog, import_file_types, app_context, logger);
						file_dialog.DefaultFilter = 0;
						file_dialog.DefaultExtension = ".tif";
						file_dialog.Title = "Import Image";
						file_dialog.DirectoryPath = placeholder_replacer.Replace(job.GetDefInputDirectoryOrDefault(app_context));
						file_dialog.AllowMultiSelect = true;

						if (file_dialog.ShowDialog(owner) == DialogResult.OK)
						{
							result.UserCancelled = false;
							// FilePaths holds every selected file and FilePath the one kept as
							// ImportFilePath; a null FilePaths counts as no files.
							import_files.AddRange(file_dialog.FilePaths ?? Enumerable.Empty<string>());
							initial_file = file_dialog.FilePath;

							foreach (var file in import_files)
							{
								logger.LogInformation($"'{file}' was selected for import");
							}

							// The combine prompt appears only for two or more files; a single file
							// keeps the OK action and order None.
							if (import_files.Count() > 1)
							{
								logger.LogInformation($"Prompting for combine action for {import_files.Count()} files");

								var combine_file_result = ShowJobCombinePrompt(job, import_files.Count(), app_context, owner, logger);

								if (combine_file_result != null)
								{
									combine_action = combine_file_result.CombineFileAction;
									combine_order = combine_file_result.CombineFileOrder;
								}
								else
								{
									// Closing the combine prompt cancels the whole import even
									// though files were picked.
									result.UserCancelled = true;
								}
							}
						}
						else
						{
							result.UserCancelled = true;
						}
					}
				}

				if (result.UserCancelled == false)
				{
					// The paths go through SortSelectedFilesForCombining with the chosen order,
					// which stays None for a single file or an integration import.
					result.ImportFileDetails = new ImportFileDetails
					{
						ImportFilePath = initial_file,
						FilePaths = FileSystemUtil.SortSelectedFilesForCombining(import_files, combine_order, logger).ToArray(),
						ImportingFromEdrms = import_from_edrms,
						DocumentReferences = document_references,
						CombineFileAction = combine_action,
						CombineOrder = combine_order
					};

				}

				return result;
			}
			catch (Exception ex)
			{
				logger.LogError(ex, ex.ToString());
				return new ImportFileSelectionResult { Exception = ex };
			}
		}

		/// <summary>
		/// Adds filters in this order: All Files, one entry per name-wildcard pattern, an All
		/// Documents entry joining the rest, then one entry per type. Returns false only after
		/// catching and logging an exception.
		/// </summary>
		public static bool AddFileTypesToOpenFileDialog(OIFileDialog file_dialog, IEnumerable<string> import_file_types, AppContext app_context, ILogger logger)
		{
			try
			{
				// Blank entries are dropped and the rest upper-cased and de-duplicated, so the
				// case labels and license regexes below only need upper-case forms; an empty list
				// falls back to "*.*".
				var file_types = import_file_types.Where(t => !string.IsNullOrWhiteSpace(t)).Select(t => t.ToUpper()).Distinct().ToList();

				if (file_types.Count == 0)
					file_types.Add("*.*");

				// Without the office or email license those extensions are removed; if this
				// empties the list, no filter is added at all.
				if (app_context.License.LicensedForOfficeCapture == false)
					file_types = file_types.Where(t => !Regex.IsMatch(t, @"\.(DOC|DOCX|DOCM|XLS|XLSX|XLSM|PPT|PPTX|PPTM|ODT|OTT|ODS|OTS|ODP|OTP)$")).ToList();

				if (app_context.License.LicensedForEmailCapture == false)
					file_types = file_types.Where(t => !Regex.IsMatch(t, @"\.(EML|MSG)$")).ToList();

				// "*.*" and ".*" both become one All Files entry and are removed so they don't
				// reach the later entries.
				if (file_types.Contains("*.*") || file_types.Contains(".*"))
				{
					file_dialog.AddFileType("All Files", "*.*");
					file_types.Remove("*.*");
					file_types.Remove(".*");
				}

				// Patterns ending in ".*" match any extension for a name, e.g. "SCAN.*" becomes
				// "All SCAN Files"; they are then removed from the list.
				file_types
					.Where(t => t.EndsWith(".*"))
					.ToList().ForEach(t => file_dialog.AddFileType($"All {t.Substring(0, t.Length - 2)} Files", t));

				file_types = file_types.Where(t => !t.EndsWith(".*")).ToList();

				if (file_types.Any())
				{
					// One combined filter for all remaining patterns, e.g. "*.TIF;*.PDF".
					file_dialog.AddFileType("All Documents", string.Join(";", file_types));
				}

				var tiffs_added = false;
				var jpegs_added = false;

				// One filter per pattern in list order; TIF/TIFF and JPG/JPEG each share one
				// entry, added at the first of the pair seen, and the flags stop the second adding
				// it again.
				foreach (var file_type in file_types)
				{
					switch (file_type)
					{
						case "*.TIF":
						case "*.TIFF":
							if (!tiffs_added)
							{
								file_dialog.AddFileType("TIFF Images", string.Join(";", file_types.Intersect(new[] { "*.TIF", "*.TIFF" })));
								tiffs_added = true;
							}
							break;

						case "*.JPG":
						case "*.JPEG":
							if (!jpegs_added)
							{
								file_dialog.AddFileType("JPEG Images", string.Join(";", file_types.Intersect(new[] { "*.JPG", "*.JPEG" })));
								jpegs_added = true;
							}
							break;

						case "*.PDF":
							file_dialog.AddFileType("PDF Images", "*.PDF");
							break;

						case "*.BMP":
							file_dialog.AddFileType("BMP Images", "*.BMP");
							break;

						case "*.GIF":
							file_dialog.AddFileType("GIF Images", "*.GIF");
							break;

						case "*.JP2":
							file_dialog.AddFileType("JPEG 2000 Images", "*.JP2");
							break;

						case "*.PNG":
							file_dialog.AddFileType("PNG Images", "*.PNG");
							break;

						case "*.DOC":
							file_dialog.AddFileType("MS Word Document", "*.DOC");
							break;
						case "*.DOCX":
							file_dialog.AddFileType("MS Word Document", "*.DOCX");
							break;
						case "*.DOCM":
							file_dialog.AddFileType("MS Word Document (Macro Enabled)", "*.DOCM");
							break;

						case "*.XLS":
							file_dialog.AddFileType("MS Excel Document", "*.XLS");
							break;
						case "*.XLSX":
							file_dialog.AddFileType("MS Excel Document", "*.XLSX");
							break;
						case "*.XLSM":
							file_dialog.AddFileType("MS Excel Document (Macro Enabled)", "*.XLSM");
							break;

						case "*.PPT":
							file_dialog.AddFileType("MS PowerPoint Document", "*.PPT");
							break;
						case "*.PPTX":
							file_dialog.AddFileType("MS PowerPoint Document", "*.PPTX");
							break;
						case "*.PPTM":
							file_dialog.AddFileType("MS PowerPoint Document (Macro Enabled)", "*.PPTM");
							break;

						case "*.EML":
							file_dialog.AddFileType("Email Message", "*.EML");
							break;
						case "*.MSG":
							file_dialog.AddFileType("Outlook Mail Message", "*.MSG");
							break;

						case "*.ODT":
							file_dialog.AddFileType("OpenDocument Text", "*.ODT");
							break;
						case "*.ODS":
							file_dialog.AddFileType("OpenDocument Spreadsheet", "*.ODS");
							break;
						case "*.ODP":
							file_dialog.AddFileType("OpenDocument Presentation", "*.ODP");
							break;

						default:
							// Unknown patterns are labelled from their extension, e.g. "*.XYZ"
							// gives "XYZ Files".
							file_dialog.AddFileType($"{System.IO.Path.GetExtension(file_type).Replace(".", string.Empty)} Files", file_type);
							break;
					}
				}
				return true;
			}
			catch (Exception ex)
			{
				logger.LogError(ex, ex.ToString());
				return false;
			}
		}

		/// <summary>
		/// Wraps ShowCombinePrompt with the job's settings and saves the chosen action onto the
		/// job, so the next prompt for this job starts from it; null means cancelled.
		/// </summary>
		public static Dialogs.CombineFileOrder_Dialog.CombineFilesResult ShowJobCombinePrompt(JobConfiguration job, int file_count, AppContext app_context, IWin32Window owner, ILogger logger)
		{
			var allow_separators = JobUtil.JobAllowsImportOfBlackSeparators(app_context.AppConfig, job);

			// When separators aren't allowed, a stored non-OK action is reset so the dialog isn't
			// seeded with an option it won't offer.
			if (!allow_separators)
			{
				if (job.LastCombineFileAction != CombineFileActions.OK)
				{
					job.LastCombineFileAction = CombineFileActions.OK;
				}
			}

			var options = new Dialogs.CombineFileOrder_Dialog.CombineFilesOptions
			{
				AllowSeparateDocuments = allow_separators,
				CombineFileAction = job.LastCombineFileAction
			};

			var result = ShowCombinePrompt(options, file_count, app_context, owner, logger);
			if (result != null)
			{
				job.LastCombineFileAction = result.CombineFileAction;
			}

			return result;
		}

		/// <summary>
		/// Seeds the dialog with the app-wide last combine order and a caption with the file count,
		/// e.g. "Combine the 3 selected files". A non-null result saves its order to the app
		/// configuration; null means cancelled.
		/// </summary>
		public static Dialogs.CombineFileOrder_Dialog.CombineFilesResult ShowCombinePrompt(Dialogs.CombineFileOrder_Dialog.CombineFilesOptions options, int file_count, AppContext app_context, IWin32Window owner, ILogger logger)
		{
			options.CombineFileOrder = app_context.AppConfig.LastCombineFileOrder;
			options.DialogCaption = $"{ApplicationInstance.ApplicationInfo.ApplicationName} - Combine the {file_count} selected files";

			using (var file_order_dialog = new Dialogs.CombineFileOrder_Dialog(app_context, logger))
			{
				var combine_file_result = file_order_dialog.ShowCombineFilesPrompt(options, owner);
				if (combine_file_result != null)
				{
					logger.LogInformation($"Combine Action = {combine_file_result.CombineFileAction}");
					app_context.AppConfig.LastCombineFileOrder = combine_file_result.CombineFileOrder;
				}
				else
				{
					logger.LogInformation("Combining cancelled");
				}

				return combine_file_result;
			}
		}
	}
}

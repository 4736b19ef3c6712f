/*
 * Lets the user pick files to import for a job and returns them as an ImportFileSelectionResult.
 * SelectFileToImport takes the files from one of three places: the job's connector profiles, a
 * plugin integration, or an open-file dialog whose filters are built by
 * AddFileTypesToOpenFileDialog. When several files are browsed, ShowJobCombinePrompt and
 * ShowCombinePrompt ask how to combine them and in what order. The answers are written back to the
 * job and the app configuration, so the next prompt starts from them. Connector and plugin imports
 * also store their document references on the app context. Exceptions are caught, logged and
 * returned in the result rather than thrown.
 */
using PriraTor.Core.Common;
using PriraTor.Core.Documents;
using PriraTor.Core.IO.ImageLoaders;
using PriraTor.Core.Integrations;
using PriraTor.Core.Integrations.Connectors;
using PriraTor.Core.Settings;
using PriraTor.Configuration.Models;
using PriraTor.Configuration.Settings;
using PriraTor.Core.Integrations.Connectors.Commands;
using PriraTor.Core.Integrations.Plugins;
using PriraTor.Kfis;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Core.Data.ISIS;
using PriraTor.Placeholders;
using PriraTor.Windows.Native;
using System.Text.RegularExpressions;
using PriraTor.Core.IO;
using PriraTor.Desktop.Integrations.Connectors;
using PriraTor.Desktop.IO;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.UI.Wpf;
using PriraTor.Core.Abstractions.ISIS.SelectionItems;
using PriraTor.Core.Context;
using PriraTor.Core.Abstractions.Exceptions;
using PriraTor.Core.Annotations;
using PriraTor.Core.Context.Abstractions;
using PriraTor.Core.Result;
using PriraTor.Data.Windows.SqlServer.Extensions;
using PriraTor.Core.Controls;
using PriraTor.Core.IO.DocumentSeparation.Events;
using PriraTor.Core.Pdfs.PdfReports;
using PriraTor.Core.Scanning;
using PriraTor.Core.Serialisation;
using PriraTor.Core.Settings.ISIS;
using PriraTor.Core.Settings.Xfdf;
using PriraTor.Core.Controls.Capture;
using PriraTor.Core.Controls.Capture.Processing;
using PriraTor.Core.Integrations.Plugins.Parameters;
using PriraTor.Core.Pdfs.PdfReports;
using PriraTor.Desktop.Extensions.OnScreenKeyboard;
using PriraTor.Desktop.IO.ImageLoaders;
using PriraTor.Desktop.Jobs.Editor.Init;
using PriraTor.Desktop.Scanning;
using static PriraTor.Desktop.UI.WinForms.CombineFileOrder_Dialog;
using PriraTor.Images.Enums;
using PriraTor.Images.Loaders;
using Microsoft.Extensions.Logging;
using AppContext = PriraTor.Core.Common.AppContext;
using PathUtil = PriraTor.IO.PathUtil;

namespace PriraTor.Desktop.Jobs.Input;

/// <summary>
/// Handles obtaining the import file's path and name.
/// </summary>
internal static class ImportFileManager
{
    /// <summary>
    /// The three outcomes are told apart by the result's fields. Success sets ImportFileDetails. A
    /// cancel sets UserCancelled. A failure sets Exception, which makes Succeeded false. The
    /// connector path returns straight away, while the plugin and browse paths fall through to the
    /// shared block at the end.
    /// </summary>
    public static ImportFileSelectionResult SelectFileToImport(
        JobConfiguration job,
        AppContext app_context,
        PlaceholderReplacer placeholder_replacer,
        bool import_from_edrms,
        IWin32Window owner,
        ILogger logger)
    {
        // Filled by reference by the plugin import, and shown to the user when the plugin rejects
        // the import.
        string plugin_reject_message = null;

        try
        {
            ImportFileSelectionResult result = new();
            // These defaults hold whenever no combine prompt is shown: for a single browsed file,
            // for a plugin import, or if the prompt is cancelled.
            var combine_order = CombineFileOrders.AfterAllLoaded;
            var combine_action = CombineFileActions.Combine;
            IntegrationDocumentReferences integration_document_references = null;
            string edrms_imported_file_ref = string.Empty;
            List<string> file_paths = [];

            if (import_from_edrms)
            {
                #region Import From Connector

                // Every branch of the switch returns, so only the first enabled profile is ever
                // run. If no profile is enabled, control falls through to the plugin integration
                // below.
                foreach (var import_connector_profile in job.ImportFileConnectorProfiles)
                {
                    if (!import_connector_profile.Enabled)
                        continue;

                    var ui_context = WinFormsConnectorUIContextFactory.Create(owner, logger);
                    var executor = app_context.ConnectorServices.CreateConnectorActionExecutorFactory();

                    // Imported files go into an "Integrations" subfolder of the application's temp
                    // folder. CreateDirectory does nothing if the folder already exists.
                    var temp_path = PathUtil.Combine(ApplicationInstance.TempFolder, "Integrations");
                    Directory.CreateDirectory(temp_path);

                    var command_output = ConnectorsUtil.ImportFileFromConnector(
                        executor, job, import_connector_profile, temp_path, placeholder_replacer, ui_context, logger);

                    switch (command_output.Result)
                    {
                        case ActionProviderResult.Success:
                            // Side effect on shared state: later stages read the document
                            // references from the app context, not only from the returned details.
                            app_context.DocumentReferences = command_output.DocumentReferences;

                            // This return skips the sorting and combine settings at the end, so
                            // the details hold one path and the default combine action.
                            return new ImportFileSelectionResult
                            {
                                ImportFileDetails = new ImportFileDetails
                                {
                                    ImportFilePath = command_output.ImportedDocumentPath ?? string.Empty,
                                    FilePaths = [command_output.ImportedDocumentPath ?? string.Empty],
                                    ImportingFromEdrms = true,
                                    DocumentReferences = command_output.DocumentReferences
                                }
                            };
                        case ActionProviderResult.Cancelled:
                            return new ImportFileSelectionResult { UserCancelled = true };
                        // Any result other than Success or Cancelled is shown to the user as a
                        // warning and returned as an exception carrying the connector's error
                        // message.
                        default:
                            LoggingNotification.LogWarningAndShowUser(command_output.ErrorMessage, "Import Failed");
                            return new ImportFileSelectionResult { Exception = new Exception(command_output.ErrorMessage) };
                    }
                }

                #endregion

                #region Import From Integration

                // The comparison ignores case, so "none" or "None" also skips plugin integration
                // entirely.
                if (!string.Equals(job.IntegrationType, "NONE", StringComparison.CurrentCultureIgnoreCase))
                {
                    // Try import from plugin id
                    if (job.ImportFromEdrms &&
                        string.Equals(job.IntegrationType, "TRIM43", StringComparison.CurrentCultureIgnoreCase))
                    {
                        var name = Regex.Replace(job.IntegrationType ?? string.Empty, "TRIM43",
                            "TRIM Captura 4.3", RegexOptions.IgnoreCase);

                        LoggingNotification.LogWarningAndShowUser(
                            $"Unable to use plugin '{name}' - it is either missing or unlicenced.",
                            "Failed to import from {plugin_name}");
                    }
                    else if (job.ImportFromEdrms && app_context.Integrations.Plugins.IdExistsFiltered(
                                 job.IntegrationType, PluginFilters.AllowsImport | PluginFilters.Exclude_Actions))
                    {
                        var plugin = app_context.Integrations.Plugins.ItemById(job.IntegrationType);
                        // A null owner passes a zero window handle to the plugin context.
                        var plugin_context = app_context.PluginServices.CreateContext(plugin.Id, false, owner?.Handle ?? nint.Zero, placeholder_replacer, job.PluginSettings.SystemProperties);
                        integration_document_references = new IntegrationDocumentReferences(plugin.DisplayName);

                        var temp_path = PathUtil.Combine(ApplicationInstance.TempFolder, "Integrations");
                        Directory.CreateDirectory(temp_path);

                        // The plugin reports through a return code and two ref strings. Code 1
                        // means success, 0 means the user cancelled, and a negative value means
                        // the plugin rejected the import, with the reason in
                        // plugin_reject_message. edrms_imported_file_ref receives the imported
                        // file's path.
                        int result_code = PluginsUtil.ImportFromPlugin(plugin_context, temp_path, app_context, job,
                            app_context.Integrations.Plugins, integration_document_references, logger,
                            ref edrms_imported_file_ref, ref plugin_reject_message);

                        if (result_code == 1)
                        {
                            app_context.DocumentReferences = integration_document_references;
                        }
                        else if (result_code == 0)
                        {
                            // This flag is replaced by the path check after the region, which
                            // decides the final cancel state.
                            result.UserCancelled = true;
                        }
                        else if (result_code < 0)
                        {
                            // Validate failed
                            LoggingNotification.LogWarningAndShowUser(plugin_reject_message ?? string.Empty,
                                $"Import From {plugin.DisplayName} Failed");
                        }
                    }
                    else
                    {
                        logger.LogWarning("Unable to import from Integration, destination type is missing or does not support importing");
                    }
                }

                #endregion

                // The final cancel state for the connector/plugin path depends only on whether a
                // file path came back. A returned path means the import goes ahead whatever result
                // code was set above. An empty path, including when no integration ran or the
                // plugin rejected the import, counts as a cancel.
                if (!string.IsNullOrEmpty(edrms_imported_file_ref))
                {
                    // Insert image returned from integration
                    result.UserCancelled = false;
                    file_paths.Add(edrms_imported_file_ref);
                }
                else
                    result.UserCancelled = true;
            }
            else
            {
                #region Import From Browse

                // Could be multi file types - split them is using open file dialog
                using var file_dialog = new OIFileDialog(FileDialogTypes.OpenFileDialog, false);
                // The job stores its allowed patterns joined by '|'. For example, "*.tif|*.pdf"
                // gives two entries, and empty entries are dropped by
                // AddFileTypesToOpenFileDialog.
                var filters = job.FilesToImport.Split('|');
                AddFileTypesToOpenFileDialog(file_dialog, filters, app_context, logger);
                // Index 0 is the first filter added. That is "All Files" when a catch-all pattern
                // is allowed, otherwise the first "All X Files" wildcard group, otherwise "All
                // Documents".
                file_dialog.DefaultFilter = 0;
                file_dialog.DefaultExtension = ".tif";
                file_dialog.Title = "Import Image";

                // Expand the input path (could contain things like %FULLNAME%)
                file_dialog.DirectoryPath = placeholder_replacer.Replace(
                    new JobDefaultValues(app_context).ExpandInputDirectoryOrDefault(job.DefInputDirectory));
                // Multi-select is what can make file_paths hold more than one path and trigger the
                // combine prompt.
                file_dialog.AllowMultiSelect = true;

                if (file_dialog.ShowDialog(owner) == DialogResult.OK)
                {
                    result.UserCancelled = false;

                    // FilePaths holds every selected path. FilePath, below, is the single path
                    // that becomes ImportFilePath.
                    file_paths.AddRange(file_dialog.FilePaths);

                    // Note the single path returned also
                    edrms_imported_file_ref = file_dialog.FilePath ?? string.Empty;

                    foreach (var path in file_paths)
                        logger.LogInformation($"'{path}' was selected for import");

                    // Only ask order and action if more than one file selected
                    if (file_paths.Count() > 1)
                    {
                        logger.LogInformation($"Prompting for combine action for {file_paths.Count()} files");

                        // Shows combine order form - remembers last values
                        var combine_results = ShowJobCombinePrompt(job, file_paths.Count(), app_context, owner, logger);

                        // A null result means the combine dialog was dismissed without OK, and
                        // this cancels the whole import.
                        if (combine_results != null)
                        {
                            combine_action = combine_results.CombineFileAction;
                            combine_order = combine_results.CombineFileOrder;
                        }
                        else
                        {
                            // Cancelled
                            result.UserCancelled = true;
                        }
                    }
                }
                else
                    result.UserCancelled = true;

                #endregion
            }

            if (!result.UserCancelled)
            {
                // FilePaths is sorted by the chosen combine order. On the integration path the
                // list holds only the returned file.
                result.ImportFileDetails = new ImportFileDetails
                {
                    ImportFilePath = edrms_imported_file_ref,
                    FilePaths = FileSystemUtil.SortSelectedFilesForCombining(file_paths, combine_order, logger).ToArray(),
                    ImportingFromEdrms = import_from_edrms,
                    DocumentReferences = integration_document_references,
                    CombineFileAction = combine_action,
                    CombineOrder = combine_order
                };
            }

            return result;
        }
        catch (Exception e)
        {
            // The exception is returned, not rethrown, so the caller sees Succeeded false and can
            // read Exception.
            logger.LogError("{ex}", e);
            return new ImportFileSelectionResult { Exception = e };
        }
    }

    /// <summary>
    /// Builds the dialog's filter list from the job's patterns. Patterns are matched in upper case,
    /// so "*.tif" and "*.TIF" become one entry. Filters are added in a fixed order: all files,
    /// wildcard groups, a combined "All Documents" entry, then one entry per type. Returns false
    /// only if an exception was logged.
    /// </summary>
    public static bool AddFileTypesToOpenFileDialog(OIFileDialog file_dialog, IEnumerable<string> import_file_types,
        AppContext app_context, ILogger logger)
    {
        try
        {
            // Example: ["*.tif", "*.TIF", "", "*.pdf"] becomes ["*.TIF", "*.PDF"]. With no usable
            // patterns, the dialog offers all files.
            var file_types = import_file_types.Where(t => !string.IsNullOrWhiteSpace(t)).Select(t => t.ToUpper()).Distinct().ToList();
            if (file_types.Count == 0)
                file_types.Add("*.*");

            // Office and OpenDocument types are hidden unless the licence allows office capture,
            // and EML/MSG types unless it allows email capture.
            if (!app_context.License.LicensedForOfficeCapture)
                file_types = file_types.Where(t => !Regex.IsMatch(t, @"\.(DOC|DOCX|DOCM|XLS|XLSX|XLSM|PPT|PPTX|PPTM|ODT|OTT|ODS|OTS|ODP|OTP)$")).ToList();

            if (!app_context.License.LicensedForEmailCapture)
                file_types = file_types.Where(t => !Regex.IsMatch(t, @"\.(EML|MSG)$")).ToList();

            // A catch-all pattern becomes one "All Files" filter. It is removed from the list so
            // that it appears neither in "All Documents" nor as its own entry.
            if (file_types.Contains("*.*") || file_types.Contains(".*"))
            {
                file_dialog.AddFileType("All Files", "*.*");
                file_types.Remove("*.*");
                file_types.Remove(".*");
            }

            // Add all wildcard types '.*'
            file_types.Where(t => t.EndsWith(".*")).ToList()
                .ForEach(t => file_dialog.AddFileType("All " + t[..^2] + " Files", t));

            // Remove them from the wildcards
            file_types = file_types.Where(t => !t.EndsWith(".*")).ToList();

            // Do all documents
            if (file_types.Any())
                file_dialog.AddFileType("All Documents", string.Join(";", file_types));

            // Do the rest
            bool added_tif = false;
            // These flags ensure that TIF/TIFF and JPG/JPEG each produce one combined filter even
            // when both spellings are listed.
            bool added_jpeg = false;

            foreach (string type in file_types)
            {
                switch (type)
                {
                    case "*.TIF":
                    case "*.TIFF":
                        // Inside this switch, continue moves the foreach on to the next pattern,
                        // so the second spelling adds nothing.
                        if (added_tif) continue;
                        // Intersect keeps only the spellings actually allowed. For example, only
                        // "*.TIFF" gives the pattern "*.TIFF".
                        file_dialog.AddFileType("TIFF Images", string.Join(";",
                            file_types.Intersect(new[] { "*.TIF", "*.TIFF" })));
                        added_tif = true;
                        break;
                    case "*.JPG":
                    case "*.JPEG":
                        if (added_jpeg) continue;
                        file_dialog.AddFileType("JPEG Images", string.Join(";",
                            file_types.Intersect(new[] { "*.JPG", "*.JPEG" })));
                        added_jpeg = true;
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
                        // Unknown patterns are named from their extension. For example, "*.XYZ"
                        // gives "XYZ Files" with the pattern "*.XYZ".
                        file_dialog.AddFileType(Path.GetExtension(type).Replace(".", string.Empty) + " Files",
                            type);
                        break;
                }
            }

            return true;
        }
        catch (Exception ex)
        {
            logger.LogError("{ex}", ex);
            return false;
        }
    }

    /// <summary>
    /// Job-level wrapper around ShowCombinePrompt. It restricts the choice of action to what the
    /// job permits and remembers the chosen action on the job.
    /// </summary>
    public static CombineFilesResult ShowJobCombinePrompt(JobConfiguration job, int file_count, AppContext app_context,
        IWin32Window owner, ILogger logger)
    {
        bool import_allow_separator =
            JobUtil.JobAllowsImportOfBlackSeparators(app_context.AppConfig, job);

        // When separate documents are not allowed, the stored action is reset to Combine, so the
        // dialog never preselects an action it cannot offer.
        if (!import_allow_separator &&
            job.LastCombineFileAction != CombineFileActions.Combine)
            job.LastCombineFileAction = CombineFileActions.Combine;

        var results = ShowCombinePrompt(
            new CombineFilesOptions
            {
                AllowSeparateDocuments = import_allow_separator, CombineFileAction = job.LastCombineFileAction
            }, file_count, app_context, owner, logger);

        // Remember if they exited by OK
        if (results != null)
            job.LastCombineFileAction = results.CombineFileAction;

        // Null means the user cancelled, and in that case the job's last action is left as it was.
        return results;
    }

    /// <summary>
    /// Fills the order and caption into the options the caller passes in, shows the dialog, and on
    /// OK stores the chosen order in the app configuration so the next prompt preselects it.
    /// </summary>
    public static CombineFilesResult ShowCombinePrompt(CombineFilesOptions options, int file_count, AppContext app_context,
        IWin32Window owner, ILogger logger)
    {
        options.CombineFileOrder = app_context.AppConfig.LastCombineFileOrder;
        // Example caption: "<application name> - Combine the 3 selected files".
        options.DialogCaption = $"{ApplicationInstance.ApplicationInfo.ApplicationName} - Combine the {file_count} selected files";

        using CombineFileOrder_Dialog combiner = new(app_context, logger);

        var results = combiner.ShowCombineFilesPrompt(options, owner);

        if (results != null)
        {
            logger.LogInformation($"Combine Action = {results.CombineFileAction}");

            // Remember if they exited by OK
            app_context.AppConfig.LastCombineFileOrder = results.CombineFileOrder;
        }
        else
        {
            logger.LogInformation("Combining cancelled");
        }

        return results;
    }
}

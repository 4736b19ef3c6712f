/*
 * Provides static helpers over the job-button section of AppContext.AppConfig. One resets that
 * section and saves the settings, and one checks whether any usable button exists.
 * RunJobButtonAsync dispatches a button press by its type to the matching job, upload, route,
 * barcode, audit, lookup, command, keystroke or URL action. Before dispatching, it checks the Lite
 * job limit, the button index, the feature licence and that the named item exists. It also records
 * the selected item in the configuration's current-name fields. Other helpers sync each button's
 * ReferencedUid with the UID of the item it names, and add a button image through a file dialog
 * that prompts on name conflicts.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Security;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;

using PriraTor.Collections.Extensions;

using PriraTor.Configuration.Models;
using PriraTor.Core;
using PriraTor.Core.Common;
using PriraTor.Core.Common.Identity;
using PriraTor.Core.Abstractions;
using PriraTor.Core.Abstractions.Progress;

using PriraTor.Core.Placeholders;
using PriraTor.Core.Routing;
using PriraTor.Core.Settings;
using PriraTor.Desktop.Barcodes.UI.WinForms;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Common.Progress;
using PriraTor.Desktop.Jobs;
using PriraTor.Desktop.Jobs.ViewManagers;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.Routing.UI;
using PriraTor.Desktop.Kfis.UI;
using PriraTor.Desktop.Auditing.UI;
using PriraTor.Desktop.Uploads.UI;
using MediatR;
using Microsoft.Extensions.Logging;
using Microsoft.Win32;
using PriraTor.Core.Common.Notifications;

using AppContext = PriraTor.Core.Common.AppContext;
using MessageBox = System.Windows.MessageBox;
using OpenFileDialog = Microsoft.Win32.OpenFileDialog;
using ServerIdentificationFromSettings = PriraTor.Core.ServerIdentificationFromSettings;

#pragma warning disable IDE0063 // Use simple using statement

namespace PriraTor.Desktop.JobButtons;

internal static class JobButtonsUtil
{
    /// <summary>
    /// Filter entries come in description|pattern pairs. FilterIndex 1 preselects the first pair,
    /// which covers all the supported extensions.
    /// </summary>
    private const string DIALOG_IMAGE_FILES_FILTER =
        "All supported image files|*.gif;*.jpg;*.jpeg;*.png;*.bmp"
        + "|GIF files|*.gif|JPEG files|*.jpg;*.jpeg|Bitmap files|*.bmp";

    /// <summary>
    /// Under a Lite licence, up to 14 jobs may exist. With 15 or more, RunJobButtonAsync refuses to
    /// run any button, whatever its type.
    /// </summary>
    private const int MAX_JOBS_IN_LITE_LICENSE = 14;

    #region ClearJobButtons

    /// <summary>
    /// Resets the application's job buttons configuration, including the job buttons themselves, button pages,
    /// column names, colors, and logo paths.
    /// </summary>
    ///
    /// <param name="app_context">Contains the application configuration settings</param>

    /// <returns>True if the job buttons are successfully cleared; otherwise, false</returns>
    ///
    internal static bool ClearJobButtons(AppContext app_context, ILogger logger)
    {
        // Any exception, whether from reading the configuration or from saving it, returns false.
        // Fields already reset before the failure stay reset in memory but are not saved.
        try
        {
            var job_buttons = app_context.AppConfig.JobButtons;

            // Clear all the job buttons to the default state
            job_buttons.Buttons.Clear();
            // Page numbers are one-based, matching how RunJobButtonAsync derives JobButtonPage
            // from an index.
            job_buttons.JobButtonPage = 1;
            job_buttons.JobButtonIndex = 1;
            job_buttons.ColumnNames = [];
            job_buttons.PageColours = [];
            job_buttons.ColumnLogoPaths = [];
            job_buttons.CommonHeaderLogoPath = string.Empty;

            // Save the changes
            SettingsUtil.SerialiseAndSaveAppSettings(app_context, logger);
            return true;
        }
        catch (Exception) { }

        return false;
    }

    #endregion

    #region JobsButtonsDefined

    /// <summary>
    /// Determines whether any job buttons are defined in the application configuration.
    /// </summary>
    /// <param name="job_buttons">Job button configuration</param>
    /// <returns>True if job buttons are defined; otherwise, false</returns>
    internal static bool AreJobButtonsDefined(JobButtonsConfiguration job_buttons)
    {
        // Returns false for a null configuration, because the null-conditional result is compared
        // with true. Null entries and Undefined buttons are ignored, and the check stops at the
        // first button of any other type.
        return job_buttons?.Buttons.Any(button => button != null && button.ButtonType != JobButtonTypes.Undefined) == true;
    }

    #endregion

    #region RunJobButton

    /// <summary>
    /// Runs the job associated with the specified job button index.
    /// </summary>
    /// <param name="button_index">The index of the job button to run</param>
    /// <param name="app_context">The application context containing the configuration</param>
    /// <returns>True if the job is successfully run; otherwise, false</returns>
    internal static async Task<bool> RunJobButtonAsync(int button_index,
                                                       AppContext  app_context,
                                                       IAppViewManager app_view_manager,
                                                       IItemProgressFactory item_progress_factory,
                                                       IRouteTimeoutMonitor timeout_monitor,
                                                       IMediator mediator,
                                                       IWin32Window owner,
                                                       IEventNotifier event_notifier,
                                                       IMemoryServices memory_services,
                                                       ILogger logger)
    {
        // Every exception thrown during dispatch, including from the awaited launches, is logged
        // and turned into a false result.
        try
        {
            var retval = false;
            var config = app_context.AppConfig;

            // This check runs before the index is examined, so an over-limit Lite workstation
            // blocks every button.
            if ((app_context.License.IsLite) && (config.Jobs.Count > MAX_JOBS_IN_LITE_LICENSE))
            {
                LoggingNotification.LogWarningAndShowUser($"This {ApplicationInstance.ApplicationInfo.ApplicationName} workstation is running on" +
                                                              " a LITE license and has more than the maximum allowed number of jobs." +
                                                              " Running jobs has been disabled.\n\n" +
                                                              $"To fix this problem, please delete jobs until there are {MAX_JOBS_IN_LITE_LICENSE} or less," +
                                                              " or re-license the workstation.",
                                                              "Job limit exceeded");
                return false;
            }

            var job_buttons = config.JobButtons;

            // A zero-based index outside 0 to Count-1 is rejected before any configuration field
            // changes.
            if ((button_index < 0) || (button_index >= job_buttons.Buttons.Count))
            {
                logger.LogWarning("Job button error: No such button at index {n}", button_index);
                return retval;
            }

            // Update button indexes
            job_buttons.JobButtonPage = (button_index / job_buttons.ButtonsPerPage) + 1;
            job_buttons.JobButtonIndex = button_index;

            // Select button
            var button = job_buttons.Buttons.ElementAtOrDefault(button_index);
            // The list can hold null entries. Because the page and index above are already stored,
            // selecting an empty slot still moves the saved position.
            if (button == null)
            {
                logger.LogWarning("Job button error: No such button at index {n}", button_index);
                return retval;
            }

            // The alias is used only to enrich the log line below and has no effect on which item
            // runs.
            var alias = string.IsNullOrEmpty(button.ButtonAlias) ?
                        string.Empty : $" (alias '{button.ButtonAlias}')";

            logger.LogInformation("Button mode: Running job button {idx}, job '{name}'{alias}",
                                  button_index, button.Name, alias);

            // retval starts false and becomes true only where a branch sets it. Branches that
            // reference a named item check the licence first, then confirm the name exists in its
            // collection, and warn the user when either check fails.
            switch (button.ButtonType)
            {
                    case JobButtonTypes.Undefined:
                        logger.LogWarning("Selected button index {idx}: undefined", button_index);
                        break;

                    // Job
                    case JobButtonTypes.Job:
                        logger.LogInformation("Selected button index {idx}: run job '{name}', " +
                                              "action {action} with scan profile '{scanProfileName}'",
                                              button_index, button.Name, button.JobAction, button.ScanProfileName);

                        // The name must exist among the configured jobs. The launch helper's own
                        // result becomes the button's result.
                        if (config.Jobs.ContainsName(button.Name))
                        {
                            retval = await JobUtil.LaunchJobFromJobButtonsAsync(button.Name, button.JobAction,
                                                                                button.ScanProfileName,
                                                                                app_context, app_view_manager, logger);
                        }
                        else
                        {
                            LoggingNotification.LogWarningAndShowUser("The job named '" + button.Name +
                                "' does not exist.\nReturning you to job buttons...", "Error running button");
                        }
                        break;

                    // Upload
                    case JobButtonTypes.Upload:
                        logger.LogInformation("Selected button index {idx}: run upload '{name}'",
                                              button_index, button.Name);

                        // The upload runs only when licensed and when an upload with the button's
                        // name exists. Once the awaited upload call returns, the button reports
                        // true.
                        if (app_context.License.LicensedForUpload)
                        {
                            if (config.Uploads.ContainsName(button.Name))
                            {
                                // Progress is wrapped for the owner window's handle, or for handle
                                // 0 when there is no owner.
                                await UploadUIUtil.RunUploadDirect(
                                    app_context,
                                    button.Name,
                                    string.Empty,
                                    owner,
                                    item_progress_factory.WrapWinFormsOrPassThrough(owner?.Handle ?? 0, logger),
                                    event_notifier,
                                    memory_services,
                                    logger
                                );

                                retval = true;
                            }
                            else
                            {
                                LoggingNotification.LogWarningAndShowUser("The upload named '" + button.Name +
                                    "' does not exist.\nReturning you to job buttons...", "Error running button");
                            }
                        }
                        else
                        {
                            LoggingNotification.LogWarningAndShowUser("This workstation is not licensed to run uploads",
                                                                      "Not licensed for Upload");
                        }
                        break;

                    // Route
                    case JobButtonTypes.Route:
                        logger.LogInformation("Selected button index {idx}: run route '{name}'",
                                              button_index, button.Name);

                        if (app_context.License.LicensedForRouting)
                        {
                            if (config.Routes.ContainsName(button.Name))
                            {
                                // The route name is stored in the configuration before the routing
                                // form is shown.
                                config.CurrentRoutingName = button.Name;

                                RoutingUIUtil.ShowRoutingForm(
                                    fastTrack: false,
                                    isKeyboardShortcutLaunch: true,
                                    app_context,
                                    owner,
                                    timeout_monitor,
                                    mediator,
                                    event_notifier,
                                    logger
                                );

                                // Success is reported once the form call returns, without checking
                                // what happened inside the form.
                                retval = true;
                            }
                            else
                            {
                                LoggingNotification.LogWarningAndShowUser("The route named '" + button.Name +
                                    "' does not exist.\nReturning you to job buttons...", "Error running button");
                            }
                        }
                        else
                        {
                            LoggingNotification.LogWarningAndShowUser("This workstation is not licensed to run routes",
                                                                      "Not licensed for Route");
                        }
                        break;

                    // Command line
                    case JobButtonTypes.CommandLine:
                        logger.LogInformation("Selected button index {idx}: run command line '{name}'",
                                              button_index, button.Name);

                        // It is important to define a process string replacer that
                        // does not fall through to environment replacements.
                        // We don't what to send the scan capture path environment because
                        // this can cause problems on 2012 servers in non-interactive mode.
                        var replacer = PlaceholderReplacerFactory.CreateSession(
                            new UserSessionDetailsAdaptor(app_context),
                            ServerIdentificationFromSettings.Instance.Create(app_context.AppConfig.ServerSettings),
                            logger);

                        // Placeholders in the command text are resolved by the session replacer
                        // built above before the process is started.
                        var replaced_path = replacer.Replace(button.CommandAction);

                        // The process is started in a normal window and awaited. Its success flag
                        // becomes the button's result.
                        var ret = WindowsProcessUtil.ExecuteCommandAndWait(replaced_path, WindowStates.Normal, logger);
                        retval = ret.IsSuccess;
                        break;

                    // Keystrokes
                    case JobButtonTypes.Keystrokes:
                        logger.LogInformation("Selected button index {idx}: send keystrokes", button_index);

                        // A null or empty keystroke list only logs a warning, so the button
                        // reports false.
                        if (button.Keystrokes?.Any() == true)
                        {
                            var sequence = new KeySequence();

                            retval = sequence.SendKeystrokes(button.Keystrokes.ToArray());
                        }
                        else
                        {
                            logger.LogWarning("No keystroke sequence has been set for this job button");
                        }

                        break;

                    // URL
                    case JobButtonTypes.Url:
                        logger.LogInformation("Selected button index {idx}: open URL '{name}'",
                                              button_index, button.Name);

                        // The URL or path is handed to the launcher and the button reports true,
                        // without checking the launch result.
                        WindowsProcessUIUtil.LaunchPath(button.CommandAction, logger);
                        retval = true;
                        break;

                    // Barcodes
                    case JobButtonTypes.BarcodePrint:
                        logger.LogInformation("Selected button index {idx}: show Barcode Printing form",
                                              button_index);

                        // The barcode form is shown only when licensed and when the named template
                        // exists.
                        if (app_context.License.LicensedForBarcodePrinting)
                        {
                            var name = button.Name;

                            if (config.BarcodePrintTemplates.ContainsName(name))
                            {
                                // The chosen template is recorded and saved before the form opens,
                                // because the form may change the configuration.
                                config.CurrentBarcodePrintTemplateName = name;

                                // Save the current barcode key before running the form
                                // the configuration may be changed by the Barcode form
                                SettingsUtil.SerialiseAndSaveAppSettings(app_context, logger);

                                // The using block disposes the form as soon as
                                // ShowBarcodePrintingForm returns.
                                using (var form = new BarcodePrinting_Form(app_context, logger))
                                {
                                    form.ShowBarcodePrintingForm(owner,
                                        PlaceholderReplacerFactory.CreateSession(
                                            new UserSessionDetailsAdaptor(app_context),
                                            ServerIdentificationFromSettings.Instance.Create(app_context.AppConfig.ServerSettings),
                                            logger),
                                        name);
                                    retval = true;
                                }
                            }
                            else
                            {
                                LoggingNotification.LogWarningAndShowUser("The barcode named '" + button.Name +
                                    "' does not exist.\nReturning you to job buttons...", "Error running button");
                            }
                        }
                        else
                        {
                            LoggingNotification.LogWarningAndShowUser("This workstation is not licensed to print barcodes",
                                                                      "Not licensed for barcodes");
                        }
                        break;

                    // Load documents
                    case JobButtonTypes.LoadDocuments:
                        logger.LogInformation("Selected button index {idx}: load docs for job '{name}'",
                                              button_index, button.Name);

                        // CurrentJobName must be set first, because SettingsUtil.CurrentJob is
                        // called straight after and the named job is then validated before
                        // documents load.
                        if (config.Jobs.ContainsName(button.Name))
                        {
                            config.CurrentJobName = button.Name;

                            var job = SettingsUtil.CurrentJob(app_context);
                            ConfigurationReferenceValidator.ValidateNameReferencesOnJob(app_context.AppConfig, job, logger);

                            // The same owner-handle progress wrapping as the upload branch is used
                            // here.
                            var progress = item_progress_factory.WrapWinFormsOrPassThrough(owner?.Handle ?? 0, logger);

                            //capture progress if RunJobButton is not running in UI thread
                            JobUtil.LoadDocumentsFromFolder(job, app_context, progress, owner, logger);
                        }
                        else
                        {
                            LoggingNotification.LogWarningAndShowUser("The job named '" + button.Name +
                                "' does not exist.\nReturning you to job buttons...", "Error running button");
                        }
                        break;

                    // Audit
                    case JobButtonTypes.Audit:
                        logger.LogInformation("Selected button index {idx}: run audit report '{name}'",
                                              button_index, button.Name);

                        if (app_context.License.LicensedForAudit)
                        {
                            if (config.Reports.ContainsName(button.Name))
                            {
                                // The report name is stored first, because the next step looks the
                                // report up by CurrentReportName. The report is then validated and
                                // the settings saved before the audit form opens.
                                config.CurrentReportName = button.Name;

                                // Validate the selected report
                                var current_report = app_context.AppConfig.Reports[app_context.AppConfig.CurrentReportName];
                                ConfigurationReferenceValidator.ValidateNameReferencesOnReport(app_context.AppConfig, current_report, logger);

                                SettingsUtil.SerialiseAndSaveAppSettings(app_context, logger);
                                var ui = new AuditDatabaseUI(app_context, logger);
                                ui.RunAuditReportingForm(owner);

                                retval = true;
                            }
                            else
                            {
                                LoggingNotification.LogWarningAndShowUser("The report named '" + button.Name +
                                    "' does not exist.\nReturning you to job buttons...", "Error running button");
                            }
                        }
                        else
                        {
                            LoggingNotification.LogWarningAndShowUser("This workstation is not licensed to run audit reports",
                                                                      "Not licensed for Audit");
                        }
                        retval = true;
                        break;

                    // KFI lookup input
                    case JobButtonTypes.KfiLookup:
                        logger.LogInformation("Selected button index {idx}: open KFI lookup '{name}'",
                                              button_index, button.Name);

                        if (app_context.License.LicensedForKfi)
                        {
                            // Load the lookups file, if required
                            if (app_context.Lookups.Load(overWrite: false))
                            {
                                // Lookups are loaded without overwriting. Once they load, the
                                // button reports true whether or not the named lookup exists; only
                                // a load failure leaves it false.
                                if (app_context.Lookups.Contains(button.Name))
                                {
                                    config.LastEditedLookup = button.Name;
                                    LookupsEditorUtil.RunKfiLookupsForm(app_context, owner, logger);
                                }
                                else
                                {
                                    LoggingNotification.LogWarningAndShowUser("The lookup named '" + button.Name +
                                        "' does not exist.\nReturning you to job buttons...", "Error running button");
                                }

                                retval = true;
                            }
                            else
                            {
                                // The load failure is shown to the user through the lookups
                                // object's own message and also logged.
                                LookupsEditorUtil.ShowLoadFailureMessage(app_context.Lookups);
                                logger.LogWarning("Could not open KFI Lookups while running job button {idx}",
                                                  button_index);
                            }
                        }
                        else
                        {
                            LoggingNotification.LogWarningAndShowUser("This workstation is not licensed to run KFI Lookups",
                                                                      "Not licensed for KFI");
                        }
                        break;

                    // Routing batches
                    case JobButtonTypes.RoutingBatches:
                        // The main view is shown again only when the awaited batch manager returns
                        // true. This branch never changes retval, so it reports false.
                        if (await app_view_manager.ShowBatchManagerForm())
                        {
                            app_view_manager.ShowMainView();
                        }
                        break;

                    // Button types with no case above land here, including JobSettings, which
                    // ApplySelectedItemUidToButton does handle.
                    default:
                        logger.LogWarning("Selected button index {idx}: unknown button type",
                                          button_index);
                        break;
            }

            return retval;
        }
        catch (Exception ex)
        {
            // Logs the full exception and reports failure.
            logger.LogError("{ex}", ex);
            return false;
        }
    }

    #endregion

    #region ApplySelectedItemUidToJobButtons

    /// <summary>
    /// Apply the configuration UID to each job button's configuration UID.
    ///
    /// This method finds configuration referenced by a job button and applies
    /// the referenced configuration's UID to the job button's configuration
    /// UID property.
    ///
    /// When this method is run on a job which has a configuration specified by
    /// name, but no corresponding configuration UID, the configuration UID is
    /// applied to the job using the configuration associated with the job's
    /// configuration name. If there is no configuration with that name, the
    /// UID is set to an empty string.
    /// </summary>
    /// <param name="app_config">App configuration to modify</param>
    /// <returns>true if configuration UIDs are properly set for each job button.</returns>
    internal static bool ApplySelectedItemUidToJobButtons(ApplicationConfiguration app_config, ILogger logger)
    {
        try
        {
            // The &= keeps the loop going after a failure, so every non-null button is processed.
            // The overall result is false if any single button failed.
            var retval = true;

            // ExceptNulls skips empty slots, so null buttons are neither updated nor counted as
            // failures.
            foreach (var job_button in app_config.JobButtons.Buttons
                                                            .ExceptNulls())
            {
                retval &= ApplySelectedItemUidToButton(app_config, job_button, logger);
            }

            return retval;
        }
        catch (Exception ex)
        {
            logger.LogError("{ex}", ex);
        }

        return false;
    }

    /// <summary>
    /// Apply the configuration UID to the job button's configuration UID.
    ///
    /// This method finds configuration referenced by a job button and applies
    /// the referenced configuration's UID to the job button's configuration
    /// UID property.
    ///
    /// When this method is run on a job which has a configuration specified by
    /// name, but no corresponding configuration UID, the configuration UID is
    /// applied to the job using the configuration associated with the job's
    /// configuration name. If there is no configuration with that name, the
    /// UID is set to an empty string.
    /// </summary>
    /// <param name="app_config">App configuration to modify</param>
    /// <param name="job_button">Job button to apply the configuration UID to</param>
    /// <returns>
    /// true if configuration UIDs are properly set for the current job.
    /// </returns>
    internal static bool ApplySelectedItemUidToButton(
        ApplicationConfiguration app_config,
        JobButtonConfiguration job_button,
        ILogger logger)
    {
        try
        {
            // A button without a name is left untouched and counts as success, so its
            // ReferencedUid is kept.
            if (string.IsNullOrEmpty(job_button.Name))
            {
                return true;
            }

            // Types not listed below, such as Url, CommandLine or KfiLookup, keep this empty
            // value. Any ReferencedUid they already hold is therefore cleared.
            var referenceUid = string.Empty;
            switch (job_button.ButtonType)
            {
                case JobButtonTypes.Job:
                case JobButtonTypes.JobSettings:
                case JobButtonTypes.LoadDocuments:
                    // A name with no matching job yields an empty UID rather than an error. The
                    // same applies to each lookup below.
                    referenceUid = app_config.Jobs.ItemOrNullByName(job_button.Name)?.Meta.Uid ?? string.Empty;
                    break;
                case JobButtonTypes.Audit:
                    referenceUid = app_config.Reports.ItemOrNullByName(job_button.Name)?.Meta.Uid ?? string.Empty;
                    break;
                case JobButtonTypes.Upload:
                    referenceUid = app_config.Uploads.ItemOrNullByName(job_button.Name)?.Meta.Uid ?? string.Empty;
                    break;
                case JobButtonTypes.Route:
                    referenceUid = app_config.Routes.ItemOrNullByName(job_button.Name)?.Meta.Uid ?? string.Empty;
                    break;
                case JobButtonTypes.BarcodePrint:
                    referenceUid = app_config.BarcodePrintTemplates.ItemOrNullByName(job_button.Name)?.Meta.Uid ?? string.Empty;
                    break;
            }

            // string.Equals compares ordinally. The property is written only when the value
            // actually differs.
            if (!string.Equals(referenceUid, job_button.ReferencedUid))
            {
                job_button.ReferencedUid = referenceUid;
            }

            return true;
        }
        catch (Exception ex)
        {
            logger.LogError("{ex}", ex);
        }

        return false;
    }

    #endregion

    #region Image file add, remove, rename etc

    /// <summary>
    /// Show the 'Open' dialog for an image file, and returns whether the
    /// new file as added to the image folder
    /// </summary>
    /// <param name="image_folder">Image folder to save new file to</param>
    public static bool ChooseNewImageFile(JobButtonsManager job_buttons_manager,
                                          JobButtonsImageFolder image_folder,
                                          [NotNullWhen(true)] out FileInfo? new_file,
                                          ILogger logger)
    {
        // The out value is set first so every return path, including a dialog cancel or an
        // exception, leaves it defined.
        new_file = null;

        try
        {
            var file_dialog = new OpenFileDialog()
            {
                InitialDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyPictures),
                Filter = DIALOG_IMAGE_FILES_FILTER,
                FilterIndex = 1,
                Title = "Select Image"
            };

            // ShowDialog returns a nullable bool, so only an explicit OK continues. Cancel or
            // close falls through to the final false.
            if (file_dialog.ShowDialog() == true)
            {
                var source_file = new FileInfo(file_dialog.FileName);
                // The first attempt uses no naming strategy. Its result decides between success, a
                // name-conflict prompt or an error message.
                var result = job_buttons_manager.AddImageFile(image_folder, source_file,
                                                              JobButtonsImageNamingStratergy.None,
                                                              out new_file);
                switch (result)
                {
                   case JobButtonsAddImageResult.Success:
                        // A Success result still returns false when no file came back.
                        return new_file != null;

                    case JobButtonsAddImageResult.FileAlreadyExists:
                        // Yes overwrites the existing image, No keeps both by adding under a
                        // suffixed name, and Cancel or closing the box adds nothing.
                        var choice = MessageBox.Show("A file by this name already exists in the collection. \n" +
                                                     "Do you want to overwrite it? \n\n Yes to overwrite, or No to keep both images.",
                                                     "Overwrite existing file?",
                                                     MessageBoxButton.YesNoCancel, MessageBoxImage.Warning);

                        switch (choice)
                        {
                            case MessageBoxResult.Yes:
                                result = job_buttons_manager.AddImageFile(image_folder, source_file,
                                                                           JobButtonsImageNamingStratergy.Overwrite,
                                                                           out new_file);
                                // This returns true only if the overwrite attempt itself succeeds.
                                return (result == JobButtonsAddImageResult.Success);

                            case MessageBoxResult.No:
                                result = job_buttons_manager.AddImageFile(image_folder, source_file,
                                                                           JobButtonsImageNamingStratergy.AppendSuffix,
                                                                           out new_file);
                                // This returns true only if adding under a suffixed name succeeds.
                                return (result == JobButtonsAddImageResult.Success);

                            default:
                            case MessageBoxResult.Cancel:
                                return false;
                        }

                    case JobButtonsAddImageResult.UnsupportedType:
                        MessageBox.Show("Only image files can be added.");
                        return false;

                    case JobButtonsAddImageResult.UnknownError:
                        MessageBox.Show("Could not add image file.");
                        return false;
                }
            }
        }
        catch (Exception ex) { logger.LogError("{ex}", ex); }
        // Reached when the dialog was cancelled, when the result has no case above, or after a
        // logged exception.
        return false;
    }

    #endregion
}

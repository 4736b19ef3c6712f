/*
 * Starts uploads from the desktop app, either through the upload form or directly without it. Both
 * paths first check a process-wide ProcessingLock and return silently if it is held; otherwise
 * they take it, release it in a finally block, and ask the user session for upload access. The
 * form path resolves an upload name, switches the current upload, optionally overrides its index
 * file, and picks a form state. The direct path requires an existing named upload and runs it
 * through an UploadProcessor. Exceptions on both paths are logged, not rethrown.
 */
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Core.Common.Identity;
using PriraTor.Core.Common.Notifications;
using PriraTor.Core.Placeholders;
using PriraTor.Core.Settings;
using PriraTor.Core.Uploads;
using PriraTor.Core.Uploads.Markup;
using PriraTor.Core.Uploads.Reporting;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Common.Identity;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.Uploads.UI.WinForms;
using PriraTor.Integrations.Kfi.Contracts;
using PriraTor.Placeholders;
using PriraTor.Uploads;
using PriraTor.Uploads.Markup;
using PriraTor.Uploads.Reporting;
using Microsoft.Extensions.Logging;
using System;
using System.Threading.Tasks;
using System.Windows.Forms;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Desktop.Uploads.UI;

internal static class UploadUIUtil
{
    /// <summary>
    /// The named form the auto-start uses: the cancel-upload button is shown when a document is loaded in the viewer,
    /// run_on_start runs the upload at once, and without the upload-additional button the form closes when the upload
    /// completes. (Nullable flags keep the signature apart from the form it hands on to.)
    /// </summary>
    internal static void RunUploadForm(
        string upload_name,
        string index_file_path,
        bool? show_cancel_upload_button,
        bool? run_on_start,
        bool? show_upload_additional_button,
        AppContext app_context,
        IWin32Window owner,
        IEventNotifier event_notifier,
        Core.Abstractions.IMemoryServices memory_services,
        ILogger logger)
        => RunUploadForm(upload_name, index_file_path, show_cancel_upload_button ?? false, run_on_start ?? false,
            !(show_upload_additional_button ?? true), app_context, owner, event_notifier, memory_services, logger);

    /// <summary>
    /// Chooses the upload and the form state. form_state 0 means no document is loaded; 1 means a
    /// loaded document with no upload name or the default item; 2 means a loaded document with a
    /// named upload.
    /// </summary>
    internal static void RunUploadForm(
        string upload_name,
        string index_file_path,
        bool document_loaded_in_viewer,
        bool run_upload,
        bool close_on_completion,
        AppContext app_context,
        IWin32Window owner,
        IEventNotifier event_notifier,
        Core.Abstractions.IMemoryServices memory_services,
        ILogger logger)
    {
        try
        {
            // A second call while an upload is in progress returns at once, with no message.
            if (ProcessingLock.Instance.IsLocked) { return; }
            ProcessingLock.Instance.IsLocked = true;

            try
            {
                // A denied request returns here; the finally below still releases the lock.
                if (!UserSession.Instance.ApplyForAccess(AccessTypes.Upload, app_context, owner, out _, logger))
                    return;

                int form_state = 0;

                // With no name given, the current job's upload wins over the KFI's. If both are
                // empty, the name stays empty.
                if (string.IsNullOrEmpty(upload_name))
                {
                    var job = SettingsUtil.CurrentJob(app_context);
                    var kfi = SettingsUtil.CurrentKfi(app_context);
                    
                    if (string.IsNullOrEmpty(job.Upload.Name))
                    {
                        if (!string.IsNullOrEmpty(kfi.Upload.Name))
                            upload_name = kfi.Upload.Name;
                    }
                    else
                    {
                        upload_name = job.Upload.Name;
                    }
                    
                }

                // The switch must come before the index file override, because the override is
                // applied to whatever upload is current afterwards.
                CurrentUpload.SwitchTo(app_context.AppConfig, upload_name, logger);

                if (!string.IsNullOrEmpty(index_file_path))
                {
                    var upload = SettingsUtil.CurrentUpload(app_context);
                    // Replaces the input text file on the upload now current with the given path.
                    upload.InputTextFile = new PathSetting(index_file_path);
                    
                }

                if (document_loaded_in_viewer)
                {
                    // Example: a name that is empty, or that equals DEFAULT_ITEM ignoring case,
                    // gives state 1; any other name gives 2.
                    if (string.IsNullOrEmpty(upload_name) || string.Equals(upload_name, ApplicationConstants.DEFAULT_ITEM, StringComparison.CurrentCultureIgnoreCase))
                        form_state = 1;
                    else
                        form_state = 2;
                }

                // The form is shown inside the locked region; the lock is released only after this
                // call returns.
                ShowUploadForm(form_state, app_context, owner, run_upload, close_on_completion, event_notifier, memory_services, logger);
            }
            finally
            {
                ProcessingLock.Instance.IsLocked = false;
            }
        }
        catch (Exception ex)
        {
            // Failures from the lock, the access check and the form are all logged and swallowed
            // here.
            logger.LogError("{ex}", ex);
        }
    }

    /// <summary>
    /// Creates the form, passes it the state and flags, and disposes it once its ShowUploadForm
    /// returns. The closing log line is written even if that call throws; the exception is then
    /// logged by the catch below.
    /// </summary>
    internal static void ShowUploadForm(
        int form_state,
        AppContext app_context,
        IWin32Window owner,
        bool auto_run_upload,
        bool close_on_completion, 
        IEventNotifier event_notifier,
        Core.Abstractions.IMemoryServices memory_services,
        ILogger logger)
    {
        try
        {
            using (var frmUpload = new Upload_Form(app_context, event_notifier, memory_services, logger))
            {
                logger.LogInformation("Showing Upload Form");
                try
                {
                    frmUpload.ShowUploadForm(owner, form_state, auto_run_upload, close_on_completion);
                }
                finally
                {
                    logger.LogInformation("Upload Form Closed");
                }

            }
        }
        catch (Exception ex)
        {
            logger.LogError("{ex}", ex);
        }
    }




    /// <summary>
    /// Runs the named upload without the upload form and reports progress through
    /// item_progress_factory.
    /// </summary>
    internal static async Task RunUploadDirect(AppContext app_context, string upload_name, string index_file_path, IWin32Window owner, Core.Abstractions.Progress.IItemProgressFactory item_progress_factory, IEventNotifier event_notifier, Core.Abstractions.IMemoryServices memory_services, ILogger logger)
    {

        try
        {
            if (ProcessingLock.Instance.IsLocked) { return; }
            ProcessingLock.Instance.IsLocked = true;

            try
            {
                if (!UserSession.Instance.ApplyForAccess(AccessTypes.Upload, app_context, owner, out _, logger))
                    return;


                // Unlike the form path, there is no fallback to the job or KFI upload; the user is
                // warned and nothing runs.
                if (string.IsNullOrEmpty(upload_name))
                {
                    LoggingNotification.LogWarningAndShowUser("A valid upload name is required.", ApplicationInstance.ApplicationInfo.ApplicationName);
                    return;
                }

                // Here the result of SwitchTo is checked, so an unknown name warns the user
                // instead of running.
                if (!CurrentUpload.SwitchTo(app_context.AppConfig, upload_name, logger))
                {
                    LoggingNotification.LogWarningAndShowUser($"The upload named '{upload_name}' does not exist.", ApplicationInstance.ApplicationInfo.ApplicationName);
                    return;
                }

                var upload = SettingsUtil.CurrentUpload(app_context);
                if (!string.IsNullOrEmpty(index_file_path))
                    upload.InputTextFile = new PathSetting(index_file_path);

                UploadEventsHandler upload_events_handler = new UploadEventsHandler(false);
                var errorReporterFactory = new EmailErrorReporterFactory(app_context.AppConfig, event_notifier, logger);
                var markupWriterFactory = new MarkupWriterFactory(memory_services, logger);
                
                
                var upload_processor = new UploadProcessor(
                                upload_events_handler,
                                errorReporterFactory,
                                markupWriterFactory,
                                Core.Integrations.NullIntegrationEvents.Instance,
                                Core.Kfis.NullKfiOutputDataQuery.Instance,
                                app_context,
                                memory_services,
                                logger, false);

                // Placeholders are resolved from the user session details and the server identity
                // in the app's server settings, with no index record.
                PlaceholderReplacer place_holder_replacer = Core.Placeholders.PlaceholderReplacerFactory.CreateSession(new Core.Common.Identity.UserSessionDetailsAdaptor(app_context), Core.ServerIdentificationFromSettings.Instance.Create(app_context.AppConfig.ServerSettings), logger);
                logger.LogInformation("Running Current Upload");
                // index_file_path is passed as a one-element array. Because the lock is taken
                // before this await, it stays held until the run completes.
                await upload_processor.RunCurrentUpload(place_holder_replacer, new string[] { index_file_path }, false, new WrappedWindowReference(owner), item_progress_factory);
                
            }
            finally
            {
                ProcessingLock.Instance.IsLocked = false;
            }

        }
        catch (Exception ex)
        {
            logger.LogError("{ex}", ex);
        }
    }



}

/*
 * Picks the next batch of files for an import-folder job in one of three ways: by walking the
 * job's import folder with a file enumerator, by letting the user pick files in an open dialog, or
 * by first having the user choose a subfolder. ExecuteAsync chooses the way from the options. When
 * a batch comes back empty, it runs the job's enabled connector profiles to download into the base
 * folder and reads again. When polling is on, it shows a polling dialog and loops until files
 * appear or the user stops. State between calls lives in the job context's import folder context,
 * namely the chosen subfolder and the file enumerator, which are reset to null together whenever
 * the folder changes.
 */
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Core.Documents;
using PriraTor.Core.Jobs.Contexts;
using PriraTor.Core.Jobs.Managers;
using PriraTor.Core.Abstractions;
using PriraTor.Core.Integrations.Connectors;
using PriraTor.Core.IO;
using PriraTor.Desktop.Dialogs;
using PriraTor.Desktop.Integrations.Connectors;
using PriraTor.Desktop.IO.UI;
using PriraTor.Desktop.Jobs.UI;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.Settings.Models.Extensions;
using PriraTor.IO;
using PriraTor.Placeholders;
using PriraTor.Windows.Native;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Desktop.Jobs.Managers;

internal static class ImportFolderManager
{
    /// <summary>
    /// Loops until it has something to return. Each pass checks the license, gets a batch, may
    /// download and re-read, and then either returns or waits in the polling dialog before the next
    /// pass. Cancellations come back as a fresh result with only UserCancelled set, not the batch
    /// result.
    /// </summary>
    public static async Task<ImportFolderResult> ExecuteAsync(AppContext app_context,
        JobContext job_context,
        ImportFolderOptions import_folder_options,
        IWin32Window owner,
        CancellationToken cancellation_token,
        IMemoryServices memory_services,
        ILogger logger)
    {
        var job = job_context.Job;
        var ifc = job_context.ImportFolderContext;
        
        while(true)
        {
            // Checked on every pass, so a license that expires while polling ends the loop; the
            // caller sees this as a user cancellation.
            if (!app_context.License.IsValid || app_context.License.HasExpired)
            {
                return new ImportFolderResult { UserCancelled = true };
            }

            ImportFolderResult import_batch_result;
            // Subfolder mode chooses the folder first; GetBatchFromUserSelectedFolder then reads
            // from it with the same prompt or enumerator logic used below.
            if(import_folder_options.PromptForSubFolder)
            {
                var user_selected_folder_result = GetBatchFromUserSelectedFolder(app_context, job_context, import_folder_options, owner, logger);
                import_batch_result = user_selected_folder_result.ImportFolderResult;
                if (user_selected_folder_result.UserCancelled)
                {
                    return new ImportFolderResult { UserCancelled = true };
                }
            }
            else
            {
                import_batch_result = import_folder_options.PromptForNextFile
                    ? PromptUserForBatch(app_context, job_context, owner, logger)
                    : GetBatchFromImportFolder(job_context, logger);
            }
                        

            // A null document list counts as empty here. Downloads run only after a successful but
            // empty read, and the re-read that follows goes straight to the prompt or enumerator,
            // not through subfolder selection.
            if( import_folder_options.DownloadFromOtherSources && import_batch_result.Success && !(import_batch_result.SourceDocuments?.Any()??false ) )
            {
                var download_result = await DownloadFromOtherSourcesAsync(
                    job, 
                    ifc.BaseFolder, 
                    app_context, 
                    JobUtil.JobPlaceholderReplacer(job, app_context, logger), 
                    owner, 
                    cancellation_token, 
                    memory_services,
                    logger);

                // A failed download that is not a cancellation does not stop the job; it falls
                // through to the re-read.
                if ( download_result.UserCancelled )
                {
                    return new ImportFolderResult { UserCancelled = true };
                }

                import_batch_result = import_folder_options.PromptForNextFile 
                    ? PromptUserForBatch(app_context, job_context, owner, logger) 
                    : GetBatchFromImportFolder(job_context, logger);
            }
            
            // Polling continues only when KeepPolling is set, the read succeeded, it found no
            // documents, and the app is not in test mode; every other case returns the batch as it
            // is.
            if( !import_folder_options.KeepPolling 
                || !import_batch_result.Success
                || (import_batch_result.SourceDocuments?.Any() ?? false) 
                || app_context.Startup.TestMode )
            {
                return import_batch_result;
            }

            // Declared inside the loop, so the dialog is disposed at the end of each pass. It
            // watches the selected subfolder while that still exists, otherwise the base folder.
            using var polling_dialog = new Polling_Dialog(app_context, logger);
            var folder_to_monitor = Directory.Exists(ifc.SelectedFolder) ?
                ifc.SelectedFolder :
                ifc.BaseFolder;
            var selected_result = polling_dialog.ShowPollingDialog(owner, job, folder_to_monitor);
            // Success is tested before UserCancelled, so a failed dialog is reported as a failure
            // even if it also flags a cancel.
            if (!selected_result.Success)
            {
                return new ImportFolderResult { Success = false };
            }

            if (selected_result.UserCancelled)
            {
                return new ImportFolderResult { UserCancelled = true };
            }
            
            // Otherwise wait a period before trying again..
        }
    }
    
    
    /// <summary>
    /// Returns at most one file per call. The enumerator lives in the import folder context, so
    /// each call continues where the previous one stopped, and removing the returned file moves it
    /// forward.
    /// </summary>
    private static ImportFolderResult GetBatchFromImportFolder(JobContext job_context, ILogger logger)
    {
        var job = job_context.Job;
        var ifc = job_context.ImportFolderContext;
        // When a subfolder is selected the search depth is 0, so only that folder's own files are
        // offered; otherwise the job's maximum import depth applies.
        var selected_sub_folder = !string.IsNullOrEmpty(ifc.SelectedFolder);
        var enumerator_was_refreshed = false;
        if (ifc.FileEnumerator == null)
        {
            ifc.FileEnumerator = new FileEnumerator(logger, AcceptAllFilterEnumeratorFilter.Instance)
            {                
                FilesToAccept = job.FilesToImport,
                FilesToIgnore = job.FilesToSkip(),
                FilesToDelete = job.FilesToDelete,
                FileSortMode = job.ImportFolderFileSortMode,
                FolderSortMode = job.ImportFolderFolderSortMode,
                FolderSearchDepth = selected_sub_folder ? 0 : job.MaximumFolderImportDepth,
                FolderPath = ifc.SelectedFolder ?? ifc.BaseFolder,
                DeleteEmptySubFolders = job.RemoveEmptySubDirectories,
                IgnoreInUseFiles = true,
                RefreshMode = FolderRefreshModes.EveryEnumeration
            };
            // A freshly built enumerator is refreshed at once, and the flag lets the loop below
            // return even when it finds nothing, instead of refreshing a second time.
            ifc.FileEnumerator.Refresh();
            enumerator_was_refreshed = true;
        }

        // Runs at most twice. For example, an existing enumerator that is exhausted yields no file
        // and has not been refreshed, so it is refreshed and the second pass returns either the
        // first new file or an empty list.
        while (true)
        {
            var file_to_import_path = ifc.FileEnumerator.CurrentFilePath;
            
            // Important we check this here, files can be removed externally and we need to check to be consitent with 
            // single file imports
            while (file_to_import_path != null && !File.Exists(file_to_import_path))
            {
                // Dropping the missing file from the enumerator keeps it from being offered again.
                logger.LogDebug("Skipping removed file " + file_to_import_path);
                ifc.FileEnumerator.RemoveCurrentFile();
                file_to_import_path = ifc.FileEnumerator.CurrentFilePath;
            }
            
            var input_documents = new List<InputDocument>();

            if( !string.IsNullOrEmpty(file_to_import_path) )
            {
                input_documents.Add(new InputDocument
                {
                    SourceFile = SourceFile.CreateNew(new SourceDetailsFileSystem
                        {
                            OriginalLocation = file_to_import_path,
                        },
                        Documents.FileSources.Local,
                        FileUtil.GetFileSize(file_to_import_path),
                        FileUtil.GetCreationDateTime(file_to_import_path))
                });
                // Removed as soon as it is queued, so the next call returns the following file
                // even though the import of this one has not happened yet.
                ifc.FileEnumerator.RemoveCurrentFile();
            }
            
            // A successful result with an empty list tells ExecuteAsync there is nothing to import
            // right now, which may lead to downloading or polling.
            if (enumerator_was_refreshed || input_documents.Any())
            {
                return new ImportFolderResult
                {
                    Success = true,
                    SourceDocuments = input_documents
                };
            }
            ifc.FileEnumerator.Refresh();
            enumerator_was_refreshed = true;
        }
    }
    
    /// <summary>
    /// Shows a multi-select open dialog in the selected or base folder, filtered to the job's file
    /// types. Cancelling or choosing nothing returns Success with no documents, which callers treat
    /// as an empty batch. Any exception is logged and returns a failure.
    /// </summary>
    private static ImportFolderResult PromptUserForBatch(AppContext app_context, JobContext job_context, IWin32Window owner, ILogger logger)
    {
        try
        {
            using var open_dialog = new OIFileDialog();
            
            var job = job_context.Job;
            var ifc = job_context.ImportFolderContext;
            // FilesToImport holds '|'-separated patterns; a null value gives an empty list.
            var supported_file_extensions = job.FilesToImport?.Split('|') ?? [];
            
            ImportFileManager.AddFileTypesToOpenFileDialog(open_dialog, supported_file_extensions, app_context, logger);
            
            open_dialog.DefaultFilter = 0;
            open_dialog.DefaultExtension = ".tif";
            open_dialog.Title = "Import Image";
            open_dialog.DirectoryPath = ifc.SelectedFolder ?? ifc.BaseFolder;
            open_dialog.AllowMultiSelect = true;
                
            if( open_dialog.ShowDialog(owner) == DialogResult.OK )
            {
                var selected_file_paths = open_dialog.FilePaths?.ToArray() ?? [];

                if (selected_file_paths.Any())
                {
                    // Selecting several files asks how to combine them. Dismissing that prompt
                    // (null) returns success with no documents, so the selection is dropped.
                    if (selected_file_paths.Length > 1)
                    {
                        CombineFileOrder_Dialog.CombineFilesResult? combine_result = ImportFileManager.ShowJobCombinePrompt(job, selected_file_paths.Length, app_context, owner, logger);
                        if (combine_result != null)
                        {
                            // Files are ordered by the chosen combine order before becoming input
                            // documents, and the combine action travels with the result.
                            List<InputDocument> input_documents_result = selected_file_paths.SortSelectedFilesForCombining(
                                    combine_result.CombineFileOrder,
                                    logger)
                                .Select(file_path =>
                                    new InputDocument
                                    {
                                        SourceFile = SourceFile.CreateNew(new SourceDetailsFileSystem
                                            {
                                                OriginalLocation = file_path,
                                            },
                                            Documents.FileSources.Local,
                                            FileUtil.GetFileSize(file_path),
                                            FileUtil.GetCreationDateTime(file_path))
                                    })
                                .ToList();
                            
                            return new ImportFolderResult
                            {
                                SourceDocuments = input_documents_result,
                                CombineFileAction = combine_result.CombineFileAction,
                                Success = true
                            };
                        }

                        return new ImportFolderResult { Success = true };

                    }
                            
                    // A single file is returned as it is, with no combine action.
                    return new ImportFolderResult
                    {
                        SourceDocuments = selected_file_paths.Select(file_path =>
                            new InputDocument
                            {
                                SourceFile = SourceFile.CreateNew(new SourceDetailsFileSystem
                                    {
                                        OriginalLocation = file_path,
                                    },
                                    Documents.FileSources.Local,
                                    FileUtil.GetFileSize(file_path),
                                    FileUtil.GetCreationDateTime(file_path))
                            })
                            .ToList(),
                        Success = true
                    };
                }
            }
        } 
        catch( Exception ex )
        {
            logger.LogError(ex, ex.ToString());
            return new ImportFolderResult { Success = false };
        }
        
        return new ImportFolderResult { Success = true };
    }
    
    /// <summary>
    /// Makes sure a subfolder with matching files is selected, prompting the user when none is, and
    /// then reads a batch from it. In enumerator mode it keeps asking for new folders until one
    /// yields files or the user cancels. In prompt mode it ends after one pass.
    /// </summary>
    private static ImportUserSelectedFolderResult GetBatchFromUserSelectedFolder(
        AppContext app_context,
        JobContext job_context,
        ImportFolderOptions import_folder_options,
        IWin32Window owner,
        ILogger logger)
    {
        var job = job_context.Job;
        var ifc = job_context.ImportFolderContext;
        // Built from the job's wildcard patterns and matched against bare file names in the checks
        // below.
        var filename_regex = FileSystemUtil.WildcardToRegex(job_context.Job.FilesToImport);
        ImportFolderResult import_result = null;
        
        while (true)
        {
            var prompt_for_new_folder = false;
            // Only the folder's top-level files are checked. A vanished folder, or one with no
            // matching files, is cleared along with its enumerator so a new folder is chosen.
            if( !string.IsNullOrEmpty(ifc.SelectedFolder) )
            {
                // We need to check to see if the folder contains any files to process and it still exists...
                if( !Directory.Exists(ifc.SelectedFolder) || 
                    !Directory.EnumerateFiles(ifc.SelectedFolder).Any(file => filename_regex.IsMatch(Path.GetFileName(file))) )
                {
                    ifc.SelectedFolder = null;
                    ifc.FileEnumerator = null;
                }
            }

            if( string.IsNullOrEmpty(ifc.SelectedFolder) )
            {
                // Empty subfolders are removed first so they don't count as candidates in the
                // dialog.
                if( job_context.Job.RemoveEmptySubDirectories )
                {
                    // Delete any unused folders ..
                    foreach( var child_directory in ifc.BaseFolder.EnumerateDirectories(job_context
                                 .Job.MaximumFolderImportDepth) )
                    {
                        FileEnumerator.DeleteFolderIfEmpty(child_directory);
                    }
                }
            
                // The dialog appears only when some subfolder within the maximum depth holds a
                // matching file at its own top level. Otherwise no folder is selected and the else
                // branch below returns an empty success.
                if( ifc.BaseFolder.EnumerateDirectories(job_context.Job.MaximumFolderImportDepth)
                    .Any(child_directory => child_directory.EnumerateFiles()
                        .Any(file => filename_regex.IsMatch(file.Name))) )
                {
                    using var select_folder_dialog = new ChooseSubfolder_Dialog(app_context, logger);
                    ChooseFolderOptions options = new ChooseFolderOptions
                    {
                        ParentPath = ifc.BaseFolder,
                        FileTypes = job_context.Job.FilesToImport,
                        IncludeAllSubfolders = job_context.Job.MaximumFolderImportDepth == -1
                    };
                    var selected_result = select_folder_dialog.ShowDialog(options, app_context, owner);
                    
                    // A new folder starts a fresh batch. The enumerator is dropped so it is
                    // rebuilt for the new path, and the batch context and per-file KFI reuse
                    // values are cleared.
                    if (selected_result.UserCompletedSelection)
                    {
                        job_context.Job.ChooseSubfolderDialogTab = selected_result.SelectedTab;
                        ifc.SelectedFolder = selected_result.SelectedFolderPath;
                        ifc.FileEnumerator = null;
                        prompt_for_new_folder = true;
                        logger.LogInformation(
                            $"User to selected to import folder '{selected_result.SelectedFolderPath}'");
                        // Reset Job Context & KFIs
                        job_context.BatchContext = null;
                        job_context.KfiSessions?.ClearReuseValues(JobEvents.File);
                        job_context.KfiSessions?.ResetOdbcLookupWasRebuilt();
                        
                        if( job_context.Job.ResetDefaultKfiWhen == ResetDefaultKfiEvents.SubFolder )
                        {
                            JobManager.ResetJobToDefaultKfi(job_context.Job, logger);
                        }
                    }
                    else
                    {
                        logger.LogInformation("User cancelled import folder selection");
                        return new ImportUserSelectedFolderResult
                        {
                            ImportFolderResult = new ImportFolderResult()
                            {
                                Success = true,
                            },
                            UserCancelled = true
                        };
                    }
                }
            }
            
            // A read is attempted when a folder was just picked, when files come from the
            // enumerator, or when prompt mode finds matching files still in the folder.
            if( !string.IsNullOrEmpty(ifc.SelectedFolder) && 
                (prompt_for_new_folder || !import_folder_options.PromptForNextFile || 
                 Directory.EnumerateFiles(ifc.SelectedFolder).Any(file => filename_regex.IsMatch(Path.GetFileName(file)))) )
            {
                import_result = import_folder_options.PromptForNextFile 
                        ? PromptUserForBatch(app_context, job_context, owner, logger)
                    : GetBatchFromImportFolder(job_context, logger);

                // A failure or a non-empty batch ends the search; an empty success falls through
                // so another folder can be tried.
                if (!import_result.Success || (import_result.SourceDocuments?.Any() ?? false))
                {
                    return new ImportUserSelectedFolderResult
                    {
                        ImportFolderResult = import_result,
                    };
                }

                // The empty-folder notice appears only right after the user picked the folder in
                // enumerator mode, because there the user expected files.
                if (import_result.Success && prompt_for_new_folder && !import_folder_options.PromptForNextFile)
                {
                    LoggingNotification.LogInformationAndShowUser(
                        $"There are no files to process in the folder '{ifc.SelectedFolder}'", 
                        "The Selected Folder is Empty");
                }

                // Clearing the selection makes the next pass prompt for a folder again.
                ifc.SelectedFolder = null;
                ifc.FileEnumerator = null;
            }
            else
            {
                return new ImportUserSelectedFolderResult
                {
                    ImportFolderResult = new ImportFolderResult { Success = true, },
                };
            }

            // In prompt mode an empty pick leaves the loop here. The result then has UserCancelled
            // set, which ExecuteAsync reports as a cancellation.
            if(import_folder_options.PromptForNextFile)
            {
                break;
            }
        }
        
        return new ImportUserSelectedFolderResult { UserCancelled = true, ImportFolderResult = import_result };
    }

    
    /// <summary>
    /// Runs the job's enabled connector profiles in list order, each downloading into the base
    /// import folder. It stops at the first result that is not Ok and marks it cancelled only when
    /// that result is UserCancelled. Exceptions are logged and reported as a failure, not a
    /// cancellation.
    /// </summary>
    private static async Task<DownloadResult> DownloadFromOtherSourcesAsync(
        JobConfiguration job,
        string base_import_folder,
        AppContext app_context,
        PlaceholderReplacer placeholder_replacer,
        IWin32Window owner,
        CancellationToken cancellation_token,
        IMemoryServices memory_services,
        ILogger logger)
    {
  
        try
        {
            memory_services.LogDiagnostics();
            // We use an action results to download the connect we do one after the other..
            int profile_index = -1;
            foreach (var connector_profile in job.ImportFolderConnectorProfiles)
            {
                profile_index++;
                if (!connector_profile.Enabled)
                {
                    continue;
                }

                logger.LogInformation($"Processing import folder connector profile: Name='{connector_profile.Name}', Index={profile_index}");

                // Each profile gets its own UI context bound to the owner window.
                var connector_ui_context = WinFormsConnectorUIContextFactory.Create(
                    owner,
                    logger);

                var import_result = await ConnectorsUtil.ImportDocumentsForJobAsync(
                    app_context.ConnectorServices.CreateConnectorActionExecutorFactory(),
                    job,
                    connector_profile,
                    base_import_folder,
                    placeholder_replacer,
                    connector_ui_context,
                    cancellation_token,
                    logger);


                // Later profiles are skipped once one does not return Ok.
                if (import_result.Result != Connectors.Sdk.Client.ActionProviderResult.Ok )
                {
                    return new DownloadResult
                    {
                        // UnExpected result = we stop now..
                        Success = false,         
                        UserCancelled = import_result.Result == Connectors.Sdk.Client.ActionProviderResult.UserCancelled,
                    };
                }
            }

            return new DownloadResult { Success = true };
        }
        catch (Exception ex)
        {
            logger.LogError(ex, ex.ToString());
            return new DownloadResult { Success = false };
        }
        finally
        {
            // Runs on every exit, including the early return and the exception path.
            memory_services.FreeUnusedMemory();
        }
    }
    
    /// <summary>
    /// Carries the download outcome back to ExecuteAsync, which acts on UserCancelled.
    /// </summary>
    private class DownloadResult
    {
        public  bool UserCancelled { get; set; }
        
        public bool Success { get; set; }
    }

}

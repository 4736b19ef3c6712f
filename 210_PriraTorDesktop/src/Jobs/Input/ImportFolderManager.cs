/*
 * Finds the next batch of source documents for a job that reads from an import folder.
 * ExecuteAsync loops until it has an answer, and treats an invalid or expired licence as a cancel.
 * It gets a batch by asking for a subfolder, by a file-open dialog, or from a FileEnumerator over
 * the folder. When that batch is empty, it may fetch files through the job's connector profiles,
 * and with polling on it waits in a polling dialog before trying again. The job's
 * ImportFolderContext carries SelectedFolder and FileEnumerator between calls; setting the
 * enumerator to null makes the next folder read build a new one from the job settings.
 */
using System.IO;
using Microsoft.Extensions.Logging;
using PriraTor.Configuration.Models;
using PriraTor.Core.Abstractions;
using PriraTor.Core.Common;
using PriraTor.Core.Documents;
using PriraTor.Core.Documents.Contexts;
using PriraTor.Core.Integrations.Connectors;
using PriraTor.Core.IO;
using PriraTor.Desktop.Integrations.Connectors;
using PriraTor.Desktop.IO.UI;
using PriraTor.Desktop.Jobs.UI.WinForms;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.Memory.Collections;
using PriraTor.Desktop.Settings.Models.Extensions;
using PriraTor.Desktop.UI.WinForms.Memory;
using PriraTor.IO;
using PriraTor.Placeholders;
using PriraTor.Windows.Native;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Desktop.Jobs.Input;

internal static class ImportFolderManager
{
    /// <summary>
    /// Each pass reads from the start again, so a file that arrives during polling is picked up on
    /// the next pass; the loop ends only through one of the returns below.
    /// </summary>
    public static async Task<ImportFolderResult> ExecuteAsync(AppContext app_context,
                                                              Job job,
                                                              ImportFolderOptions import_folder_options,
                                                              IWin32Window owner,
                                                              CancellationToken cancellation_token,
                                                              IMemoryServices memory_services,
                                                              ILogger logger)
    {
        var import_folder_context = job.ImportFolderContext;

        while(true)
        {
            // The licence is checked on every pass, including after each polling wait, and a bad
            // licence is reported as a cancel rather than a failure.
            if(!app_context.License.IsValid || app_context.License.HasExpired)
            {
                return new ImportFolderResult
                {
                    UserCancelled = true,
                };
            }

            ImportFolderResult import_result;
            if(import_folder_options.PromptForSubFolder)
            {
                var user_selected_folder_result =
                    GetBatchFromUserSelectedFolder(app_context, job, import_folder_options, owner, logger);
                import_result = user_selected_folder_result.ImportFolderResult;

                // The subfolder route reports a cancel when the folder chooser is closed or when
                // the file prompt returns nothing; the inner result is then dropped.
                if(user_selected_folder_result.UserCancelled)
                {
                    return new ImportFolderResult
                    {
                        UserCancelled = true,
                    };
                }
            }
            else
            {
                // Without the subfolder prompt, PromptForNextFile chooses between the file-open
                // dialog and the next file held by the enumerator.
                import_result = import_folder_options.PromptForNextFile
                    ? PromptUserForBatch(app_context, job, owner, logger)
                    : GetBatchFromImportFolder(job, logger);
            }

            // if user manually submitted a bundle with no source documents in a connector only job, test if we should download any source documents
            if(import_folder_options.DownloadFromOtherSources && import_result.Success &&
               import_result.SourceDocuments?.Any() != true)
            {
                // Files are downloaded into the base import folder; only UserCancelled is checked
                // below, so a failed download still goes on to read the folder again.
                var download_result = await DownloadFromOtherSourcesAsync(job.JobConfiguration,
                                                                          import_folder_context.BaseFolder,
                                                                          app_context,
                                                                          JobUtil.JobPlaceholderReplacer(job.JobConfiguration,
                                                                               app_context,
                                                                               logger),
                                                                          owner,
                                                                          cancellation_token,
                                                                          memory_services,
                                                                          logger);

                if(download_result.UserCancelled)
                {
                    return new ImportFolderResult
                    {
                        UserCancelled = true,
                    };
                }

                // The batch is taken again through the dialog or the enumerator, even when the
                // first one came from the subfolder route, so files just downloaded into the
                // folder can be picked up.
                import_result = import_folder_options.PromptForNextFile
                    ? PromptUserForBatch(app_context, job, owner, logger)
                    : GetBatchFromImportFolder(job, logger);
            }

            // Polling only happens after a successful but empty read; failures, non-empty batches
            // and test mode fall through to the final return.
            if(import_result.Success && import_folder_options.KeepPolling &&
               import_result.SourceDocuments?.Any() != true && !app_context.Startup.TestMode)
            {
                // The selected subfolder is polled while it still exists; otherwise the base
                // folder is polled.
                var folder_to_poll = Directory.Exists(import_folder_context.SelectedFolder)
                    ? import_folder_context.SelectedFolder!
                    : import_folder_context.BaseFolder;

                using var dlg = new Polling_Dialog(app_context, job.JobConfiguration, folder_to_poll, logger);

                var dialog_result = dlg.ShowPollingDialog(owner);
                if(!dialog_result.Success)
                {
                    return new ImportFolderResult
                    {
                        Success = false,
                    };
                }

                // When the dialog reports a completed scan, neither return runs and the loop reads
                // the folder again.
                if(dialog_result.UserCancelled)
                {
                    return new ImportFolderResult
                    {
                        UserCancelled = true,
                    };
                }
                // else the folder was scanned, and we loop again
                // the next file should be found the next time round, otherwise the user will be asked for a new file
            }
            else
            {
                return import_result;
            }
        }
    }


    /// <summary>
    /// Returns at most one document per call: the next file the enumerator holds, which is removed
    /// from it so the following call moves on. For example, with an existing enumerator that has
    /// run out, the first pass finds nothing, Refresh reloads the folder, and the second pass
    /// returns either the new first file or a successful empty list. Refresh therefore runs at most
    /// once per call after creation.
    /// </summary>
    private static ImportFolderResult GetBatchFromImportFolder(Job job, ILogger logger)
    {
        var job_config = job.JobConfiguration;
        var source_documents = new List<InputDocument>();

        var import_folder_context = job.ImportFolderContext;
        var first_time_populating = false;

        // A chosen subfolder is read at depth 0, meaning only its own files; otherwise the job's
        // maximum import depth applies to the base folder.
        var load_from_selected_folder = !string.IsNullOrEmpty(import_folder_context.SelectedFolder);

        // The enumerator is built once and kept on the context, so its file list and position
        // carry across calls until something sets it to null.
        if(import_folder_context.FileEnumerator is null)
        {
            import_folder_context.FileEnumerator = new FileEnumerator(logger, AcceptAllFilterEnumeratorFilter.Instance)
            {
                FilesToAccept = job_config.FilesToImport,
                FilesToIgnore = job_config.FilesToSkip(),
                FilesToDelete = job_config.FilesToDelete,
                FileSortMode = job_config.ImportFolderFileSortMode,
                FolderSortMode = job_config.ImportFolderFolderSortMode,
                FolderSearchDepth = load_from_selected_folder ? 0 : job_config.MaximumFolderImportDepth,
                FolderPath = import_folder_context.SelectedFolder ?? import_folder_context.BaseFolder,
                DeleteEmptySubFolders = job_config.RemoveEmptySubDirectories,
                IgnoreInUseFiles = true,
                RefreshMode = FolderRefreshModes.AlwaysRefreshWhenNoFilesAreFound,
            };
            // A new enumerator counts as just populated, so an empty first read returns at once
            // instead of refreshing a second time.
            import_folder_context.FileEnumerator.Refresh();
            first_time_populating = true;
        }

        // we should only ever have to go through this loop once, because of the delete files process,
        // but just in case we check after deleting as well
        while(true)
        {
            var next_file_path = import_folder_context.FileEnumerator.CurrentFilePath;
            // Files removed from disk since the last refresh are dropped from the enumerator until
            // an existing file or the end of the list is reached.
            while(next_file_path is not null && !File.Exists(next_file_path))
            {
                logger.LogDebug("Skipping removed file {FilePath}", next_file_path);
                import_folder_context.FileEnumerator.RemoveCurrentFile(false);
                next_file_path = import_folder_context.FileEnumerator.CurrentFilePath;
            }

            if(!string.IsNullOrEmpty(next_file_path))
            {
                source_documents.Add(new InputDocument
                {
                    SourceFile = SourceFile.CreateNew(new SourceDetailsFileSystem
                    {
                        OriginalLocation = next_file_path,
                    },
                    PriraTor.Documents.FileSources.ImportFolder,
                    FileUtil.GetFileSize(next_file_path),
                    FileUtil.GetCreationDateTime(next_file_path)),
                });

                // The file leaves the enumerator as soon as it is queued, so the next call returns
                // the following file.
                import_folder_context.FileEnumerator.RemoveCurrentFile(false);
            }

            // An empty result is accepted straight after a population; after a read from an older
            // listing, one refresh is tried first.
            if(first_time_populating || source_documents.Any())
            {
                return new ImportFolderResult
                {
                    Success = true,
                    SourceDocuments = source_documents,
                };
            }

            // We were presumably out of files to process, so refresh and have another look
            import_folder_context.FileEnumerator.Refresh();
            // Setting the flag here ends the loop after the second pass, whether or not the
            // refresh found anything.
            first_time_populating = true;
        }
    }

    /// <summary>
    /// Asks the user for files through a multi-select open dialog filtered to the job's import
    /// types. A single file becomes a one-document batch. Several files go through the combine
    /// prompt, are sorted into the order it returns, and carry its combine action in the result.
    /// Closing the dialog, selecting nothing, or a null combine-prompt answer all give Success with
    /// SourceDocuments left null; any exception gives Success false.
    /// </summary>
    private static ImportFolderResult PromptUserForBatch(AppContext app_context,
                                                         Job job,
                                                         IWin32Window owner,
                                                         ILogger logger)
    {
        try
        {
            using var fdlg = new OIFileDialog(FileDialogTypes.OpenFile, false);

            var job_config = job.JobConfiguration;
            var import_folder_context = job.ImportFolderContext;

            // FilesToImport holds patterns separated by '|', and each one is passed on as a file
            // type for the dialog.
            var file_types = job_config.FilesToImport.Split('|');
            ImportFileManager.AddFileTypesToOpenFileDialog(fdlg, file_types, app_context, logger);

            fdlg.DefaultFilter = 0;
            fdlg.DefaultExtension = ".tif";
            fdlg.Title = "Import Image";
            // The dialog opens in the chosen subfolder when one is set, and otherwise in the base
            // folder.
            fdlg.DirectoryPath = import_folder_context.SelectedFolder ?? import_folder_context.BaseFolder;
            fdlg.AllowMultiSelect = true;

            if(fdlg.ShowDialog(owner) == DialogResult.OK)
            {
                // A null FilePaths is treated as an empty selection.
                var file_paths = (fdlg.FilePaths ?? []).ToArray();

                if(file_paths.Any())
                {
                    if(file_paths.Length > 1)
                    {
                        var combine_files_result = ImportFileManager.ShowJobCombinePrompt(job_config,
                                                                                          file_paths.Length,
                                                                                          app_context,
                                                                                          owner,
                                                                                          logger);
                        if(combine_files_result is not null)
                        {
                            return new ImportFolderResult
                            {
                                SourceDocuments = FileSystemUtil.SortSelectedFilesForCombining(file_paths,
                                    combine_files_result.CombineFileOrder,
                                    logger).Select(file_path => new InputDocument
                                           {
                                               SourceFile = SourceFile.CreateNew(new SourceDetailsFileSystem
                                                                                 {
                                                                                     OriginalLocation = file_path,
                                                                                 },
                                                                                 PriraTor.Documents.FileSources.ImportFolder,
                                                                                 FileUtil
                                                                                    .GetFileSize(file_path),
                                                                                 FileUtil
                                                                                    .GetCreationDateTime(file_path)),
                                           }).ToList(),
                                CombineFileAction = combine_files_result.CombineFileAction,
                                Success = true,
                            };
                        }
                    }
                    else
                    {
                        return new ImportFolderResult
                        {
                            SourceDocuments = file_paths.Select(file_path => new InputDocument
                            {
                                SourceFile = SourceFile.CreateNew(new SourceDetailsFileSystem
                                {
                                    OriginalLocation = file_path,
                                },
                                PriraTor.Documents.FileSources.ImportFolder,
                                FileUtil.GetFileSize(file_path),
                                FileUtil.GetCreationDateTime(file_path)),
                            }).ToList(),
                            Success = true,
                        };
                    }
                }
            }

            return new ImportFolderResult
            {
                Success = true,
            };
        }
        catch(Exception ex)
        {
            // Exceptions are logged and turned into a failed result, which ExecuteAsync passes
            // straight back to its caller.
            logger.LogError("{ex}", ex);
            return new ImportFolderResult
            {
                Success = false,
            };
        }
    }
    /// <summary>
    /// Runs the subfolder route. It checks that the remembered subfolder still holds files matching
    /// the job's import patterns; if it does not, it offers the subfolder chooser over the base
    /// folder. It then reads a batch from the chosen folder. An empty read clears the choice:
    /// without PromptForNextFile the method loops back to the chooser, and with it the method
    /// returns a cancel. When no directory holds a matching file, the method returns a success with
    /// no documents and no cancel.
    /// </summary>
    private static ImportUserSelectedFolderResult
        GetBatchFromUserSelectedFolder(AppContext app_context,
                                       Job job,
                                       ImportFolderOptions import_folder_options,
                                       IWin32Window owner,
                                       ILogger logger)
    {
        var import_folder_context = job.ImportFolderContext;
        // The pattern is tested against file names only, not full paths.
        var filename_regex = FileSystemUtil.WildcardToRegex(job.JobConfiguration.FilesToImport, true);

        while(true)
        {
            var is_folder_empty = false;
            if(!string.IsNullOrEmpty(import_folder_context.SelectedFolder))
            {
                // The user left the UI, and came back again.
                // So check that the folder selection is still good,
                if(!Directory.Exists(import_folder_context.SelectedFolder) ||
                    !Directory.EnumerateFiles(import_folder_context.SelectedFolder)
                       .Any(file => filename_regex.IsMatch(Path.GetFileName(file))))
                {
                    // and try again if the files it got are not valid.
                    import_folder_context.SelectedFolder = null;
                    import_folder_context.FileEnumerator = null;
                }
            }

            if(string.IsNullOrEmpty(import_folder_context.SelectedFolder))
            {
                // Empty subfolders within the import depth are deleted before the check below.
                if(job.JobConfiguration.RemoveEmptySubDirectories)
                {
                    foreach(var child_directory in DirectoryUtil.EnumerateDirectories(import_folder_context.BaseFolder,
                        job.JobConfiguration.MaximumFolderImportDepth))
                    {
                        FileEnumerator.DeleteFolderIfEmpty(child_directory);
                    }
                }

                // The chooser appears only when at least one directory within the import depth
                // holds a matching file directly; otherwise SelectedFolder stays empty and the
                // check below returns an empty success.
                if(DirectoryUtil.EnumerateDirectories(import_folder_context.BaseFolder,
                                                               job.JobConfiguration.MaximumFolderImportDepth)
                   .Any(child_directory => child_directory.EnumerateFiles()
                                                          .Any(file => filename_regex.IsMatch(file.Name))))
                {
                    // IncludeAllSubfolders is set only for a MaximumFolderImportDepth of -1.
                    var options = new ChooseFolderOptions
                    {
                        ParentPath = import_folder_context.BaseFolder,
                        FileTypes = job.JobConfiguration.FilesToImport,
                        IncludeAllSubfolders = job.JobConfiguration.MaximumFolderImportDepth == -1,
                    };
                    using var dlg = new ChooseSubfolder_Dialog(app_context, options, logger);

                    var result = dlg.ShowChooseSubfolderDialog(owner);

                    if(result.UserCompletedSelection)
                    {
                        job.JobConfiguration.ChooseSubfolderDialogTab = result.SelectedTab;
                        import_folder_context.SelectedFolder = result.SelectedFolderPath;
                        import_folder_context.FileEnumerator = null;
                        // is_folder_empty marks a folder chosen in this pass; it skips the
                        // emptiness check below and enables the empty-folder message.
                        is_folder_empty = true;
                        logger.LogInformation("User to selected to import folder '{Folder}'",
                                              result.SelectedFolderPath);

                        // After a switch, the job starts without its current batch context, and
                        // the sessions are told through JobSwitchedToUserSelectedFolder to clear
                        // their reuse values.
                        job.BatchContext = null;
                        job.KfiSessions?.ClearReuseValues(JobEvents.JobSwitchedToUserSelectedFolder);
                        job.KfiSessions?.ResetOdbcLookupWasRebuilt();

                        // ResetJobToDefaultKfi runs only when ResetDefaultKfiWhen is set to
                        // SwitchToImportFolder.
                        if(job.JobConfiguration.ResetDefaultKfiWhen == ResetDefaultKfiEvents.SwitchToImportFolder)
                        {
                            JobQueries.ResetJobToDefaultKfi(job.JobConfiguration, logger);
                        }
                    }
                    else
                    {
                        logger.LogInformation("User cancelled import folder selection");
                        // Cancelling the chooser returns Success true with UserCancelled, which
                        // ExecuteAsync turns into its own cancelled result.
                        return new ImportUserSelectedFolderResult
                        {
                            ImportFolderResult = new ImportFolderResult
                            {
                                Success = true,
                            },
                            UserCancelled = true,
                        };
                    }
                }
            }

            // Returns an empty success when no folder is set, or, in prompt mode, when a folder
            // kept from an earlier call no longer has matching files.
            if(string.IsNullOrEmpty(import_folder_context.SelectedFolder) ||
               (import_folder_options.PromptForNextFile && !is_folder_empty &&
                !Directory.EnumerateFiles(import_folder_context.SelectedFolder)
                   .Any(file => filename_regex.IsMatch(Path.GetFileName(file)))))
            {
                return new ImportUserSelectedFolderResult
                {
                    ImportFolderResult = new ImportFolderResult
                    {
                        Success = true,
                    },
                };
            }

            var batch_with_no_source_documents_result =
                import_folder_options.PromptForNextFile
                    ? PromptUserForBatch(app_context, job, owner, logger)
                    : GetBatchFromImportFolder(job, logger);

            // A failure, or any documents at all, ends the method at once.
            if(!batch_with_no_source_documents_result.Success ||
               batch_with_no_source_documents_result.SourceDocuments?.Any() == true)
            {
                return new ImportUserSelectedFolderResult
                {
                    ImportFolderResult = batch_with_no_source_documents_result,
                };
            }

            if(batch_with_no_source_documents_result.Success && is_folder_empty &&
               !import_folder_options.PromptForNextFile)
            {
                // The message is shown only in enumerator mode and only for a folder chosen in
                // this pass; in prompt mode an empty result comes from the file dialog instead.
                LoggingNotification.LogInformationAndShowUser("There are no files to process in the folder '" +
                                                              import_folder_context.SelectedFolder + "'",
                                                              "The Selected Folder is Empty");
            }

            // Clearing both fields makes the next pass, or the next call, offer the chooser again
            // and build a new enumerator.
            import_folder_context.SelectedFolder = null;
            import_folder_context.FileEnumerator = null;

            if(!import_folder_options.PromptForNextFile)
            {
                // In enumerator mode, an empty folder sends the user back to the chooser.
                continue;
            }

            // In prompt mode, an empty file selection ends the route as a cancel.
            return new ImportUserSelectedFolderResult
            {
                UserCancelled = true,
                ImportFolderResult = batch_with_no_source_documents_result,
            };
        }
    }

    /// <summary>
    /// Runs each enabled connector profile of the job in list order, importing its documents into
    /// the base import folder. The first result other than Success stops the loop, and
    /// UserCancelled is set only when that result is UserCancelled. Exceptions are logged and
    /// returned as a failure. Memory diagnostics are logged at the start, and unused memory is
    /// freed in finally on every exit.
    /// </summary>
    private static async Task<DownloadResult>
        DownloadFromOtherSourcesAsync(JobConfiguration job,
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

            var profile_index = -1;
            foreach(var import_connector_profile in job.ImportFolderConnectorProfiles)
            {
                // The index also counts disabled profiles, so the logged Index is the profile's
                // position in the list; with profiles [disabled, enabled], the second is logged as
                // Index=1.
                profile_index++;

                if(!import_connector_profile.Enabled)
                {
                    continue;
                }

                logger.LogInformation(
                    $"Processing import folder connector profile: Name='{import_connector_profile.Name}', Index={profile_index}");

                // A new UI context is created for each profile, using the dialog owner.
                var ui_context =
                    WinFormsConnectorUIContextFactory.Create(owner, logger);
                var result = await ConnectorsUtil.ImportDocumentsForJobAsync(app_context.ConnectorServices
                                                                                .CreateConnectorActionExecutorFactory(),
                                                                             job,
                                                                             import_connector_profile,
                                                                             base_import_folder,
                                                                             placeholder_replacer,
                                                                             ui_context,
                                                                             cancellation_token,
                                                                             logger);
                if(result.Result != global::PriraTor.Connectors.Sdk.Client.ActionProviderResult.Success)
                {
                    return new DownloadResult
                    {
                        Success = false,
                        UserCancelled = result.Result == global::PriraTor.Connectors.Sdk.Client.ActionProviderResult.UserCancelled,
                    };
                }
            }

            return new DownloadResult
            {
                Success = true,
            };
        }
        catch(Exception ex)
        {
            logger.LogError("{ex}", ex);
            return new DownloadResult
            {
                Success = false,
            };
        }
        finally
        {
            memory_services.FreeUnusedMemory();
        }
    }
    
    /// <summary>
    /// Outcome of a connector download; ExecuteAsync reads only UserCancelled from it.
    /// </summary>
    private class DownloadResult
    {
        public bool UserCancelled { get; set; }
        public bool Success { get; set; }
    }
}

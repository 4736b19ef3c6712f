/*
 * Moves files by copying and then deleting while holding exclusive handles, so no other process
 * can open a source or target partway through. MoveFilesUsingLocking works in phases over a list
 * of mappings: it locks every distinct source, opens every target, copies each source into its
 * target, removes the sources through delete-on-close handles, then closes the targets and copies
 * the timestamps across. When one of the first three phases fails, it removes the targets it
 * created. MoveFileUsingLocking does the same for one file. Failures become FileSystemResult
 * values, chosen by the three private predicates from the low 16 bits of the exception's HResult.
 */
using PriraTor.IO.Windows.Interop;
using Microsoft.Extensions.Logging;
using System.Security.AccessControl;

namespace PriraTor.IO.Windows;

using FileMappings = IList<Mapping<string, string>>;

/// <summary>
/// Holds no state apart from the logger; each call builds its own StreamHelper and
/// LoggedSafeFileDeleter, so calls share no file state.
/// </summary>
public class MoveWithLocking
{
    private readonly ILogger _logger;

    public MoveWithLocking(ILogger logger)
    {
        _logger = logger;
    }

    /// <summary>
    /// move_rolled_back is true on the paths that leave every source untouched and remove the
    /// created targets; it is false on success, including when no mapping remains after filtering.
    /// </summary>
    public MoveFilesUsingLockingResult MoveFilesUsingLocking(FileMappings file_mappings,
                                                             out bool move_rolled_back)
    {
        move_rolled_back = false;

        // Remove any mappings where the source and target are the same, since
        // that does not need to be moved.
        file_mappings = file_mappings
                        .Where(m => !PathUtil.AreEqual(m.Source, m.Target,
                                                       StringComparison.CurrentCultureIgnoreCase))
                        .ToArray();

        // With every mapping filtered out, for example a single mapping whose target differs from
        // its source only in letter case, the call succeeds without touching the disk and
        // move_rolled_back stays false.
        if (!file_mappings.Any())
        {
            return new()
            {
                FileSystemResult = FileSystemResult.Success
            };
        }

        // Until all sources are locked, any early return leaves every file as it was, so the flag
        // starts as true.
        move_rolled_back = true;

        // Keeps one locked entry per distinct source, matched ignoring case, so two mappings from
        // the same source (for example to two targets) share one stream and that file is locked
        // only once.
        var source_file_streams = new Dictionary<string, LockedFileSource>(StringComparer.CurrentCultureIgnoreCase);

        // Targets are appended in mapping order, so target_file_streams[i] belongs to
        // file_mappings[i]; every rollback loop relies on this pairing.
        var target_file_streams = new List<FileStream>();

        var stream_helper = new StreamHelper(_logger);

        var file_deleter = new LoggedSafeFileDeleter(_logger);

        try
        {
            // Holds the source being opened when a sharing or lock violation arrives, so the
            // FileLocked message can name it.
            string source_path = null!;

            try
            {
                // Loop though source file mappings
                foreach (var mapping in file_mappings)
                {
                    if (!source_file_streams.ContainsKey(mapping.Source))
                    {
                        if (File.Exists(mapping.Source))
                        {
                            source_path = mapping.Source;
                            // The timestamps are read before the stream is opened and are applied
                            // to the target after the move.
                            var locked_file_source = new LockedFileSource
                            {
                                CreatedDate = File.GetCreationTime(mapping.Source),
                                ModifiedDate = File.GetLastWriteTime(mapping.Source)
                            };

                            FileUtil.ClearAttributes(mapping.Source, _logger);

                            // ListDirectory and CreateFiles share values with ReadData and
                            // WriteData, so on a file this grants read and write; Delete is the
                            // access a delete-on-close request needs, and FileShare.None holds the
                            // lock until the stream is disposed.
                            locked_file_source.FileStream = new FileInfo(mapping.Source).Create(FileMode.Open,
                                                                              FileSystemRights.ListDirectory
                                                                              | FileSystemRights.CreateFiles
                                                                              | FileSystemRights.AppendData
                                                                              | FileSystemRights.ReadExtendedAttributes
                                                                              | FileSystemRights.WriteExtendedAttributes
                                                                              | FileSystemRights.ReadAttributes
                                                                              | FileSystemRights.WriteAttributes
                                                                              | FileSystemRights.Delete
                                                                              | FileSystemRights.ReadPermissions,
                                                                              // When moving we deny other processes opening
                                                                              // same file until move process complete
                                                                              FileShare.None,
                                                                              // Default size to save a round-trip to
                                                                              // system for querying for actual size
                                                                              4096,
                                                                              FileOptions.None, null);

                            source_file_streams.Add(mapping.Source, locked_file_source);
                        }
                        else
                        {
                            // Returns before any target exists, with move_rolled_back still true;
                            // sources already locked are released in the finally block.
                            var error_msg = $"Move failed - File '{mapping.Source}' does not exist";
                            _logger.LogWarning(error_msg);

                            return new()
                            {
                                FileSystemResult = FileSystemResult.FileNotFoundInSource,
                                ErrorMessage = error_msg,
                                ProblemFile = mapping.Source
                            };
                        }
                    }
                }
            }
            catch (IOException ex) when (IsFileLockedException(ex))
            {
                // Only sharing (32) and lock (33) violations land here; other errors from opening
                // a source fall through to the outer handlers.
                var error_msg = $"Move failed - File '{source_path}' is in use";
                _logger.LogWarning(error_msg);

                return new()
                {
                    FileSystemResult = FileSystemResult.FileLocked,
                    ErrorMessage = error_msg,
                    ProblemFile = source_path
                };
            }

            // All sources are now locked; the flag is cleared here and set back to true on each
            // path below that removes created targets.
            move_rolled_back = false;

            try
            {
                // Open target files
                foreach (var mapping in file_mappings)
                {
                    // Any result other than Success from creating the target's folder stops the
                    // move before this target is opened.
                    var result = DirectoryUtil.Create(PathUtil.GetDirectoryNameAllowingInvalidCharacters(mapping.Target),
                                                      _logger);

                    if (result == FileSystemResult.Success)
                    {
                        try
                        {
                            // FileMode.Create truncates an existing target or makes a new one,
                            // opened with the same rights and exclusive sharing as the sources.
                            var real_target_file_stream = new FileInfo(mapping.Target).Create(FileMode.Create,
                                                                                FileSystemRights.ListDirectory
                                                                                | FileSystemRights.CreateFiles
                                                                                | FileSystemRights.AppendData
                                                                                | FileSystemRights.ReadExtendedAttributes
                                                                                | FileSystemRights.WriteExtendedAttributes
                                                                                | FileSystemRights.ReadAttributes
                                                                                | FileSystemRights.WriteAttributes
                                                                                | FileSystemRights.Delete
                                                                                | FileSystemRights.ReadPermissions,
                                                                                FileShare.None,
                                                                                // Default size to save a round-trip to system for
                                                                                // querying for actual size
                                                                                4096,
                                                                                FileOptions.None, null);

                            target_file_streams.Add(real_target_file_stream);
                        }
                        catch (DirectoryNotFoundException) when (PathUtil.IsPathTooLong(mapping.Target))
                        {
                            // A missing directory on an over-long target path is turned into
                            // PathTooLongException, which the catch below rolls back and the outer
                            // handler maps to PathTooLong.
                            throw new PathTooLongException();
                        }
                    }
                    else
                    {
                        // Rolls back only the targets opened so far; for example, with three
                        // mappings failing on the third folder, targets 0 and 1 are marked, closed
                        // and deleted.
                        move_rolled_back = true;

                        for (int i = 0; i < target_file_streams.Count; ++i)
                        {
                            // Marking before Dispose makes the file vanish when this last handle
                            // closes; the Delete by path afterwards covers the case where marking
                            // fails.
                            stream_helper.SetStreamToBeDeletedOnClose(target_file_streams[i]);

                            target_file_streams[i].Dispose();

                            file_deleter.Delete(file_mappings[i].Target);
                        }

                        target_file_streams.Clear();

                        // The folder-creation result is passed through as the FileSystemResult,
                        // with the source named as the problem file.
                        return new()
                        {
                            FileSystemResult = result,
                            ErrorMessage = $"Unable to move file '{mapping.Source}' to '{mapping.Target}' due to '{result}'",
                            ProblemFile = mapping.Source
                        };
                    }
                }
            }
            catch
            {
                // Same cleanup for any exception thrown while opening targets; the exception is
                // then rethrown to the outer handlers, which map it to a result.
                move_rolled_back = true;

                for (int i = 0; i < target_file_streams.Count; ++i)
                {
                    stream_helper.SetStreamToBeDeletedOnClose(target_file_streams[i]);

                    target_file_streams[i].Dispose();

                    file_deleter.Delete(file_mappings[i].Target);
                }

                target_file_streams.Clear();
                throw;
            }

            try
            {
                // Every mapping now has a locked source and an open target, so the loop walks the
                // mappings by index.
                for (int i = 0; i < file_mappings.Count; ++i)
                {
                    var source_file_stream = source_file_streams[file_mappings[i].Source]
                                             .FileStream;
                    var target_file_stream = target_file_streams[i];

                    // If file been read already then reposition to start
                    if (source_file_stream.Position > 0)
                    {
                        // A source shared by several mappings has already been read to its end by
                        // an earlier copy; rewinding lets each target receive the whole file.
                        source_file_stream.Position = 0;
                    }

                    // Perform actual copy i.e. .NET method copies using
                    // default buffer size of 81920.
                    source_file_stream.CopyTo(target_file_stream);

                    // Flush pushes buffered bytes to the OS, so a write error such as a full disk
                    // surfaces inside this try and gets the target cleanup.
                    target_file_stream.Flush();
                }
            }
            catch
            {
                // A failure mid-copy leaves partial targets; all targets were opened before
                // copying began, so the loop can index the list up to file_mappings.Count.
                move_rolled_back = true;

                _logger.LogInformation("Move failed - removing unfinished target files");

                for (int i = 0; i < file_mappings.Count; ++i)
                {
                    var target_file_stream = target_file_streams[i];

                    // When delete-on-close cannot be set, the target is truncated to zero bytes so
                    // no partial copy survives even if the following Delete fails.
                    if (!stream_helper.SetStreamToBeDeletedOnClose(target_file_stream))
                    {
                        // Only write zero's if the stream can't be deleted.
                        if (target_file_stream.CanWrite &&
                            target_file_stream.CanSeek &&
                            target_file_stream.Length > 0)
                        {
                            target_file_stream.SetLength(0);
                        }
                    }

                    target_file_stream.Dispose();

                    file_deleter.Delete(file_mappings[i].Target);
                }

                target_file_streams.Clear();
                throw;
            }

            // All copies succeeded, so each distinct source is now removed through its own locked
            // handle.
            foreach (var source_file_stream in source_file_streams)
            {
                var stream = source_file_stream.Value.FileStream;

                try
                {
                    // Delete the source files by setting the file to be deleted when
                    // all handles closed (in this case the handle is the last remaining
                    // i.e. source_fs

                    if (!stream_helper.SetStreamToBeDeletedOnClose(stream))
                    {
                        // Only write zero's if the stream can't be deleted.
                        if (stream.CanWrite &&
                            stream.CanSeek &&
                            stream.Length > 0)
                        {
                            stream.SetLength(0);
                        }
                    }

                    // Closing this last handle carries out a delete disposition set just above.
                    stream.Dispose();

                    // This is so that we don't dispose it more than once.
                    source_file_stream.Value.FileStream = null!;

                    // Now actually delete the file to avoid potential issue where
                    // windows explorer hinders delete e.g. if it thinks there is
                    // a thumbnail in the cache to remove.
                    file_deleter.Delete(source_file_stream.Key);
                }
                catch (IOException ex) when (IsUserMappedFile(ex))
                {
                    // Another process may have started using a memory map on the file,
                    // in which case it is in use and cannot be deleted, so return an
                    // error code.
                    _logger.LogWarning("Cannot move the file {FilePath} because it has a memory mapped section open in another process. See detailed message below.",
                                       source_file_stream.Key);

                    _logger.LogWarning(ex.ToString());

                    // This result leaves move_rolled_back false; sources handled earlier in this
                    // loop are already deleted, and the targets stay in place and are closed by
                    // the finally block.
                    return new()
                    {
                        FileSystemResult = FileSystemResult.FileInUse,
                        ErrorMessage = "Cannot move the file because it has a memory mapped section open in another process",
                        ProblemFile = source_file_stream.Key
                    };
                }
            }

            // Disposing flushes and closes each target, releasing the exclusive lock so the
            // timestamps below can be set by path.
            foreach (var item in target_file_streams)
            {
                // Persist write to disk i.e. flush to device
                item.Dispose();
            }

            // Cleared so the finally block does not dispose the targets a second time.
            target_file_streams.Clear();

            // Rely on error reporting to indicate if failure to set modified
            // dates has failed.
            for (int i = 0; i < file_mappings.Count; ++i)
            {
                // The dictionary entries remain after their streams were set to null, so the
                // captured dates are still found; a failure here ends as UnknownError with the
                // files already moved.
                var source = source_file_streams[file_mappings[i].Source];
                var target = file_mappings[i].Target;

                File.SetCreationTime(target, source.CreatedDate);
                File.SetLastWriteTime(target, source.ModifiedDate);
            }

            // Emptied once the dates are applied, leaving nothing for the finally block to
            // dispose.
            source_file_streams.Clear();

            return new()
            {
                FileSystemResult = FileSystemResult.Success
            };
        }
        catch (PathTooLongException ex)
        {
            // Raised directly or converted from DirectoryNotFoundException above; ProblemFile is
            // not set for this result.
            _logger.LogWarning("Cannot move the file because the file path is too long. See detailed message below.");

            _logger.LogWarning(ex.Message);

            return new()
            {
                FileSystemResult = FileSystemResult.PathTooLong,
                ErrorMessage = $"Cannot move the file because the file path is too long - {ex.Message}"
            };
        }
        catch (IOException ex) when (IsDiskFullException(ex))
        {
            // IsDiskFullException matched error 39 or 112, for example from CopyTo or Flush when
            // the target drive runs out of space.
            _logger.LogWarning("Cannot move the file because there is not enough space on the target drive. See detailed message below.");

            _logger.LogWarning(ex.Message);

            return new()
            {
                FileSystemResult = FileSystemResult.DriveFull,
                ErrorMessage = $"Cannot move the file because there is not enough space on the target drive - {ex.Message}"
            };
        }
        catch (Exception ex)
        {
            // Any other failure, including IO errors while locking that are not sharing or lock
            // violations, ends as UnknownError with the exception logged.
            _logger.LogError(ex, ex.Message);

            return new()
            {
                FileSystemResult = FileSystemResult.UnknownError,
                ErrorMessage = $"Cannot move the file due to an unexpected error - {ex.Message}"
            };
        }
        finally
        {
            // Releases whatever is still open after an early return or exception; deleted sources
            // have a null stream, hence the null check.
            foreach (var stream in source_file_streams)
            {
                stream.Value.FileStream?.Dispose();
            }

            foreach (var stream in target_file_streams)
            {
                stream.Dispose();
            }
        }
    }

    /// <summary>
    /// Single-file variant returning a bare FileSystemResult; unlike the batch method it creates no
    /// target folder, and it reports Success when source and target are the same path.
    /// </summary>
    public FileSystemResult MoveFileUsingLocking(string source_file_path,
                                                 string target_path)
    {
        var result = FileSystemResult.UnknownError;

        // True only between opening the target and the point where the source may already be gone;
        // while it is true, a failure deletes the target in the finally block.
        bool target_file_created = false;

        var file_deleter = new LoggedSafeFileDeleter(_logger);

        try
        {
            // Check the target is an existing directory
            // If it is, generate full path using source filename
            if (Directory.Exists(Path.GetFullPath(target_path)))
            {
                // For example, moving C:\in\a.txt to the existing folder D:\out gives
                // D:\out\a.txt.
                target_path = Path.Combine(Path.GetFullPath(target_path),
                                           Path.GetFileName(source_file_path));
            }

            // Paths equal ignoring case skip all work and fall through to Success.
            if (!PathUtil.AreEqual(source_file_path, target_path,
                                   StringComparison.InvariantCultureIgnoreCase))
            {
                // Timestamps are captured before the source is touched, then applied to the target
                // once both handles are closed.
                var created_time = File.GetCreationTime(source_file_path);
                var modified_time = File.GetLastWriteTime(source_file_path);

                _logger.LogInformation($"Copying file '{source_file_path}' to '{target_path}'");

                FileUtil.ClearAttributes(source_file_path, _logger);

                using (var fs_source = new FileInfo(source_file_path).Create(FileMode.Open,
                                                              FileSystemRights.ListDirectory
                                                              | FileSystemRights.CreateFiles
                                                              | FileSystemRights.AppendData
                                                              | FileSystemRights.ReadExtendedAttributes
                                                              | FileSystemRights.WriteExtendedAttributes
                                                              | FileSystemRights.ReadAttributes
                                                              | FileSystemRights.WriteAttributes
                                                              | FileSystemRights.Delete
                                                              | FileSystemRights.ReadPermissions,
                                                              FileShare.None, // Deny other process until move has completed
                                                              4096,
                                                              FileOptions.None, null))
                {
                    // Opened only after the source is locked; if this open fails,
                    // target_file_created is still false, so an existing file at the target path
                    // is not deleted.
                    using var fs_target = new FileInfo(target_path).Create(FileMode.Create,
                                                           FileSystemRights.ListDirectory
                                                           | FileSystemRights.CreateFiles
                                                           | FileSystemRights.AppendData
                                                           | FileSystemRights.ReadExtendedAttributes
                                                           | FileSystemRights.WriteExtendedAttributes
                                                           | FileSystemRights.ReadAttributes
                                                           | FileSystemRights.WriteAttributes
                                                           | FileSystemRights.Delete
                                                           | FileSystemRights.ReadPermissions,
                                                           FileShare.None, // Deny other process until move has completed
                                                           4096,
                                                           FileOptions.None, null);

                    var stream_helper = new StreamHelper(_logger);

                    try
                    {
                        // Set once both handles are open, so any failure from here on removes the
                        // target.
                        target_file_created = true;

                        fs_source.CopyTo(fs_target);
                        fs_target.Flush();

                        _logger.LogInformation("Deleting source file '" + source_file_path + "'");
                        // With a delete disposition on the source handle, the source disappears
                        // when the using block closes it; fs_target is disposed first because it
                        // is declared later.
                        if (!stream_helper.SetStreamToBeDeletedOnClose(fs_source))
                        {
                            // Only write zero's if the stream can't be deleted.
                            if (fs_source.CanWrite &&
                                fs_source.CanSeek &&
                                fs_source.Length > 0)
                            {
                                fs_source.SetLength(0);
                            }
                        }
                    }
                    catch
                    {
                        // On a failed copy the target is marked or truncated, then the exception
                        // is rethrown; the finally block later deletes the target by path.
                        if (!stream_helper.SetStreamToBeDeletedOnClose(fs_target))
                        {
                            // Only write zero's if the stream can't be deleted.
                            if (fs_target.CanWrite &&
                                fs_target.CanSeek &&
                                fs_target.Length > 0)
                            {
                                fs_target.SetLength(0);
                            }
                        }

                        throw;
                    }
                }

                // The source may already be gone once its handle is closed, so the target is
                // kept from here on.
                target_file_created = false;

                // A failure from here leaves the moved target in place and returns UnknownError.
                File.SetCreationTime(target_path, created_time);
                File.SetLastWriteTime(target_path, modified_time);

                // Now actually delete the file to avoid potential issue where
                // windows explorer hinders delete e.g. if it thinks there is
                // a thumbnail in the cache to remove.
                file_deleter.Delete(source_file_path);
            }

            // Also reached when source and target were the same path.
            result = FileSystemResult.Success;
        }
        catch (PathTooLongException ex)
        {
            _logger.LogWarning("Cannot move the file because the file path is too long. See detailed message below.");

            _logger.LogWarning(ex.Message);

            result = FileSystemResult.PathTooLong;
        }
        catch (IOException ex) when (IsDiskFullException(ex))
        {
            _logger.LogWarning("Cannot move the file because there is not enough space on the target drive. See detailed message below.");

            _logger.LogWarning(ex.Message);

            result = FileSystemResult.DriveFull;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, ex.Message);

            result = FileSystemResult.UnknownError;
        }
        finally
        {
            // Deletes only a target this call created whose move did not complete.
            if (target_file_created &&
                result != FileSystemResult.Success)
            {
                _logger.LogInformation("Deleting partial file '" + target_path + "'");

                file_deleter.Delete(target_path);
            }
        }

        return result;
    }

    private static bool IsFileLockedException(IOException ex)
    {
        // The low 16 bits of an HResult built from a Win32 error hold that error code; for
        // example, 0x80070020 & 0xFFFF gives 32.
        int error_code = ex.HResult & 0xFFFF;
        const int ERROR_SHARING_VIOLATION = 32;
        const int ERROR_LOCK_VIOLATION    = 33;

        return error_code == ERROR_SHARING_VIOLATION ||
               error_code == ERROR_LOCK_VIOLATION;
    }

    private static bool IsDiskFullException(Exception ex)
    {
        int error_code = ex.HResult & 0xFFFF;
        const int ERROR_HANDLE_DISK_FULL = 39;
        const int ERROR_DISK_FULL        = 112;

        return error_code == ERROR_HANDLE_DISK_FULL ||
               error_code == ERROR_DISK_FULL;
    }

    /// <summary>
    /// Same low-16-bit extraction, matching only the mapped-section error used while deleting
    /// sources.
    /// </summary>
    private static bool IsUserMappedFile(Exception ex)
    {
        int error_code = ex.HResult & 0xFFFF;
        const int ERROR_USER_MAPPED_FILE = 1224;

        return error_code == ERROR_USER_MAPPED_FILE;
    }

    /// <summary>
    /// Pairs a locked source stream with the dates read before locking; FileStream is set to null
    /// once the source is deleted, so it is disposed only once.
    /// </summary>
    private class LockedFileSource
    {
        public FileStream? FileStream { get; set; }

        public DateTime CreatedDate { get; init; }

        public DateTime ModifiedDate { get; init; }
    }

    /// <summary>
    /// ErrorMessage and ProblemFile stay null on success; ProblemFile is set only for missing,
    /// locked, in-use and folder-creation failures.
    /// </summary>
    public class MoveFilesUsingLockingResult
    {
        public FileSystemResult FileSystemResult { get; init; }

        public string? ErrorMessage { get; init; }

        public string? ProblemFile { get; init; }
    }
}

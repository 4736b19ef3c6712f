/*
 * Merges one or more audit database files into a single target by running the
 * PriraTor.MigrateDb.exe tool from a folder beside the running process. The tool writes to a
 * temporary .db file. Only after it exits with code 0 are the sources moved into the backup
 * folder, then any existing target is moved there too, and the merged file is moved to the target
 * path. Lines from the tool's output and error streams are written to the logger as they arrive,
 * and the temporary path is passed to a deleter whatever the outcome.
 */
using System.Diagnostics;
using PriraTor.Core.IO;
using PriraTor.IO;
using FluentResults;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Auditing;

public class AuditDatabaseMigrator
{
    private readonly string _backupFolder;
    private readonly ILogger _logger;
    private readonly IReadOnlyList<string> _sourceDbPaths;
    private readonly TempFilePathGenerator _tempFilePathGenerator;
    private readonly string _targetDbPath;

    public AuditDatabaseMigrator(IReadOnlyList<string> source_db_paths, string target_db_path, string backup_folder, ILogger logger)
    {
        _sourceDbPaths = source_db_paths;
        _targetDbPath = target_db_path;
        _backupFolder = backup_folder;

        _tempFilePathGenerator = new TempFilePathGenerator(logger);
        _logger = logger;
    }

    public Result Migrate()
    {
        var exe_path = PathUtil.Combine(Path.GetDirectoryName(System.Environment.ProcessPath), "PriraTor.MigrateDb", "PriraTor.MigrateDb.exe");

        if (!File.Exists(exe_path))
        {
            return Result.Fail(exe_path + " does not exist. Reinstalling PriraTor may resolve this.");
        }
        // Each source path is wrapped in double quotes so that a path with spaces stays one
        // argument; sources a and b give "a" "b".
        var files = string.Join(" ", _sourceDbPaths.Select(v => '"' + v + '"'));
        var output_path = _tempFilePathGenerator.Generate(".db");

        // The resulting command line has the form: merge -o "<temp>.db" "src1" "src2".
        var arguments = "merge -o \"" + output_path + "\" " + files;

        try
        {
            var process_info = new ProcessStartInfo
            {
                FileName = exe_path,
                Arguments = arguments,
                CreateNoWindow = true,
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };

            using (var process = new Process())
            {
                process.StartInfo = process_info;
                process.OutputDataReceived += ProcessOnOutputDataReceived;
                process.ErrorDataReceived += ProcessOnErrorDataReceived;
                process.Start();
                // Reading both redirected streams asynchronously before WaitForExit keeps the
                // child process from stalling on a full output pipe.
                process.BeginOutputReadLine();
                process.BeginErrorReadLine();
                process.WaitForExit();


                // A failing tool returns here before any file is moved, so the sources and the
                // target are left as they were.
                if (process.ExitCode != 0)
                {
                    return Result.Fail($"Audit migration tool failed with exit code of {process.ExitCode}");
                }
            }

            foreach (var file in _sourceDbPaths)
            {
                // BackupDatabase moves rather than copies, so after this loop the source files no
                // longer exist at their original paths.
                BackupDatabase(file);
            }

            if (File.Exists(_targetDbPath))
            {
                // Backup current versions...
                BackupDatabase(_targetDbPath);
            }

            // File.Move without overwrite throws if the target exists, which is why the existing
            // target has to be moved away first.
            File.Move(output_path, _targetDbPath);

            return Result.Ok();
        }
        catch (Exception ex)
        {
            _logger.LogWarning("Failed to execute command line: '{exe:l} {args:l}'", exe_path, arguments);
            _logger.LogWarning("Error = {message}", ex.Message);
            return Result.Fail(new ExceptionalError(ex)
                .WithMetadata("Exe", exe_path)
                .WithMetadata("Args", arguments));
        }
        finally
        {
            var file_deleter = new QuietSafeFileDeleter();
            file_deleter.Delete(output_path);
        }
    }

    private void ProcessOnOutputDataReceived(object sender, DataReceivedEventArgs e)
    {
        // A null Data marks the end of the stream and is not logged.
        if (e.Data != null) _logger.LogInformation("> {output}", e.Data);
    }

    private void ProcessOnErrorDataReceived(object sender, DataReceivedEventArgs e)
    {
        if (e.Data != null) _logger.LogError("> {error}", e.Data);
    }

    private void BackupDatabase(string path)
    {
        // Sources with the same file name backed up in the same second would get the same backup
        // path, so a counter is added until the name is free.
        var stamp = $"{DateTime.Now:yyyyMMdd_HHmmss}";
        var backup_path = PathUtil.Combine(_backupFolder, $"{stamp}_{Path.GetFileName(path)}");
        // For example, when {stamp}_audit.mdb is taken, the loop tries {stamp}_1_audit.mdb, then
        // {stamp}_2_audit.mdb, until it finds a free name.
        for (var i = 1; File.Exists(backup_path); i++)
        {
            backup_path = PathUtil.Combine(_backupFolder, $"{stamp}_{i}_{Path.GetFileName(path)}");
        }
        _logger.LogInformation("Backing up '{path:l}' to '{backup_path:l}'", path, backup_path);
        File.Move(path, backup_path);
    }
}

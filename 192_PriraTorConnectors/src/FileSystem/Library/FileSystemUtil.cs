using Microsoft.Extensions.Logging;
using PriraTor.Connectors.FileSystem.Library.Models;
using PriraTor.Connectors.Shared.Core.IO;

namespace PriraTor.Connectors.FileSystem.Library;

/// <summary>
/// Writes a file to its target folder (on a share reached through the pooled connection, or a local
/// or mounted folder) by the request's rules: missing folders, the temporary extension while the
/// file is copied, and what to do when the target name is taken.
/// </summary>
internal static class FileSystemUtil
{
    /// <summary>
    /// Returns the path written, or an error; the source file is left in place.
    /// </summary>
    public static async Task<ClientResult<string>> OutputFileAsync(ILogger logger, OutputRequest request, IPooledConnection? connection)
    {
        if (string.IsNullOrEmpty(request.SourceFile) || !File.Exists(request.SourceFile))
        {
            return ClientResult<string>.Error($"Source file not found: '{request.SourceFile}'");
        }

        if (string.IsNullOrEmpty(request.TargetFolder))
        {
            return ClientResult<string>.Error("No target folder given");
        }

        if (!Directory.Exists(request.TargetFolder))
        {
            if (!request.CreateMissingFolders)
            {
                return ClientResult<string>.Error($"Target folder not found: '{request.TargetFolder}'");
            }

            logger.LogInformation($"Creating folder '{request.TargetFolder}'");
            Directory.CreateDirectory(request.TargetFolder);
        }

        // The target name keeps the source's extension when it names none.
        var target_name = string.IsNullOrEmpty(request.TargetName)
            ? Path.GetFileName(request.SourceFile)
            : Path.HasExtension(request.TargetName) ? request.TargetName : request.TargetName + Path.GetExtension(request.SourceFile);

        var target_path = Path.Combine(request.TargetFolder, target_name);

        if (File.Exists(target_path))
        {
            switch (request.FileConflictOption)
            {
                case OutputFileConflictOptions.Abort:
                    return ClientResult<string>.Error($"File already exists: '{target_path}'");
                case OutputFileConflictOptions.SubVersion:
                    target_path = new UniqueFilePathGenerator(logger).GenerateVersionedFilePath(target_path);
                    break;
            }
        }

        var copy_path = request.UseTemporaryExtension && !string.IsNullOrEmpty(request.TemporaryExtension)
            ? target_path + request.TemporaryExtension
            : target_path;

        logger.LogInformation($"Copying '{request.SourceFile}' to '{copy_path}'");

        await using (var source = new FileStream(request.SourceFile, FileMode.Open, FileAccess.Read, FileShare.Read, 81920, true))
        await using (var target = new FileStream(copy_path, FileMode.Create, FileAccess.Write, FileShare.None, 81920, true))
        {
            await source.CopyToAsync(target).ConfigureAwait(false);
        }

        if (copy_path != target_path)
        {
            File.Move(copy_path, target_path, request.FileConflictOption == OutputFileConflictOptions.Overwrite);
        }

        return ClientResult<string>.Ok(target_path);
    }
}

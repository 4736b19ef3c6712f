/*
 * Stores processing job logs as append-only text files under a base folder, nested two levels deep
 * by the job id's leading characters. CreateJob makes an empty log file, Log appends lines to it,
 * and GetLog opens it for reading. All three build the file path through GetLogFilePath and do
 * every file operation through the injected IFileSystem.
 */
using System.IO.Abstractions;

namespace PriraTor.WebApps.Indexing;

public class FilesystemProcessingRepository : IPreProcessingRepository
{
    private readonly string _baseDir;
    private readonly IFileSystem _fileSystem;

    public FilesystemProcessingRepository(string baseDir, IFileSystem fileSystem)
    {
        _baseDir = baseDir;
        _fileSystem = fileSystem;
        _fileSystem.Directory.CreateDirectory(baseDir);
    }

    public Task<Guid> CreateJob(Guid processor, Guid stage)
    {
        var id = Guid.NewGuid();
        var f = _fileSystem.FileInfo.FromFileName(GetLogFilePath(id));
        _fileSystem.Directory.CreateDirectory(f.Directory.FullName);
        f.Create().Dispose();
        return Task.FromResult(id);
    }

    /// <summary>
    /// Each message becomes one line at the end of the file, and a missing file is created first. A
    /// read-only file is polled every 100 ms, bounded by a 30-second timeout, and any error while
    /// writing returns false.
    /// </summary>
    public async Task<bool> Log(Guid jobId, params string[] messages)
    {
        var file = _fileSystem.FileInfo.FromFileName(GetLogFilePath(jobId));
        if (!file.Exists)
        {
            file.Create()?.Dispose();
        }

        var timeout = new CancellationTokenSource();
        timeout.CancelAfter(TimeSpan.FromSeconds(30));
        while (file?.IsReadOnly ?? false)
        {
            await Task.Delay(100, timeout.Token);
            if (timeout.IsCancellationRequested)
            {
                return false;
            }
        }

        try
        {
            using var fs = file?.Open(FileMode.Append, FileAccess.Write);
            using var sw = new StreamWriter(fs);
            foreach (var message in messages)
            {
                await sw.WriteLineAsync(message);
            }
        }
        catch (Exception)
        {
            return false;
        }
        finally
        {
            timeout.Dispose();
        }

        return true;
    }

    /// <summary>
    /// Example: for id 1a2b3c4d-... under base B, the path is B/1a2b/1a2b3c4d/joblog-1a2b3c4d-....
    /// With checkLegacy set, that nested path is used if the file exists; otherwise the flat path
    /// B/joblog-{id} is used.
    /// </summary>
    private string GetLogFilePath(Guid jobId, bool checkLegacy = false)
    {
        var res = _fileSystem.Path.Combine(_baseDir, jobId.ToString().Substring(0, 4),
            jobId.ToString().Substring(0, 8),
            $"joblog-{jobId:D}");
        if (checkLegacy)
        {
            if (_fileSystem.File.Exists(res))
            {
                return res;
            }

            return Path.Combine(_baseDir, $"joblog-{jobId:D}");
        }

        return res;
    }

    public Stream? GetLog(Guid jobId, bool checkLegacy = false)
    {
        var path = GetLogFilePath(jobId, checkLegacy);
        // FileShare.ReadWrite lets Log keep appending while this stream is open. FileMode.Open
        // throws when there is no file, and the caller must dispose the returned stream.
        return _fileSystem.FileInfo.FromFileName(path)
            .Open(FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
    }
}

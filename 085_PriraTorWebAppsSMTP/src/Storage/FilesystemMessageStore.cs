/*
 * Stores each message's raw content as a single file under a base directory, through the
 * System.IO.Abstractions file system of that directory. Every operation finds the file from the
 * message id alone, so create, read, exists and delete all resolve to the same path.
 */
using System;
using System.IO;
using System.IO.Abstractions;
using System.Threading;
using System.Threading.Tasks;
using Serilog;

namespace PriraTor.WebApps.SMTP.Storage;

public class FilesystemMessageStore : IMessageStore
{
    private readonly IDirectoryInfo _directory;
    private readonly ILogger _logger = Log.ForContext<FilesystemMessageStore>();
    
    public FilesystemMessageStore(IDirectoryInfo directory)
    {
        _directory = directory;
    }
    
    public async Task Read(Guid messageId, Stream output, CancellationToken ct)
    {
        IFileInfo file = getFile(messageId);
        
        if (!file.Exists)
        {
            _logger.Debug("File {path} does not exist for message {messageId}", file.FullName, messageId);
        }

        await using Stream fs = file.OpenRead();
        await fs.CopyToAsync(output, ct);
    }

    /// <summary>
    /// The id is written as 32 hex digits without hyphens and nested two folder levels deep by its
    /// prefix: an id starting 3f2a9c goes to base/3f/3f2a9c/ followed by the full id, which spreads
    /// files over many folders.
    /// </summary>
    private IFileInfo getFile(Guid messageId)
    {
        _logger.Debug("Getting path for message {messageId}", messageId);
        
        _logger.Verbose("Base Directory {path}", _directory.FullName);
        
        var fileId = messageId.ToString("N");
        
        var fs = _directory.FileSystem;
        
        var path = fs.Path.Combine(_directory.FullName, fileId.Substring(0, 2), fileId.Substring(0, 6), fileId);
        
        return fs.FileInfo.FromFileName(path);
    }

    public async Task Create(Guid messageId, Stream input, CancellationToken ct)
    {
        IFileInfo file = getFile(messageId);
        
        if (file.Exists)
        {
            _logger.Debug("File {fileId} already exists for message {messageId}", messageId);
        }
        
        // Folders for a new prefix are created before writing.
        if (!file.Directory.Exists)
        {
            file.Directory.Create();
        }
        
        // CreateNew throws if the file already exists, so a second Create for the same id fails
        // instead of overwriting.
        await using Stream fs = file.Open(FileMode.CreateNew);
        await input.CopyToAsync(fs, ct);
    }

    public Task Delete(Guid messageId, CancellationToken ct)
    {
        IFileInfo file = getFile(messageId);
        
        if (!file.Exists)
        {
            _logger.Debug("File {path} does not exist for message {messageId}", file.FullName, messageId);
        }

        file.Delete();
        return Task.CompletedTask;
    }

    public Task<bool> Exists(Guid messageId, CancellationToken ct)
    {
        return Task.FromResult(getFile(messageId).Exists);
    }
}

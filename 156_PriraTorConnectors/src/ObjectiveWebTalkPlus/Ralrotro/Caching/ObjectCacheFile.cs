/*
 * Reads and writes one cache model as indented JSON at a fixed path through Newtonsoft.Json. Its
 * methods let I/O and parse errors escape; CacheManager and ObjectCache catch and log them.
 */
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Ralrotro.Caching;

internal class ObjectCacheFile<T>
{
    private readonly ILogger _logger;
    private readonly string _filePath;
    private readonly JsonSerializer _serialiser;

    public ObjectCacheFile(ILogger logger, string file_path)
    {
        _logger = logger;
        _filePath = file_path;

        _serialiser = new JsonSerializer { Formatting = Formatting.Indented };
    }

    public void Save(ObjectCacheStorageModel<T> model)
    {
        // Creates the cache directory on the first save; Load runs only after Exists returns true,
        // so it needs no such step.
        Directory.CreateDirectory(Path.GetDirectoryName(_filePath)!);

        using var stream = File.OpenWrite(_filePath);
        using var stream_writer = new StreamWriter(stream);
        using var json_writer = new JsonTextWriter(stream_writer);

        _logger.LogDebug("Saving cache file '{FilePath}'", _filePath);
        _serialiser.Serialize(json_writer, model);
    }

    public ObjectCacheStorageModel<T> Load()
    {
        using var stream = File.OpenRead(_filePath);
        using var stream_writer = new StreamReader(stream);
        using var json_writer = new JsonTextReader(stream_writer);

        _logger.LogDebug("Loading cache file '{FilePath}'", _filePath);
        // A file holding just null yields null despite the operator, and the later ConnectionInfo
        // access then throws inside CacheManager's catch.
        return _serialiser.Deserialize<ObjectCacheStorageModel<T>>(json_writer)!;
    }

    public bool Exists()
    {
        return File.Exists(_filePath);
    }

    public void Delete()
    {
        _logger.LogDebug("Deleting cache file '{FilePath}'", _filePath);
        File.Delete(_filePath);
    }
}

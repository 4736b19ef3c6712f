/*
 * Keeps a file-backed cache of single objects and result sets per key, tied to one server URL and
 * user ID. GetOrCreate builds the file path, loads any existing file through ObjectCacheFile and
 * throws it away if it was made for another connection or has expired. Otherwise it wraps the
 * stored model in an ObjectCache, or starts a fresh model that expires two hours later.
 * ObjectCache answers lookups from its in-memory dictionaries, calls the caller's factory on a
 * miss and writes the whole model back after each insert. Load, save and delete errors are logged
 * rather than thrown, so a broken cache just means values are fetched again.
 */
using PriraTor.Connectors.ObjectiveWebTalkPlus.Client;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Ralrotro.Caching;

internal class CacheManager
{
    private readonly ILogger _logger;
    private readonly ConnectionInfoModel _connectionInfo;
    private readonly string _cacheDirectory;

    public CacheManager(ILogger logger, ConnectionInfo connection_info)
    {
        _logger = logger;
        _connectionInfo = MapConnectionInfo(connection_info);

        // Every CacheManager uses this one directory, and files are told apart only by the key
        // passed to GetOrCreate, so the same key maps to the same file whatever T is.
        _cacheDirectory = Path.Combine(
            [
                Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                "FenbeVo",
                "PriraTor",
                "Cache",
                "RALROTRO"
            ]);
    }

    public ObjectCache<T> GetOrCreate<T>(string key)
    {
        // The key is used unchanged as the file name, e.g. key "folders" gives
        // ".../Cache/RALROTRO/folders.tmp".
        var file_path = Path.Combine(_cacheDirectory, key + ".tmp");
        var cache_file = new ObjectCacheFile<T>(_logger, file_path);

        try
        {
            if (cache_file.Exists())
            {
                var storage_model = cache_file.Load();

                // ConnectionInfoModel is a record, so this compares ServerUrl and UserId by value;
                // changing either server or user discards the file.
                if (!storage_model.ConnectionInfo.Equals(_connectionInfo))
                {
                    _logger.LogDebug("Cache file '{FilePath}' connection has changed. ConnectionInfo={ConnectionInfo}",
                        file_path, storage_model.ConnectionInfo);

                    cache_file.Delete();
                }
                else if (storage_model.ExpirationTime < DateTimeOffset.Now)
                {
                    _logger.LogDebug("Cache file '{FilePath}' expired at {ExpirationTime}",
                        file_path, storage_model.ExpirationTime);

                    cache_file.Delete();
                }
                else
                {
                    return new ObjectCache<T>(_logger, cache_file, storage_model);
                }
            }
            else
            {
                _logger.LogDebug("Cache file '{FilePath}' does not exist", file_path);
            }
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Load cache file failed");
        }

        // A cache created at 10:00 expires at 12:00.
        return new ObjectCache<T>(_logger, cache_file,
            new ObjectCacheStorageModel<T>
            {
                ConnectionInfo = _connectionInfo,
                ExpirationTime = DateTimeOffset.Now.AddHours(2),
                Objects = new Dictionary<string, T>(),
                ResultSets = new Dictionary<string, IReadOnlyList<T>>()
            });
    }

    private static ConnectionInfoModel MapConnectionInfo(ConnectionInfo connection_info)
    {
        return new ConnectionInfoModel(connection_info.ServerUrl, connection_info.UserId);
    }
}

internal record ConnectionInfoModel(Uri ServerUrl, string UserId);

internal class ObjectCache<T>
{
    private readonly ILogger _logger;
    private readonly ObjectCacheFile<T> _file;
    private readonly ObjectCacheStorageModel<T> _storageModel;

    public ObjectCache(ILogger logger, ObjectCacheFile<T> file, ObjectCacheStorageModel<T> storage_model)
    {
        _logger = logger;
        _file = file;
        _storageModel = storage_model;

        // Guards against a loaded file whose dictionaries came back null.
        _storageModel.Objects ??= new Dictionary<string, T>();
        _storageModel.ResultSets ??= new Dictionary<string, IReadOnlyList<T>>();
    }

    public IDictionary<string, T> Objects => _storageModel.Objects;

    /// <summary>
    /// On a miss the factory is awaited, its result stored and the whole model rewritten to disk.
    /// If the factory throws, nothing is stored and the exception reaches the caller. If the save
    /// fails, the value is still returned and kept in memory.
    /// </summary>
    public async Task<T> GetOrCreateObject(string key, Func<Task<T>> create_func)
    {
        if (Objects.TryGetValue(key, out var value))
        {
            return value;
        }

        value = await create_func.Invoke().ConfigureAwait(false);

        Objects[key] = value;

        SaveChanges();

        return value;
    }

    public IDictionary<string, IReadOnlyList<T>> ResultSets => _storageModel.ResultSets;

    public async Task<IReadOnlyList<T>> GetOrCreateResultSet(string key, Func<Task<IReadOnlyList<T>>> create_func)
    {
        if (ResultSets.TryGetValue(key, out var value))
        {
            return value;
        }

        value = await create_func.Invoke().ConfigureAwait(false);

        ResultSets[key] = value;

        SaveChanges();

        return value;
    }

    /// <summary>
    /// Errors are only logged, so persisting never breaks a lookup.
    /// </summary>
    public void SaveChanges()
    {
        try
        {
            _file.Save(_storageModel);
        }
        catch (Exception ex)
        {
            _logger.LogWarning(ex, "Save changes to cache failed");
        }
    }

    /// <summary>
    /// Connection and expiry time are kept, so the next save writes a new file that still carries
    /// them.
    /// </summary>
    public void Reset()
    {
        try
        {
            _storageModel.Objects = new Dictionary<string, T>();
            _storageModel.ResultSets = new Dictionary<string, IReadOnlyList<T>>();

            _file.Delete();
        }
        catch (Exception ex)
        {
            _logger.LogWarning(ex, "Delete cache failed");
        }
    }
}

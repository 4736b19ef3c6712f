/*
 * Keeps a dictionary of ArchiverClient objects, keyed by a normalised form of each archive's path,
 * so that different spellings of one location find the same client. Every lookup, add, check and
 * remove first turns the caller's path into that key with ArchiveKeyFromPath.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.Archiver.Library;

public class ArchivePool
{

    private Dictionary<string, ArchiverClient> _pool;

    public ArchivePool(Microsoft.Extensions.Logging.ILogger logger)
    {
        _logger = logger;
        _logger.LogDebug("Creating archive pool");
        _pool = new Dictionary<string, ArchiverClient>();
    }

    public ArchiverClient this[string key]
    {
        get
        {
            // A path that cannot be parsed as a URI throws here, because the indexer does not
            // catch the exception the way Add and Contains do. A missing key returns null.
            key = ArchiveKeyFromPath(key);
            if (_pool.ContainsKey(key))
            {
                return _pool[key];
            }
            else
            {
                return null;
            }
        }
    }

    public bool Add(string archive_path, ArchiverClient archive)
    {
        bool added = false;
        try
        {
            _logger.LogInformation("Adding to archive pool: " + archive_path);
            string key = ArchiveKeyFromPath(archive_path);
            // For a duplicate key, the existing client is kept and false is returned.
            if (!(_pool.ContainsKey(key)))
            {
                _pool[ArchiveKeyFromPath(archive_path)] = archive;
                added = true;
            }
        }
        catch (UriFormatException e)
        {
            _logger.LogWarning("Invalid archive path: " + archive_path);
            _logger.LogWarning(e, e.ToString());
        }
        return added;

    }

    public bool Contains(string archive_path)
    {
        try
        {
            _logger.LogDebug("Checking if archive pool contains: " + archive_path);
            return _pool.ContainsKey(ArchiveKeyFromPath(archive_path));
        }
        catch (UriFormatException e)
        {
            _logger.LogWarning("Invalid archive path: " + archive_path);
            _logger.LogWarning(e, e.ToString());
            return false;
        }
    }

    /// <summary>
    /// As with the indexer, an unparseable path throws here rather than being logged.
    /// </summary>
    public void Remove(string archive_path)
    {
        _logger.LogInformation("Removing from archive pool: " + archive_path);
        string key = ArchiveKeyFromPath(archive_path);
        if (_pool.ContainsKey(key))
        {
            _pool.Remove(key);
        }
    }

    public List<string> AllArchivePaths()
    {
        // Returns a snapshot copy of the normalised keys, upper-cased and trimmed, not the paths
        // callers passed in.
        return new List<string>(_pool.Keys);
    }

    public void CloseAll()
    {
        _logger.LogDebug("Archive pool: closing all connections");
        foreach (var pool_entry in _pool)
        {
            _pool.Remove(pool_entry.Key);
        }
    }


    private Microsoft.Extensions.Logging.ILogger _logger;

    /// <summary>
    /// For example, "C:\data\a\" and "c:\Data\A" both become "C:\DATA\A". A relative path throws
    /// UriFormatException because it is not a valid absolute URI.
    /// </summary>
    public static string ArchiveKeyFromPath(string path)
    {
        return Path.GetFullPath(new Uri(path).LocalPath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar).ToUpperInvariant();
    }

}

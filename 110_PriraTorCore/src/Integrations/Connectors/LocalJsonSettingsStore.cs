/*
 * Stores one connector's local settings as a flat JSON object of string keys and values in a file.
 * Every read and write runs under a named system event that acts as a lock shared across
 * processes. Get and Set each take the lock and reload the whole file, and Set then rewrites the
 * file. Nothing is cached between calls apart from the file path. Keys are matched ignoring case,
 * and an empty value removes its key.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Text;
using System.Text.Json;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Core.Common;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Integrations.Connectors;

internal sealed class LocalJsonSettingsStore : ILocalSettingsStore
{
    Microsoft.Extensions.Logging.ILogger _logger;
    FileInfo _fileInfo;

    private readonly string _connectorId;

    private JsonSerializerOptions _jsonOptions;

    public LocalJsonSettingsStore(
        Microsoft.Extensions.Logging.ILogger logger,
        ConnectorEnvironment environment
        )
    {
        _logger = logger;
        _connectorId = environment.ConnectorId;
        _fileInfo = new FileInfo(environment.LocalSettingsFilePath);
        _jsonOptions = new JsonSerializerOptions()
        {
            WriteIndented = true,
        };
    }

    public string Get(string key)
    {
        // Blank or whitespace keys are rejected with ArgumentNullException before any lock is
        // taken.
        if (string.IsNullOrWhiteSpace(key)) throw new ArgumentNullException(nameof(key));
        using (WaitForExclusiveLock())
        {
            var items = LoadItems();
            if (items.TryGetValue(key, out var val))
            {
                return val;
            }
            // A missing key and a missing file both yield an empty string, the same result as a
            // key removed by Set.
            return string.Empty;
        }
    }

    public void Set(string key, string value)
    {
        if (string.IsNullOrWhiteSpace(key)) throw new ArgumentNullException(nameof(key));
        using (WaitForExclusiveLock())
        {
            var items = LoadItems();
            // A null or empty value deletes the key instead of storing it, so a later Get returns
            // an empty string just as for a key that was never set.
            if (string.IsNullOrEmpty(value))
            {
                items.Remove(key);
            }
            else
            {
                items[key] = value;
            }
            // The load, change and save all run inside one lock. Another store using the same
            // connector id and instance number therefore cannot interleave its own update between
            // this read and write.
            SaveItems(items);
        }
    }

    private Dictionary<string, string> LoadItems()
    {
        // Refresh is needed because FileInfo caches Exists from its first read. Without it, a file
        // created or deleted by another process would be missed.
        _fileInfo.Refresh();
        if (!_fileInfo.Exists)
        {
            return [];
        }
        _logger.LogDebug("Opening file '{FilePath:l}' for read", _fileInfo.FullName);
        using var file = _fileInfo.OpenRead();
        // A file containing JSON null gives an empty map. Null values are dropped, and keys are
        // rebuilt with a case-insensitive comparer, so "Key" and "key" read the same entry. If the
        // file holds both spellings, ToDictionary throws on the duplicate.
        return (JsonSerializer.Deserialize<Dictionary<string, string>>(file) ?? [])
            .Where(x => x.Value is not null)
            .ToDictionary(x => x.Key, x => x.Value, StringComparer.CurrentCultureIgnoreCase);
    }

    private void SaveItems(Dictionary<string, string> items)
    {
        if (items.Count == 0 && _fileInfo.Exists)
        {
            _fileInfo.Delete();
        }

        // Creates the settings folder when it is missing, because FileInfo.Create fails if the
        // directory does not exist.
        Directory.CreateDirectory(_fileInfo.DirectoryName!);

        _logger.LogDebug("Opening file '{FilePath:l}' for write", _fileInfo.FullName);
        // Create truncates any existing file, so the whole map is written out each time.
        using var file = _fileInfo.Create();
        JsonSerializer.Serialize(file, items, _jsonOptions);
    }

    private IDisposable WaitForExclusiveLock()
    {
        var event_name = GenerateEventWaitHandleName("Connectors", _connectorId, "LocalSettings");

        // The rule grants the world SID full control, so processes running under different
        // accounts can open the same named event.
        var access_rule = new EventWaitHandleAccessRule(
            new SecurityIdentifier(WellKnownSidType.WorldSid, null),
            EventWaitHandleRights.FullControl | EventWaitHandleRights.Synchronize,
            AccessControlType.Allow);

        var security = new EventWaitHandleSecurity();
        security.AddAccessRule(access_rule);

        _logger.LogInformation("Creating event wait handle '{EventName:l}'", event_name);
        // An auto-reset event that starts signalled works as a lock. The first WaitOne takes it,
        // and disposing the returned lock signals the event again to release it.
        var handle = EventWaitHandleAcl.Create(
            initialState: true,
            mode: EventResetMode.AutoReset,
            name: event_name,
            createdNew: out var created,
            eventSecurity: security);

        // Waits up to 30 seconds. On timeout the handle is closed and a TimeoutException is
        // thrown, so Get or Set never touches the file without the lock.
        if (!handle.WaitOne(TimeSpan.FromSeconds(30)))
        {
            handle.Dispose();
            throw new TimeoutException($"Timeout waiting for exclusive local settings lock. ConnectorId='{_connectorId}'");
        }

        return new EventLock(handle);
    }

    private sealed class EventLock(System.Threading.EventWaitHandle handle) : IDisposable
    {
        public void Dispose()
        {
            handle.Set();
            handle.Dispose();
        }
    }

    private static string GenerateEventWaitHandleName(params string[] segments)
    {
        // The Global\ prefix puts the event in the global kernel namespace, so processes in every
        // session share it.
        var sb = new StringBuilder("Global\\");

        // Prefix annotates the component it is from
        sb.Append("PriraTor");
        // The instance number keeps separate application instances from sharing a lock.
        sb.AppendFormat("[{0}]", ApplicationInstance.ApplicationInfo.InstanceNumber);
        
        for (var i = 0; i < segments.Length; i++)
        {
            // Remove any backslashes from the name
            var segment = segments[i].Replace(@"\", "");
            // Segments are joined with colons. For example, ("Connectors","abc","LocalSettings")
            // with instance 1 gives Global\PriraTor[1]:Connectors:abc:LocalSettings.
            sb.Append(':');
            sb.Append(segment);
        }

        return sb.ToString();
    }
}

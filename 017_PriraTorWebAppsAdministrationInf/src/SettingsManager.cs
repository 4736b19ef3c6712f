using System.IO.Abstractions;
using System.Xml.Serialization;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using Serilog;

namespace PriraTor.WebApps.Administration.Infrastructure;

/// <summary>
/// Owns the settings file: loads it once into Cached (creating it from the defaults file when it is
/// missing) and writes Cached back on Save, keeping the previous file in the backup folder first.
/// Paths go through the given IFileSystem, which resolves "~" to the site root.
/// </summary>
public class SettingsManager
{
    private static readonly XmlSerializer Serializer = new(typeof(SettingsModel));
    private readonly ILogger _logger = Log.ForContext<SettingsManager>();
    private readonly string _settingsPath;
    private readonly string _backupPath;
    private readonly IFileSystem _fileSystem;
    private readonly string _defaultSettingsPath;
    private readonly SemaphoreSlim _lock = new(1, 1);
    private SettingsModel _cached;

    public SettingsManager(string settingsPath, string backupPath, IFileSystem fileSystem, string defaultSettingsPath)
    {
        _settingsPath = settingsPath;
        _backupPath = backupPath;
        _fileSystem = fileSystem;
        _defaultSettingsPath = defaultSettingsPath;
    }

    /// <summary>
    /// The loaded settings; read before Load, they are loaded on first use.
    /// </summary>
    public SettingsModel Cached => _cached ??= read();

    public async Task Load()
    {
        await _lock.WaitAsync();
        try
        {
            _cached = read();
        }
        finally
        {
            _lock.Release();
        }
    }

    /// <summary>
    /// Writes Cached to the settings file. sendEvent and needsServerReload are taken from callers
    /// that tell listeners about the change; no such listener is part of this assembly.
    /// </summary>
    public async Task Save(bool sendEvent = false, bool needsServerReload = false)
    {
        await _lock.WaitAsync();
        try
        {
            var settings = Cached;
            backup();
            using (var stream = _fileSystem.File.Create(_settingsPath))
            {
                Serializer.Serialize(stream, settings);
            }

            _logger.Information("Settings saved to {path}", _settingsPath);
        }
        finally
        {
            _lock.Release();
        }
    }

    private SettingsModel read()
    {
        if (!_fileSystem.File.Exists(_settingsPath))
        {
            ensureDirectory(_settingsPath);
            if (_defaultSettingsPath != null && _fileSystem.File.Exists(_defaultSettingsPath))
            {
                _fileSystem.File.Copy(_defaultSettingsPath, _settingsPath);
                _logger.Information("Created settings {path} from the defaults", _settingsPath);
            }
            else
            {
                _logger.Information("No settings or default settings found; starting with empty settings");
                return new SettingsModel();
            }
        }

        using var stream = _fileSystem.File.OpenRead(_settingsPath);
        return (SettingsModel)Serializer.Deserialize(stream);
    }

    private void backup()
    {
        if (!_fileSystem.File.Exists(_settingsPath))
        {
            ensureDirectory(_settingsPath);
            return;
        }

        if (!_fileSystem.Directory.Exists(_backupPath))
        {
            _fileSystem.Directory.CreateDirectory(_backupPath);
        }

        var name = $"settings-{DateTime.Now:yyyyMMddHHmmssfff}.xml";
        _fileSystem.File.Copy(_settingsPath, _fileSystem.Path.Combine(_backupPath, name), true);
    }

    private void ensureDirectory(string path)
    {
        var directory = _fileSystem.Path.GetDirectoryName(path);
        if (!string.IsNullOrEmpty(directory) && !_fileSystem.Directory.Exists(directory))
        {
            _fileSystem.Directory.CreateDirectory(directory);
        }
    }
}

/// <summary>
/// Save in the form the licence handler (016) calls it. Every save is logged, so shouldLog asks for
/// nothing more.
/// </summary>
public static class SettingsManagerSaveExtensions
{
    public static Task Save(this SettingsManager settingsManager, bool shouldLog) => settingsManager.Save();
}

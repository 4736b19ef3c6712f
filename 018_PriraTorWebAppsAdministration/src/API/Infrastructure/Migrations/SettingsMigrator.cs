/*
 * Finds settings migration classes in the migrator's own assembly by interface and
 * SettingsMigrationAttribute. It keeps those whose VersionFor is newer than the stored settings
 * version and runs them oldest first, using Autofac-resolved instances whose methods are invoked
 * by reflection. Preload migrations read the settings file directly: the version comes from the
 * XML and each migration receives the file path. Postload migrations work on
 * SettingsManager.Cached and call UpdateVersion after each Run, so the version advances one step
 * at a time. RunPostloadMigrations needs loaded settings because it reads Cached.Version, while
 * RunPreloadMigrations reads only the file.
 */
using System;
using System.Collections.Generic;
using System.IO.Abstractions;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using Autofac;
using PriraTor.WebApps.Administration.API.Infrastructure.Migrations.Attributes;
using PriraTor.WebApps.Administration.API.Infrastructure.Migrations.Interfaces;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.SettingsMigration;
using Serilog;

namespace PriraTor.WebApps.Administration.API.Infrastructure.Migrations;

public class SettingsMigrator : ISettingsMigrator
{
    /// <summary>
    /// Autofac context that supplies migration instances; a migration type it cannot resolve is
    /// skipped without error.
    /// </summary>
    private readonly IComponentContext _context;
    private readonly SettingsManager _settingsManager;
    private readonly ILogger _logger = Log.ForContext<SettingsMigrator>();
    private readonly IFileSystem _filesystem;
    /// <summary>
    /// Settings file path as passed in; whether the file exists is checked only in
    /// RunPreloadMigrations.
    /// </summary>
    private readonly string _settingsFile;
    
    public SettingsMigrator(string settingsFilePath, IFileSystem filesystem, IComponentContext context,
        SettingsManager settingsManager)
    {
        _context = context;
        _settingsManager = settingsManager;
        _settingsFile = settingsFilePath;
        _filesystem = filesystem;
    }

    /// <summary>
    /// Each migration's Run is followed by its UpdateVersion before the next one starts.
    /// AppPagePermissionsMigration and FieldAsterixRemovalMigration store and save the version in
    /// UpdateVersion, so if a later migration throws, the finished ones stay recorded and are not
    /// selected again.
    /// </summary>
    public async Task RunPostloadMigrations()
    {
        _logger.Information("Settings version {Version}", _settingsManager.Cached.Version);
        var migrations = GetMigrations(_settingsManager.Cached.Version);
        foreach (var migration in migrations)
        {
            await RunMigration(migration);
            await RunVersionUpgrade(migration);
        }
        
        // Covers pending steps with no migration, e.g. settings at 3.12.0 with an assembly at
        // 3.12.4 and nothing newer than 3.12.0 to run.
        await EnsureVersionUpToDate();
    }

    public async Task EnsureVersionUpToDate()
    {
        // Only raises the version: if Cached.Version already equals or exceeds the assembly's,
        // nothing is saved. Example: cached "3.11.34" against "3.12.0" is set to "3.12.0" and
        // saved.
        var latestVersion = GetSettingsManagerVersion();
        if (_settingsManager.Cached.Version != GetSettingsManagerVersion())
        {
            if (Version.Parse(_settingsManager.Cached.Version) < Version.Parse(latestVersion))
            {
                _logger.Information("Finished migrating. Updating settings version to latest. Current {Version}, Target {latestVersion}", _settingsManager.Cached.Version, latestVersion);
                _settingsManager.Cached.Version = latestVersion;
                await _settingsManager.Save(true);
            }
        }
    }

    /// <summary>
    /// Called only with types from GetMigrations, so the attribute is present. The parameterless
    /// Run is invoked by reflection and its Task returned; an unresolvable type yields a completed
    /// task, and RunVersionUpgrade likewise does nothing for it.
    /// </summary>
    private Task RunMigration(Type migration)
    {
        var attr = migration.GetCustomAttribute<SettingsMigrationAttribute>();
        _logger.Information("Running migration {Name} for version {Version}", attr.Name, attr.VersionFor);
        
        if (_context.TryResolve(migration, out var instance))
        {
            return (Task)migration.GetMethod("Run")!.Invoke(instance, Array.Empty<object>())!;
        }

        return Task.CompletedTask;
    }
    
    private Task RunVersionUpgrade(Type migration, CancellationToken cancellationToken = default)
    {
        var versionFor = migration.GetCustomAttribute<SettingsMigrationAttribute>()?.VersionFor;
        if (versionFor == null)
        {
            throw new Exception("Version For is required to run update logic");
        }
        _logger.Information("Updating settings version to {version}", versionFor);

        if (_context.TryResolve(migration, out var instance))
        {
            // Hands the attribute's VersionFor string to the migration's UpdateVersion, which
            // decides how the version is stored.
            return (Task)migration.GetMethod("UpdateVersion")!.Invoke(instance, new object?[] { versionFor })!;
        }
        
        return Task.CompletedTask;
    }

    // get the version of settings that this version of tool can handle.
    // we ignore the revision number of the assembly here because it is not
    // reliable or valuable for versioning.
    public static string GetSettingsManagerVersion()
    {
        var assembly = typeof(SettingsManager).Assembly;
        var settingsVersion = assembly.GetName().Version;
        return $"{settingsVersion?.Major ?? 0}.{settingsVersion?.Minor ?? 0}.{settingsVersion?.Build ?? 0}";
    }

    /// <summary>
    /// Does nothing when the settings file is absent. Any failure while opening or parsing the XML,
    /// including a missing root, is logged and ends the method without running preload migrations.
    /// </summary>
    public async Task RunPreloadMigrations()
    {
        if (_filesystem.File.Exists(_settingsFile))
        {
            string version = "";
            try
            {
                await using var file = _filesystem.FileInfo.FromFileName(_settingsFile).OpenRead();
                // A missing Version element leaves version null, which parseVersion turns into
                // 0.0, so every preload migration is selected.
                version = XDocument.Load(file).Root.Elements()
                    .Where(y => y.Name == "Version")
                    .FirstOrDefault()?.Value;
            } 
            catch(Exception ex)
            {
                _logger.Error(ex, "An error occurred when reading the file version");
                return;    
            }

            var migrations = GetPreloadMigrations(version);
            
            foreach (var migration in migrations)
            {
                await RunPreloadMigration(migration);
            }
        }

    }
    
    /// <summary>
    /// Gives the migration the absolute path of the settings file, resolved through the file system
    /// abstraction, as the single argument of Run; no version update follows, unlike the postload
    /// path.
    /// </summary>
    private Task RunPreloadMigration(Type migration)
    {
        var attr = migration.GetCustomAttribute<SettingsMigrationAttribute>();
        _logger.Information("Running migration {Name} for version {Version}", attr.Name, attr.VersionFor);
        var localFilePath = _filesystem.FileInfo.FromFileName(_settingsFile).FullName;
        
        if (_context.TryResolve(migration, out var instance))
        {
            return (Task)migration.GetMethod("Run")!.Invoke(instance, new object?[] { localFilePath })!;
        }

        return Task.CompletedTask;
    }
    
    private Version parseVersion(string version)
    {
        // Strings with two to four numeric components parse directly; null becomes 0.0, which
        // makes every migration pending.
        if (Version.TryParse(version, out var otherVersion)) return otherVersion;

        if (version == null) return new Version();

        // take the first three components and try again
        var versions = version.Split('.');
        // Example: "3.11.34.1.2" fails the first parse and "3.11.34" is retried. "3" or "" has
        // fewer than three parts and falls back to 0.0, as does "3.11.x".
        if (versions.Length >= 3)
        {
            if (Version.TryParse($"{versions[0]}.{versions[1]}.{versions[2]}", out var shorterVersion))
            {
                return shorterVersion;
            }
        }

        return new Version();
    }
    
    /// <summary>
    /// Selects concrete ISettingsMigrationRunner types carrying SettingsMigrationAttribute whose
    /// VersionFor is strictly greater than the given version, sorted ascending. Example: stored
    /// "3.11.34" excludes FieldAsterixRemovalMigration (3.11.34) and includes
    /// AppPagePermissionsMigration (3.12.0). Version.Parse throws if an attribute's VersionFor is
    /// not a valid version.
    /// </summary>
    public List<Type> GetMigrations(string version)
    {
        var parsedVersion = parseVersion(version);
        
        var migrations = GetType().Assembly.GetTypes()
            .Where(t => t is { IsAbstract: false, IsInterface: false } 
                        && typeof(ISettingsMigrationRunner).IsAssignableFrom(t)
                        )
            .Where(t => t.CustomAttributes.Any(data => data.AttributeType == typeof(SettingsMigrationAttribute)))
            .Where(m => Version.Parse(m.GetCustomAttribute<SettingsMigrationAttribute>()!.VersionFor) > parsedVersion)
            .OrderBy(m => Version.Parse(m.GetCustomAttribute<SettingsMigrationAttribute>()!.VersionFor))
            .ToList();
        return migrations;
    }
    
    /// <summary>
    /// Same selection as GetMigrations but for IPreloadMigrationRunner types, compared against the
    /// version read from the raw file.
    /// </summary>
    public List<Type> GetPreloadMigrations(string version)
    {
        var parsedVersion = parseVersion(version);
        
        var migrations = GetType().Assembly.GetTypes()
            .Where(t => t is { IsAbstract: false, IsInterface: false } 
                        && typeof(IPreloadMigrationRunner).IsAssignableFrom(t)
                        )
            .Where(t => t.CustomAttributes.Any(data => data.AttributeType == typeof(SettingsMigrationAttribute)))
            .Where(m => Version.Parse(m.GetCustomAttribute<SettingsMigrationAttribute>()!.VersionFor) > parsedVersion)
            .OrderBy(m => Version.Parse(m.GetCustomAttribute<SettingsMigrationAttribute>()!.VersionFor))
            .ToList();
        return migrations;
    }
}

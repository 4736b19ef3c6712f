/*
 * Attribute that carries a migration's name, the settings version it targets, an optional
 * description and a preload flag; the constructor only stores these four values.
 */
using System.Diagnostics.CodeAnalysis;

namespace PriraTor.WebApps.Administration.API.Infrastructure.Migrations.Attributes;

public class SettingsMigrationAttribute : Attribute
{
    public string Name { get; }
    public string VersionFor { get; }
    public string? Description { get; }
    public bool PreloadMigration { get; }
    
    public SettingsMigrationAttribute(string name, [NotNull] string versionFor, string? description = null, bool preloadMigration = false)
    {
        Name = name;
        VersionFor = versionFor;
        Description = description;
        PreloadMigration = preloadMigration;
    }
}

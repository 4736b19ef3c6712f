/*
 * Moves the NavMenuSettings and HomePageSettings elements from the SettingsModel root into
 * GeneralSettings, then truncates and rewrites the settings file. Calling AppendChild on a node
 * already in the document detaches it from its old parent. Each section therefore becomes the last
 * child of GeneralSettings, with the nav menu before the home page. A section stays where it is
 * when GeneralSettings is missing. After a move, the absolute paths no longer match, so a later
 * run leaves the content unchanged.
 */
using System.IO.Abstractions;
using System.Xml;
using PriraTor.WebApps.Administration.API.Infrastructure.Migrations.Attributes;
using PriraTor.WebApps.Administration.API.Infrastructure.Migrations.Interfaces;

namespace PriraTor.WebApps.Administration.Infrastructure.Migrations.PreloadMigrations;

[SettingsMigration(
    name: "Migrate_NavMenu_and_HomePage_Settings_To_General",
    versionFor: "3.8.20",
    description: "Migrate legacy nodes to proper location",
    preloadMigration: true)]
public class MigrateNavMenuHomePageToGeneralMigration : IPreloadMigrationRunner
{
    private readonly IFileSystem _fileSystem;
    
    public MigrateNavMenuHomePageToGeneralMigration(IFileSystem fileSystem)
    {
        _fileSystem = fileSystem;
    }
    
    public async Task Run(string settingsPath)
    {
        var file = _fileSystem.FileInfo.FromFileName(settingsPath);
        var xmlDocument = new XmlDocument();
        await using (Stream xmlStream = file.OpenRead())
        {
            xmlDocument.Load(xmlStream);
        }
        var navMenuNode = xmlDocument.SelectSingleNode("/SettingsModel/NavMenuSettings");
        if (navMenuNode != null)
        {
            var generalNode = xmlDocument.SelectSingleNode("/SettingsModel/GeneralSettings");
            if (generalNode != null)
            {
                generalNode.AppendChild(navMenuNode);
            }
        }
        var homePageNode = xmlDocument.SelectSingleNode("/SettingsModel/HomePageSettings");
        if (homePageNode != null)
        {
            // GeneralSettings is looked up again here; the nav menu move above leaves it in the
            // same place.
            var generalNode = xmlDocument.SelectSingleNode("/SettingsModel/GeneralSettings");
            if (generalNode != null)
            {
                generalNode.AppendChild(homePageNode);
            }    
        }
        await using Stream outputStream = file.Open(FileMode.Truncate, FileAccess.Write);
        xmlDocument.Save(outputStream);
    }
}

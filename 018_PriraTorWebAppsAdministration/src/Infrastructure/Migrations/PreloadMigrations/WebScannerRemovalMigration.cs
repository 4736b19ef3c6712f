/*
 * Deletes navigation menu items whose Type is WSA from the NavMenuItems list at a fixed absolute
 * path in the settings XML, then truncates and rewrites the file. Items anywhere else are left
 * untouched.
 */
using System.IO.Abstractions;
using System.Xml;
using PriraTor.WebApps.Administration.API.Infrastructure.Migrations.Attributes;
using PriraTor.WebApps.Administration.API.Infrastructure.Migrations.Interfaces;

namespace PriraTor.WebApps.Administration.Infrastructure.Migrations.PreloadMigrations;
#pragma warning disable IL2026
#pragma warning disable IL2070
#pragma warning disable IL2072
[SettingsMigration("WebScannerRemovalMigration", "3.11.11", "Remove all reference to Web Scanner Assistant", true)]
public class WebScannerRemovalMigration : IPreloadMigrationRunner
    {
        private readonly IFileSystem _fileSystem;
        private XmlNamespaceManager _nsManager = null!;

        public WebScannerRemovalMigration(IFileSystem fileSystem)
        {
            _fileSystem = fileSystem;
        }

        public async Task Run(string settingsPath)
        {
            var file = _fileSystem.FileInfo.FromFileName(settingsPath);

            var xmlDocument = new XmlDocument();
            await using (var fs = file.OpenRead())
            {
                xmlDocument.Load(fs);
            }

            // remove all web scanner links
            var wsaNavLinkParent = xmlDocument.SelectSingleNode("/SettingsModel/GeneralSettings/NavMenuSettings/NavMenuItems");
            // Copied to an array first, so removing nodes does not disturb the matched list while
            // it is walked.
            var wsaNavLinkNodes = xmlDocument.SelectNodes("/SettingsModel/GeneralSettings/NavMenuSettings/NavMenuItems/NavMenuItem[./Type = 'WSA']")!.OfType<XmlNode>().ToArray();
            foreach (XmlNode wsaNavLinkNode in wsaNavLinkNodes)
            {
                // Because the same absolute path is used, a missing parent also means no items
                // matched, so nothing is removed.
                wsaNavLinkParent?.RemoveChild(wsaNavLinkNode);
            }
            
            
            // Truncate clears the old content before the shorter document is saved.
            await using (var fs = file.Open(FileMode.Truncate, FileAccess.Write))
            {
                xmlDocument.Save(fs);
            }
        }
    }
#pragma warning restore IL2026
#pragma warning restore IL2070
#pragma warning restore IL2072

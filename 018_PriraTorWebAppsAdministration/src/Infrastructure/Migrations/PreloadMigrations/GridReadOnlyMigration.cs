/*
 * Renames every Readonly child of a Field element anywhere in a settings XML file to ReadOnly,
 * keeping its text. A new element is appended as the Field's last child, the old one is removed,
 * and the file is then truncated and rewritten. The XPath match is case-sensitive, so fields that
 * already hold ReadOnly are skipped on a later run.
 */
using PriraTor.WebApps.Administration.API.Infrastructure.Migrations.Attributes;
using PriraTor.WebApps.Administration.API.Infrastructure.Migrations.Interfaces;
using System.IO.Abstractions;
using System.Linq;
using System.Xml;

namespace PriraTor.WebApps.Administration.Infrastructure.Migrations.PreloadMigrations;

[SettingsMigration(
    name: "Grid_readonly_migration",
    versionFor: "3.7.7",
    description: "Migrate a poorly named readonly prop",
    preloadMigration: true)]
public class GridReadOnlyMigration : IPreloadMigrationRunner
{
    private readonly IFileSystem _fileSystem;
    
    public GridReadOnlyMigration(IFileSystem fileSystem)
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
        // ToList copies the matches before the loop, so removing nodes during the loop doesn't
        // disturb the list being walked.
        foreach (XmlNode readOnlyNode in xmlDocument.SelectNodes("//Field/Readonly").Cast<XmlNode>().ToList())
        {
            var readOnlyBoolNode = xmlDocument.CreateNode(XmlNodeType.Element, "ReadOnly", "");
            readOnlyBoolNode.InnerText = readOnlyNode.InnerText;
            readOnlyNode.ParentNode.AppendChild(readOnlyBoolNode);
            readOnlyNode.ParentNode.RemoveChild(readOnlyNode);
        }
        await using Stream outputStream = file.Open(FileMode.Truncate, FileAccess.Write);
        xmlDocument.Save(outputStream);
    }
}

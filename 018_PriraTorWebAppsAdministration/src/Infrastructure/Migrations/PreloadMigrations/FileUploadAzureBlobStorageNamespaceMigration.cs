/*
 * Renames the xsi:type of FUAOutputDestination elements from FUAAzureStorageOutputDestination to
 * FUAAzureBlobStorageOutputDestination in a settings XML file. Run loads the whole file and closes
 * the read stream. It then rewrites each matching element's attribute in place, truncates the same
 * file and saves the document. Elements of other types are left as they are. Once renamed, an
 * element no longer matches the selector, so a repeated run leaves the content unchanged.
 */
using PriraTor.WebApps.Administration.API.Infrastructure.Migrations.Attributes;
using PriraTor.WebApps.Administration.API.Infrastructure.Migrations.Interfaces;
using System.IO.Abstractions;
using System.Xml;

namespace PriraTor.WebApps.Administration.Infrastructure.Migrations.PreloadMigrations;

[SettingsMigration(
    name: "Migrate_FUA_AzureBlobStorage_Namespaces",
    versionFor: "3.9.1",
    description: "Migrate type namespaces for existing FUA Azure Blob Storage output nodes",
    preloadMigration: true)]
public class FileUploadAzureBlobStorageNamespaceMigration : IPreloadMigrationRunner
{
    private readonly IFileSystem _fileSystem;

    public FileUploadAzureBlobStorageNamespaceMigration(IFileSystem fileSystem)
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

        // Setup namespace manager for xsi attributes
        var nsManager = new XmlNamespaceManager(xmlDocument.NameTable);
        // The xsi prefix has to be registered here so that the xsi:type predicate in the XPath
        // below resolves.
        nsManager.AddNamespace("xsi", "http://www.w3.org/2001/XMLSchema-instance");

        foreach (XmlNode outputDestinationNode in xmlDocument.SelectNodes("//FUAOutputDestination[@xsi:type='FUAAzureStorageOutputDestination']", nsManager))
        {
            var outputDestinationElement = (XmlElement)outputDestinationNode;
            outputDestinationElement.SetAttribute("xsi:type", "FUAAzureBlobStorageOutputDestination");
        }

        await using Stream outputStream = file.Open(FileMode.Truncate, FileAccess.Write);
        xmlDocument.Save(outputStream);
    }
}

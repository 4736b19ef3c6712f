using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using System.Xml.XPath;
using PriraTor.WebApps.Bundle;
using PriraTor.WebApps.FileManagement.Bundle;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Serialization.Xml;
using Serilog;

namespace PriraTor.WebApps.FileManagement;

/// <summary>
/// Imports one set of files as a single managed file. A .ewb file in the set is imported as a
/// bundle and the rest are ignored. Otherwise one non-XML file becomes the subject, XML files
/// supply metadata and history, and every other file becomes an attachment.
/// </summary>
public class DefaultFileImporter : IFileImporter
{
    private readonly ILogger _logger = Log.ForContext<DefaultFileImporter>();
    private readonly IFileStorageRepository _repository;
    private readonly IFileCreationFacade _filesystemFacade;

    private readonly IEnumerable<Func<IFileInfo, bool>> _rules;

    public DefaultFileImporterConfiguration Configuration { get; }

    public DefaultFileImporter(
        IFileStorageRepository repository, 
        DefaultFileImporterConfiguration configuration,
        IFileCreationFacade filesystemFacade)
    {
        Configuration = configuration ?? new DefaultFileImporterConfiguration();
        _repository = repository;

        // Default subject rule: prefer a PDF. A caller passing its own rules replaces this list
        // entirely.
        _rules = new List<Func<IFileInfo, bool>>
        {
            info => info.Extension == ".pdf"
        };
        
        _filesystemFacade = filesystemFacade;
    }

    /// <summary>
    /// Imports Files into the File Management system from an external source.
    /// </summary>
    /// <param name="files">A flat collection of IFileInfo objects that need to be imported</param>
    /// <param name="initialMetadata">(Optional) Metadata that should be immediately assigned to the imported file</param>
    /// <param name="bestSubjectRules">(Optional) Rules to determine which file should be the main file of the bundle</param>
    public async Task<IFile> Import(IEnumerable<IFileInfo> files, IMetadataCollection? initialMetadata = null, List<Func<IFileInfo, bool>>? bestSubjectRules = null)
    {
        // Materialised once so the repeated Count, Any and Except calls all see the same files.
        files = files.ToList();
        var bundleArtefact = files.FirstOrDefault(f => f.Extension == ".ewb");

        if(bundleArtefact != null)
        {
            _logger.Information("Found EWB bundle file. Importing to internally managed file");
            
            if(files.Count() > 1) {
                _logger.Warning("Multiple additional files found. Ignoring");
            }

            // The stream stays open until the method returns, after the awaited bundle import has
            // finished.
            using var bundleStream = bundleArtefact.OpenRead();

            return await _filesystemFacade.ImportBundle(bundleStream);
        }
        
        if(Configuration.RequireMetadataFile) {
            _logger.Debug("Checking to see if metadata file exists");
        
            //This is to support PriraTor folder exports which export the metadata as .XML as well
            if(!files.Any(f => isMetadata(f))) {
                _logger.Information("No metadata file found for " + files.First().Name + ". Skipping import");
                return null;
            }
        }

        IFile createdFile = null;
        var subjectFile = getBestSubjectFile(files, bestSubjectRules);

        // Null when every file is XML or the set is empty; nothing is created or committed.
        if (subjectFile == null)
            return null;
        
        IMetadataCollection? metadataImport = null;
        
        // Only the first XML file is tried, and the loop stops whether or not it held a metadata
        // node. The result is used only when the caller passes no initialMetadata.
        foreach (var file in files.Except(new [] {subjectFile}))
        {
            // Import metadata

            if (isMetadata(file))
            {
                var metadata = await importXmlMetadata(file);

                // Importing xml pseudo metadata didn't have the expected metadata node: stop looking for metadata.
                if (metadata is null)
                {
                    break;
                }
                
                metadataImport = metadata;
                //break out, we don't need to keep looping.
                break;
            }
        }
        
        _logger.Debug("Creating file to import into");
        
        var bundleStream2 = subjectFile.OpenRead();
        try
        {
            createdFile = await _filesystemFacade.Create(
                bundleStream2,
                subjectFile.Name,
                initialMetadata ?? metadataImport);

            _logger.Debug("Created file {fileId}", createdFile.Id);

        }
        finally
        {
            if (bundleStream2 != null)
            {
                await bundleStream2.DisposeAsync();
            }
        }

        // Second pass. Every XML file is read again: a metadata node found there overwrites
        // createdFile.Metadata, so the last XML file with such a node wins, and its history is
        // appended. XML files never become attachments, because importMetadata returns true for
        // every .xml file.
        foreach (var file in files.Except(new[] { subjectFile }))
        {
            // Stream metadata into bundle
            if (isMetadata(file) && await importMetadata(file, createdFile))
            {
                continue;
            }

            // Stream attachment into bundle
            _logger.Debug("File {path} is an attachment. Importing into bundle", file.FullName);

            // Create attachment file, copy stream into bundle store, save record in store and return.
            var attachment = createdFile.Attachments.Create(file.Name);

            // Both streams are closed before the next file is opened and before the commit.
            await using (var attachmentStream = file.OpenRead())
            {
                await using var storeStream = attachment.Open();

                await attachmentStream.CopyToAsync(storeStream);
            }

            _logger.Debug("Imported attachment {attachmentId} from {path}", attachment.Info.Id, file.FullName);
        }

        _logger.Debug("Persisting changes to file management repository");
            
        // The only commit. Nothing reaches the repository if any earlier step throws.
        await _repository.Commit();

        return createdFile;
    }

    /// <summary>
    /// Returns false only for non-XML files, since isMetadata accepts just the .xml extension.
    /// </summary>
    private async Task<bool> importMetadata(IFileInfo file, IFile createdFile)
    {
        _logger.Debug("Importing file {path} as potential metadata", file.FullName);

        if (!isMetadata(file))
        {
            return false;
        }

        if (file.Extension == ".xml")
        {
            await importXml(file, createdFile);
            return true;
        }

        return false;
    }

    //Some systems attempt to import a multi-file custom bundle. First we need to look for the "subject file", which we do with a set of rules.
    private IFileInfo getBestSubjectFile(IEnumerable<IFileInfo> files, List<Func<IFileInfo, bool>> bestSubjectRules = null)
    {
        _logger.Debug("Looking for best subject file");

        var nonMetadataFiles = files.Where(f => !isMetadata(f)).ToList();

        if (!nonMetadataFiles.Any())
        {
            _logger.Information("No valid non-metadata file found for importing. Skipping current files");
            return null;
        }

        var rules = bestSubjectRules ?? _rules;
        
        // Rules are the outer loop, so rule order sets priority, and within a rule the earliest
        // file wins. With rules [pdf] and files [a.tif, b.pdf, c.pdf], b.pdf is chosen; with no
        // PDF present, a.tif is chosen.
        foreach (var rule in rules)
        {
            foreach (var file in nonMetadataFiles.Where(file => rule(file)))
            {
                return file;
            }
        }

        _logger.Debug("No subject file rule matched. Assuming first file is subject");
        return nonMetadataFiles.FirstOrDefault();
    }

    /// <summary>
    /// Ordinal, case-sensitive comparison: a file ending ".XML" is not metadata and can be picked
    /// as subject or stored as an attachment.
    /// </summary>
    private static bool isMetadata(IFileInfo f) => f.Extension == ".xml";

    private async Task importXml(IFileInfo file, IFile createdFile)
    {
        _logger.Debug("Attempting to import metadata nodes from file " + file.FullName);
        var metadataIn = await importXmlMetadata(file);

        if (metadataIn is not null)
        {
            createdFile.Metadata = metadataIn;
        }

        await importXmlHistory(file, createdFile);
    }

    private async Task importXmlHistory(IFileInfo file, IFile createdFile)
    {
        XDocument xDoc;

        using (var reader = file.OpenRead())
        {
            xDoc = XDocument.Load(reader);
                
        }
            
        // Only direct children of the root are searched; a History element nested deeper is not
        // found.
        var history = xDoc.Root?.Element("History") ??
                      xDoc.Root?.Element("History") ?? 
                      xDoc.Root?.Element("history");
            
        if(history == null) {
            _logger.Warning("History node could not be found for {filepath}", file.FullName);
            return;
        }

        _logger.Debug($"Root history node contains {history.Nodes().Count()} children nodes that will be imported.");

        //need this so "History" becomes "history" and therefore matches our reader
        history.Name = "history";

        // The element is written out alone so the reader sees it as the document root.
        using var stream = new MemoryStream();
        using (var xmlReader = history.CreateReader())
        {
            //Just write what we read - IE history lacking a root
            using var writer = System.Xml.XmlWriter.Create(stream);
            writer.WriteNode(xmlReader, true);
            writer.Flush();
            // Rewound so the reader starts at the first byte.
            stream.Position = 0;
                
        }

        // Entries are appended in document order after any existing history, including the
        // FileCreated entry.
        foreach (var item in new XmlHistoryReader(null).Read(stream))
        {
            createdFile.History.Add(item);
        }
    }

    /// <summary>
    /// Attempts to extract metadata from the given file
    /// 
    /// It will look in the <see cref="DefaultFileImporterConfiguration.MetadataPath"/> for metadata using xpath, otherwise it will look for top level metadata
    /// 
    /// Once Metadata has been found, it will read the metadata using the <see cref="XmlMetadataReader"/>
    /// </summary>
    /// <returns>
    /// The parsed metadata, or null if no metadata node was found
    /// </returns>
    private async Task<IMetadataCollection?> importXmlMetadata(IFileInfo file)
    {
        XDocument xDoc;

        using (var reader = file.OpenRead())
        {
            xDoc = XDocument.Load(reader);
        }
        
        var metadataBasePath = Configuration.MetadataPath;

        XElement metaData = null;
        if (!string.IsNullOrEmpty(metadataBasePath))
        {
            _logger.Debug("Using configured metadata base path of " + metadataBasePath);
            // Evaluated against the whole document, so the path needs to be absolute, such as
            // "/Export/MetaData". Only the first match is used.
            metaData = xDoc.XPathSelectElement(metadataBasePath);
        }
        else
        {
            // Without a configured path, three spellings are accepted, only directly under the
            // root.
            metaData = xDoc.Root?.Element("MetaData") ??
                       xDoc.Root?.Element("Metadata") ?? 
                       xDoc.Root?.Element("metadata");
        }
        
        if(metaData == null) {
            _logger.Warning("Metadata node could not be found for {filepath}", file.FullName);
            return null;
        }
        
        _logger.Debug($"Root metadata node contains {metaData.Nodes().Count()} children nodes that will be imported.");
        
        //need this so "Metadata" becomes "metadata" and therefore matches our reader
        metaData.Name = "metadata";
        
        using var stream = new MemoryStream();
        using (var xmlReader = metaData.CreateReader())
        {
            //Just write what we read - IE metadata lacking a root
            using var writer = System.Xml.XmlWriter.Create(stream);
            
            writer.WriteNode(xmlReader, true);
            writer.Flush();
            stream.Position = 0;
        }

        var metadataNew = new XmlMetadataReader().Read(stream);

        return metadataNew;
    }

    public delegate DefaultFileImporter Create(DefaultFileImporterConfiguration configuration);
}

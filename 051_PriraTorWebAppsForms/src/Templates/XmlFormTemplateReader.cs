/*
 * Converts a FormTemplate to and from an XML document whose root holds Info, Metadata and Files
 * elements. Metadata is delegated to XmlMetadataReader by passing each side through an in-memory
 * stream: on write its output root is renamed "Metadata", and on read that element is saved and
 * handed back to the same reader.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml.Linq;
using PriraTor.WebApps.Forms.Sessions;
using PriraTor.WebApps.Forms.Sessions.Readers;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Serialization.Xml;
using PriraTor.WebApps.Metadata.Values;
using PriraTor.WebApps.Serialization.Readers;
using Serilog;

namespace PriraTor.WebApps.Forms.Templates;

public class XmlFormTemplateReader : ITypeReader<FormTemplate>
{
    private readonly Serilog.ILogger _logger = Log.ForContext<XmlFormTemplateReader>();
    private static readonly ITypeReader<IMetadataCollection> _metadataReader = new XmlMetadataReader();
    public FormTemplate Read(Stream stream)
    {
        XElement doc = XDocument.Load(stream).Root;

        var template = new FormTemplate()
        {
            Metadata = readMetadata(doc.Element("Metadata")),
            Files = readFiles(doc.Element("Files"))

        };
        loadInfo(template, doc.Element("Info"));
        return template;
    }

    private List<ISessionAttachment> readFiles(XElement element)
    {
        return new List<ISessionAttachment>();
    }

    private IMetadataCollection readMetadata(XElement element)
    {
        // A missing Metadata element is logged and yields an empty collection instead of failing
        // the read.
        if (element == null)
        {
            _logger.Warning("Session file contains no metadata");
            _logger.Debug("Returning empty metadata file");
            return new MetadataCollection();
        }
        using (var buff = new MemoryStream())
        {
            element.Save(buff);
            buff.Position = 0;
            return _metadataReader.Read(buff);
        }
    }
    
    private void loadInfo(FormTemplate @return, XElement element)
    {
        // Id, AutoSubmit, Created and Modified are required: a missing one makes .Value or Parse
        // throw, while missing Name, UserId and Description become null.
        @return.Id = new Guid(element.Element("Id").Value);
        @return.Name = element.Element("Name")?.Value;
        @return.UserId = element.Element("UserId")?.Value;
        @return.Description = element.Element("Description")?.Value;
        @return.AutoSubmit = bool.Parse(element.Element("AutoSubmit")?.Value);
        @return.Created = DateTimeOffset.Parse(element.Element("Created")?.Value);
        @return.Modified = DateTimeOffset.Parse(element.Element("Modified")?.Value);
    }

    public void Write(FormTemplate input, Stream stream)
    {
        var doc = new XDocument(new XElement("NORVETRA-Form-Template"));
        doc.Root.Add(createInfoNode(input));
        doc.Root.Add(createMetadataNode(input.Metadata));
        doc.Root.Add(createFiles(input.Files));

        doc.Save(stream);
    }

    private XElement createFiles(IEnumerable<ISessionAttachment> inputFiles)
    {
        // Each attachment becomes a File element with its name as an attribute and its id as text.
        return new XElement("Files", inputFiles.Select(f => new XElement("File", new XAttribute("name", f.Name),
            new XText(f.Id.ToString()))));
    }

    private XElement createMetadataNode(IMetadataCollection inputMetadata)
    {
        XElement element;
        using (var buff = new MemoryStream())
        {
            _metadataReader.Write(inputMetadata, buff);
            buff.Position = 0;
            element = XElement.Load(buff);
        }
            // The rename puts the node under the "Metadata" name that Read looks up.
            element.Name = "Metadata";
        return element;
    }

    private XElement createInfoNode(FormTemplate input)
    {
        // Values written here read back through loadInfo: the bool becomes "true" or "false" and
        // the times use XML date-time form, both accepted by Parse; a null Name or Description is
        // written as an empty element and reads back as an empty string, not null.
        return new XElement("Info", 
            new XElement("Id", input.Id),
            new XElement("Name", input.Name),
            new XElement("UserId", input.UserId),
            new XElement("Description", input.Description),
            new XElement("AutoSubmit", input.AutoSubmit),
            new XElement("Created", input.Created),
            new XElement("Modified", input.Modified)
        );
    }
}

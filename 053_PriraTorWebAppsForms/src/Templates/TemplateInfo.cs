/*
 * TemplateInfo holds a template's id, name, owner, page, metadata and attachment list.
 * XmlTemplateReader converts it to and from an XML document with Info, Metadata and Files
 * elements. Write sends the metadata through the shared XmlMetadataReader into a memory buffer and
 * embeds the result as the Metadata element. Read reverses this by saving that element to a buffer
 * and parsing it with the same reader. Read fills Metadata and Files first and then the Info
 * fields.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Serialization.Xml;
using PriraTor.WebApps.Forms.Sessions;
using PriraTor.WebApps.Metadata.Values;
using PriraTor.WebApps.Serialization.Readers;
using Serilog;

namespace PriraTor.WebApps.Forms.Templates;

public class TemplateInfo : ITemplateMetadata
{
    public Guid Id { get; set; }
    public string Name { get; set; }
    public string PageId { get; set; }
    public string UserId { get; set; }
    /// <summary>
    /// The defaults give Write a non-null metadata collection and file list even when a caller
    /// never sets them.
    /// </summary>
    public IMetadataCollection Metadata { get; set; } = new MetadataCollection();
    public IEnumerable<ISessionAttachment> Files { get; set; } = new List<ISessionAttachment>();
}

public partial class XmlTemplateReader : ITypeReader<ITemplateMetadata>
{
    private readonly ILogger _logger = Log.ForContext<XmlTemplateReader>();
    /// <summary>
    /// A single static instance is shared by every XmlTemplateReader.
    /// </summary>
    private static readonly ITypeReader<IMetadataCollection> _metadataReader = new XmlMetadataReader();

    public ITemplateMetadata Read(Stream stream)
    {
        // The root element's name is not checked, so any root with these children is accepted.
        var root = XDocument.Load(stream).Root;

        var output = new TemplateInfo
        {
            Metadata = readMetadata(root.Element("Metadata")),
            Files = readFiles(root.Element("Files")),
        };

        // A missing Info or Id element causes a NullReferenceException, and an Id that is not a
        // valid Guid causes a format error.
        loadInfo(output, root.Element("Info"));

        return output;
    }

    private IMetadataCollection readMetadata(XElement element)
    {
        // A document without Metadata still loads, with an empty collection.
        if (element is null)
        {
            _logger.Warning("Session file contains no metadata");
            _logger.Debug("Returning empty metadata file");
            return new MetadataCollection();
        }

        using (var memStream = new MemoryStream())
        {
            element.Save(memStream);
            // The position is rewound because Save leaves it at the end, where the metadata reader
            // would find nothing to read.
            memStream.Position = 0;

            return _metadataReader.Read(memStream);
        }
    }

    private void loadInfo(TemplateInfo @return, XElement element)
    {
        @return.Id = new Guid(element.Element("Id").Value);
        // Name, User and Page are optional and become null when absent. A null value written by
        // Write comes back as an empty string, because its element is still present.
        @return.Name = element.Element("Name")?.Value;
        @return.UserId = element.Element("User")?.Value;
        @return.PageId = element.Element("Page")?.Value;
    }

    public void Write(ITemplateMetadata input, Stream stream)
    {


        // Read never checks this root name.
        var xdoc = new XDocument(new XElement("NORVETRA-Form-Template"));

        xdoc.Root.Add(createInfoNode(input));
        xdoc.Root.Add(createMetadataNode(input.Metadata));
        xdoc.Root.Add(createFiles(input.Files));

        xdoc.Save(stream);

    }

    private XElement createFiles(IEnumerable<ISessionAttachment> inputFiles)
    {
        // Each attachment becomes a File element with its name as an attribute and its id as text.
        return new XElement("Files", inputFiles.Select(f =>
            new XElement("File"
                , new XAttribute("name", f.Name)
                , new XText(f.Id.ToString()))));
    }

    private XElement createMetadataNode(IMetadataCollection inputMetadata)
    {
        XElement elem;
        using (var s = new MemoryStream())
        {
            _metadataReader.Write(inputMetadata, s);
            s.Position = 0;
            elem = XElement.Load(s);
        }

        // Renaming the element to "Metadata" lets Read find it whatever root name the metadata
        // writer uses.
        elem.Name = "Metadata";
        return elem;
    }

    private XElement createInfoNode(ITemplateMetadata input)
    {
        // Id is written as Guid text, which loadInfo parses back with new Guid.
        return new XElement("Info",
            new XElement("Id", input.Id),
            new XElement("Name", input.Name),
            new XElement("User", input.UserId),
            new XElement("Page", input.PageId));
    }
}

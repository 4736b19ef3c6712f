/*
 * Reads and writes the artefact index as XML: a root element with one "Artefact" child per
 * artefact, each holding Id, Name, Description and Generated, the last in NodaTime's extended ISO
 * instant pattern. Read loads the whole document, logs and skips any other child, and builds an
 * ArtefactIndex; Write emits the same shape, so a written index reads back.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using PriraTor.WebApps.Bundle;
using PriraTor.WebApps.Bundle.Index;
using PriraTor.WebApps.Logging;
using PriraTor.WebApps.Serialization.Readers;
using NodaTime.Text;

namespace PriraTor.WebApps.FileManagement.Bundle.Archive.Index;

/// <summary>
/// Class <c>XmlArtefactIndexReader</c> for PriraTor WebApps SDK. Handles reading an xml artefact index file.
/// </summary>
[SuppressMessage("Style", "IDE0060:Remove unused parameter", Justification = "<Pending>")]
public class XmlArtefactIndexReader(ILog? logger = default) : ITypeReader<IArtefactIndex>
{
    private readonly ILog _logger = logger ?? LogProvider.For<XmlArtefactIndexReader>();

    public IArtefactIndex Read(Stream stream)
    {
        using var reader = XmlReader.Create(stream)!;
        // The root element's name is not checked; only its children are examined.
        var root = XDocument.Load(reader).Root!;
            
        var artefacts = new List<IArtefactInfo>();

            
        foreach (var item in root.Elements())
        {
            // Unknown elements are logged and skipped rather than failing the read.
            if (item.Name != "Artefact")
            {
                _logger.Warn("Found unknown element in Artefact index. Name: {0} Position: {1}:{2}", item.Name, ((IXmlLineInfo)item).LineNumber, ((IXmlLineInfo)item).LinePosition);
                _logger.Debug(item.ToString);
                continue;
            }

            var artefact = ReadArtefact(item);
            
            _logger.Debug("Read artefact {0}", artefact.Id);
            _logger.Trace("XML: \n {0}", item.ToString() );

            artefacts.Add(artefact);
        }

        return new ArtefactIndex(artefacts);
    }

    private IArtefactInfo ReadArtefact(XElement node)
    {
           
        // Each of the four children is required: a missing one throws NullReferenceException
        // through the null-forgiving access, and unparsable Generated text throws from
        // GetValueOrThrow. Type and Tool are not read and stay null.
        return new ArtefactInfo
        {
            Id = node.Element("Id")!.Value,
            Name = node.Element("Name")!.Value,
            Description = node.Element("Description")!.Value,
            Generated = InstantPattern.ExtendedIso.Parse(node.Element("Generated")!.Value).GetValueOrThrow()
        };
    }

    public void Write(IArtefactIndex input, Stream stream)
    {
        // The root element is never ended explicitly; disposing the writer at the end of the
        // method closes it. With default settings the writer leaves the stream open, so the caller
        // still owns it.
        using var writer = System.Xml.XmlWriter.Create(stream)!;
            
        writer.WriteStartElement("Artefacts");
            
        foreach (var i in input) 
        {
            WriteArtefact(i, writer);
        }
            
    }

    private void WriteArtefact(IArtefactInfo artefact, System.Xml.XmlWriter writer)
    {
        writer.WriteStartElement("Artefact");
        writer.WriteElementString("Id", artefact.Id);
        writer.WriteElementString("Name", artefact.Name);
        writer.WriteElementString("Description", artefact.Description);
        writer.WriteElementString("Generated", InstantPattern.ExtendedIso.Format(artefact.Generated));
        writer.WriteEndElement();
    }
     
}

/*
 * One record of the XML attachment index, serialized as an "Attachment" element with a Path
 * attribute and Id and Name children. Built from an IAttachmentInfo, it reads Name and Id live
 * from that object; built empty for deserialization, it uses the values ReadXml stores in its own
 * fields.
 */
using System;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;
using System.Xml.Serialization;
using PriraTor.WebApps.Bundle;

namespace PriraTor.WebApps.FileManagement.Bundle.Archive.Index;


[XmlRoot("Attachment")]
public class XmlAttachmentIndexItem : IXmlSerializable, IAttachmentInfo
{
    /// <summary>
    /// Required for <see cref="IXmlSerializable"/>
    /// </summary>
    /// <remarks>
    /// This ctor needs to be here despite not being used in this code 
    /// (Reader is a newly created instance of <see cref="XmlAttachmentIndexItem"/>
    /// </remarks>
    internal XmlAttachmentIndexItem()
    {
            
    }
        
    internal XmlAttachmentIndexItem(IAttachmentInfo info)
    {
        _info = info;
    }

    private readonly IAttachmentInfo _info;
    private string _name;
    private string _id;
    /// <summary>
    /// While _info is set, a value assigned here is hidden unless _info.Name is null; Id behaves
    /// the same way.
    /// </summary>
    public string Name
    {
        [return: System.Diagnostics.CodeAnalysis.NotNull]
        get => _info?.Name ?? _name;
        set => _name = value;
    }

    public string Id
    {
        [return: System.Diagnostics.CodeAnalysis.NotNull]
        get => _info?.Id ?? _id;
        internal set => _id = value;
    }

    public long Length { get; }

    public string Path { get; internal set; }

    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    public XmlSchema GetSchema()
    {
        return null;
    }

    public void ReadXml(XmlReader reader)
    {
        // Consumes the whole element from the reader, which must be positioned on it; a
        // non-element node throws XmlException. Missing Id or Name throws
        // InvalidOperationException, while a missing Path attribute leaves Path null.
        var element = (XNode.ReadFrom(reader) as XElement) ?? throw new XmlException();
        Path = element.Attribute("Path")?.Value;
        Id = (element.Element("Id")?.Value ?? throw new InvalidOperationException());
        Name = (element.Element("Name")?.Value ?? throw new InvalidOperationException());
    }

    public void WriteXml(XmlWriter writer)
    {
        writer.WriteAttributeString("Path", Path);
        writer.WriteElementString("Id", Id.ToString());
        writer.WriteElementString("Name", Name);
    }
}

/*
 * Reads an UpdateDocument reply whose Response flag is parsed by SafeBool; a missing Response
 * element stays false.
 */
using System.Xml.Serialization;

namespace PriraTor.Connectors.ZalsaRen.Affinity.Models;

[XmlRoot("UpdateDocument")]
[XmlType("UpdateDocument")]
public class UpdateDocumentResponse
{
    [XmlElement("Response")]
    public SafeBool Response { get; set; }
}

/*
 * Service key record. Its Created timestamp is written to XML as a round-trip "o" string through
 * createdTimeForXml and parsed back from it, while the DateTimeOffset property itself is ignored
 * by the serializer.
 */
using System.Xml.Serialization;

namespace PriraTor.WebApps.Administration.Infrastructure.Models.Authentication;

public class ServiceKey
{
    public Guid Id { get; set; } = Guid.NewGuid();
    public string Key { get; set; }
    public string Name { get; set; }

    [XmlElement("created")] 
    public string createdTimeForXml
    {
        get => Created.ToString("o"); 
        set => Created = DateTimeOffset.Parse(value);
    }
    
    [XmlIgnore] 
    public DateTimeOffset Created { get; set; } = DateTimeOffset.Now;
    
}

/*
 * Wraps objects of a FoundObject type T as request/objects/object elements.
 */
using System.Xml.Serialization;

namespace PriraTor.Connectors.DocuShare.Flex.Library.Models
{
    [XmlRoot("request", Namespace = "", IsNullable = false)]
    public class ObjectCreateRequest<T> where T : FoundObject
    {
        [XmlArray("objects")]
        [XmlArrayItem("object")]
        public T[] Objects { get; set; }
    }
}

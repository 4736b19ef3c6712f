/*
 * Holds matters read as repeated <Items> elements directly under a <ListMatter> root, with no
 * wrapper.
 */
namespace PriraTor.Connectors.ZalsaRen.Affinity.Models
{
    public class ListMatter
    {
        [System.Xml.Serialization.XmlElementAttribute("Items")]
        public Matter[] Items { get; set; }
    }
}

/*
 * Plain data holder for an attribute reference: category id and version, type, name, set name and
 * row index, with no rules applied.
 */
using PriraTor.Connectors.AlraVia.ContentServer.Library.Models;

namespace PriraTor.Connectors.AlraVia.ContentServer.UI.Controls
{
    public class AttributeLink
    {
        public long CategoryId { get; set; }
        public int CategoryVersion { get; set; }
        public AttributeTypes Type { get; set; }
        public string Name { get; set; }
        public string SetName { get; set; }
        public int RowIndex { get; set; }
    }
}

/*
 * A search condition that renders itself as a CAML query element.
 */
using System.Xml.Linq;

namespace PriraTor.Connectors.SharePoint2016.Library.Search
{
    public interface ISearchFilter
    {
        XElement ToCamlQuery();
    }
}

/*
 * Abstract, memberless base for custom column types; its XmlInclude list lets XmlSerializer handle
 * the six column subtypes through a CustomColumn reference.
 */
using System.Xml.Serialization;

namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing
{
    [XmlInclude(typeof(FieldColumn))]
    [XmlInclude(typeof(ActionColumn))]
    [XmlInclude(typeof(ThumbnailColumn))]
    [XmlInclude(typeof(ItemHistoryColumn))]
    [XmlInclude(typeof(FileInformationColumn))]
    [XmlInclude(typeof(StatusColumn))]
    public abstract class CustomColumn
    {
    }
}

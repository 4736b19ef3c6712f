/*
 * The base type for page-deletion targets. Its XmlInclude list lets XmlSerializer read and write
 * each subclass through a property typed as DeletePage.
 */
using System.Xml.Serialization;

namespace PriraTor.WebApps.Administration.Pages.Indexing.DeletePages
{
	[XmlInclude(typeof(DeletePageByNumber))]
	[XmlInclude(typeof(DeletePageByText))]
	[XmlInclude(typeof(DeletePageByPlaceholders))]
	[XmlInclude(typeof(DeletePageFirst))]
	[XmlInclude(typeof(DeletePageLast))]
	public class DeletePage
	{
	}
}

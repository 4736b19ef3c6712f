/*
 * A deletion target with no data: the type on its own marks the first page.
 */
namespace PriraTor.WebApps.Administration.Pages.Indexing.DeletePages
{
	public class DeletePageFirst : DeletePage
	{
	}
}

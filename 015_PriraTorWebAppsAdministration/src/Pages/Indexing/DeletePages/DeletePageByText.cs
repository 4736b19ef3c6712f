/*
 * A deletion target described by a search text string.
 */
namespace PriraTor.WebApps.Administration.Pages.Indexing.DeletePages
{
	public class DeletePageByText : DeletePage
	{
		public string SearchText { get; set; }
	}
}

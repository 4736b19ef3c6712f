/*
 * A deletion target that names one page by its PageNumber.
 */
namespace PriraTor.WebApps.Administration.Pages.Indexing.DeletePages
{
	public class DeletePageByNumber : DeletePage
	{
		public int PageNumber { get; set; }
	}
}

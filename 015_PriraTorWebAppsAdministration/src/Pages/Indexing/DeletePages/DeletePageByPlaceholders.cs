/*
 * A deletion target described by a placeholder string.
 */
namespace PriraTor.WebApps.Administration.Pages.Indexing.DeletePages
{
	public class DeletePageByPlaceholders : DeletePage
	{
		public string Placeholder { get; set; }
	}
}

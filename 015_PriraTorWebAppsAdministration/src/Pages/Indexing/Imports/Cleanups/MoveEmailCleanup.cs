/*
 * A cleanup step that moves an imported email to MoveDestinationFolder.
 */
namespace PriraTor.WebApps.Administration.Pages.Indexing.Imports.Cleanups
{
	public class MoveEmailCleanup : IImportCleanup
	{
		public string MoveDestinationFolder { get; set; }
	}
}

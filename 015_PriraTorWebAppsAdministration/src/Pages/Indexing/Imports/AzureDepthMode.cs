/*
 * The folder depth for imports, All or Root. All is 0, so an unset value means All.
 */
namespace PriraTor.WebApps.Administration.Pages.Indexing.Imports
{
	public enum AzureDepthMode : int
	{ 
		All = 0, 
		Root = 1
	}
}

/*
 * The folder depth for file system imports, All or Root. All is 0, so an unset value means All.
 */
namespace PriraTor.WebApps.Administration.Pages.Indexing.Imports
{
	public enum FileSystemDepthMode : int
	{ 
		All = 0, 
		Root = 1
	}
}

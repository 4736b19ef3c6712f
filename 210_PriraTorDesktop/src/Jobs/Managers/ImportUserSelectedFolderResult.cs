/*
 * Wraps a folder import result together with a separate user-cancel flag.
 */
namespace PriraTor.Desktop.Jobs.Managers
{
	internal class ImportUserSelectedFolderResult
	{
		public ImportFolderResult ImportFolderResult { get; set; }
		public bool UserCancelled { get; set; }
	}
}

/*
 * Outcome of downloading several files: success, the resulting paths, or error text.
 */
namespace PriraTor.Connectors.Ftp.Library
{
	public class DownloadFilesResult
	{
		public bool Success { get; set; }
		public List<string> FilePaths { get; set; }
		public string ErrorMessage { get; set; }
	}
}

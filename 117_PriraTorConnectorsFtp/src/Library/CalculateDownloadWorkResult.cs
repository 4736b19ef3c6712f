/*
 * Outcome of planning a download: which files to fetch and which to delete, or an error.
 */
namespace PriraTor.Connectors.Ftp.Library
{
	public class CalculateDownloadWorkResult
	{
		public bool Success { get; set; }
		public List<string> FilesToDownload { get; set; }
		public List<string> FilesToDelete { get; set; }
		public string ErrorMessage { get; set; }
	}
}

/*
 * Outcome of downloading one file: success, the local path, or error text.
 */
namespace PriraTor.Connectors.Ftp.Library
{
	public class DownloadFileResult
	{
		public bool Success { get; set; }
		public string FilePath { get; set; }
		public string ErrorMessage { get; set; }
	}
}

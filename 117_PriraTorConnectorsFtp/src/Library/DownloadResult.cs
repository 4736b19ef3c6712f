/*
 * Outcome of a download operation: a success flag and error text.
 */
namespace PriraTor.Connectors.Ftp.Library
{
	public class DownloadResult
	{
		public bool Success { get; set; }
		public string ErrorMessage { get; set; }
	}
}

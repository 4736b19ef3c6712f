/*
 * Outcome of deleting one file: a success flag and error text.
 */
namespace PriraTor.Connectors.Ftp.Library
{
	public class DeleteFileResult
	{
		public bool Success { get; set; }
		public string ErrorMessage { get; set; }
	}
}

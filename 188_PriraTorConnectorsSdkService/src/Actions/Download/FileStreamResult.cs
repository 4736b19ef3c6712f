namespace PriraTor.Connectors.Sdk.Service.Actions.Download
{
	/// <summary>
	/// Downloaded content held in a temporary file (the QuabeVex Content Manager connector, 221): the file, its media
	/// type and its Content-Disposition header value (which names the file).
	/// </summary>
	public class FileStreamResult
	{
		public string? TempFileName { get; set; }

		public string? ContentType { get; set; }

		public string? ContentDisposition { get; set; }
	}
}

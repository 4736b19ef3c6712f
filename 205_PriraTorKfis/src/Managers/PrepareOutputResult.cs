/*
 * Outcome of preparing a document for output. It records success or an error, the output type and
 * child folder, and the file naming parts. It also holds flags for skipping output, discard pages,
 * markup and image operations, plus optional PDF metadata and routing text.
 */
namespace PriraTor.Kfis.Managers;

using Models;

public class PrepareOutputResult
{
	public bool Success { get; set; }
	public string? ErrorMessage { get; set; }
	public DocumentOutputTypes DocumentOutputType { get; set; }
	public string? ChildFolderPath { get; set; }
	public string? BaseFileNameSuffix { get; set; }
	/// <summary>
	/// Unlike the nullable suffix, the delimiter starts as an empty string.
	/// </summary>
	public string BaseFileNameDelimiter { get; set; } = string.Empty;
	public bool SkipOutput { get;set; }
	public bool SkipDiscardPages { get; set; }
	public bool SkipMarkup { get; set; }
	/// <summary>
	/// Starts at 0, the int default.
	/// </summary>
	public int MarkupPageNumberOffset { get; set; } = default;
	public bool SkipImageOperations { get; set; }
	public PdfMetadata? PdfDocumentProperties { get; set; }
	public string? RoutingText { get; set; }
}

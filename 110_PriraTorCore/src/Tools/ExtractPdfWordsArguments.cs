/*
 * Carries a source page, a target path and a DPI that defaults to 200.
 */
using PriraTor.Documents.Abstractions;

namespace PriraTor.Core.Tools;

public class ExtractPdfWordsArguments
{
	public IFilePageReference SourcePage { get; set; }

	public int Dpi { get; set; } = 200;

	public string TargetPath { get; set; }
}

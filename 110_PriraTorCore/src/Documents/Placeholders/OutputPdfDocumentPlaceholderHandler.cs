using PriraTor.Placeholders;
using JetBrains.Annotations;

namespace PriraTor.Core.Documents.Placeholders;

/// <summary>
/// Provides value replacement for Pdf placeholders detailing page statistics.
/// </summary>
[UsedImplicitly]
public class OutputPdfDocumentPlaceholderHandler : IPlaceholderHandler
{
	/// <summary>
	/// Fixed at construction; PassThruPageCount is derived from both counts, e.g. 3 modified + 5
	/// unmodified gives 8.
	/// </summary>
	public int ModifiedPassThruPageCount { get; }

	public int UnmodifiedPassThruPageCount { get; }

	/// <summary>
	/// The number of Pdf pages passed through without conversion.
	/// </summary>
	public int PassThruPageCount => ModifiedPassThruPageCount + UnmodifiedPassThruPageCount;

	/// <summary>
	/// Initializes a new instance of the <see cref="OutputPdfDocumentPlaceholderHandler"/> class.
	/// </summary>
	public OutputPdfDocumentPlaceholderHandler(int modified_pass_thru_page_count, int unmodified_pass_thru_page_count)
	{
		ModifiedPassThruPageCount = modified_pass_thru_page_count;
		UnmodifiedPassThruPageCount = unmodified_pass_thru_page_count;
	}

	/// <summary>
	/// A handler for an output PDF with no pages passed through (the KFI output registers it once the file is known
	/// to be a PDF).
	/// </summary>
	public OutputPdfDocumentPlaceholderHandler()
		: this(0, 0)
	{
	}

	public ReplaceResult GetValue(string placeholder_text, string uppercase_placeholder_text)
	{
		if (uppercase_placeholder_text.StartsWith("OUTPUTPDF:"))
		{
			// The sub-name is taken from the uppercase text, so the names below match regardless
			// of the case the user typed.
			string output_pdf_placeholder_name = PlaceholderFormatter.ExtractFormat(uppercase_placeholder_text, "OUTPUTPDF:", string.Empty);
			switch (output_pdf_placeholder_name)
			{
				case "PASSTHRUPAGECOUNT":
					return new() { Value = PassThruPageCount.ToString() };

				case "MODIFIEDPASSTHRUPAGECOUNT":
					return new() { Value = ModifiedPassThruPageCount.ToString() };

				case "UNMODIFIEDPASSTHRUPAGECOUNT":
					return new() { Value = UnmodifiedPassThruPageCount.ToString() };
			}
		}
		// Unknown sub-names after "OUTPUTPDF:" also give null, not empty.
		return null;
	}
}

using PriraTor.Placeholders;
using JetBrains.Annotations;

namespace PriraTor.Core.Documents.Placeholders;

/// <summary>
/// Provides value replacement for the import redaction box count.
/// </summary>
[UsedImplicitly]
public class ImportRedactionCountPlaceholderHandler : IPlaceholderHandler
{
	/// <summary>
	/// The count is fixed at construction; this token has no formatted or bracketed form.
	/// </summary>
	private readonly int _importRedactionCount;

	/// <summary>
	/// Initializes a new instance of the <see cref="ImportRedactionCountPlaceholderHandler"/> class.
	/// </summary>
	public ImportRedactionCountPlaceholderHandler(int import_redaction_count)
	{
		_importRedactionCount = import_redaction_count;
	}

	public ReplaceResult GetValue(string placeholder_text, string uppercase_placeholder_text)
	{
		switch (uppercase_placeholder_text)
		{
			case "IMPORTREDACTIONCOUNT":
				return new() { Value = _importRedactionCount.ToString() };

			default:
				return null;
		}
	}
}

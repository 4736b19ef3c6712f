/*
 * Returns the import redaction count given at construction as text when the uppercased name is
 * exactly IMPORTREDACTIONCOUNT, with no bracketed long form, and null otherwise.
 */
using PriraTor.Placeholders;

namespace PriraTor.Core.Documents.Text.Placeholders
{
	public class ImportRedactionCountPlaceholderHandler : IPlaceholderHandler
	{
		private readonly int _importRedactionCount;

		public ImportRedactionCountPlaceholderHandler(int import_redaction_count)
		{
			_importRedactionCount = import_redaction_count;
		}

		public ReplaceResult GetValue(string placeholder_text, string uppercase_placeholder_text)
		{
			if (uppercase_placeholder_text == "IMPORTREDACTIONCOUNT")
				return new ReplaceResult() { Value = _importRedactionCount.ToString() };
			return null;
		}
	}
}

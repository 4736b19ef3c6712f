/*
 * Answers MD5 or (FILE MD5 HASH) with the literal token {{MD5}} rather than a hash; nothing is
 * computed here.
 */
using PriraTor.Placeholders;

namespace PriraTor.Core.Documents.Text.Placeholders
{
	public class Md5PreOutputPlaceholderHandler : IPlaceholderHandler
	{
		public ReplaceResult GetValue(string placeholder_text, string uppercase_placeholder_text)
		{
			if (uppercase_placeholder_text == "MD5" || uppercase_placeholder_text == "(FILE MD5 HASH)")
				return new ReplaceResult() { Value = "{{MD5}}" };
			return null;
		}
	}
}

/*
 * Answers the MD5 placeholder, in either spelling, with the fixed text {{MD5}} instead of a hash,
 * and with null for anything else.
 */
using PriraTor.Placeholders;
using JetBrains.Annotations;

namespace PriraTor.Core.Documents.Placeholders;

[UsedImplicitly]
public class Md5PreOutputPlaceholderHandler : IPlaceholderHandler
{
	public ReplaceResult GetValue(string placeholder_text, string uppercase_placeholder_text)
	{
		switch (uppercase_placeholder_text)
		{
			case "MD5":
			case "(FILE MD5 HASH)":
				return new() { Value = "{{MD5}}" };

			default:
				return null;
		}
	}
}

/*
 * Wraps a placeholder-replacing delegate for filters; the constructor rejects null, so
 * ReplacePlaceholders always has a delegate to invoke on the given text.
 */
using System;

namespace PriraTor.Core.Kfis.InputTextFilters
{
	public class InputTextFilterContext : IInputTextFilterContext
	{
		public PriraTor.Core.Common.ReplacePlaceholdersDelegate? PlaceholderReplacer { get; }
		
		public InputTextFilterContext(PriraTor.Core.Common.ReplacePlaceholdersDelegate? placeholder_replacer)
		{
			PlaceholderReplacer = placeholder_replacer ?? throw new ArgumentNullException(nameof(placeholder_replacer));
		}

		public string ReplacePlaceholders(string input_text)
		{
			return PlaceholderReplacer!.Invoke(input_text);
		}
	}
}

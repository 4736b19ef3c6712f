/*
 * Holds a display format and a hidden format and fills both for one object through an
 * ObjectPlaceholderReplacer, so results land at matching indexes.
 */
using Microsoft.Extensions.Logging;
using System.Collections.Generic;

namespace PriraTor.Connectors.AustralianBusinessRegister.Common
{
	internal class FieldValuesAppender
	{
		private readonly ILogger _logger;
		private readonly ObjectPlaceholderReplacer _placeholderReplacer;

		public string DisplayValueFormat { get; }
		public string HiddenValueFormat { get; }

		public FieldValuesAppender(ILogger logger, string display_value_format, string hidden_value_format)
		{
			_logger = logger;
			_placeholderReplacer = new ObjectPlaceholderReplacer(logger);

			DisplayValueFormat = display_value_format;
			HiddenValueFormat = hidden_value_format;
		}

		/// <summary>
		/// Adds exactly one entry to each list per call, keeping display and hidden values
		/// index-aligned; a null format yields an empty string.
		/// </summary>
		public void AppendItem(object item, List<string> display_values, List<string> hidden_values)
		{
			display_values.Add(_placeholderReplacer.ReplacePlaceholders(DisplayValueFormat, item));
			hidden_values.Add(_placeholderReplacer.ReplacePlaceholders(HiddenValueFormat, item));
		}
	}
}

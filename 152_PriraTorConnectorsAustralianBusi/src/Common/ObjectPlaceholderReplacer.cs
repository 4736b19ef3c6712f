/*
 * Replaces each {path} placeholder in a text with the value at that property path on an object,
 * using ObjectPropertyInspector for the lookup and formatting the value by its type.
 * ReplacePlaceholders returns the filled text, while GenerateMatchesDictionary runs the same
 * matching but returns path-to-value pairs instead.
 */
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace PriraTor.Connectors.AustralianBusinessRegister.Common
{
	/// <summary>
	/// Provides the logic for performing object placeholder property replacements (ie. "{Abn[0].identifierValue}")
	/// </summary>
	public class ObjectPlaceholderReplacer
	{
		private readonly ILogger _logger;
		/// <summary>
		/// Captures everything between a brace pair; an empty pair {} does not match and stays as
		/// text.
		/// </summary>
		private readonly Regex _regex = new Regex(@"\{([^\}]+)\}", RegexOptions.IgnoreCase);

		public ObjectPlaceholderReplacer(ILogger logger)
		{
			_logger = logger;
		}

		public Dictionary<string, string> GenerateMatchesDictionary(string input_text, object item)
		{
			var values = new Dictionary<string, string>();

			// The replaced text is discarded; Replace serves only to visit each match. A repeated
			// placeholder overwrites its earlier entry with the same value.
			_ = _regex.Replace(input_text ?? "", match =>
			{
				var replacement = match.Groups[1].Value;
				var replacementValue = GetObjectPropertyValueAsString(item, replacement);

				values[replacement] = replacementValue;

				return replacementValue;
			});

			return values;
		}

		public string ReplacePlaceholders(string input_text, object item)
		{
			return _regex.Replace(input_text ?? "", match =>
			{
				return GetObjectPropertyValueAsString(item, match.Groups[1].Value);
			});
		}

		private string GetObjectPropertyValueAsString(object item, string property_path)
		{
			try
			{
				_logger.LogInformation($"Getting value for property '{property_path}'");
				var value = ObjectPropertyInspector.GetPropertyValue(item, property_path);

				// Numbers use invariant culture; float, double and decimal keep at most two
				// decimals, so 3.456 gives 3.46 and 2.5 gives 2.5, and dates become year-month-day
				// joined by hyphens.
				return value switch
				{
					null => "",
					bool b => b ? "True" : "False",
					ushort b => b.ToString("#", System.Globalization.CultureInfo.InvariantCulture),
					short b => b.ToString("#", System.Globalization.CultureInfo.InvariantCulture),
					int i => i.ToString("#", System.Globalization.CultureInfo.InvariantCulture),
					uint i => i.ToString("#", System.Globalization.CultureInfo.InvariantCulture),
					long l => l.ToString("#", System.Globalization.CultureInfo.InvariantCulture),
					ulong l => l.ToString("#", System.Globalization.CultureInfo.InvariantCulture),
					float f => f.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture),
					decimal d => d.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture),
					double d => d.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture),
					DateTime t => t.ToString("yyyy'-'MM'-'dd", System.Globalization.CultureInfo.InvariantCulture),
					string s => s,
					_ => value.ToString(),
				};
			}
			catch (Exception ex)
			{
				_logger.LogWarning(ex, ex.ToString());
				// Lookup errors are logged and give null rather than propagating out of the regex
				// replacement.
				return null;
			}
		}
	}
}

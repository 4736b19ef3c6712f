/*
 * Fills a text template by replacing each {Property} or {Property(format)} placeholder with the
 * named property's value read from an object, applying a default two-decimal format to decimal and
 * double values. Replace finds the placeholders and splits off the format, and
 * GetFormattedObjectPropertyValue reads and formats each value.
 */
using System;
using System.Text.RegularExpressions;
using PriraTor.Connectors.Sdk.Core;
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.Shared.Core;

namespace PriraTor.Connectors.NetDocuments.Common;

public class ObjectPlaceholderReplacer
{
	public static string Replace(IContextBase context, string value_format, object query_object)
	{
		MatchEvaluator replacer = match =>
															{
																var unparsedPropertyName = match.Groups[1].Value;
																var user_format = "";

																if (unparsedPropertyName.Contains("("))
																{
																	// For the token "Total(#,##0)" these two
																	// replacements give the format "#,##0" and the name
																	// "Total".
																	user_format = Regex.Replace(unparsedPropertyName, "^.*?\\(([^\\)]+)\\)$", "$1");
																	unparsedPropertyName = Regex.Replace(unparsedPropertyName, "^(.*?)\\([^\\)]+\\)$", "$1");
																}

																return GetFormattedObjectPropertyValue(context, query_object, unparsedPropertyName, user_format);
															};

		// A null template is treated as empty, which gives an empty result.
		return Regex.Replace(value_format ?? string.Empty, @"\{([^\}]+)\}", replacer, RegexOptions.IgnoreCase);
	}

	public static string GetPropertyName(string property_name)
	{
		// Returns everything before the first '(', so "Total(0.0)" gives "Total".
		return Regex.Match(property_name, "^[^\\(]+").Value;
	}

	public static string GetUserFormat(string property_name)
	{
		// Gives "0.0" for "Total(0.0)", or an empty string when the name has no trailing
		// parenthesis.
		return Regex.Match(property_name, "(?<=\\()[^\\)]+(?=\\)$)").Value;
	}

	public static string GetFormattedObjectPropertyValue(IContextBase context, object input_object, string property_name, string user_format)
	{
		object objectPropertyValue = null;
		try
		{
			objectPropertyValue = new InstancePropertyReader(property_name, new[] { '/' }, false).ReadValue(input_object);

			if (objectPropertyValue != null)
				switch (objectPropertyValue)
				{
					case decimal _:
						if (string.IsNullOrEmpty(user_format))
							user_format = "0.00";
						objectPropertyValue = ((decimal)objectPropertyValue).ToString(user_format);
						break;

					case double _:
						if (string.IsNullOrEmpty(user_format))
							user_format = "0.00";
						objectPropertyValue = ((double)objectPropertyValue).ToString(user_format);
						break;
				}
		}
		catch (Exception ex)
		{
			// Failures are logged as warnings rather than thrown. A failed read leaves the value
			// null, so the method returns null.
			context.Logger.LogWarning(ex, ex.Message);
		}

		if (objectPropertyValue == null)
			return null;

		return objectPropertyValue.ToString();
	}
}

/*
 * Parses INI-style lines into capability values whose Id joins the section and key, such as
 * "[Scan]Mode". Lines are read in order, and each section header changes the section used for the
 * settings after it, starting from the given default section.
 */
using System;
using System.Text.RegularExpressions;
using Microsoft.Extensions.Logging;



namespace PriraTor.Scanning;



internal static class ScannerIniUtil
{
	private const string INI_SECTION_REGEX = @"^\[(.+)\]";


	/// <summary>
	/// The key is everything before the first '=', so a line starting with '=' is not treated as a
	/// setting.
	/// </summary>
	private const string INI_SETTING_REGEX = @"^([^=]+)=";


	/// <summary>
	/// Captures everything after the first '=', so "key=" yields an empty value.
	/// </summary>
	private const string INI_VALUE_REGEX = @"^[^=]+=(.*)$";


	internal static CapabilityValue GetINISettingFromString(string section_name, string line)
	{
		// Spaces are not trimmed: "Mode = Color" gives the key "Mode " and the value " Color".
		string name = Regex.Match(line, INI_SETTING_REGEX, RegexOptions.IgnoreCase).Groups[1].Value;
		string original_value = Regex.Replace(line, INI_VALUE_REGEX, "$1", RegexOptions.IgnoreCase);
		// Only double quotes are stripped from both ends, so in section Scan the line Mode="Color"
		// gives Id "[Scan]Mode" and Value Color.
		original_value = original_value.Trim('"');
		return new CapabilityValue() { Id = "[" + section_name + "]" + name, Value = original_value };
	}


	internal static CapabilityValues GetINISettingsFromStringArray(string[] lines, string default_section_name, ILogger logger)
	{
		// Turns a regex exception into a logged false, so a failed match only skips that line.
		bool TryMatchRegexPattern(string input, string pattern, RegexOptions options)
		{
			try
			{
				return Regex.IsMatch(input, pattern, options);
			}
			catch (Exception ex)
			{
				logger.LogError("{ex}", ex);
				return false;
			}
		}

		CapabilityValues inISettingList = [];
		string section_name = default_section_name;
		try
		{
			if (lines != null)
			{
				for (int i = 0; i < lines.Length; i++)
				{
					string line = lines[i];
					logger.LogDebug("Current Line = " + line);

					// Match section name e.g. "[section]"
					if (!string.IsNullOrEmpty(line))
					{
						// Empty or null lines are skipped, and lines that are neither a section
						// nor a setting, such as comments, are ignored.
						if (TryMatchRegexPattern(line, INI_SECTION_REGEX, RegexOptions.IgnoreCase))
						{
							// Only the bracketed part is replaced by its contents, so "[Scan]"
							// becomes the section name "Scan".
							section_name = Regex.Replace(line, INI_SECTION_REGEX, "$1", RegexOptions.IgnoreCase);
							logger.LogDebug("Found section: " + section_name);
						}
						// Match setting e.g. "setting=value"
						else if (TryMatchRegexPattern(line, INI_SETTING_REGEX, RegexOptions.IgnoreCase))
						{
							CapabilityValue value = GetINISettingFromString(section_name, line);
							logger.LogDebug("Found setting: " + value.Id);
							inISettingList.Add(value);
						}
					}
				}
			}
		}
		catch (Exception ex)
		{
			// Any other exception ends parsing, but the settings gathered so far are still
			// returned.
			logger.LogError("{ex}", ex);
		}

		return inISettingList;
	}
}

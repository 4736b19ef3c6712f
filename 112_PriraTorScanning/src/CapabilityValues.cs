/*
 * A list of capability values with case-insensitive lookup by Id, a comparison that reports which
 * entries of a second list are new or changed against a first, and a parser that turns key=value
 * lines into entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Logging;

namespace PriraTor.Scanning;

public class CapabilityValues : List<CapabilityValue>
{
	public CapabilityValue? GetCapabilityById(string id)
	{
		// Compares with the current culture ignoring case, so "Dpi" matches "DPI"; with duplicate
		// ids the first entry wins, and null is returned when none match.
		return this.FirstOrDefault(capability => string.Equals(capability.Id, id, StringComparison.CurrentCultureIgnoreCase));
	}


	public static CapabilityValues FindDifferences(CapabilityValues capabilities1, CapabilityValues capabilities2)
	{
		CapabilityValues differences = [];
		// If either list is null the result is empty. Entries found only in capabilities1 are not
		// reported, and the items added are the capabilities2 objects themselves.
		if (capabilities1 != null && capabilities2 != null)
		{
			foreach (var capability2 in capabilities2)
			{
				var capability1 = capabilities1.GetCapabilityById(capability2.Id);

				if (capability1 != null)
				{
					if (!string.Equals(capability2.Value, capability1.Value, StringComparison.CurrentCultureIgnoreCase))
						differences.Add(capability2);
				}
				else
				{
					differences.Add(capability2);
				}
			}
		}

		return differences;
	}

	public static CapabilityValues FromIniSettings(IEnumerable<string> ini_settings)
	{
		CapabilityValues settings = [];
		foreach (string line in ini_settings)
		{
			// Splitting into at most two parts means "a=b=c" gives Id "a" and Value "b=c", and a
			// line with no '=' gives the whole line as Id with an empty Value.
			string[] parts = line.Split(['='], 2);
			settings.Add(new CapabilityValue()
			{
				Id = parts[0],
				Value = parts.Length > 1 ? parts[1] : string.Empty
			});
		}

		return settings;
	}
}

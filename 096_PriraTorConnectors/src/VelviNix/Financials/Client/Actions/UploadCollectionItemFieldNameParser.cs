/*
 * Splits an upload field name of the form "Collection[n]:Field" into its parts, so "Item[3]:Price"
 * gives ("Item", 3, "Price"). The collection part must be word characters only, and an item number
 * too large for int throws after the regex has matched.
 */
using System.Text.RegularExpressions;

namespace PriraTor.Connectors.VelviNix.Financials.Client.Actions;

internal static class UploadCollectionItemFieldNameParser
{
	private static readonly Regex _nameRegex = new Regex(
		@"^(?<collection>\w+)\[(?<number>\d+)\]:(?<name>.+)$",
		RegexOptions.IgnoreCase);

	public static (string collection_name, int item_no, string field_name) Parse(
		string field_name)
	{
		var match = _nameRegex.Match(field_name);

		if (!match.Success)
		{
			throw new ArgumentException(
				$"Field name '{field_name}' is incorrectly formatted - name must start with '<Collection>[<ItemNumber>]:'.\n" +
				"For example: 'Line[1]'");
		}

		var collection_field = match.Groups["collection"].Value;
		var number_field = match.Groups["number"].Value;
		var name_field = match.Groups["name"].Value;

		if (!int.TryParse(
			number_field,
			out var item_no))
		{
			throw new Exception(
				$"Field name '{field_name}' is formatted incorrectly. Item number part is not a valid integer");
		}

		return (collection_field, item_no, name_field);
	}
}

/*
 * Holds one result row as an ordered list of name/value pairs with its row number. Fields are
 * looked up by name, ignoring case under the current culture; a missing name yields null, and with
 * duplicate names the first match wins.
 */
namespace PriraTor.Connectors.Odbc;
using System.Collections.Generic;
using System.Linq;

internal class RecordFieldValue
{
	public string Name { get; set; }
	public object Value { get; set; }
}

class Record
{
	public int Number { get; }

	public List<RecordFieldValue> Fields { get; }

	public Record(int number)
	{
		Number = number;
		Fields = [];
	}

	public object GetFieldValueByName(string field_name)
	{
		return Fields.FirstOrDefault(f => string.Equals(f.Name, field_name, System.StringComparison.CurrentCultureIgnoreCase))?.Value;
	}
}

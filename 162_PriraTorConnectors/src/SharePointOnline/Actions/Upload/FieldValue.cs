/*
 * Holds one incoming field: its source name, a queue of key segments, and its parsed and raw
 * values.
 */
using System.Collections.Generic;

namespace PriraTor.Connectors.SharePointOnline.Actions.Upload
{
	internal class FieldValue
	{
		public string FieldName { get; set; }
		public Queue<string> Keys { get; set; }
		public object Value { get; set; }
		public string RawValue { get; set; }
    }
}

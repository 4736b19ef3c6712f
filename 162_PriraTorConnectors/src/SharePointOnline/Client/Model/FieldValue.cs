/*
 * Holds one source field: its name, a queue of key parts, its parsed value and its raw text.
 */
using System.Collections.Generic;

namespace PriraTor.Connectors.SharePointOnline.Client.Model
{
    internal class FieldValue
    {
        public string FieldName { get; set; }

        public Queue<string> Keys { get; set; }

        public object Value { get; set; }

        public string RawValue { get; set; }
    }
}

/*
 * Holds one source field as a name, key path, parsed value and raw text.
 */
using System.Collections.Generic;

namespace PriraTor.Connectors.SharePoint2016.Client.Model
{
    internal class FieldValue
    {
        public string FieldName { get; set; }
        public Queue<string> Keys { get; set; }
        public object Value { get; set; }
        public string RawValue { get; set; }
    }
}

/*
 * Struct holding a custom field's name, value and type strings, copied on assignment.
 */
using System;

namespace PriraTor.Connectors.TrimNet.Library
{
    public struct CustomField
    {
        public string Name { get; set; }
        public string Value { get; set; }
        public string Type { get; set; }
    }
}

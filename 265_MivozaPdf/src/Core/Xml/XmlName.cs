// Missing from the shipped part: written for the build from its callers. A qualified XML name
// ("prefix:local"); names with the same text are equal, so they key attribute dictionaries.
using System;

namespace Mivoza.Pdf.Core.Xml
{
    internal sealed class XmlName : IEquatable<XmlName>
    {
        public XmlName(string value)
        {
            Value = value ?? string.Empty;
            int colon = Value.IndexOf(':');
            Prefix = colon < 0 ? string.Empty : Value.Substring(0, colon);
            LocalName = colon < 0 ? Value : Value.Substring(colon + 1);
        }

        public string Value { get; }

        public string Prefix { get; }

        public string LocalName { get; }

        public bool Equals(XmlName other) => other != null && other.Value == Value;

        public override bool Equals(object obj) => Equals(obj as XmlName);

        public override int GetHashCode() => Value.GetHashCode();

        public override string ToString() => Value;
    }
}

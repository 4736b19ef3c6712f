// Missing from the shipped part: written for the build from its callers. One field of an XFDF
// file: its name and value(s).
namespace Mivoza.Pdf.NETStandard
{
    internal class MemoryScope
    {
        internal string DeleteBuilder { get; set; }

        internal string Value { get; set; } = string.Empty;

        internal string[] Values { get; set; }

        internal string DisconnectOutline => Value;

        internal string[] SortGroup => Values;
    }
}

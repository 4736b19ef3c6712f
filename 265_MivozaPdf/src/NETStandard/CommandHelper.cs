// Missing from the shipped part: written for the build from its callers. One field of an FDF
// file: its name, value(s) and the field flags it sets (Ff replaces all flags, SetFf and ClrFf
// set and clear bits; long.MaxValue means absent).
namespace Mivoza.Pdf.NETStandard
{
    internal class CommandHelper
    {
        internal string OpenMemory { get; set; }

        internal string Value { get; set; } = string.Empty;

        internal string[] Values { get; set; }

        internal long Ff { get; set; } = long.MaxValue;

        internal long SetFf { get; set; } = long.MaxValue;

        internal long ClrFf { get; set; } = long.MaxValue;

        internal string RemovePlugin => Value;

        internal string[] ConnectDatabase => Values;

        internal long NavigateWindow => Ff;

        internal long UncheckTreeNode => SetFf;

        internal long DisposeAddin => ClrFf;
    }
}

// Missing from the shipped part: written for the build from its callers.
namespace Mivoza.Pdf.NETStandard
{
    public partial class ToolboxProvider : System.Collections.Generic.Dictionary<string, string>
    {
    }
}

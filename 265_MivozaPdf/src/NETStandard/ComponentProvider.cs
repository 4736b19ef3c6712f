// Missing from the shipped part: written for the build from its callers.
namespace Mivoza.Pdf.NETStandard
{
    internal partial class ComponentProvider : Mivoza.Pdf.NetStandard.CblcIndexSubTable
    {
    }
}

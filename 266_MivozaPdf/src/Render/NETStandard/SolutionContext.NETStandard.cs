// Missing from the shipped part: written for the build from its callers.
namespace Mivoza.Pdf.Render.NETStandard
{
    internal partial class SolutionContext
    {
    }
}

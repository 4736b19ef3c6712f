// Missing from the shipped part: written for the build from its callers.
namespace Mivoza.Pdf.NetStandard
{
    public partial class Project : global::Mivoza.Pdf.NetStandard.ProjectScope
    {
    }
}

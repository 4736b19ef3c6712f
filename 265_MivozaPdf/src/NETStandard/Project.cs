// Missing from the shipped part: written for the build from its callers.
namespace Mivoza.Pdf.NetStandard
{
    internal partial class Project : global::Mivoza.Pdf.NETStandard.AspectDesigner, global::Mivoza.Pdf.NetStandard.ProjectScope
    {
        internal Project() : base(null) { }
    }
    internal partial class Project
    {
    }
}

// Missing from the shipped part: written for the build from its callers.
namespace Mivoza.Pdf.NETStandard
{
    public partial class ReferenceEventArgs : global::Mivoza.Pdf.NETStandard.ControlInfo
    {
    }
}

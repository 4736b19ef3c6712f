// Missing from the shipped part: written for the build from its callers. What can stand at the
// root of the structure tree: one element or a collection of them.
namespace Mivoza.Pdf.LogicalStructure
{
    public interface IPdfStructureElement
    {
    }
}

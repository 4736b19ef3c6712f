// Missing from the shipped part: written for the build from its callers.
using Mivoza.Pdf.Core.Cos;
namespace Mivoza.Pdf.NETStandard
{
    public class ConditionInvoker : PdfWriteContext
    {
    }
}

// Missing from the shipped part: written for the build from its callers. The save state under
// the name that most of the writers use; all of it is PdfWriteContext.
using System.IO;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Security;

namespace Mivoza.Pdf.NETStandard
{
    public class ConditionInvoker : PdfWriteContext
    {
        internal ConditionInvoker(PdfVersion version, Stream stream, PdfSecurityHandler securityHandler, bool xref)
            : base(version, stream, securityHandler, xref)
        {
        }
    }
}

// Missing from the shipped part: written for the build from its callers. The save state under
// the name that the content stream and image writers use; all of it is PdfWriteContext. The
// shipped copy also names a JPEG 2000 wavelet step StubTable (EditDrive, ReplaceDisk); that
// decoder's own classes are missing from the part and it is not rebuilt, so those members say so.
using System;
using System.IO;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Security;
using Mivoza.Pdf.NETStandard;

namespace Mivoza.Pdf.NetStandard
{
    public class StubTable : PdfWriteContext
    {
        internal StubTable(PdfVersion version, Stream stream, PdfSecurityHandler securityHandler, bool xref)
            : base(version, stream, securityHandler, xref)
        {
        }


        internal PdfSecurityHandler ClearQueue => SecurityHandler;

        internal int IncreaseQueue => IdNumber;

        internal object ReplaceDisk { get; set; }

        internal static StubTable EditDrive(object dequantizer, object codeBlockDecoder)
        {
            throw new NotSupportedException("The JPEG 2000 wavelet decoder is not part of this build.");
        }
    }
}

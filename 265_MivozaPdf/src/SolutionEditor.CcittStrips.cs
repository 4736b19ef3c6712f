// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
// HidePackage decodes the frame's CCITT strips (TIFF compression 2 or 4, with its fill order) into
// 1-bit rows, through the fax codec that CcittEncoder hands on to.
#pragma warning disable
namespace Mivoza.Pdf.NETStandard
{
    partial class SolutionEditor
    {
        internal global::Mivoza.Pdf.Core.PdfBlockStream HidePackage()
            => global::Mivoza.Pdf.Core.Filters.CcittEncoder.DecodeTiffStrips((int)userDataLength, addressPosition, activeWrapper, activeSyncObject, previousValues, handlerLength, 0);
    }
}

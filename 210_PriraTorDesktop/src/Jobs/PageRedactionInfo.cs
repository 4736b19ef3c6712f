/*
 * Holds one page's number with its redaction annotations, in the form the XML redaction log writer
 * reads.
 */
using System.Collections.Generic;
using PriraTor.Core.Imaging.Annotations;

namespace PriraTor.Desktop.Jobs;

internal class PageRedactionInfo
{
    public required int PageNumber { get; init; }
    public required IReadOnlyList<BrandedAnnotationInfo> Annotations { get; init; }
}

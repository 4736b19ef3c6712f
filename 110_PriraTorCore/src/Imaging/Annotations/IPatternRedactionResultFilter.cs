/*
 * Filters a read-only list of pattern redaction results into one filter result.
 */
using System.Collections.Generic;

namespace PriraTor.Core.Imaging.Annotations;

public interface IPatternRedactionResultFilter
{
    RedactionPatternFilterResult Filter(IReadOnlyList<PatternRedactionResult> results);
}

/*
 * Builds a result filter from word search settings, or returns null, so callers must check for
 * null.
 */
using PriraTor.Configuration.Models;

namespace PriraTor.Core.Imaging.Annotations;

public interface IPatternRedactionResultFilterFactory
{
    IPatternRedactionResultFilter? CreateOrNull(RedactWordSearchConfiguration search_options);
}

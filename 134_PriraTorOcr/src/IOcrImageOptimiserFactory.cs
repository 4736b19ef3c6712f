/*
 * Contract for obtaining image optimiser instances, one per Create call.
 */
using JetBrains.Annotations;

namespace PriraTor.Ocr;

[PublicAPI]
public interface IOcrImageOptimiserFactory
{
	IOcrImageOptimiser Create();
}

/*
 * Each Create call returns a new SmartZoneOcrImageOptimiser that uses this factory's logger.
 */
using PriraTor.Ocr;
using PriraTor.Recognition.Text;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Recognition.Text.SmartZone;

internal class SmartZoneOcrImageOptimiserFactory : IOcrImageOptimiserFactory
{
    private readonly ILogger _logger;

    public SmartZoneOcrImageOptimiserFactory(ILogger logger)
    {
        _logger = logger;
    }

    public IOcrImageOptimiser Create()
    {
        return new SmartZoneOcrImageOptimiser(_logger);
    }
}

/*
 * Picks the resolution range limiter by process bitness: a 64-bit process gets a pass-through
 * limiter, and any other process gets a large-format limiter that also takes the logger. Both are
 * built from the same configured minimum and maximum.
 */
using System;
using PriraTor.Drawing;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Pdf
{
    internal class PdfPageImportDpiRangeLimiterFactory
    {
        private readonly ILogger _logger;
        private readonly Dpi _resolutionMin;
        private readonly Dpi _resolutionMax;

        public PdfPageImportDpiRangeLimiterFactory(ILogger logger, Dpi resolution_min , Dpi resolution_max )
        {
            _logger = logger;
            _resolutionMin = resolution_min;
            _resolutionMax = resolution_max;
        }

        public IPdfPageImportDpiRangeLimiter Create()
        {
            if (System.Environment.Is64BitProcess)
            {
                return new PassThroughDpiRangeLimiter(_resolutionMin, _resolutionMax);
            }

            return new LargeFormatDpiRangeLimiter(_logger, _resolutionMin, _resolutionMax);
        }
    }
}

/*
 * Declares the assembly-internal way to obtain SmartZone OCR engines.
 */
using Drarivan.SmartZoneOCRSdk;

namespace PriraTor.Recognition.SmartZone.Ocr;

public interface ISmartZoneOcrEngineFactory
{
    internal SmartZoneOCR Create();
}

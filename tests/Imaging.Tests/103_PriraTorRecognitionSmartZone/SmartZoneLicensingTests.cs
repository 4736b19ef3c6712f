using Drarivan.ImagXpressSdk;
using Microsoft.Extensions.Logging.Abstractions;
using PriraTor.Images.Drarivan;
using PriraTor.Ocr;
using PriraTor.Recognition.SmartZone;
using PriraTor.Recognition.SmartZone.Icr;
using PriraTor.Recognition.SmartZone.Ocr;
using PriraTor.Recognition.SmartZone.Text;

namespace Imaging.Tests.PriraTorRecognitionSmartZone;

/// <summary>
/// OCR and ICR as the program sets them up (StartupCompositionRoot): the OCR service over the
/// SmartZone provider, and the ICR reader, each unlock their engine with the configured licence
/// before any recognition. The engines here are stand-ins that accept no key, so the unlock is
/// refused and no recognition starts: the licence check stays in force.
/// </summary>
public class SmartZoneLicensingTests
{
    private sealed class NoUnlock : IImagXpressLicensing
    {
        public void Unlock(ImagXpress imagxpress)
        {
        }
    }

    private static readonly object Setup = new object();

    private static SmartZoneLicense License => new SmartZoneLicense
    {
        SolutionName = "solution",
        SolutionKey = new SmartZoneSolutionKey(1, 2, 3, 4),
        OemLicenseKey = "key",
    };

    public SmartZoneLicensingTests()
    {
        lock (Setup)
        {
            if (SmartZoneOcrEngineFactory.Instance == null)
                SmartZoneOcrEngineFactory.InitialiseInstance(NullLogger.Instance, License);
            if (SmartZoneIcrEngineFactory.Instance == null)
                SmartZoneIcrEngineFactory.InitialiseInstance(NullLogger.Instance, License);
            if (OcrService.Instance == null)
                OcrService.InitialiseInstance(new SmartZoneOcrProvider(NullLogger.Instance, SmartZoneOcrEngineFactory.Instance, new ImagXpressFactory(new NoUnlock())));
        }
    }

    [Fact]
    public void An_ocr_scope_unlocks_its_engine_and_a_refused_key_stops_it()
    {
        var refused = Assert.Throws<InvalidOperationException>(() => OcrService.Instance.CreateScope());
        Assert.Contains("key", refused.Message);
    }

    [Fact]
    public void The_icr_reader_unlocks_its_engine_and_a_refused_key_stops_it()
    {
        Assert.Throws<Drarivan.SmartZoneICRSdk.InvalidLicenseException>(() => new SmartZoneIcr(NullLogger.Instance, SmartZoneIcrEngineFactory.Instance));
    }
}

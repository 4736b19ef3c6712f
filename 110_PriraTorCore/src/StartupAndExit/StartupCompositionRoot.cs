/*
 * Registers the licensing proxies and initialises the process-wide OCR and ICR singletons during
 * startup. The steps depend on order. The OCR provider is built from
 * ExternalLicensingProxy.Instance and SmartZoneOcrEngineFactory.Instance, and the image and PDF
 * recognition factories take OcrService.Instance, so each must be initialised before the step that
 * reads it.
 */
using PriraTor.Core.Common;
using PriraTor.Core.Recognition.Text;
using PriraTor.Images;
using PriraTor.Images.Drarivan;
using PriraTor.Recognition.SmartZone;
using PriraTor.Recognition.SmartZone.Icr;
using PriraTor.Recognition.SmartZone.Ocr;
using PriraTor.Ocr;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.EventLog;
using Microsoft.Extensions.Hosting.WindowsServices;

namespace PriraTor.Core.StartupAndExit;

public class StartupCompositionRoot
{
    public static void RegisterCommonServices(ILogger logger, StartupContext startup_context)
    {
        RegisterLicensingService(logger);
        // Must run before RegisterOcrServices, because building the provider reads
        // ExternalLicensingProxy.Instance.
        RegisterExternalLicensingProxy(logger);
        RegisterOcrServices(logger, startup_context);
    }


    private static void RegisterLicensingService(ILogger logger)
    {
        LicensingServiceProxy.RegisterProxy(new LicenseUtil(logger));
    }

    private static void RegisterExternalLicensingProxy(ILogger logger)
    {
        ExternalLicensingProxy.RegisterProxy(new ExternalLicensing());
    }
    /// <summary>
    /// Being public, this can be called on its own, but only after the external licensing proxy has
    /// been registered.
    /// </summary>
    public static void RegisterOcrServices(ILogger logger, StartupContext startup_context)
    {
        #region Recognition
        #region ICR
        // ReSharper disable once UseObjectOrCollectionInitializer
        var license_icr = new SmartZoneLicense();
        license_icr.SolutionName = "ExampleSolutionName";
        license_icr.SolutionKey = new SmartZoneSolutionKey(0L, 0L, 0L, 0L);
        license_icr.OemLicenseKey = "YOUR_ICR_OEM_LICENSE_KEY";
        // Each engine factory is initialised with its license object fully populated, so the
        // properties are assigned before the InitialiseInstance call.
        SmartZoneIcrEngineFactory.InitialiseInstance(logger, license_icr);
        #endregion

        #region OCR
        // ReSharper disable once UseObjectOrCollectionInitializer
        var license_ocr = new SmartZoneLicense();
        license_ocr.SolutionName = "ExampleSolutionName";
        license_ocr.SolutionKey = new SmartZoneSolutionKey(0L, 0L, 0L, 0L);
        license_ocr.OemLicenseKey = "YOUR_OCR_OEM_LICENSE_KEY";
        SmartZoneOcrEngineFactory.InitialiseInstance(logger, license_ocr);
        #endregion

        var (ocr_provider, image_optimiser_factory) = CreateOcrEngineFactories(logger, startup_context);

        // OcrService must hold the provider before the two recognition factories below read
        // OcrService.Instance.
        OcrService.InitialiseInstance(ocr_provider);
        ImageOcrRecognitionFactory.InitialiseInstance(logger, OcrService.Instance);
        PdfOcrRecognitionFactory.InitialiseInstance(logger, OcrService.Instance);
        OcrImageOptimiserFactory.InitialiseInstance(image_optimiser_factory);
        #endregion
    }

    private static (IOcrProvider, IOcrImageOptimiserFactory) CreateOcrEngineFactories(ILogger logger, StartupContext startup_context)
    {
        // The legacy flag only produces a warning; the SmartZone provider and optimiser below are
        // created in either case.
        if (startup_context.UseLegacyOcrEngine)
        {
            logger.LogWarning("Legacy OCR engine is no longer available. Use new engine instead");
        }
      
            var imag_xpress_factory = new ImagXpressFactory(ExternalLicensingProxy.Instance);
            #region Provider

            // Relies on SmartZoneOcrEngineFactory having been initialised earlier in
            // RegisterOcrServices.
            var provider = new SmartZoneOcrProvider(logger, SmartZoneOcrEngineFactory.Instance, imag_xpress_factory);

            #endregion

            #region Optimiser

            var image_optimiser_factory = new Recognition.Text.SmartZone.SmartZoneOcrImageOptimiserFactory(logger);

            #endregion
            return (provider, image_optimiser_factory);
       
    }
}

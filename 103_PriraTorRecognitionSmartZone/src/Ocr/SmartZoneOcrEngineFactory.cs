using Drarivan.SmartZoneOCRSdk;
using Microsoft.Extensions.Logging;

namespace PriraTor.Recognition.SmartZone.Ocr
{
    /// <summary>
    /// Holds the licence and produces unlocked engines. Callers own each engine it returns.
    /// </summary>
    public class SmartZoneOcrEngineFactory : ISmartZoneOcrEngineFactory
    {
        private readonly ILogger _logger;
        private readonly SmartZoneLicense _license;

        // Initialise this object supplying SmartZone license data
        // This object should be reused if multiple OCR operations are being performed in different threads.
        // Each thread calls this object to obtain an unlocked and configured instance of SmartZone OCR
        public static SmartZoneOcrEngineFactory Instance { get; private set; }

        /// <summary>
        /// This may be called once per process; a second call throws InvalidOperationException,
        /// even with the same arguments.
        /// </summary>
        public static void InitialiseInstance(ILogger logger, SmartZoneLicense license)
        {
            if (Instance != null)
            {
                throw new InvalidOperationException("Instance has already been configured");
            }

            Instance = new SmartZoneOcrEngineFactory(logger, license);
        }

        private SmartZoneOcrEngineFactory(ILogger logger, SmartZoneLicense license)
        {
            _logger = logger;
            _license = license;
        }

        /// <summary>
        /// Every call builds a new engine, and the engine is unlocked before it is handed out.
        /// </summary>
        SmartZoneOCR ISmartZoneOcrEngineFactory.Create()
        {
            _logger.LogDebug("Initialising SmartZoneOCR");
            var smartzone_control = new Drarivan.SmartZoneOCRSdk.SmartZoneOCR();

            _logger.LogDebug("Unlocking SmartZoneOCR");
            Unlock(smartzone_control);

            return smartzone_control;
        }

        /// <summary>
        /// The solution name, the four-part solution key and the OEM key are all applied to each
        /// new engine.
        /// </summary>
        private void Unlock(Drarivan.SmartZoneOCRSdk.SmartZoneOCR smartzone_control)
        {
            smartzone_control.Licensing.SetSolutionName(_license.SolutionName);
            smartzone_control.Licensing.SetSolutionKey(_license.SolutionKey.Pw1, _license.SolutionKey.Pw2, _license.SolutionKey.Pw3,
                _license.SolutionKey.Pw4);
            smartzone_control.Licensing.SetOEMLicenseKey(_license.OemLicenseKey);
        }
    }
}

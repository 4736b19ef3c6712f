/*
 * Holds one process-wide factory that builds SmartZone ICR engines, configured once with a logger
 * and a licence. InitialiseInstance must run before Instance is used, because Instance stays null
 * until then. Each Create call constructs a fresh engine and applies the licence to it before
 * returning it, so the caller receives an unlocked engine that it then owns.
 */
using System;
using Drarivan.SmartZoneICRSdk;
using Microsoft.Extensions.Logging;

namespace PriraTor.Recognition.SmartZone.Icr;

public class SmartZoneIcrEngineFactory : ISmartZoneIcrEngineFactory
{
    private readonly ILogger _logger;
    private readonly SmartZoneLicense _license;

    public static SmartZoneIcrEngineFactory? Instance { get; private set; }

    public static void InitialiseInstance(ILogger logger, SmartZoneLicense license)
    {
        // A second initialisation throws instead of replacing the configured licence.
        if (Instance is not null) throw new InvalidOperationException("Instance has already been configured");

        Instance = new SmartZoneIcrEngineFactory(logger, license);
    }

    private SmartZoneIcrEngineFactory(ILogger logger, SmartZoneLicense license)
    {
        _logger = logger;
        _license = license;
    }

    SmartZoneICR ISmartZoneIcrEngineFactory.Create()
    {
        _logger.LogDebug("Initialising SmartZoneICR");
        SmartZoneICR smartzone_icr = new();

        _logger.LogDebug("Unlocking SmartZoneICR");
        Unlock(smartzone_icr);

        return smartzone_icr;
    }

    private void Unlock(SmartZoneICR smartzone_control)
    {
        smartzone_control.Licensing.SetSolutionName(_license.SolutionName);
        smartzone_control.Licensing.SetSolutionKey(
            _license.SolutionKey.Pw1,
            _license.SolutionKey.Pw2,
            _license.SolutionKey.Pw3,
            _license.SolutionKey.Pw4);
        smartzone_control.Licensing.SetOEMLicenseKey(_license.OemLicenseKey);
    }
}

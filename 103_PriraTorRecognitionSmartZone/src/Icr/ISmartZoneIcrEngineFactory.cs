/*
 * Declares how SmartZone ICR engines are obtained; Create is assembly-internal.
 */
using Drarivan.SmartZoneICRSdk;

namespace PriraTor.Recognition.SmartZone.Icr;

public interface ISmartZoneIcrEngineFactory
{
    internal SmartZoneICR Create();
}

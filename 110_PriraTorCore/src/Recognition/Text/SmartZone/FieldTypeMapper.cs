/*
 * Translates configured field types into the zone engine's field types.
 */
using PriraTor.Configuration.Models;
using PriraTor.Recognition.SmartZone;

namespace PriraTor.Core.Recognition.Text.SmartZone;

internal static class FieldTypeMapper
{
    public static SmartZoneFieldTypes Map(IcrFieldTypes field_type)
    {
        // The discard arm maps any value without its own case to Unknown instead of throwing.
        return field_type switch
        {
            IcrFieldTypes.Numeric => SmartZoneFieldTypes.Numeric,
            IcrFieldTypes.Alpha => SmartZoneFieldTypes.Alpha,
            IcrFieldTypes.AlphaNumeric => SmartZoneFieldTypes.AlphaNumeric,
            IcrFieldTypes.EmailAddress => SmartZoneFieldTypes.EmailAddress,
            IcrFieldTypes.Currency => SmartZoneFieldTypes.Currency,
            IcrFieldTypes.Date => SmartZoneFieldTypes.DateSlashesOnWhole,
            IcrFieldTypes.DocumentType => SmartZoneFieldTypes.DateSlashesOnClass,
            IcrFieldTypes.AccountNumber => SmartZoneFieldTypes.AccountNumber,
            IcrFieldTypes.Barcode => SmartZoneFieldTypes.Barcode,
            _ => SmartZoneFieldTypes.Unknown
        };
    }
}

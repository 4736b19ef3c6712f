/*
 * Field types a caller can request. SmartZoneIcr maps the first ten values to engine field types
 * and sends every other value to the engine default.
 */
namespace PriraTor.Recognition.SmartZone;

public enum SmartZoneFieldTypes
{
    Default,
    CurrencyPlus,
    CurrencySimple,
    Date,
    Email,
    RegularExpression,
    Time,
    Url,
    UsaSocialSecurityNumber,
    UsaTelephoneNumber,
    // Names Core (110) uses; new members.
    AccountNumber = 10,
    Alpha = 11,
    AlphaNumeric = 12,
    Barcode = 13,
    Currency = 14,
    DateSlashesOnClass = 15,
    DateSlashesOnWhole = 16,
    EmailAddress = Email,
    Numeric = 18,
    TextBlock = 19,
    Unknown = 20,
}

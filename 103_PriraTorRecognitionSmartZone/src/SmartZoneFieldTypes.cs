namespace PriraTor.Recognition.SmartZone;

/// <summary>
/// Field formats the ICR reader can be told to expect.
/// </summary>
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
    UsaTelephoneNumber
}

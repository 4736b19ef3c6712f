namespace PriraTor.WebApps.Connectors.Sdk
{
    /// <summary>
    /// How a text setting's value is checked. The first five carry the integration service's
    /// values (005), so they map one to one.
    /// </summary>
    public enum TextBoxValidations
    {
        None = 0,
        Numeric = 1,
        Text = 2,
        UpperCase = 3,
        LowerCase = 4,
        Integer = 5,
        PositiveInteger = 6,
        Decimal = 7,
        PositiveDecimal = 8,
        // The address checks a connector's settings may ask for (016 hands them on to the integration service).
        Email = 9,
        Uri = 10,
        UriAbsolute = 11,
        // The Financial Edge NXT connector (249) marks a value it needs (no format check here).
        Required = None,
        // The Xero connector (138).
        IsInteger = Integer,
        // The TalnoRel connector's web-app searches (142): a whole number, 0 for no limit.
        NonNegativeInt = Integer,
        // The iManage Work web-app connector (264).
        NumbersOnly = Integer,
        Free = None,
    }
}

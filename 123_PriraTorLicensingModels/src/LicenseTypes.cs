namespace PriraTor.Licensing.Models
{
    /// <summary>
    /// Undefined is 0 and therefore the default. The other values depend on declaration order.
    /// </summary>
    public enum LicenseTypes
    {
        Undefined,
        Evaluation,
        Reseller,
        WorkStation,
        Enterprise,
        Concurrent,
        Production,
        CountryUnlimited,
        // The licence code's name for the reseller type, an evaluation type as Reseller is.
        RUO = Reseller,
        // Names Core (110) uses; new members.
        Domain = 8,
        LICENSE_FILE = 9,
        Ltd = 10,
        Svr = 11,
    }
}

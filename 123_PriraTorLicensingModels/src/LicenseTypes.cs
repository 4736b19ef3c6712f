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

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        Development = 12,
        Server = Svr,
        Standard = 13,
        Trial = Evaluation,
    }
}

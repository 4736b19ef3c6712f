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
    }
}

namespace PriraTor.Licensing.Models
{
    /// <summary>
    /// None is 0, the default when no quota type is set.
    /// </summary>
    public enum ThroughputQuotaTypes
    {
        None,
        DocumentQuota,
        PageQuota,
        Both,
        // Names Core (110) uses; new members.
        MatchingDocuments = DocumentQuota,
        MatchingPages = PageQuota,
    }
}

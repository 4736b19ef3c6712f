namespace PriraTor.AuthorityServer.Contracts.Models
{
    /// <summary>
    /// The kind of an ID counter by the IDs of the IDCounterTypes rows (the values of IDCounter.CounterTypes).
    /// </summary>
    public enum IDCounterClassification
    {
        Default = (int)IDCounter.CounterTypes.STANDARD,
        TimedReset = (int)IDCounter.CounterTypes.TIMED
    }
}

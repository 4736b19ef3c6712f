namespace PriraTor.Configuration.Models
{
    /// <summary>
    /// And is 0, so it is what an unset field holds.
    /// </summary>
    public enum ProcessActionLogicalOperators
    {
        ProcessActionLogicalOperator_And,
        ProcessActionLogicalOperator_Or
    }
}

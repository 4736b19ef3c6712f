namespace PriraTor.Configuration.Models
{
    /// <summary>
    /// And is 0, so it is what an unset field holds.
    /// </summary>
    public enum ProcessActionLogicalOperators
    {
        ProcessActionLogicalOperator_And,
        ProcessActionLogicalOperator_Or,

        // Names used by callers in other files; an alias only where the name says the same member.
        AND = ProcessActionLogicalOperator_And,
        OR = ProcessActionLogicalOperator_Or,
    }
}

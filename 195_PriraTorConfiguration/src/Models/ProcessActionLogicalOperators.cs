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

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        And = ProcessActionLogicalOperator_And,
        Or = ProcessActionLogicalOperator_Or,
    }
}

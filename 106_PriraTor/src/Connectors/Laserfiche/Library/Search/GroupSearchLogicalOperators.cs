namespace PriraTor.Connectors.Laserfiche.Library.Search
{
    /// <summary>
    /// <para>Provides Group Search logical operators.</para>
    /// </summary>
    internal enum GroupSearchLogicalOperators
    {
        /// <summary>
        /// Every condition in the group must match.
        /// </summary>
        And,
        /// <summary>
        /// At least one condition in the group must match.
        /// </summary>
        Or
    }
}

namespace PriraTor.WebApps.SMTP.Rules
{
    public enum MatchOperator
    {
        /// <summary>
        /// Rule passes if all Conditions match
        /// </summary>
        And,

        /// <summary>
        /// Rule passes if ANY Conditions match
        /// </summary>
        Or,
    }
}

namespace PriraTor.WebApps.SMTP.Rules
{  
    /// <summary>
    /// Result of evaluating a condition; NotRun means it was never evaluated.
    /// </summary>
    public enum ConditionMatch
    {
        Matched,
        NotMatched,
        NotRun,
        // The rule executor's name for a condition that ran and did not match.
        Unmatched = NotMatched
    }
}

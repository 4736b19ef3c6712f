namespace PriraTor.WebApps.SMTP.Rules
{
    public enum ActionResolution
    {
        /// <summary>
        /// Processing is now concluded. Tell rule executor to exit.
        /// </summary>
        Finished,
        /// <summary>
        /// Message has been deleted. Don't process, unless understood.
        /// </summary>
        Deleted,
        /// <summary>
        /// Continue execution, but skip processing the next rule.
        /// </summary>
        Skip,
        /// <summary>
        /// Continue execution as normal.
        /// </summary>
        Continue,
        
        /// <summary>
        /// The action could not run because it would exceed the available quota.
        /// </summary>
        InsufficientQuota
    }
}

namespace PriraTor.WebApps.Administration.Infrastructure.Models.SMTP
{
    /// <summary>
    /// Newtonsoft stores these as numbers without a converter, so append new properties at the end.
    /// </summary>
    public enum SmtpConditionProperty
    {
        FromAddress,
        ToAddress,
        Subject,
        Body
    }
}

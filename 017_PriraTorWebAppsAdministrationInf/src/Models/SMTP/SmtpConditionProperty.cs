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
        Body,
        // The names the SMTP receiver's rule builder (085 MailService) gives the address properties.
        From = FromAddress,
        To = ToAddress
    }
}

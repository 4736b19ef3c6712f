/*
 * Two operators, And and Or, for joining SMTP rule conditions.
 */
namespace PriraTor.WebApps.Administration.Infrastructure.Models.SMTP
{
    public enum SmtpRuleOperator
    {
        And,
        Or
    }
}

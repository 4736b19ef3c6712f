/*
 * Lists the four match kinds an SMTP condition can use.
 */
namespace PriraTor.WebApps.Administration.Infrastructure.Models.SMTP
{
    public enum SmtpConditionConstraint
    {
        Contains,
        Matches,
        StartsWith,
        EndsWith
    }
}

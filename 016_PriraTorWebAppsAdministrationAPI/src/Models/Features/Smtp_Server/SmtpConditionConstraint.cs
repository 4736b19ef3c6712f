/*
 * How an SMTP rule condition compares text: contains, matches, starts with, or ends with.
 */
namespace PriraTor.WebApps.Administration.API.Models.Features.Smtp_Server;
public enum SmtpConditionConstraint
{
    Contains,
    Matches,
    StartsWith,
    EndsWith
}

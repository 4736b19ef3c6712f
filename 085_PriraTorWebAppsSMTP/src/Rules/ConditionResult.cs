/*
 * Outcome of one condition within a rule's match results.
 */
namespace PriraTor.WebApps.SMTP.Rules;

public class ConditionResult
{
    public ConditionMatch Match { get; set; }
}

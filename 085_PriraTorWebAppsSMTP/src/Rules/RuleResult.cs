/*
 * Outcome of running rules for a message. Inconclusive means no rule matched and carries no match
 * or action result. Executed and InsufficientQuota build identical objects, setting IsMatch and
 * storing both the match results and the action result.
 */
namespace PriraTor.WebApps.SMTP.Rules;

public class RuleResult
{
    public static RuleResult Inconclusive() => new RuleResult
    {
        IsMatch = false
    };
    
    public static RuleResult Executed(MatchResults match, IActionResult actionResult) => new RuleResult
    {
        Match = match,
        IsMatch = true,
        Action = actionResult
    };
    
    public static RuleResult InsufficientQuota(MatchResults match, IActionResult actionResult) => new RuleResult
    {
        Match = match,
        IsMatch = true,
        Action = actionResult
    };

    public IActionResult Action { get; set; }
    
    public bool IsMatch { get; set; }
    
    public MatchResults Match { get; set; }
}

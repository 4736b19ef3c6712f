/*
 * Per-rule outcome of condition checking: one ConditionResult per condition, in order, plus the
 * overall match flag.
 */
using System;
using System.Collections.Generic;

namespace PriraTor.WebApps.SMTP.Rules;

public class MatchResults
{
    public Guid RuleId { get; set; }
    
    public IEnumerable<ConditionResult> Results { get; set; }
    
    public bool IsMatch { get; set; }
}

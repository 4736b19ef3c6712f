/*
 * Carries the rules handed to the rule executor for one message.
 */
using PriraTor.WebApps.SMTP.Rules;
using System.Collections.Generic;

namespace PriraTor.WebApps.SMTP;

public class RuleContext : IRuleContext
{
    public IEnumerable<IRule> Rules { get; set; }
}

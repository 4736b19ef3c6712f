/*
 * Rule data: the conditions to test, the action to run on a match, and identifying fields.
 */
using System;

namespace PriraTor.WebApps.SMTP.Rules;

public class Rule : IRule
{
    public IConditions Conditions { get; set; }
    public IAction Action { get; set; }
    public Guid Id { get; set; }
    public string Description { get; set; }
    public string Name { get; set; }
}

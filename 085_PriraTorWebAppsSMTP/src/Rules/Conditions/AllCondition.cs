/*
 * Condition carrying only an id, which ConditionFactory pairs with AllConditionRunner.
 */
using System;

namespace PriraTor.WebApps.SMTP.Rules.Conditions;

public class AllCondition : ICondition
{
    public Guid Id { get; set; }
}

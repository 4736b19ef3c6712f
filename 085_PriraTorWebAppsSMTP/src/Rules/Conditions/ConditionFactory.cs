/*
 * Picks a runner by the condition's runtime type. AllCondition and SimpleCondition get runners;
 * any other type, and null, falls to the discard arm and throws IndexOutOfRangeException.
 */
using System;

namespace PriraTor.WebApps.SMTP.Rules.Conditions;

public class ConditionFactory : IConditionRunnerFactory
{
    public IConditionRunner Create(ICondition condition) =>
        condition switch
        {
            AllCondition all => new AllConditionRunner(),
            SimpleCondition simple => new SimpleConditionRunner(simple),
            _ => throw new IndexOutOfRangeException()
        };
}

/*
 * Resolves a runner for a rule action, either from the action instance or by runner type.
 */
using PriraTor.WebApps.SMTP.Rules;

namespace PriraTor.WebApps.SMTP.Rules
{
    public interface IActionRunnerFactory
    {
         IActionRunner Create(IAction ruleAction);
         TRunner Create<TRunner>() where TRunner : IActionRunner<IAction>;
    }
}

/*
 * Supplies the runner that evaluates a given rule condition.
 */
namespace PriraTor.WebApps.SMTP.Rules
{
    public interface IConditionRunnerFactory
    {
        IConditionRunner Create(ICondition condition);
    }
}

// Missing from the shipped part: one condition of a rule (AllCondition, SimpleCondition); the
// condition runners are picked by its concrete type (ConditionFactory).
namespace PriraTor.WebApps.SMTP.Rules
{
    public interface ICondition
    {
    }
}

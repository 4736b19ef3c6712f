/*
 * Condition data read by SimpleConditionRunner: the item to test, the comparison name, the value
 * to compare against, and a negation flag.
 */
namespace PriraTor.WebApps.SMTP.Rules.Conditions;

public class SimpleCondition : ICondition
{
    public string Item { get; set; }
    
    public string Value { get; set; }
    
    public string Constraint { get; set; }
    
    public bool Not { get; set; }
}

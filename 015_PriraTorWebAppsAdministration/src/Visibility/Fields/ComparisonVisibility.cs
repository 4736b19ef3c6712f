/*
 * Describes one comparison whose input and target can each be a literal or a field id, as set by
 * their flags, and which is joined to others by a logic operator.
 */
namespace PriraTor.WebApps.Administration.Visibility.Fields
{
    public class ComparisonVisibility
    {
        public bool InputIsFieldId { get; set; }
        public string Input { get; set; }

        public string Comparison { get; set; }
        public bool TargetIsFieldId { get; set; }
        public string Target { get; set; }

        public ComparisonLogicOperator LogicOperator { get; set; }
    }
}

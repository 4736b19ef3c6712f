/*
 * Comparison visibility rule holding a list of checks; each compares an input with a target,
 * either of which may be a field id, and may carry a logic operator.
 */
using System.Collections.Generic;

namespace PriraTor.WebApps.App.Indexing.API.Models.Visibility
{
    public class ActionComparisonVisibilityCheckModel
    {
        public bool InputIsFieldId { get; set; }
        public string Input { get; set; }
        public string Comparison { get; set; }
        public bool TargetIsFieldId { get; set; }
        public string Target { get; set; }
        public string? LogicOperator { get; set; }
    }
    
    public class ActionComparisonVisibilityModel:ItemActionVisibilityModel
    {
        /// <summary>
        /// A public field, not a property; Newtonsoft.Json still serialises public fields by
        /// default.
        /// </summary>
        public List<ActionComparisonVisibilityCheckModel> Comparisons = new List<ActionComparisonVisibilityCheckModel>();
    }
}

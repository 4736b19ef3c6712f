using System.Xml.Serialization;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.CustomActions.Visibility;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.CustomActions.Visibility.Rules;

namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.CustomActions
{
    /// <summary>
    /// The rules that decide whether a custom action is shown (or read-only) for an item.
    /// </summary>
    public class CustomActionVisibility
    {
        public List<CustomActionVisibilityRule> VisibilityRules { get; set; } = new List<CustomActionVisibilityRule>();
    }
}

namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.CustomActions.Visibility.Rules
{
    /// <summary>
    /// One visibility rule: what happens to the action when it passes and when it fails.
    /// </summary>
    [XmlInclude(typeof(CustomActionVisibilityComparison))]
    [XmlInclude(typeof(CustomActionVisibilityQuery))]
    public abstract class CustomActionVisibilityRule
    {
        public Guid Id { get; set; } = Guid.NewGuid();
        public string Name { get; set; }
        public bool Enabled { get; set; } = true;
        public CustomActionVisibilityAction SuccessfulAction { get; set; }
        public CustomActionVisibilityAction FailureAction { get; set; }
        public string FailureMessage { get; set; }
    }

    /// <summary>
    /// Passes when its comparisons hold, joined by each one's AND/OR.
    /// </summary>
    public class CustomActionVisibilityComparison : CustomActionVisibilityRule
    {
        public List<CustomActionVisibilityComparisonCheck> Comparisons { get; set; } = new List<CustomActionVisibilityComparisonCheck>();
    }

    public class CustomActionVisibilityComparisonCheck
    {
        public bool InputIsFieldId { get; set; }
        public string Input { get; set; }
        public string Comparison { get; set; }
        public bool TargetIsFieldId { get; set; }
        public string Target { get; set; }
        public CustomActionVisibilityComparisonOperator LogicOperator { get; set; }
    }

    /// <summary>
    /// Passes when a data query over the item returns rows.
    /// </summary>
    public class CustomActionVisibilityQuery : CustomActionVisibilityRule
    {
        public string Provider { get; set; }
        public Guid? DataSourceId { get; set; }
        public Guid? DataQueryId { get; set; }
    }
}

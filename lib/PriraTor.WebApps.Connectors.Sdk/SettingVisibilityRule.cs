namespace PriraTor.WebApps.Connectors.Sdk
{
    /// <summary>
    /// A rule for when a setting is shown: its conditions on other settings' values, joined by the
    /// logical operator. The connector settings (038) hold one per setting; the administration API (016)
    /// hands it on to the settings screen.
    /// </summary>
    public class SettingVisibilityRule
    {
        public SettingCondition[] Conditions { get; set; } = [];

        public SettingLogicalOperator LogicalOperator { get; set; }
    }

    /// <summary>
    /// One condition of a visibility rule: the setting's value compared with Value.
    /// </summary>
    public class SettingCondition
    {
        public string SettingId { get; set; }

        public SettingComparisonOperator Operator { get; set; }

        public string Value { get; set; }
    }

    public enum SettingComparisonOperator
    {
        Equals,
        NotEquals
    }

    public enum SettingLogicalOperator
    {
        And,
        Or
    }
}

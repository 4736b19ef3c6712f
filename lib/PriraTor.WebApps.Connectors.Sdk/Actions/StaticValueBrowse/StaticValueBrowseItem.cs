namespace PriraTor.WebApps.Connectors.Sdk.Actions.StaticValueBrowse
{
    /// <summary>
    /// One value a field may take, with the properties shown beside it.
    /// </summary>
    public class StaticValueBrowseItem
    {
        public required string Value { get; init; }

        public bool Selectable { get; init; } = true;

        public Dictionary<string, string> Properties { get; init; } = new();
    }
}

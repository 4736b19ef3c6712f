namespace PriraTor.WebApps.Connectors.Sdk.Actions.StaticValueBrowse
{
    /// <summary>
    /// Names one page of browse results: its number and what the connector needs to fetch it.
    /// </summary>
    public class PageDescriptor
    {
        public int Number { get; init; }

        public Dictionary<string, string> Properties { get; init; } = new();
    }
}

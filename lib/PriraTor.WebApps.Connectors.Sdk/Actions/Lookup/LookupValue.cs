namespace PriraTor.WebApps.Connectors.Sdk.Actions.Lookup
{
    /// <summary>
    /// One value a lookup returns: the text shown and the value handed on.
    /// </summary>
    public class LookupValue : ILookupValue
    {
        public string Name { get; set; } = string.Empty;
        public string Value { get; set; } = string.Empty;
    }
}

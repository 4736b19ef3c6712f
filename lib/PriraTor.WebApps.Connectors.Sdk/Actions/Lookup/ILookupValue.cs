namespace PriraTor.WebApps.Connectors.Sdk.Actions.Lookup
{
    public interface ILookupValue
    {
        /// <summary>
        /// Name and Value are separate strings and may differ.
        /// </summary>
        string Name { get; set; }
        string Value { get; set; }
    }
}

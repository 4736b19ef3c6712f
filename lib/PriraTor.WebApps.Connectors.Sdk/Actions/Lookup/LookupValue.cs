namespace PriraTor.WebApps.Connectors.Sdk.Actions.Lookup
{
	/// <summary>
	/// A display name paired with the value stored when that entry is picked.
	/// </summary>
	public class LookupValue : ILookupValue
	{
		public string? Name { get; set; }

		public string? Value { get; set; }
	}
}

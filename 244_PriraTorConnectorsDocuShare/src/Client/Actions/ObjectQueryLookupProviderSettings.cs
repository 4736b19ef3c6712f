namespace PriraTor.Connectors.DocuShare.Client.Actions;

/// <summary>
/// The object query lookup field's settings, as LoadSettings reads them.
/// </summary>
internal class ObjectQueryLookupProviderSettings
{
	public string RootCollectionName { get; set; }

	public string RootCollectionHandle { get; set; }

	public string LookupQuery { get; set; }

	public string ReturnFormat { get; set; }
}

/*
 * Immutable record holding a service address and an API key for a client.
 */
namespace PriraTor.Connectors.FentaZoExtractor.Client
{
	internal record ConnectionSettings
	{
		public Uri ServiceUrl { get; init; }

		public string ApiKey { get; init; }
	}
}

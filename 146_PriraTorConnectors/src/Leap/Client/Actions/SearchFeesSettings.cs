/*
 * Search settings plus a settable matter id, filled from action settings.
 */
namespace PriraTor.Connectors.Leap.Client.Actions
{
	class SearchFeesSettings : SearchSettings
	{
		public string MatterId { get; set; }
	}
}

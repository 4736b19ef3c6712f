/*
 * An immutable options record holding a page moniker, a flag for creating missing queues and
 * browse window settings, each set only at initialization.
 */
using PriraTor.Connectors.Norvetra.Library;
using PriraTor.Integrations.UI.BrowseWindow;

namespace PriraTor.Connectors.Norvetra.Client.Actions
{
	record RiaUploadOptions
	{
		public ItemMonikerString PageId
		{
			get;
			init;
		}

		public bool CreateMissingQueues
		{
			get;
			init;
		}

		public IBrowseWindowSettings BrowseWindowSettings
		{
			get;
			init;
		}
	}
}

/*
 * Holds upload options; missing folders are not created unless CreateMissingFolders is set.
 */
namespace PriraTor.Connectors.NetDocuments.Client.Actions.Upload
{
	internal record DocumentUploadSettings
	{
		public bool CreateMissingFolders { get; init; }
	}
}

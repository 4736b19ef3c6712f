/*
 * Holds the two browse checkbox choices read from the action settings.
 */
namespace PriraTor.Connectors.FentaRen.AltusEcm.Service.Actions;

internal record DocumentAndFolderBrowseSettings
{
	public bool BrowseFolders   { get; init; }
	public bool BrowseDocuments { get; init; }
}

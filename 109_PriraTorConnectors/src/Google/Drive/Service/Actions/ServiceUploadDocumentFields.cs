/*
 * Holds the values LoadFields reads for one upload: folder moniker, sub folder path, file name and
 * custom Drive properties.
 */
using PriraTor.Connectors.Google.Drive.Library;

namespace PriraTor.Connectors.Google.Drive.Service.Actions;

internal record ServiceUploadDocumentFields
{
	public ItemMoniker? Folder { get; init; } = null!;

	public string? SubFolderName { get; init; } = null!;

	public string? Name { get; init; } = null;

	public Dictionary<string, string> CustomProperties { get; init; } = null!;
}

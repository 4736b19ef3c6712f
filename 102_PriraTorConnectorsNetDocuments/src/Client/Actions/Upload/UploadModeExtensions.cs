/*
 * Lets the user choose an upload mode from a list of every UploadMode value and returns the choice
 * either as the enum or as its display name.
 */
using PriraTor.Connectors.NetDocuments.Common;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.UI;

namespace PriraTor.Connectors.NetDocuments.Client.Actions.Upload;

internal static class UploadModeExtensions
{
	public static UploadMode? PickUploadMode(IContext context)
	{
		var uploadModes = Enum.GetValues(typeof(UploadMode))
											.Cast<UploadMode>()
											.ToList();

		var names = uploadModes.Select(x => x.GetDisplayName()).ToList();
		var display = uploadModes.Select(x => x.GetDisplayDescription()).ToList();

		// The list shows each mode's display description; because it is built from the same
		// uploadModes list, the first selected index maps straight back to its mode.
		var result = context.GetService<Sdk.UI.IFormTools>().ShowChooseFromListForm("Choose Upload mode", "", display, null, false, out var selected_index, owner: context.OwnerWindowHandle);
		if (result == ActionResult.Ok)
			return uploadModes[selected_index.First()];

		return null;
	}

	public static string PickUploadModeName(IContext context)
	{
		var uploadMode = PickUploadMode(context);
		if (uploadMode == null)
			return null;

		// Null comes back both when the user cancels and, through GetDisplayName, when the chosen
		// mode has no Display name.
		return uploadMode.Value.GetDisplayName();
	}
}

/*
 * Opens the connector's modal search and browse dialogs and turns what the user picked into a
 * result the caller can use. ShowSearchWindow opens a SearchWindowBase through the IWindowManager
 * service and then casts the window's SelectedItem to the caller's type. ShowBrowseWindow opens
 * the IBrowseWindowService and maps the picked viewer item to its underlying model object,
 * following shortcuts to their targets. ShowBrowseWindowForId uses the same service but hands back
 * only the picked item's Id. ReturnFormatter reduces model objects to their Id strings.
 */
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.UI;
using PriraTor.Integrations.UI.BrowseWindow;
using PriraTor.Integrations.UI.BrowseWindow.ViewModels;
using PriraTor.iManageWork.RestApi.Models;

namespace PriraTor.Connectors.iManageWork.UI
{
	internal static class DialogUtil
	{
		/// <summary>
		/// Shows the window modally under the context's owner window. The cast runs whatever the
		/// dialog returns, so on cancel value_out still gets the window's current SelectedItem.
		/// Callers should check the returned result before using value_out.
		/// </summary>
		public static bool? ShowSearchWindow<TSearchWindow, TReturnType>(
			TSearchWindow search_window,
			IContext context,
			ISetting position,
			out TReturnType value_out) where TSearchWindow : SearchWindowBase
		{
			var result = context.GetService<IWindowManager>().ShowDialog(
				search_window,
				position,
				context.OwnerWindowHandle);

			value_out = (TReturnType)search_window.SelectedItem;

			return result;
		}

		// The forms the upload and browse actions call: no window position (the default place), and
		// no browse window settings (the defaults).
		public static bool? ShowSearchWindow<TSearchWindow, TReturnType>(TSearchWindow search_window, IContext context, out TReturnType result) where TSearchWindow : SearchWindowBase
			=> ShowSearchWindow(search_window, context, null, out result);

		/// <summary>
		/// Same as the four-argument form, with null settings.
		/// </summary>
		public static TReturnType ShowBrowseWindow<TBrowseWindowBaseMediator, TReturnType>(IContext context, TBrowseWindowBaseMediator mediator, string root_folder_id)
			where TBrowseWindowBaseMediator : IBrowseWindowBaseMediator
			where TReturnType : class
			=> ShowBrowseWindow<TBrowseWindowBaseMediator, TReturnType>(context, mediator, root_folder_id, null);

		public static TReturnType ShowBrowseWindow<TBrowseWindowBaseMediator, TReturnType>(
			IContext context,
			TBrowseWindowBaseMediator mediator,
			string root_folder_id,
			IBrowseWindowSettings settings) where TBrowseWindowBaseMediator : IBrowseWindowBaseMediator
			where TReturnType : class
		{
			// A shortcut is replaced by its Target, so the caller gets the real workspace, folder
			// or document. Any other type yields null, which casts to null because TReturnType is
			// a class.
			object ConvertWorkspace(object base_object)
			{
				switch (base_object)
				{
					case Workspace workspace: return workspace;
					case WorkspaceShortcut workspace_shortcut: return workspace_shortcut.Target;
					default: return null;
				}
			}

			// A Tab passes through as a folder-level result.
			object ConvertFolder(object base_object)
			{
				switch (base_object)
				{
					case Folder folder: return folder;
					case FolderShortcut folder_shortcut: return folder_shortcut.Target;
					case Tab tab: return tab;
					default: return null;
				}
			}

			// An Email passes through as a document-level result.
			object ConvertDocument(object base_object)
			{
				switch (base_object)
				{
					case Document document: return document;
					case DocumentShortcut document_shortcut: return document_shortcut.Target;
					case Email email: return email;
					default: return null;
				}
			}

			var ret = context.GetService<IBrowseWindowService>().ShowBrowseWindow(mediator, root_folder_id, context.OwnerWindowHandle, settings);

			// Cancel or any other result, or a viewer item type not listed below, falls through to
			// default, which is null.
			if (ret.result == ActionResult.Sucesss)
			{
				switch (ret.viewer_item)
				{
					// Root and custom items return BaseObject unconverted. A BaseObject that is
					// not a TReturnType throws InvalidCastException; for example, asking for
					// Document when a Folder is picked.
					case iManageViewerItemRoot root_item: return (TReturnType)root_item.BaseObject;
					case iManageViewerItemCustom root_item: return (TReturnType)root_item.BaseObject;
					case iManageViewerItemWorkspace workspace_item: return (TReturnType)ConvertWorkspace(workspace_item.BaseObject);
					case iManageViewerItemFolder folder_item: return (TReturnType)ConvertFolder(folder_item.BaseObject);
					case iManageViewerItemDocument document_item: return (TReturnType)ConvertDocument(document_item.BaseObject);
				}
			}

			return default(TReturnType);
		}

		/// <summary>
		/// Returns true whenever the dialog succeeds. value_out can still be null if the picked
		/// item's type is not one of the five matched below.
		/// </summary>
		public static bool? ShowBrowseWindowForId<TBrowseWindowBaseMediator>(
			IContext context,
			TBrowseWindowBaseMediator mediator,
			string root_folder_id,
			IBrowseWindowSettings settings,
			out string value_out) where TBrowseWindowBaseMediator : IBrowseWindowBaseMediator
		{
			var ret = context.GetService<IBrowseWindowService>().ShowBrowseWindow(mediator, root_folder_id, context.OwnerWindowHandle, settings);

			// Assigned before the check because an out parameter must be set on every path.
			value_out = null;

			if (ret.result == ActionResult.Sucesss)
			{
				switch (ret.viewer_item)
				{
					case iManageViewerItemRoot root_item: value_out = root_item.Id; break;
					case iManageViewerItemCustom custom_item: value_out = custom_item.Id; break;
					case iManageViewerItemWorkspace workspace_item: value_out = workspace_item.Id; break;
					case iManageViewerItemFolder folder_item: value_out = folder_item.Id; break;
					case iManageViewerItemDocument document_item: value_out = document_item.Id; break;
				}
			}

			return ret.result == ActionResult.Sucesss;
		}

		/// <summary>
		/// Each Format overload maps null to null and otherwise returns the Id.
		/// </summary>
		public static class ReturnFormatter
		{
			public static string Format(Class value) => value?.Id;
			public static string Format(User value) => value?.Id;
			public static string Format(Custom value) => value?.Id;
			public static string Format(Folder value) => value?.Id;
			public static string Format(Document value) => value?.Id;
		}
	}
}

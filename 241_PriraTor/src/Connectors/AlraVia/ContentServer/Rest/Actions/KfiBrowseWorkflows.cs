/*
 * Supplies a connector field whose value is a workflow map chosen in a folder-tree browser.
 * SettingDefinitions registers the workspace checkboxes, a browsable top-level folder, a
 * hidden-items checkbox and a hidden position setting. It also subscribes OnSettingBrowsing, so
 * browsing the top-level folder opens a folder-only tree and stores the chosen node as a
 * serialised ObjectHandle. ShowBrowseDialog reads those settings back, deserialises the stored
 * handle into a specified root, and returns the map name as the display value and its serialised
 * handle as the hidden value.
 */
namespace PriraTor.Connectors.AlraVia.ContentServer.Rest.Actions
{
	using System;
	using System.Collections.Generic;
	using System.Windows.Forms;
	using PriraTor.Connectors.AlraVia.ContentServer.Rest.Library.Models;
	using PriraTor.Connectors.AlraVia.ContentServer.Rest.UI.WinForms;
	using PriraTor.Connectors.Sdk.Client;
	using PriraTor.Connectors.Sdk.Client.Actions;
	using PriraTor.Connectors.Sdk.UI;
	using Microsoft.Extensions.Logging;
	using global::AlraVia.ContentServer.Rest.Api.Clients;

	/// <summary>
	/// Member containing the Browse action code for the Browse Workflow connector field.
	/// </summary>
	internal class KfiBrowseWorkflows : IKfiBrowse
	{
		/// <summary>
		/// These keys are shared by SettingDefinitions, which creates the settings, and
		/// ShowBrowseDialog, which reads them; both sides must use the same text.
		/// </summary>
		private const string SHOW_ENTERPRISE_WORKSPACE = "ShowEnterpriseWorkspace";
		private const string SHOW_PERSONAL_WORKSPACE = "ShowPersonalWorkspace";
		private const string ROOT_FOLDER = "RootFolder";
		private const string SHOW_HIDDEN_ITEMS = "ShowHiddenItems";
		private const string BROWSE_FORM_POSITION = "BrowseFormPosition";

		private readonly Connector _connector;

		public KfiBrowseWorkflows(Connector connector)
		{
			this._connector = connector ?? throw new ArgumentNullException(nameof(connector));
		}

		public ActionResult FieldReturnsHiddenData(
			IContext context,
			ISettings connection_settings,
			ISettings kfi_field_settings,
			out bool returns_hidden_data)
		{
			returns_hidden_data = true;

			return ActionResult.Ok;
		}

		public ActionResult GetFieldValues(
			IContext context,
			ISettings connection_settings,
			ISettings kfi_field_settings,
			List<string> display_values,
			List<string> hidden_values)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Get the KFI field Type
		/// </summary>
		public ActionResult GetKfiFieldType(
			IContext context,
			ISettings connection_settings,
			ISettings kfi_field_settings,
			out KfiFieldTypes field_type)
		{
			// Text
			field_type = KfiFieldTypes.String;

			return ActionResult.Ok;
		}

		public bool SettingDefinitions(IContext context, ISettings setting_definitions)
		{
			setting_definitions.AddCheckBoxSetting
			(
				SHOW_ENTERPRISE_WORKSPACE,
				"Show Enterprise Workspace",
				"Allow user to browse Enterprise workspace.",
				"true",
				"false",
				true
			);

			setting_definitions.AddCheckBoxSetting
			(
				SHOW_PERSONAL_WORKSPACE,
				"Show Personal Workspace",
				"Allow user to browse Personal workspace.",
				"true",
				"false",
				true
			);

			setting_definitions.AddBrowseSetting
			(
				ROOT_FOLDER,
				"Top Level Folder",
				"Specify the parent folder to load when the Browse Specified Folder option is selected. Note: Format is \"folderID||volumeID\""
			);

			setting_definitions.AddCheckBoxSetting(SHOW_HIDDEN_ITEMS, "Show Hidden Items", "Use this to show hidden items when browsing folders.", "true", "false", false);
			setting_definitions.AddTextSetting(BROWSE_FORM_POSITION, "Browse Form Position", string.Empty);
			setting_definitions[BROWSE_FORM_POSITION].Visible = false;

			// Routes browse requests from these settings to OnSettingBrowsing, which fills
			// ROOT_FOLDER.
			setting_definitions.SettingBrowsing += OnSettingBrowsing;

			return true;
		}

		/// <summary>
		/// Creates a client first and cancels the browse if that fails; after that it acts only
		/// when the setting is ROOT_FOLDER. Only folders can be selected, folders and shortcuts
		/// from both workspaces are shown, and hidden items are always visible here, whatever the
		/// field's SHOW_HIDDEN_ITEMS says.
		/// </summary>
		private void OnSettingBrowsing(object? sender, SettingBrowsingEventArgs e)
		{
			try
			{
				(var result, IContentServerClient client) = _connector.CreateBaseApiClient(e.Context, e.ConnectionSettings);

				if (result != ActionResult.Ok)
				{
					e.Cancel = true;

					return;
				}

				if (e.CurrentSetting.Id == ROOT_FOLDER)
				{
					BrowseFolders_Form.BrowseSettings browse_settings = new BrowseFolders_Form.BrowseSettings();
					browse_settings.SelectableNodeTypes.Add(NodeTypes.Folder);
					browse_settings.VisibleNodeTypes.Add(NodeTypes.Folder);
					browse_settings.VisibleNodeTypes.Add(NodeTypes.Shortcut);
					browse_settings.RootWorkspaces.Add(BrowseFolders_Form.ParentNodeType_Enum.EnterpriseWorkspace);
					browse_settings.RootWorkspaces.Add(BrowseFolders_Form.ParentNodeType_Enum.PersonalWorkspace);
					browse_settings.ShowHiddenItems = true;

					using (var form = new BrowseFolders_Form(e.Context.Logger, client, browse_settings))
					{
						// Shown directly, without the saved position that ShowBrowseDialog
						// applies.
						var dialog_result = form.ShowDialog(new SimpleNativeWindow(e.Context.OwnerWindowHandle));

						if (dialog_result == DialogResult.OK)
						{
							var node = form.SelectedNode;
							var handle = new ObjectHandle(node.Id, node.VolumeId);

							// This serialised string is what ShowBrowseDialog later passes to
							// ObjectHandle.Deserialise; if the dialog is not OK, NewValue is left
							// unchanged.
							e.NewValue = handle.Serialise();
						}
					}
				}
			}
			catch (Exception ex)
			{
				e.Context.Logger.LogWarning(ex, ex.ToString());
				e.Context.LogUserErrorMessage(ex.Message);
				e.Cancel = true;
			}
		}

		public ActionResult ShowBrowseDialog(
			IContext context,
			ISettings connection_settings,
			ISettings kfi_field_settings,
			List<string> display_values,
			List<string> hidden_values)
		{
			try
			{
				(var result, IContentServerClient client) = _connector.CreateBaseApiClient(context, connection_settings);

				if (result != ActionResult.Ok)
				{
					return result;
				}

				BrowseFolders_Form.BrowseSettings browse_settings = new BrowseFolders_Form.BrowseSettings();
				// Unlike the setting browser, the field dialog honours the configured hidden-items
				// choice.
				browse_settings.ShowHiddenItems = kfi_field_settings[SHOW_HIDDEN_ITEMS].Checked;

				// Change which node types we want to see...
				browse_settings.VisibleNodeTypes.Add(NodeTypes.Folder);
				browse_settings.VisibleNodeTypes.Add(NodeTypes.Shortcut);
				browse_settings.VisibleNodeTypes.Add(NodeTypes.WorkflowMap);
				// Folders and shortcuts are visible for navigation, but only workflow maps can be
				// selected.
				browse_settings.SelectableNodeTypes.Add(NodeTypes.WorkflowMap);

				// Each workspace root is added only when its checkbox is checked.
				if (kfi_field_settings[SHOW_ENTERPRISE_WORKSPACE].Checked)
				{
					browse_settings.RootWorkspaces.Add(BrowseFolders_Form.ParentNodeType_Enum.EnterpriseWorkspace);
				}

				if (kfi_field_settings[SHOW_PERSONAL_WORKSPACE].Checked)
				{
					browse_settings.RootWorkspaces.Add(BrowseFolders_Form.ParentNodeType_Enum.PersonalWorkspace);
				}

				// Placeholders are replaced before parsing, so the setting may hold a placeholder
				// that expands to a serialised handle at run time.
				var top_level_folder = context.ReplacePlaceholders(kfi_field_settings[ROOT_FOLDER].Value);

				// An empty value means no specified folder; otherwise the handle's node and volume
				// become an extra SpecifiedFolder root alongside any workspaces added above.
				if (!string.IsNullOrEmpty(top_level_folder))
				{
					var root_node = ObjectHandle.Deserialise(top_level_folder);

					browse_settings.RootWorkspaces.Add(BrowseFolders_Form.ParentNodeType_Enum.SpecifiedFolder);
					browse_settings.ParentID = root_node.NodeId;
					browse_settings.ParentVolume = root_node.VolumeId;
				}

				// Create the form
				using (var browse_form = new BrowseFolders_Form(context.Logger, client, browse_settings))
				{
					// Get any position saved.
					var position = kfi_field_settings[BROWSE_FORM_POSITION];

					// Shown through the IWindowManager service, together with the position read
					// from the hidden setting.
					if (context.GetService<IWindowManager>().ShowDialog(browse_form, position, context.OwnerWindowHandle) == DialogResult.OK)
					{
						var node = browse_form.SelectedNode;

						var handle = new ObjectHandle(node.Id, node.VolumeId);

						// Both lists are cleared first, so each holds one entry: the node name,
						// and the serialised node and volume handle.
						display_values.Clear();
						display_values.Add(node.Name);

						hidden_values.Clear();
						hidden_values.Add(handle.Serialise());

						return ActionResult.Ok;
					}
				}

				// Any non-OK close returns Cancel and leaves both lists untouched.
				return ActionResult.Cancel;
			}
			catch (Exception ex)
			{
				// Logs the full exception, shows its message to the user, and reports Error.
				context.Logger.LogWarning(ex, ex.ToString());

				context.LogUserErrorMessage(ex.Message);

				return ActionResult.Error;
			}
		}
	}
}

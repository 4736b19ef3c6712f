/*
 * A modal WinForms dialog that lets the user pick one Content Server node from a tree. On first
 * show it loads the current user's ID, then adds a top-level node for each configured root
 * workspace and fills its children, filtered by the visible node types, the document file type
 * filter and the hidden flag. Every tree node's Tag holds the NodesV2Properties it was built from,
 * and selection, the OK button, the Properties box and folder creation all read it back.
 * Permission checks go to the client per node with _currentUserId, so that ID must be loaded
 * before any tree work. Collapsing is blocked; double-click or space instead clears or reloads a
 * node's children.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using PriraTor.Connectors.AlraVia.ContentServer.Rest.Library.Models;
using Microsoft.Extensions.Logging;
using AlraVia.ContentServer.Rest.Api.Clients;
using AlraVia.ContentServer.Rest.Api.Models.Base;
using AlraVia.ContentServer.Rest.Api.Models.Upload;

namespace PriraTor.Connectors.AlraVia.ContentServer.Rest.UI.WinForms
{
	/// <summary>
	/// Dialog used to browse Content Server folders.
	/// </summary>
	internal class BrowseFolders_Form : Form
	{
		/// <summary>
		/// Specifies whether the tree view is populated with root a.k.a. workspace nodes.
		/// </summary>
		public enum ParentNodeType_Enum
		{
			/// <summary>
			/// The top-level entries are Content Server's enterprise workspaces.
			/// </summary>
			EnterpriseWorkspace	= 0,
            /// <summary>
            /// The top-level entrie is Content Server's user's own personal workspace.
            /// </summary>
            PersonalWorkspace = 1,
			/// <summary>
			/// The top-level entry is the Content Server folder specified by a node ID.
			/// </summary>
			SpecifiedFolder		= 2,
			/// <summary>
			/// The top-level entry is Content Server's Categories volume.
			/// </summary>
			CategoryWorkspace	= 3,
		};

		/// <summary>
		/// Specifies the Content Server object types to be displayed and which can be selected.
		/// </summary>
		/// <remarks>
		/// Note that <see cref="NodeTypes.Folder"/> in <see cref="VisibleNodeTypes"/> also allows
		/// all container nodes to be shown while the same in <see cref="SelectableNodeTypes"/> allows
		/// all container nodes to be selected.
		/// </remarks>
		public class BrowseSettings
		{
			/// <summary>
			/// The node types which can be visible.
			/// </summary>
			public List<NodeTypes> VisibleNodeTypes;
			/// <summary>
			/// The node types which can be selected.
			/// </summary>
			public List<NodeTypes> SelectableNodeTypes;
			/// <summary>
			/// The types of container roots.
			/// </summary>
			public List<ParentNodeType_Enum> RootWorkspaces;
			/// <summary>
			/// Whether hidden items, such as system workspaces, can be visible.
			/// </summary>
			public bool ShowHiddenItems;
			/// <summary>
			/// File type filter applied to visible <see cref="NodeTypes.Document"/> nodes.
			/// </summary>
			public string FilterFileTypeExt;
			/// <summary>
			/// The selected Content Server node ID.
			/// </summary>
			public long ParentID;
			/// <summary>
			/// The selected Content Server node volume ID.
			/// </summary>
			public long ParentVolume;

			/// <summary>
			/// See <see cref="BrowseSettings"/>.
			/// </summary>
			public BrowseSettings()
			{
				// With these defaults nothing is visible or selectable and no root node is added
				// until the caller fills the lists.
				this.VisibleNodeTypes			= new List<NodeTypes>();
				this.SelectableNodeTypes		= new List<NodeTypes>();
				this.RootWorkspaces				= new List<ParentNodeType_Enum>();
				this.ShowHiddenItems			= false;
				// A null filter turns off the document file type test in CanShowNode.
				this.FilterFileTypeExt			= null;
				// Only read when RootWorkspaces contains SpecifiedFolder.
				this.ParentID					= 0;
				this.ParentVolume				= 0;
			}
		}

		private readonly ILogger _logger;
		private readonly IContentServerClient _client;
		/// <summary>
		/// Set once in the Shown handler and passed to every permission call; it stays 0 until
		/// then.
		/// </summary>
		private long _currentUserId;

		private readonly BrowseSettings _settings;
		/// <summary>
		/// Read by the Shown handler; while it is false the first-show load runs.
		/// </summary>
		private readonly bool _initialised;
		private readonly Task _currentTask;
		private readonly CancellationTokenSource _cts;

		private IContainer components;
		private TreeView Folder_TreeView;
		private Button OK_Button;
		private Button Cancel_Button;
		private ContextMenuStrip Node_ContextMenuStrip;
		private ImageList Image_List;
		private ToolStripMenuItem NewFolder_MenuItem;
		private Button Reset_Button;
		private ToolStripMenuItem Properties_MenuItem;
		private GroupBox Main_GroupBox;
		private TableLayoutPanel Buttons_TableLayoutPanel;

		/// <summary>
		/// Initialize a new instance of the <see cref="BrowseFolders_Form"/> class.
		/// </summary>
		public BrowseFolders_Form(ILogger logger, IContentServerClient client, BrowseSettings settings)
		{
			_logger = logger ?? throw new ArgumentNullException(nameof(logger));
			_client = client ?? throw new ArgumentNullException(nameof(client));
			_settings = settings ?? throw new ArgumentNullException(nameof(settings));

			InitializeComponent();
		}

		private void ShowClientError(string error_message)
		{
			// Every failed ClientResult in this form reaches the user through this modal box,
			// owned by the form and with an empty caption.
			MessageBox.Show(this, error_message, "", MessageBoxButtons.OK, MessageBoxIcon.Error);
		}

		/// <summary>
		/// Deal with the Cancel button being clicked.
		/// </summary>
		/// <param name="sender">Who sent the event.</param>
		/// <param name="e">Additional event arguments.</param>
		private void Cancel_Button_Click(object sender, EventArgs e)
		{
			// Setting DialogResult before Close makes the caller's ShowDialog return Cancel.
			this.DialogResult = DialogResult.Cancel;

			Close();
		}

		/// <summary>
		/// Deal with the New_Folder menu item being clicked.
		/// </summary>
		/// <param name="sender">Who sent the event.</param>
		/// <param name="e">Additional event arguments.</param>
		private async void NewFolder_MenuItem_Click(object sender, EventArgs e)
		{
			// Acts on the current selection; the right-click handler selects the clicked node
			// before the menu opens.
			await CreateFolderAsync(Folder_TreeView.SelectedNode);
		}

		/// <summary>
		/// Rebuilds the whole tree from the roots, so any expanded or newly created children are
		/// reloaded from the server. Exceptions are only logged, and callers re-enable the tree in
		/// their own finally blocks.
		/// </summary>
		private async Task PopulateTreeView()
		{
			try
			{
				Folder_TreeView.Enabled = false;
				Folder_TreeView.Nodes.Clear();
				// Sorting orders sibling nodes by text, so roots do not keep the RootWorkspaces
				// order on screen.
				Folder_TreeView.Sorted = true;

				// A null parent puts the root nodes at the top level of the tree.
				await PopulateTreeViewAsync(null);
				
				Folder_TreeView.ExpandAll();
			}
			catch (Exception excep)
			{
				_logger.LogWarning(excep, excep.ToString());
			}
		}

		private async Task PopulateTreeViewAsync(TreeNode parent_node)
		{
			// Each listed root costs one lookup plus a child load; a duplicate entry adds the same
			// root twice.
			foreach (ParentNodeType_Enum rootWorkspace in _settings.RootWorkspaces)
			{
				ClientResult<NodesV2ResponseElement> responseNodeInfo = null;
				
				switch (rootWorkspace)
				{
					case ParentNodeType_Enum.CategoryWorkspace:
						responseNodeInfo = await _client.GetCategoriesVolume();
						break;

					case ParentNodeType_Enum.EnterpriseWorkspace:
						responseNodeInfo = await _client.GetEnterpriseWorkspace();
						break;

					case ParentNodeType_Enum.PersonalWorkspace:
						responseNodeInfo = await _client.GetPersonalWorkspace();
						break;

					case ParentNodeType_Enum.SpecifiedFolder:
						responseNodeInfo = await _client.GetNode2Async(_settings.ParentID);
						break;
				}

				// A failed lookup shows the error and returns, so later roots are skipped while
				// earlier ones stay in the tree.
				if (!responseNodeInfo.Success)
				{
					ShowClientError(responseNodeInfo.ErrorMessage);
					return;
				}

				NodesV2Properties nodeInfo = responseNodeInfo.Value.Results.Data.Properties;
				
				_logger.LogDebug($"Adding workspace '{nodeInfo.Name}' ID={nodeInfo.Id}");

				// The root gets the same Tag and icon rules as any other node.
				TreeNode treeNode = ConstructTreeNode(nodeInfo);
                
                if (parent_node == null)
                {
                    Folder_TreeView.Nodes.Add(treeNode);
                }
                else
                {
                    parent_node.Nodes.Add(treeNode);
                }
				
				_logger.LogDebug("Getting workspace sub nodes");
                // Only the root's direct children are loaded now; deeper levels load on demand by
                // double-click or space.
                await PopulateNodeChildrenAsync(treeNode);
			}
		}

		private async void BrowseFolders_Form_Shown(object sender, EventArgs e)
		{
			if (!_initialised)
			{
				// UseWaitCursor keeps the wait cursor across the awaits, while Cursor.Current
				// covers the moment before the first await.
				UseWaitCursor = true;
				Cursor.Current = Cursors.WaitCursor;
				Folder_TreeView.Enabled = false;

				try
				{
					// The user ID is loaded before the tree is built, because every permission
					// check in the tree passes _currentUserId; a failure throws here, skips the tree
					// and is reported by the catch block.
					ClientResult<AuthUserInfo> response = await _client.GetCurrentUserInfoAsync();
					if (!response.Success)
					{
						throw new Exception(response.ErrorMessage);
					}
					_currentUserId = response.Value.Data.Id;
					
					// PopulateTreeView catches its own exceptions, so the catch below mostly sees
					// a user-info failure.
					await PopulateTreeView();
				}
				catch (Exception excep)
				{
					_logger.LogWarning(excep, excep.ToString());
					ShowClientError(excep.Message);
				}
				finally
				{
					// The tree is re-enabled even after a failure, so the user can still cancel or
					// press Reset.
					Folder_TreeView.Enabled = true;
					UseWaitCursor = false;
					Cursor.Current = Cursors.Default;
				}
			}
		}

		/// <summary>
		/// See <see cref="Folder_TreeView"/>.
		/// </summary>
		/// <param name="sender">Who sent the event.</param>
		/// <param name="e">Additional event arguments.</param>
		private void Folder_TreeView_AfterSelect(object sender, TreeViewEventArgs e)
		{
			Folder_TreeView.SelectedNode = e.Node;

			// UpdateButtons runs a blocking permission call, so every selection change waits on
			// the server.
			UpdateButtons();
		}

		/// <summary>
		/// Deal with the OK button being clicked.
		/// </summary>
		/// <param name="sender">Who sent the event.</param>
		/// <param name="e">Additional event arguments.</param>
		private void OK_Button_Click(object sender, EventArgs e)
		{
			// With no selection the click does nothing; the caller reads SelectedNode only after
			// DialogResult is OK.
			if (Folder_TreeView.SelectedNode != null)
			{
				this.DialogResult = DialogResult.OK;

				Close();
			}
		}

		/// <summary>
		/// Deal with a key press on the <see cref="Folder_TreeView"/>.
		/// </summary>
		/// <param name="sender">Who sent the event.</param>
		/// <param name="e">Additional event arguments.</param>
		private async void Folder_TreeView_KeyPress(object sender, KeyPressEventArgs e)
		{
			// Enter acts as OK only when the last UpdateButtons found the selected node
			// selectable.
			if (e.KeyChar == '\r')
			{
				if (OK_Button.Enabled)
				{
					OK_Button_Click(this, new EventArgs());
				}
			}
			else if (e.KeyChar == ' ')
			{
				UseWaitCursor = true;
				Cursor.Current = Cursors.WaitCursor;
				Folder_TreeView.Enabled = false;

				try
				{
					// ExpandSelectedNodeAsync logs its own exceptions; the finally only restores
					// the tree and cursor.
					await ExpandSelectedNodeAsync();
				}
				finally
				{
					Folder_TreeView.Enabled = true;
					UseWaitCursor = false;
					Cursor.Current = Cursors.Default;
				}			
			}
		}

		/// <summary>
		/// See <see cref="Folder_TreeView"/>.
		/// </summary>
		/// <param name="sender">Who sent the event.</param>
		/// <param name="e">Additional event arguments.</param>
		private async void Folder_TreeView_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
		{
			UseWaitCursor = true;
			Cursor.Current = Cursors.WaitCursor;
			Folder_TreeView.Enabled = false;

			try
			{
				// ExpandSelectedNodeAsync works on SelectedNode, so the clicked node must be
				// selected first; this also raises AfterSelect.
				Folder_TreeView.SelectedNode = e.Node;
				await ExpandSelectedNodeAsync();
			}
			finally
			{
				Folder_TreeView.Enabled = true;
				UseWaitCursor = false;
				Cursor.Current = Cursors.Default;
			}			
		}

		/// <summary>
		/// See <see cref="Folder_TreeView"/>.
		/// </summary>
		/// <param name="sender">Who sent the event.</param>
		/// <param name="e">Additional event arguments.</param>
		private void Folder_TreeView_BeforeCollapse(object sender, TreeViewCancelEventArgs e)
		{
			// Collapsing is always cancelled; hiding children is done by ExpandSelectedNodeAsync
			// clearing them instead.
			e.Cancel = true;
		}

		/// <summary>
		/// See <see cref="Reset_Button"/>.
		/// </summary>
		/// <param name="sender">Who sent the event.</param>
		/// <param name="e">Additional event arguments.</param>
		private async void Reset_Button_Click(object sender, EventArgs e)
		{
			UseWaitCursor = true;
			Cursor.Current = Cursors.WaitCursor;
			Folder_TreeView.Enabled = false;

			try
			{
				// UpdateButtons enables Reset only while the tree has nodes.
				await PopulateTreeView();
			}
			finally
			{
				Folder_TreeView.Enabled = true;
				UseWaitCursor = false;
				Cursor.Current = Cursors.Default;
			}
		}

		/// <summary>
		/// See <see cref="Properties_MenuItem"/>.
		/// </summary>
		/// <param name="sender">Who sent the event.</param>
		/// <param name="e">Additional event arguments.</param>
		private async void Properties_MenuItem_Click(object sender, EventArgs e)
		{
			// The context menu opens only over a node, which the right-click handler selects
			// first, so a selection exists here.
			NodesV2Properties node_info = SelectedNode;
			
			// One call returns the effective permission strings, and the four helpers below all
			// test that same list.
			ClientResult<List<string>> responseEffectivePerms = await _client.GetEffectiveNodePermissions(node_info.Id, _currentUserId);
			if (!responseEffectivePerms.Success) 
			{
				ShowClientError(responseEffectivePerms.ErrorMessage);
				return;
			}

			List<string> userPermissions = responseEffectivePerms.Value;

			bool canCreate			= _client.HasCreateNodePermission(userPermissions);
			bool canDelete			= _client.HasDeletePermission(userPermissions);
			bool canSee				= _client.HasSeePermission(userPermissions);
			bool canSeeContents		= _client.HasSeeContentsPermission(userPermissions);

			// The asterisks are plain text, since MessageBox does not render markup.
			string buffer = 
				"Name: "	+ node_info.Name			+ "\n" +
				"NodeID: "	+ node_info.Id.ToString()	+ "\n" +
				"VolumeID: "	+ node_info.VolumeId.ToString() + "\n\n" +

				"**Details**" + "\n" +
				"Type: "		+ node_info.Type.ToString()				+ "\n" +
				"Container: "	+ node_info.Container.ToString()		+ "\n\n" +
			
				"**Versions**" + "\n" +
				"AdvancedVersioning: " + node_info.AdvancedVersioning.ToString() + "\n\n" +
			
				"**Permissions**" + "\n" +
				"CreateNode: "	+ canCreate.ToString()		+ "\n" +
				"Delete: "		+ canDelete.ToString()		+ "\n" +
				"See: "			+ canSee.ToString()			+ "\n" +
				"SeeContents: "	+ canSeeContents.ToString();

			MessageBox.Show(buffer);
		}

        /// <summary>
        /// The node info.
        /// </summary>
        public NodesV2Properties SelectedNode 
		{
			// Casts the Tag set by ConstructTreeNode; callers must make sure a node is selected,
			// as a null selection would throw here.
			get { return (NodesV2Properties)Folder_TreeView.SelectedNode.Tag; }
		}
		
		private async Task ExpandSelectedNodeAsync()
		{
			try
			{
				TreeNode selected_node = Folder_TreeView.SelectedNode;

				// Example: an expanded folder with loaded children is cleared on the first space
				// press and reloaded on the next, because its child count is then 0. A folder with
				// no visible children always reloads.
				if (selected_node.Nodes.Count == 0 ||
					!selected_node.IsExpanded)
				{
					// Clearing first keeps a reload from adding children twice.
					selected_node.Nodes.Clear();
					await PopulateNodeChildrenAsync(selected_node);
				}
				else
				{
					selected_node.Nodes.Clear();
				}
			}
			catch (Exception excep)
			{
				_logger.LogWarning(excep, excep.ToString());
			}
		}

		private void UpdateButtons()
		{
			// OK is enabled only for a selected node that passes CanSelectNode.
			bool can_select = false;

			TreeNode selected_node = Folder_TreeView.SelectedNode;
			if (selected_node != null)
			{
				NodesV2Properties nodeInfo = (NodesV2Properties)selected_node.Tag;
				can_select = CanSelectNode(nodeInfo);
			}

			OK_Button.Enabled = can_select;

			Reset_Button.Enabled = Folder_TreeView.Nodes.Count > 0;
		}

		private async Task CreateFolderAsync(TreeNode parent_node)
		{
			// A null parent or a missing permission makes this return silently.
			if (parent_node != null)
			{
				// Check whether the user has permission to create nodes as children.

				NodesV2Properties parent_info = (NodesV2Properties)parent_node.Tag;
			
				ClientResult<bool> responseCreateNodePermission = await _client.HasCreateNodePermission(parent_info.Id, _currentUserId);
                if (!responseCreateNodePermission.Success)
                {
					ShowClientError(responseCreateNodePermission.ErrorMessage);
					return;
				}

                // Only plain Folder nodes accept a new folder, which matches how the right-click
                // handler enables the menu item.
                if (responseCreateNodePermission.Value && parent_info.Type == (int)NodeTypes.Folder)
				{
					using (CreateFolder_Form create_folder_form = new CreateFolder_Form())
					{
						// Passed by ref and read as the new name once the dialog returns OK.
						string folder_name = "";

						// Get name of new folder
						if (create_folder_form.ShowDialog("Create Folder", "Enter a name for the folder", ref folder_name) == DialogResult.OK)
						{
							// Create folder within Content Server
							
							UploadRequest uploadRequest = new UploadRequest
							{
								ParentId = parent_info.Id,
								Name = folder_name,
								Type = (int)NodeTypes.Folder
							};

							// The request names the parent by ID and sets Type to Folder, so the
							// server creates a folder under the selected node.
							ClientResult<NodesV2ResponseElement> response = await _client.CreateFolderAsync(uploadRequest);

							if (response.Success)
							{
								NodesV2Properties nodeInfo = response.Value.Results.Data.Properties;
								_logger.LogInformation($"Successfully created folder '{folder_name}'. Id={nodeInfo.Id}");

								// The new folder is not inserted directly; the parent's whole
								// child list is reloaded, and sorting places it.
								await RefreshNodeAsync(parent_node);
							}
							else
							{
								ShowClientError(response.ErrorMessage);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Clears and reloads one node's children under a wait cursor; exceptions are logged, not
		/// shown.
		/// </summary>
		private async Task RefreshNodeAsync(TreeNode selected_node)
		{
			UseWaitCursor = true;
			Cursor.Current = Cursors.WaitCursor;
			Folder_TreeView.Enabled = false;

			try
			{
				selected_node.Nodes.Clear();
				await PopulateNodeChildrenAsync(selected_node);
			}
			catch (Exception excep)
			{
				_logger.LogWarning(excep, excep.ToString());
			}
			finally
			{
				Folder_TreeView.Enabled = true;
				UseWaitCursor = false;
				Cursor.Current = Cursors.Default;
			}
		}

		/// <summary>
		/// Containers of any type count as Folder, so a Project container is selectable whenever
		/// SelectableNodeTypes contains Folder, even if Project is not listed.
		/// </summary>
		private bool CanSelectNode(NodesV2Properties node_info)
		{
			bool can_select = false;

			// See if the node is a selectable type.

			if (node_info.Container)
			{
				can_select = _settings.SelectableNodeTypes.Contains(NodeTypes.Folder);
			}
			else
			{
				can_select = _settings.SelectableNodeTypes.Contains((NodeTypes)node_info.Type);
			}

			// Check whether the user has permission to select the node.

			ClientResult<bool> responseSeePermission = Task.Run(async () => {
				return await _client.HasSeePermission(node_info.Id, _currentUserId);
			}).Result;
			if (!responseSeePermission.Success)
			{
				ShowClientError(responseSeePermission.ErrorMessage);
				// A failed check shows the error and reports the node as not selectable.
				return false;
			}
			// Both the type test and the see permission must hold.
			can_select &= responseSeePermission.Value;

			return can_select;
		}

		/// <summary>
		/// Containers are visible whenever Folder is in VisibleNodeTypes; other nodes are compared
		/// by their integer Type.
		/// </summary>
		private bool CanShowNode(NodesV2Properties node_info)
		{
			bool can_show = false;

			if (node_info.Container)
			{
				can_show = _settings.VisibleNodeTypes.Contains(NodeTypes.Folder);
			}
			else
			{
				can_show = _settings.VisibleNodeTypes.Cast<int>().Contains(node_info.Type);

				if (can_show)
				{
					if (node_info.Type == (int)NodeTypes.Document && _settings.FilterFileTypeExt != null)
					{
						// The compare ignores case: a filter of "pdf" shows a document whose
						// TypeName is "PDF" and hides one whose TypeName is "doc".
						can_show = string.Compare(node_info.TypeName, _settings.FilterFileTypeExt, true) == 0;
					}
				}
			}

			if (node_info.Hidden)
			{
				// Hidden status overrides every test above: a hidden node is shown exactly when
				// ShowHiddenItems is true, even if its type is not in VisibleNodeTypes.
				can_show = _settings.ShowHiddenItems;
			}

			return can_show;
		}

		/// <summary>
		/// The function checks the user's permission, gets sub nodes, and adds them to the target node.
		/// </summary>
		/// <param name="target_node">The node to process</param>
		private async Task PopulateNodeChildrenAsync(TreeNode target_node)
		{
			// Test see contents permission.

			NodesV2Properties nodeInfo = (NodesV2Properties)target_node.Tag;

			// Without see-contents permission no children are requested; a failed check shows the
			// error and returns without expanding.
			ClientResult<bool> response = await _client.HasSeeContentsPermission(nodeInfo.Id, _currentUserId);
			if (!response.Success) 
			{
				ShowClientError(response.ErrorMessage);
				return;
			}
			bool can_see_contents = response.Value;

			// Add sub nodes

			if (nodeInfo.Container && can_see_contents)
			{
				_logger.LogInformation("Getting child nodes for folder '{0}'. Id={1}; VolumeId={2}", nodeInfo.Name, nodeInfo.Id, nodeInfo.VolumeId);

                // Children arrive in pages of 50; a failed page shows the error and stops, keeping
                // the items from earlier pages.
                await foreach (ClientResult<NodesBrowseResult2> responseNodeList in _client.GetSubnodes2PaginatedAsync(nodeInfo.Id, 50))
                {
                    if (!responseNodeList.Success)
					{
						ShowClientError(responseNodeList.ErrorMessage);
						break;
					}

					foreach (NodesV2Result item in responseNodeList.Value.Results)
					{
						NodesV2Properties childNodeInfo = item.Data.Properties;
                        
                        // Children are filtered here and get no children of their own until the
                        // user expands them.
                        if (CanShowNode(childNodeInfo))
						{
							TreeNode itemNode = ConstructTreeNode(item.Data.Properties);
							target_node.Nodes.Add(itemNode);
						}
					}
				}
			}

			// Expanding an empty node has no visible effect, so leaves and forbidden folders look
			// unchanged.
			target_node.Expand();
		}

		/// <summary>
		/// A container starts with the "Folder" key, and the switch overrides it by type; a
		/// non-container of a type not listed keeps the empty key.
		/// </summary>
		private TreeNode ConstructTreeNode(NodesV2Properties node_info)
		{
			TreeNode tree_node = new TreeNode();
			string image_key = "";

			if (node_info.Container)
			{
				image_key = "Folder";
			}

			switch ((NodeTypes)node_info.Type)
			{
				case NodeTypes.Folder:
					image_key = "Folder"; break;
				case NodeTypes.Project:
					image_key = "Project"; break;
				case NodeTypes.TransactionBinder:
					image_key = "TransactionBinder"; break;
				case NodeTypes.CategoryFolder:
					image_key = "Folder"; break;
				case NodeTypes.Shortcut:
					image_key = "Folder"; break;
				case NodeTypes.Category:
					image_key = "Category"; break;
				case NodeTypes.WorkflowMap:
					image_key = "Workflow"; break;
				case NodeTypes.Document:
					image_key = "file.ico"; break;
				case NodeTypes.CompoundDocument:
					image_key = "CompoundDocument"; break;
			}

			// For Document type nodes that have a defined type name, use it
			// to get a more specific icon image.

			if (node_info.Type == (int)NodeTypes.Document)
			{
				// An empty TypeName gives "file.ico"; otherwise the key is TypeName plus ".ico",
				// so "pdf" gives "pdf.ico", one of the keys named in InitializeComponent.
				image_key = String.IsNullOrEmpty(node_info.TypeName) ? "file.ico" : (node_info.TypeName + ".ico");
				if (!String.IsNullOrEmpty(node_info.TypeName) &&
					Image_List.Images.ContainsKey(node_info.TypeName + ".ico"))
				{
					image_key = node_info.TypeName + ".ico";
				}
			}

			tree_node.Text = node_info.Name;
			// Every other member reads the node's details back from this Tag.
			tree_node.Tag = node_info;
			tree_node.ImageKey = image_key;
			tree_node.SelectedImageKey = image_key;

			return tree_node;
		}

		private async void Folder_TreeView_MouseClick(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
			{
				// Left clicks fall through; only a right click over a node opens the menu.
				TreeNode clicked_node = Folder_TreeView.GetNodeAt(e.X, e.Y);

				// Popping up the context menu when the mouse is not over
				// any node is problematic so only do it for right clicks
				// over a node.

				if (clicked_node != null)
				{
					Folder_TreeView.SelectedNode = clicked_node;
					NodesV2Properties node_info = (NodesV2Properties)clicked_node.Tag;
					
					// Enable/disable the Create Folder option based on
					// whether the user has permission to create nodes
					// as children.
	
					ClientResult<bool> response = await _client.HasCreateNodePermission(node_info.Id, _currentUserId);
					if (!response.Success)
					{
						ShowClientError(response.ErrorMessage);
						return;
					}
					bool canCreateFolder = response.Value;

					// The same rule as CreateFolderAsync, which checks the permission again before
					// creating.
					NewFolder_MenuItem.Enabled = (node_info.Type == (int)NodeTypes.Folder) && canCreateFolder;

					// The click position is relative to the tree, so it is converted to screen
					// coordinates for Show.
					Node_ContextMenuStrip.Show(Folder_TreeView.PointToScreen(new System.Drawing.Point(e.X, e.Y)));
				}
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			// components is disposed only when present and only on an explicit dispose.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the controls and wires the event handlers above. The Image_List key names set
		/// here are the ones ConstructTreeNode builds, so renaming a key changes which icon a node
		/// gets. ShowPlusMinus is off, which leaves expanding to double-click and space.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(BrowseFolders_Form));
			this.Folder_TreeView = new TreeView();
			this.Image_List = new ImageList();
			this.Node_ContextMenuStrip = new ContextMenuStrip();
			this.NewFolder_MenuItem = new ToolStripMenuItem();
			this.Properties_MenuItem = new ToolStripMenuItem();
			this.OK_Button = new Button();
			this.Cancel_Button = new Button();
			this.Reset_Button = new Button();
			this.Main_GroupBox = new GroupBox();
			this.Buttons_TableLayoutPanel = new TableLayoutPanel();
			this.Node_ContextMenuStrip.SuspendLayout();
			this.Main_GroupBox.SuspendLayout();
			this.Buttons_TableLayoutPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// Folder_TreeView
			// 
			this.Folder_TreeView.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.Buttons_TableLayoutPanel.SetColumnSpan(this.Folder_TreeView, 3);
			this.Folder_TreeView.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Folder_TreeView.FullRowSelect = true;
			this.Folder_TreeView.HideSelection = false;
			this.Folder_TreeView.ImageKey = "file.ico";
			this.Folder_TreeView.ImageList = this.Image_List;
			this.Folder_TreeView.Indent = 24;
			this.Folder_TreeView.ItemHeight = 20;
			this.Folder_TreeView.LineColor = System.Drawing.Color.LightSteelBlue;
			this.Folder_TreeView.Location = new System.Drawing.Point(3, 3);
			this.Folder_TreeView.Name = "Folder_TreeView";
			this.Folder_TreeView.SelectedImageKey = "file.ico";
			this.Folder_TreeView.ShowPlusMinus = false;
			this.Folder_TreeView.Size = new System.Drawing.Size(318, 286);
			this.Folder_TreeView.StateImageList = this.Image_List;
			this.Folder_TreeView.TabIndex = 0;
			this.Folder_TreeView.BeforeCollapse += new TreeViewCancelEventHandler(this.Folder_TreeView_BeforeCollapse);
			this.Folder_TreeView.AfterSelect += new TreeViewEventHandler(this.Folder_TreeView_AfterSelect);
			this.Folder_TreeView.NodeMouseDoubleClick += new TreeNodeMouseClickEventHandler(this.Folder_TreeView_NodeMouseDoubleClick);
			this.Folder_TreeView.KeyPress += new KeyPressEventHandler(this.Folder_TreeView_KeyPress);
			this.Folder_TreeView.MouseClick += new MouseEventHandler(this.Folder_TreeView_MouseClick);
			// 
			// Image_List
			// 
			this.Image_List.ImageStream = ((ImageListStreamer)(resources.GetObject("Image_List.ImageStream")));
			this.Image_List.TransparentColor = System.Drawing.SystemColors.Window;
			this.Image_List.Images.SetKeyName(0, "bz2.ico");
			this.Image_List.Images.SetKeyName(1, "conf.ico");
			this.Image_List.Images.SetKeyName(2, "deb.ico");
			this.Image_List.Images.SetKeyName(3, "doc.ico");
			this.Image_List.Images.SetKeyName(4, "file.ico");
			this.Image_List.Images.SetKeyName(5, "gif.ico");
			this.Image_List.Images.SetKeyName(6, "gz.ico");
			this.Image_List.Images.SetKeyName(7, "htm.ico");
			this.Image_List.Images.SetKeyName(8, "html.ico");
			this.Image_List.Images.SetKeyName(9, "jpeg.ico");
			this.Image_List.Images.SetKeyName(10, "jpg.ico");
			this.Image_List.Images.SetKeyName(11, "odc.ico");
			this.Image_List.Images.SetKeyName(12, "odf.ico");
			this.Image_List.Images.SetKeyName(13, "odg.ico");
			this.Image_List.Images.SetKeyName(14, "odi.ico");
			this.Image_List.Images.SetKeyName(15, "odp.ico");
			this.Image_List.Images.SetKeyName(16, "ods.ico");
			this.Image_List.Images.SetKeyName(17, "pdf.ico");
			this.Image_List.Images.SetKeyName(18, "png.ico");
			this.Image_List.Images.SetKeyName(19, "ppt.ico");
			this.Image_List.Images.SetKeyName(20, "ps.ico");
			this.Image_List.Images.SetKeyName(21, "rpm.ico");
			this.Image_List.Images.SetKeyName(22, "rtf.ico");
			this.Image_List.Images.SetKeyName(23, "swf.ico");
			this.Image_List.Images.SetKeyName(24, "sxc.ico");
			this.Image_List.Images.SetKeyName(25, "sxd.ico");
			this.Image_List.Images.SetKeyName(26, "sxw.ico");
			this.Image_List.Images.SetKeyName(27, "tar.ico");
			this.Image_List.Images.SetKeyName(28, "tgz.ico");
			this.Image_List.Images.SetKeyName(29, "tif.ico");
			this.Image_List.Images.SetKeyName(30, "tiff.ico");
			this.Image_List.Images.SetKeyName(31, "txt.ico");
			this.Image_List.Images.SetKeyName(32, "xls.ico");
			this.Image_List.Images.SetKeyName(33, "xml.ico");
			this.Image_List.Images.SetKeyName(34, "zip.ico");
			this.Image_List.Images.SetKeyName(35, "Category");
			this.Image_List.Images.SetKeyName(36, "Folder");
			this.Image_List.Images.SetKeyName(37, "Workflow");
			this.Image_List.Images.SetKeyName(38, "Classification");
			this.Image_List.Images.SetKeyName(39, "CompoundDocument");
			this.Image_List.Images.SetKeyName(40, "Project");
			this.Image_List.Images.SetKeyName(41, "TransactionBinder");
			// 
			// Node_ContextMenuStrip
			// 
			this.Node_ContextMenuStrip.Items.AddRange(new ToolStripItem[] {
				this.NewFolder_MenuItem,
				this.Properties_MenuItem});
			this.Node_ContextMenuStrip.Name = "Folder_Node_Menu";
			this.Node_ContextMenuStrip.Size = new System.Drawing.Size(135, 48);
			// 
			// NewFolder_MenuItem
			// 
			this.NewFolder_MenuItem.Name = "NewFolder_MenuItem";
			this.NewFolder_MenuItem.Size = new System.Drawing.Size(134, 22);
			this.NewFolder_MenuItem.Text = "New Folder";
			this.NewFolder_MenuItem.Click += new EventHandler(this.NewFolder_MenuItem_Click);
			// 
			// Properties_MenuItem
			// 
			this.Properties_MenuItem.Name = "Properties_MenuItem";
			this.Properties_MenuItem.Size = new System.Drawing.Size(134, 22);
			this.Properties_MenuItem.Text = "Properties";
			this.Properties_MenuItem.Click += new EventHandler(this.Properties_MenuItem_Click);
			// 
			// OK_Button
			// 
			this.OK_Button.Anchor = AnchorStyles.None;
			this.OK_Button.AutoSize = true;
			this.OK_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.OK_Button.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.OK_Button.Location = new System.Drawing.Point(165, 295);
			this.OK_Button.MinimumSize = new System.Drawing.Size(75, 35);
			this.OK_Button.Name = "OK_Button";
			this.OK_Button.Size = new System.Drawing.Size(75, 35);
			this.OK_Button.TabIndex = 1;
			this.OK_Button.Text = "&OK";
			this.OK_Button.UseVisualStyleBackColor = true;
			this.OK_Button.Click += new EventHandler(this.OK_Button_Click);
			// 
			// Cancel_Button
			// 
			this.Cancel_Button.Anchor = AnchorStyles.None;
			this.Cancel_Button.AutoSize = true;
			this.Cancel_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.Cancel_Button.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Cancel_Button.Location = new System.Drawing.Point(246, 295);
			this.Cancel_Button.MinimumSize = new System.Drawing.Size(75, 35);
			this.Cancel_Button.Name = "Cancel_Button";
			this.Cancel_Button.Size = new System.Drawing.Size(75, 35);
			this.Cancel_Button.TabIndex = 2;
			this.Cancel_Button.Text = "&Cancel";
			this.Cancel_Button.UseVisualStyleBackColor = true;
			this.Cancel_Button.Click += new EventHandler(this.Cancel_Button_Click);
			// 
			// Reset_Button
			// 
			this.Reset_Button.Anchor = AnchorStyles.Left;
			this.Reset_Button.AutoSize = true;
			this.Reset_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.Reset_Button.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Reset_Button.Location = new System.Drawing.Point(3, 295);
			this.Reset_Button.MinimumSize = new System.Drawing.Size(75, 35);
			this.Reset_Button.Name = "Reset_Button";
			this.Reset_Button.Size = new System.Drawing.Size(75, 35);
			this.Reset_Button.TabIndex = 3;
			this.Reset_Button.Text = "&Reset";
			this.Reset_Button.UseVisualStyleBackColor = true;
			this.Reset_Button.Click += new EventHandler(this.Reset_Button_Click);
			// 
			// Main_GroupBox
			// 
			this.Main_GroupBox.Controls.Add(this.Buttons_TableLayoutPanel);
			this.Main_GroupBox.Dock = DockStyle.Fill;
			this.Main_GroupBox.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Main_GroupBox.Location = new System.Drawing.Point(6, 6);
			this.Main_GroupBox.Name = "Main_GroupBox";
			this.Main_GroupBox.Size = new System.Drawing.Size(330, 357);
			this.Main_GroupBox.TabIndex = 4;
			this.Main_GroupBox.TabStop = false;
			this.Main_GroupBox.Text = "Browse Content Server";
			// 
			// Buttons_TableLayoutPanel
			// 
			this.Buttons_TableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.Buttons_TableLayoutPanel.ColumnCount = 3;
			this.Buttons_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
			this.Buttons_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
			this.Buttons_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
			this.Buttons_TableLayoutPanel.Controls.Add(this.Cancel_Button, 2, 1);
			this.Buttons_TableLayoutPanel.Controls.Add(this.Folder_TreeView, 0, 0);
			this.Buttons_TableLayoutPanel.Controls.Add(this.OK_Button, 1, 1);
			this.Buttons_TableLayoutPanel.Controls.Add(this.Reset_Button, 0, 1);
			this.Buttons_TableLayoutPanel.Dock = DockStyle.Fill;
			this.Buttons_TableLayoutPanel.Location = new System.Drawing.Point(3, 21);
			this.Buttons_TableLayoutPanel.Margin = new Padding(0);
			this.Buttons_TableLayoutPanel.Name = "Buttons_TableLayoutPanel";
			this.Buttons_TableLayoutPanel.RowCount = 2;
			this.Buttons_TableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
			this.Buttons_TableLayoutPanel.RowStyles.Add(new RowStyle());
			this.Buttons_TableLayoutPanel.Size = new System.Drawing.Size(324, 333);
			this.Buttons_TableLayoutPanel.TabIndex = 4;
			// 
			// BrowseFolders_Form
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(342, 369);
			this.Controls.Add(this.Main_GroupBox);
			this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MinimumSize = new System.Drawing.Size(350, 350);
			this.Name = "BrowseFolders_Form";
			this.Padding = new Padding(6);
			this.ShowInTaskbar = false;
			this.SizeGripStyle = SizeGripStyle.Hide;
			this.Text = "Content Server Browser";
			this.Shown += new EventHandler(this.BrowseFolders_Form_Shown);
			this.Node_ContextMenuStrip.ResumeLayout(false);
			this.Main_GroupBox.ResumeLayout(false);
			this.Buttons_TableLayoutPanel.ResumeLayout(false);
			this.Buttons_TableLayoutPanel.PerformLayout();
			this.ResumeLayout(false);
		}
	}
}

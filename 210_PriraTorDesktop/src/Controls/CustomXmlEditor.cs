/*
 * Edits a custom XML output template as a tree. A CustomXmlNode model held in _fileRoot is
 * mirrored into Xml_TreeView: each tree node's Tag points at its model node, and an element's text
 * value appears as an untagged child node. Templates arrive as packed strings through Initialise
 * or PackedNodes, or are built from a blank document, the current KFI, the default format or an
 * imported XML file; PackedNodes packs the model back out, and Initialise must run before
 * PackedNodes is set. Placeholder menus on the add buttons and the right-click menu are built from
 * the current KFI, and that build is put off while the control is hidden. The tree shows
 * placeholders in long format while the model stores them in short format.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.IO;

using Microsoft.Extensions.Logging;

using PriraTor.Core.Common;
using PriraTor.Core.Settings;
using PriraTor.Configuration.Models;
using PriraTor.Core.Kfis;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Dialogs;
using PriraTor.Desktop.Logging;
using PriraTor.Kfis.Output;
using PriraTor.Xml;
using PriraTor.Core.Text.Placeholders;
using PriraTor.Placeholders;
using PriraTor.Primitives;
using PriraTor.IO;

using AppContext = PriraTor.Core.Common.AppContext;
using PlaceholderConverterFactory = PriraTor.Core.Placeholders.PlaceholderConverterFactory;
using PlaceholderDefinitions = PriraTor.Core.Placeholders.PlaceholderDefinitions;

namespace PriraTor.Desktop.Controls
{
    internal class CustomXmlEditor : UserControl
    {
        /// <summary>
        /// Tooltip texts for the OncePerDocument level item. NodeMouseClick swaps between the two
        /// depending on whether the node offers every process level.
        /// </summary>
        const string CREATE_FILE_TOOLTIP = "Create if the XML file does not exist";
        const string CREATE_WITH_PARENT_TOOLTIP = "Create when the parent item is created";

        /// <summary>
        /// A DocType value is stored with its angle brackets, as in "&lt;!DOCTYPE x&gt;". The tree
        /// shows it with the first and last characters removed, and a label edit puts "&lt;" and
        /// DOCTYPE_TRAILING back.
        /// </summary>
        const string DOCTYPE_LEADING = "<!DOCTYPE ";
        const string DOCTYPE_TRAILING = ">";

        /// <summary>
        /// Foreground colours by node type. The value, attribute and comment colours are also set
        /// on the matching add buttons, so a button and the nodes it creates share a colour.
        /// </summary>
        readonly Color DECLARATION_COLOUR = Color.DarkGray;
        readonly Color ATTRIBUTE_COLOUR = Color.DarkOrange;
        readonly Color VALUE_COLOUR = Color.Blue;
        readonly Color DOCTYPE_COLOUR = Color.Purple;
        readonly Color COMMENT_COLOUR = Color.LightSkyBlue;

        /// <summary>
        /// Root of the model being edited, or null after ClearAll. PackedNodes packs it, export
        /// serialises it, and every import or new action replaces it wholesale before redrawing the
        /// tree.
        /// </summary>
        CustomXmlNode _fileRoot;

        /// <summary>
        /// The right-click menu, built once in Initialise. Its order is: one item per process
        /// level, a separator, one item per action, a separator, then Append and Replace.
        /// </summary>
        ContextMenuStrip _nodeContextMenu;
        /// <summary>
        /// The action and level lists are filled in enum order, so an item's position in its list
        /// doubles as the index into the enum value array that the click handlers use.
        /// </summary>
        List<ToolStripMenuItem> _action_MenuItems;
        ToolStripItem _actionLevelSeparator_MenuItem;
        List<ToolStripMenuItem> _level_MenuItems;
        ToolStripItem _placeholderSeparator_MenuItem;
        ToolStripMenuItem _appendPlaceholder_MenuItem;
        ToolStripMenuItem _replacePlaceholder_MenuItem;

        /// <summary>
        /// Set when the placeholder menus need rebuilding but the control was hidden, or setup was
        /// skipped in Initialise; OnVisibleChanged clears it by running SetupPlaceholders.
        /// </summary>
        bool _placeholderUpdatePending;

        /// <summary>
        /// True while a tree node is being inserted and its Tag is not yet set, so an AfterSelect
        /// raised in that gap is ignored rather than computing button state from an untagged node.
        /// </summary>
        bool _addingToTree;

        /// <summary>
        /// Packed template strings last loaded. LoadFromPackedNodes unpacks them into _fileRoot,
        /// and an empty list clears the editor.
        /// </summary>
        List<string> _packedNodes;
        /// <summary>
        /// Strips the placeholder delimiters from a long-format placeholder to leave a usable name:
        /// a leading "&lt;&lt;" or "&lt;&lt;(" and a trailing ")&gt;&gt;" or "&gt;&gt;" are
        /// removed, so "&lt;&lt;(abc)&gt;&gt;" and "&lt;&lt;abc&gt;&gt;" both become "abc".
        /// </summary>
        readonly Regex _extractNameFromTag = new Regex(@"^<<\(?|\)?>>$", RegexOptions.Compiled);

        /// <summary>
        /// KFI the placeholder menus were last built for. The PackedNodes setter compares it by
        /// reference with CurrentKfi to decide whether the menus need rebuilding.
        /// </summary>
        KfiConfiguration _lastKfi;

        /// <summary>
        /// Supplied by Initialise. CurrentKfi reads through it, so nearly every conversion and menu
        /// build depends on Initialise having run.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        AppContext _appContext;
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        ILogger _logger;
        /// <summary>
        /// Backing field for ReadOnly. It gates label editing, the context menu, the toolstrip and
        /// every add and delete button.
        /// </summary>
        bool _readOnly;

        /// <summary>
        /// True when the latest mouse-down in the tree was a left double click. The BeforeExpand
        /// and BeforeCollapse handlers read it to stop a double click toggling the node it is
        /// editing, and it stays set until the next mouse-down.
        /// </summary>
        bool _doubleClick;

        IContainer components;
        TableLayoutPanel CustomXml_TableLayoutPanel;
        DropDownButton AddElementWithValue_Button;
        DropDownButton AddAttribute_Button;
        DropDownButton AddElement_Button;
        DropDownButton AddValue_Button;
        TreeView Xml_TreeView;
        Button DeleteNode_Button;
        ToolStrip Xml_ToolStrip;
        ToolStripDropDownButton NewXml_ToolStripDropDownButton;
        ToolStripMenuItem ImportXml_ToolStripMenuItem;
        ToolStripMenuItem ImportKfi_ToolStripMenuItem;
        ToolStripMenuItem NewXml_ToolStripMenuItem;
        ToolStripMenuItem CopyFromKFI_MenuItem;
        ToolStripMenuItem ClearAll_MenuItem;
        ToolTip XmlEditor_ToolTip;
        DropDownButton AddComment_Button;
        ToolStripDropDownButton Export_ToolStripButton;
        ToolStripMenuItem ExportWithRawPlaceholders_MenuItem;
        ToolStripMenuItem ExportEscapePlaceholders_MenuItem;
        ToolStripMenuItem ImportDefault_ToolStripMenuItem;

        public CustomXmlEditor()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Getter packs the current model, or returns an empty list when there is none. Setter
        /// stores the list (null becomes empty), reloads the tree, and rebuilds placeholder menus
        /// only if the KFI differs from the one they were last built for.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        internal List<string> PackedNodes
        {
            get {
                if(_fileRoot != null)
                    return CustomXmlNode.Pack(_fileRoot);

                return new List<string>();
            }
            set {
                // Loading converts placeholders through CurrentKfi, which reads _appContext, so
                // the setter refuses to run before Initialise.
                if(_appContext == null)
                    throw new InvalidOperationException("Custom Xml Editor needs Initialise() called before resetting the PackedNodes");
                _packedNodes = value ?? new List<string>();

                LoadFromPackedNodes();

                if((_appContext != null) && (_lastKfi != CurrentKfi))
                    SetupPlaceholders();
            }
        }

        /// <summary>
        /// Evaluated on every access, so conversions and menu builds always use whatever KFI the
        /// settings hold at that moment rather than a cached one.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        KfiConfiguration CurrentKfi => SettingsUtil.CurrentKfi(_appContext);

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        internal bool CopyFromKfiVisible { get; private set; }

        /// <summary>
        /// Passed to the KFI-based builder when the template is created from the KFI.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        internal bool UseMultiDocumentStructure { get; set; }

        /// <summary>
        /// The setter only reapplies enabled states when the value actually changes.
        /// </summary>
        [DefaultValue(typeof(bool), "false")]
        public bool ReadOnly
        {
            get => _readOnly;
            set {
                if(_readOnly != value)
                {
                    _readOnly = value;

                    ApplyReadonlyState();
                }
            }
        }

        /// <summary>
        /// Wires the control to its context and builds everything that depends on it: the toolbar
        /// image, the right-click menu, the tree's icon list and the initial tree from
        /// packed_nodes. It also sets the Copy from KFI item's visibility and enabled state.
        /// Placeholder menus are built now only when skip_placeholder_setup is false; otherwise
        /// they wait for the control to become visible. It returns true on every path that
        /// completes.
        /// </summary>
        internal bool Initialise(AppContext app_context, ILogger logger, bool copy_from_kfi_visible, List<string> packed_nodes = null, bool skip_placeholder_setup = true)
        {
            _appContext = app_context;
            _logger = logger;
            CopyFromKfiVisible = copy_from_kfi_visible;
            _packedNodes = packed_nodes ?? new List<string>();

            ResourceLoader resource_loader = new ResourceLoader();

            NewXml_ToolStripDropDownButton.Image = Image.FromStream(resource_loader.GetResourceStream("PriraTor.Desktop.Resources.Bitmaps.Asterisk.png"));

            _nodeContextMenu = new ContextMenuStrip();

            // Menu items are created in the same order as these arrays, which keeps their
            // positions aligned with the arrays that the click and right-click handlers index.
            CustomXmlActions[] actions = (CustomXmlActions[])Enum.GetValues(typeof(CustomXmlActions));
            XmlProcessLevel[] levels = (XmlProcessLevel[])Enum.GetValues(typeof(XmlProcessLevel));
            _level_MenuItems = levels.Select(level => (ToolStripMenuItem)_nodeContextMenu.Items.Add(CustomXmlNode.XmlProcessLevelToString(level), null, SetNodeProcessLevel_Click)).ToList();
            _actionLevelSeparator_MenuItem = _nodeContextMenu.Items.Add("-");
            _action_MenuItems = actions.Select(action => (ToolStripMenuItem)_nodeContextMenu.Items.Add(CustomXmlNode.CustomXmlActionToString(action), null, SetNodeAction_Click)).ToList();

            // The batch and import-session levels keep menu items so positions stay aligned with
            // the enum array, but they are hidden from the user.
            _level_MenuItems[Array.IndexOf(levels, XmlProcessLevel.OncePerBatch)].Visible = false;
            _level_MenuItems[Array.IndexOf(levels, XmlProcessLevel.OncePerImportSession)].Visible = false;
            _level_MenuItems[Array.IndexOf(levels, XmlProcessLevel.OncePerDocument)].ToolTipText = CREATE_FILE_TOOLTIP;
            _level_MenuItems[Array.IndexOf(levels, XmlProcessLevel.OncePerPage)].ToolTipText = "Apply during the document phase";
            _level_MenuItems[Array.IndexOf(levels, XmlProcessLevel.OncePerLineItem)].ToolTipText = "Apply during the Line Items phase";

            // Tooltips are set by position, so they describe create, append and replace only while
            // the actions enumerate in that order.
            _action_MenuItems[0].ToolTipText = "Only create if the item does not already exist or if the parent item is created";
            _action_MenuItems[1].ToolTipText = "Always append a new xml element or a create if it doesn't exist";
            _action_MenuItems[2].ToolTipText = "Always replace the existing xml item or a create if it doesn't exist";

            // Append and Replace start empty; SetupContextMenuPlaceholders fills their submenus
            // with placeholders.
            _placeholderSeparator_MenuItem = _nodeContextMenu.Items.Add("-");
            _appendPlaceholder_MenuItem = (ToolStripMenuItem)_nodeContextMenu.Items.Add("Append");
            _replacePlaceholder_MenuItem = (ToolStripMenuItem)_nodeContextMenu.Items.Add("Replace");

            // The check margin shows which level and action the clicked node currently has; there
            // are no item images.
            _nodeContextMenu.ShowCheckMargin  = true;
            _nodeContextMenu.ShowImageMargin = false;

            // The image list's order defines the icon indexes that ApplyIconToTreeNode computes.
            Xml_TreeView.ImageList = LoadActionIcons(resource_loader);

            LoadFromPackedNodes();

            EnableNodeButtons();

            AddValue_Button.ForeColor = VALUE_COLOUR;
            AddAttribute_Button.ForeColor = ATTRIBUTE_COLOUR;
            AddComment_Button.ForeColor = COMMENT_COLOUR;

            CopyFromKFI_MenuItem.Visible = CopyFromKfiVisible;
            // Copy from KFI is enabled only when at least one enabled index file uses a custom
            // format, is XML and has a non-empty XmlFormat; CopyFromKFI_MenuItem_Click applies the
            // same test.
            if(CopyFromKfiVisible)
            {
                CopyFromKFI_MenuItem.Enabled = KfiOutputUtil.EnabledIndexFiles(CurrentKfi).Any(f => f.UseCustomFormat && (f.FileType == IndexFileTypes.Xml) && ((f.XmlFormat?.Count ?? 0) > 0));
            }

            // When deferring, the current KFI is still recorded, so a PackedNodes set for the same
            // KFI does not rebuild early; the pending flag makes OnVisibleChanged do the build
            // instead.
            if(skip_placeholder_setup)
            {
                _placeholderUpdatePending = true;
                _lastKfi = CurrentKfi;
            } else {
                SetupPlaceholders();
            }

            return true;
        }

        /// <summary>
        /// Loads the tree icons in a fixed order: index 0 is the diamond, then three icons per
        /// level (batch, document, item), each in create, append, replace order.
        /// ApplyIconToTreeNode relies on that layout.
        /// </summary>
        private ImageList LoadActionIcons(ResourceLoader resource_loader)
        {
            string[] resource_names =
            {
                "PriraTor.Desktop.Resources.Bitmaps.Diamond.png",
                "PriraTor.Desktop.Resources.Bitmaps.BatchCreate.bmp",
                "PriraTor.Desktop.Resources.Bitmaps.BatchAppend.bmp",
                "PriraTor.Desktop.Resources.Bitmaps.BatchReplace.bmp",
                "PriraTor.Desktop.Resources.Bitmaps.DocumentCreate.bmp",
                "PriraTor.Desktop.Resources.Bitmaps.DocumentAppend.bmp",
                "PriraTor.Desktop.Resources.Bitmaps.DocumentReplace.bmp",
                "PriraTor.Desktop.Resources.Bitmaps.ItemCreate.bmp",
                "PriraTor.Desktop.Resources.Bitmaps.ItemAppend.bmp",
                "PriraTor.Desktop.Resources.Bitmaps.ItemReplace.bmp"
            };

            ImageList action_icons = new ImageList();
            foreach(string resource_name in resource_names)
            {
                action_icons.Images.Add(Image.FromStream(resource_loader.GetResourceStream(resource_name)));
            }

            return action_icons;
        }

        /// <summary>
        /// Performs a placeholder rebuild that was put off while the control was hidden, as soon as
        /// it becomes visible.
        /// </summary>
        protected override void OnVisibleChanged(EventArgs e)
        {
            if(Visible && _placeholderUpdatePending)
            {
                SetupPlaceholders();
            }

            base.OnVisibleChanged(e);
        }

        /// <summary>
        /// Sets the clicked node's action from the menu item's position in _action_MenuItems, cast
        /// straight to CustomXmlActions. That cast holds only while the enum's values run from zero
        /// in menu order.
        /// </summary>
        void SetNodeAction_Click(object sender, EventArgs e)
        {
            try
            {
                CustomXmlNode custom_xml_node = GetCustomXmlNodeFromTreeNode(Xml_TreeView.SelectedNode);
                custom_xml_node.Action = (CustomXmlActions)_action_MenuItems.IndexOf((ToolStripMenuItem)sender);
                // A value node has no Tag and shares its parent element's settings, so the icon is
                // redrawn on the parent element instead.
                if((Xml_TreeView.SelectedNode.Tag == null) && (Xml_TreeView.SelectedNode.Parent != null))
                    ApplyIconToTreeNode(Xml_TreeView.SelectedNode.Parent, custom_xml_node);
                else
                    ApplyIconToTreeNode(Xml_TreeView.SelectedNode, custom_xml_node);
            }
            catch(Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
            }
        }

        /// <summary>
        /// Sets the process level from the menu item's position. The level is looked up in the enum
        /// value array rather than cast, because level values are flags, not positions.
        /// </summary>
        void SetNodeProcessLevel_Click(object sender, EventArgs e)
        {
            try
            {
                CustomXmlNode custom_xml_node = GetCustomXmlNodeFromTreeNode(Xml_TreeView.SelectedNode);
                XmlProcessLevel[] levels = (XmlProcessLevel[])Enum.GetValues(typeof(XmlProcessLevel));
                custom_xml_node.ProcessLevel = levels[_level_MenuItems.IndexOf((ToolStripMenuItem)sender)];

                // MakeValid runs before the icon is redrawn, so the icon reflects whatever state
                // the node is left in.
                custom_xml_node.MakeValid();

                if((Xml_TreeView.SelectedNode.Tag == null) && (Xml_TreeView.SelectedNode.Parent != null))
                    ApplyIconToTreeNode(Xml_TreeView.SelectedNode.Parent, custom_xml_node);
                else
                    ApplyIconToTreeNode(Xml_TreeView.SelectedNode, custom_xml_node);
            }
            catch(Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
            }
        }

        /// <summary>
        /// Rewrites an existing tree node's text from its model node after the model changes, using
        /// the same text rules as AddTreeNodeFromCustomXmlNode. For an element, it also updates the
        /// first untagged child, which is the value node; if the element has no value node, none is
        /// created.
        /// </summary>
        void RefreshTreeNodeFromCustomXmlNode(TreeNode treenode, CustomXmlNode custom_xml_node)
        {
            switch(custom_xml_node.Type)
            {
                case CustomXmlNodeTypes.Attribute:
                    treenode.Text = custom_xml_node.Name + "='" + ConvertPlaceholdersToLongFormat(custom_xml_node.Value) + "'";
                    break;
                case CustomXmlNodeTypes.Declaration:
                    treenode.Text = ConvertPlaceholdersToLongFormat(custom_xml_node.Value);
                    break;
                case CustomXmlNodeTypes.Element:
                case CustomXmlNodeTypes.Schema:
                    treenode.Text = ConvertPlaceholdersToLongFormat(custom_xml_node.Name);
                    TreeNode value_node = treenode.Nodes.Cast<TreeNode>().FirstOrDefault(node => node.Tag == null);
                    if(value_node != null)
                        value_node.Text = ConvertPlaceholdersToLongFormat(custom_xml_node.Value ?? string.Empty);
                    break;
                case CustomXmlNodeTypes.Comment:
                    treenode.Text = ConvertPlaceholdersToLongFormat(custom_xml_node.Value);
                    break;
                case CustomXmlNodeTypes.DocType:
                    // Example: a stored value of "<!DOCTYPE html>" passes both tests and shows as
                    // "!DOCTYPE html". A value lacking either end is shown unchanged.
                    string the_value = custom_xml_node.Value;
                    if( the_value.StartsWith(DOCTYPE_LEADING, StringComparison.InvariantCultureIgnoreCase) &&
                        the_value.EndsWith(DOCTYPE_TRAILING) )
                    {
                        the_value = the_value.Substring(1, the_value.Length - 2);
                    }
                    treenode.Text = ConvertPlaceholdersToLongFormat(the_value);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Creates a tree node for one model node (not its children), sets its text and colour by
        /// type, links it through Tag, adds a value child for elements that have a value, and sets
        /// its icon. It returns the new node so callers can add children under it.
        /// </summary>
        TreeNode AddTreeNodeFromCustomXmlNode(TreeNodeCollection treenode_collection, CustomXmlNode custom_xml_node)
        {
            string node_text = string.Empty;
            switch(custom_xml_node.Type)
            {
                case CustomXmlNodeTypes.Attribute:
                    node_text = custom_xml_node.Name + "='" + ConvertPlaceholdersToLongFormat(custom_xml_node.Value) + "'";
                    break;
                case CustomXmlNodeTypes.Declaration:
                    node_text = ConvertPlaceholdersToLongFormat(custom_xml_node.Value);
                    break;
                case CustomXmlNodeTypes.Element:
                case CustomXmlNodeTypes.Schema:
                    node_text = ConvertPlaceholdersToLongFormat(custom_xml_node.Name);
                    break;
                case CustomXmlNodeTypes.Comment:
                    node_text = ConvertPlaceholdersToLongFormat(custom_xml_node.Value);
                    break;
                case CustomXmlNodeTypes.DocType:
                    // Same DocType trimming as in RefreshTreeNodeFromCustomXmlNode, applied before
                    // placeholder conversion.
                    node_text = custom_xml_node.Value;
                    if( node_text.StartsWith(DOCTYPE_LEADING, StringComparison.InvariantCultureIgnoreCase) &&
                        node_text.EndsWith(DOCTYPE_TRAILING) )
                    {
                        node_text = node_text.Substring(1, node_text.Length - 2);
                    }
                    node_text = ConvertPlaceholdersToLongFormat(node_text);
                    break;
            }

            // The Tag is set only after Add returns, so AfterSelect is suppressed for that window.
            _addingToTree = true;
            TreeNode new_treenode = treenode_collection.Add(node_text);
            new_treenode.Tag = custom_xml_node;
            _addingToTree = false;

            switch(custom_xml_node.Type)
            {
                case CustomXmlNodeTypes.Attribute:
                    new_treenode.ForeColor = ATTRIBUTE_COLOUR;
                    break;
                case CustomXmlNodeTypes.Declaration:
                    new_treenode.ForeColor = DECLARATION_COLOUR;
                    break;
                case CustomXmlNodeTypes.Element:
                case CustomXmlNodeTypes.Schema:
                    // The value child is added after the element node exists and is tagged, and it
                    // stays untagged itself, which is how the rest of the control recognises value
                    // nodes.
                    AddElementValueTreeNode(new_treenode, custom_xml_node);
                    break;
                case CustomXmlNodeTypes.Comment:
                    new_treenode.ForeColor = COMMENT_COLOUR;
                    break;
                case CustomXmlNodeTypes.DocType:
                    new_treenode.ForeColor = DOCTYPE_COLOUR;
                    break;
            }

            ApplyIconToTreeNode(new_treenode, custom_xml_node);

            return new_treenode;
        }

        /// <summary>
        /// Adds an untagged, value-coloured child showing the element's value in long format and
        /// returns the element node. With a null or empty value it adds nothing and returns null.
        /// </summary>
        TreeNode AddElementValueTreeNode(TreeNode element_treenode, CustomXmlNode custom_xml_node)
        {
            if(!string.IsNullOrEmpty(custom_xml_node.Value))
            {
                _addingToTree = true;
                element_treenode.Nodes.Add(ConvertPlaceholdersToLongFormat(custom_xml_node.Value)).ForeColor = VALUE_COLOUR;
                _addingToTree = false;
                return element_treenode;
            }
            return null;
        }

        /// <summary>
        /// Builds a fresh converter from CurrentKfi on each call; the long form is what the tree
        /// and placeholder menu Tags hold.
        /// </summary>
        string ConvertPlaceholdersToLongFormat(string value)
        {
            return PlaceholderConverterFactory.CreateLongFormatConverter(CurrentKfi, _logger).Convert(value);
        }

        /// <summary>
        /// The inverse conversion, applied to user-entered text before it is stored in the model.
        /// </summary>
        string ConvertPlaceholdersToShortFormat(string value)
        {
            return PlaceholderConverterFactory.CreateShortFormatConverter(CurrentKfi, _logger).Convert(value);
        }

        /// <summary>
        /// Rebuilds the whole tree from a root. Top-level nodes shown are: a leading declaration,
        /// every comment, the first DocType and the first Schema, with children under the latter
        /// three. Top-level nodes of other types are not shown.
        /// </summary>
        void LoadNodeActionsToTreeView(CustomXmlNode file_root)
        {
            Xml_TreeView.Nodes.Clear();
            Xml_TreeView.ShowRootLines = false; // Bug in TreeView requires that we DO NOT set ShowRootLines = true during AddTreeNodeFromCustomXmlNode with a tag (as our lower level designations) else we can't set them to non-root later

            // The declaration is shown only if it is the first top-level node and at least one
            // other node follows it. It is added without its children.
            if( (file_root.Nodes.Count > 1) &&
                (file_root.Nodes[0].Type == CustomXmlNodeTypes.Declaration) )
            {
                AddTreeNodeFromCustomXmlNode(Xml_TreeView.Nodes, file_root.Nodes[0]);
            }

            // These flags keep a second DocType or Schema at the top level out of the tree.
            bool schema_added = false;
            bool doctype_added = false;

            foreach(CustomXmlNode custom_xml_node in file_root.Nodes)
            {
                switch(custom_xml_node.Type)
                {
                    case CustomXmlNodeTypes.Comment:
                        AddXmlNodeToTreeView(Xml_TreeView.Nodes, custom_xml_node);
                        break;
                    case CustomXmlNodeTypes.DocType:
                        if(!doctype_added)
                        {
                            AddXmlNodeToTreeView(Xml_TreeView.Nodes, custom_xml_node);
                            doctype_added = true;
                        }
                        break;
                    case CustomXmlNodeTypes.Schema:
                        if(!schema_added)
                        {
                            AddXmlNodeToTreeView(Xml_TreeView.Nodes, custom_xml_node);
                            schema_added = true;
                        }
                        break;
                }
            }

            // Expands everything so nested elements, attributes and values are visible straight
            // after a load.
            Xml_TreeView.ExpandAll();
        }

        /// <summary>
        /// Adds a model node and then recurses through its children, depth first, so the tree
        /// mirrors the model's order.
        /// </summary>
        void AddXmlNodeToTreeView(TreeNodeCollection parent_nodes, CustomXmlNode xml_node)
        {
            TreeNode new_node = AddTreeNodeFromCustomXmlNode(parent_nodes, xml_node);

            foreach(CustomXmlNode child_node in xml_node.Nodes)
                AddXmlNodeToTreeView(new_node.Nodes, child_node);
        }

        /// <summary>
        /// Label editing starts only from a double click. LabelEdit is set from the read-only state
        /// at that moment, and an edit already in progress is not restarted.
        /// </summary>
        void Xml_TreeView_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            Xml_TreeView.LabelEdit = !_readOnly;

            if(!_readOnly && !e.Node.IsEditing)
            {
                e.Node.BeginEdit();
            }
        }

        /// <summary>
        /// While a left double click is in progress, expand and collapse requests carrying these
        /// actions are cancelled, so double-clicking to edit a label does not fold the node away.
        /// </summary>
        void Xml_TreeView_BeforeCollapse(object sender, TreeViewCancelEventArgs e)
        {
            if(_doubleClick && e.Action == TreeViewAction.Collapse)
            {
                e.Cancel = true;
            }
        }

        void Xml_TreeView_BeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
            if(_doubleClick && e.Action == TreeViewAction.Expand)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Recorded on every mouse-down so the flag is cleared by the next single click.
        /// </summary>
        void Xml_TreeView_MouseDown(object sender, MouseEventArgs e)
        {
            _doubleClick = (e.Clicks > 1) && (e.Button == MouseButtons.Left);
        }

        /// <summary>
        /// Writes an edited label back into the model, according to the edited node's type; an
        /// untagged value node writes to its parent element's value. Exceptions are logged and the
        /// edit is otherwise left in the tree.
        /// </summary>
        void Xml_TreeView_AfterLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            try 
            {
                // A null label means the edit was cancelled or the text did not change, so the
                // model is left alone.
                if(e.Label == null) return;

                CustomXmlNode xml_node = e.Node.Tag as CustomXmlNode;
                string new_label = e.Label;

                // Remove any line feeds
                if( new_label.Contains('\n') ||
                    new_label.Contains('\r') )
                {
                    new_label = new_label.Replace("\n", string.Empty);
                    new_label = Regex.Replace(new_label, @"^\n+|\n+$", string.Empty);
                    new_label = new_label.Replace("\n", string.Empty);
                    // Setting the text here replaces the label with the cleaned text.
                    e.Node.Text = new_label;
                }
 
                if(xml_node != null)
                {
                    switch(xml_node.Type)
                    {
                        case CustomXmlNodeTypes.Element:
                        case CustomXmlNodeTypes.Schema:
                            // Element names and declaration values are stored as typed, without
                            // short-format conversion.
                            xml_node.Name = new_label;
                            break;
                        case CustomXmlNodeTypes.Declaration:
                            xml_node.Value = new_label;
                            break;
                        case CustomXmlNodeTypes.Comment:
                            xml_node.Value = ConvertPlaceholdersToShortFormat(new_label);
                            break;
                        case CustomXmlNodeTypes.DocType:
                            // Restores the brackets the tree display removed, so editing "!DOCTYPE
                            // html" stores "<!DOCTYPE html>".
                            xml_node.Value = "<" + new_label + DOCTYPE_TRAILING;
                            break;
                        case CustomXmlNodeTypes.Attribute:
                            // Example: "id='x'" splits at the first '=' into "id" and "'x'"; the
                            // quoted part is longer than 2, so its first and last characters are
                            // cut to give "x". "id=''" stores an empty value. Text with no '='
                            // leaves the model unchanged, though the tree keeps the typed text.
                            string[] split = new_label.Split(new char[]{ '=' }, 2);
                            if(split.Length != 2)
                                break;
                            xml_node.Name = split[0];
                            if(split[1].Length > 2)
                            {
                                xml_node.Value = ConvertPlaceholdersToShortFormat(split[1].Substring(1, split[1].Length - 2));
                            } else {
                                xml_node.Value = string.Empty;
                            }
                            break;
                        default:
                            break;
                    }
                } else if((e.Node.Parent != null) && ((xml_node = e.Node.Parent.Tag as CustomXmlNode) != null)) {
                    if((xml_node.Type == CustomXmlNodeTypes.Element) || (xml_node.Type == CustomXmlNodeTypes.Schema))
                    {
                        xml_node.Value = ConvertPlaceholdersToShortFormat(new_label);
                    }
                }
            }
            catch(Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
            }
        }

        void AddElement_Button_Click(object sender, EventArgs e)
        {
            // Adds an empty element named "name". The default name and value strings used by these
            // buttons are what ReplacePlaceholder_MenuItem_Click looks for when deciding to
            // replace a name.
            AddNewItem(CustomXmlNodeTypes.Element, "name", string.Empty);
        }

        void AddValue_Button_Click(object sender, EventArgs e)
        {
            // An empty name tells AddNewItem to set the selected element's value instead of adding
            // a child.
            AddNewItem(CustomXmlNodeTypes.Element, string.Empty, "value");
        }

        void AddElementWithValue_Button_Click(object sender, EventArgs e)
        {
            AddNewItem(CustomXmlNodeTypes.Element, "name", "value");
        }

        void AddAttribute_Button_Click(object sender, EventArgs e)
        {
            AddNewItem(CustomXmlNodeTypes.Attribute, "attribute", "value");
        }

        void AddComment_Button_Click(object sender, EventArgs e)
        {
            AddNewItem(CustomXmlNodeTypes.Comment, string.Empty, "comment");
        }

        /// <summary>
        /// Adds a child attribute, comment or element under the selected element or schema, or sets
        /// that element's value when the type is Element with an empty name. It returns true on
        /// success. Any other selection is logged and returns false, while having no selection
        /// warns the user.
        /// </summary>
        bool AddNewItem(CustomXmlNodeTypes item_type, string item_name, string item_value)
        {
            try
            {
                if(Xml_TreeView.SelectedNode == null)
                {
                    LoggingNotification.LogWarningAndShowUser("Please select an item to add to", "Nothing Selected");
                    return false;
                }

                CustomXmlNode selected_xml_node = Xml_TreeView.SelectedNode.Tag as CustomXmlNode;

                if(selected_xml_node != null)
                {
                    if( (selected_xml_node.Type == CustomXmlNodeTypes.Element) ||
                        (selected_xml_node.Type == CustomXmlNodeTypes.Schema) )
                    {
                        switch(item_type)
                        {
                            case CustomXmlNodeTypes.Attribute:
                            case CustomXmlNodeTypes.Comment:
                            // The when clauses split Element by name: a named element becomes a
                            // new child node, while an unnamed one is treated as a value.
                            case CustomXmlNodeTypes.Element when !string.IsNullOrEmpty(item_name):
                                // The name is passed through CleanNodeName with "_" before use;
                                // for comments the name is empty.
                                item_name = SimpleXmlNode.CleanNodeName(item_name, "_");
                                // New nodes start at OncePerDocument with CreateIfNotExists and
                                // record the selected node as parent, so DeleteItem can later
                                // remove them from it.
                                CustomXmlNode new_xml_node = new CustomXmlNode(item_type, item_name, item_value, XmlProcessLevel.OncePerDocument, CustomXmlActions.CreateIfNotExists, selected_xml_node);
                                selected_xml_node.Nodes.Add(new_xml_node);
                                AddTreeNodeFromCustomXmlNode(Xml_TreeView.SelectedNode.Nodes, new_xml_node);
                                break;
                            case CustomXmlNodeTypes.Element when string.IsNullOrEmpty(item_name):
                                // Overwrites any existing value in the model; the AddValue button
                                // is disabled while a value exists.
                                selected_xml_node.Value = item_value;
                                AddElementValueTreeNode(Xml_TreeView.SelectedNode, selected_xml_node);
                                break;
                            default:
                                _logger.LogWarning("Unknown item to add");
                                return false;
                        }
                        // Expands the selection so the added child or value is visible at once.
                        Xml_TreeView.SelectedNode.ExpandAll();
                        return true;
                    }
                }
                _logger.LogWarning("Selected item is not an element and can't be added to");
            }
            catch(Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
            }
            return false;
        }

        /// <summary>
        /// Deletes the selected item from both model and tree. A tagged node is removed from its
        /// parent's children, while an untagged value node is deleted by blanking its parent
        /// element's value. A tagged node without a model parent cannot be removed, and the user is
        /// warned instead. Returns true when a tree node was removed.
        /// </summary>
        bool DeleteItem()
        {
            try
            {
                if(Xml_TreeView.SelectedNode == null)
                {
                    LoggingNotification.LogWarningAndShowUser("Please select an item to delete", "Nothing Selected");
                    return false;
                }

                CustomXmlNode xml_node = Xml_TreeView.SelectedNode.Tag as CustomXmlNode;
                TreeNode delete_node = null;

                if(xml_node != null)
                {
                    // Top-level nodes have no model parent, so they fall through to the warning.
                    if(xml_node.Parent != null)
                    {
                        xml_node.Parent.Nodes.Remove(xml_node);
                        delete_node = Xml_TreeView.SelectedNode;
                    }
                } else if(Xml_TreeView.SelectedNode.Parent != null) {
                    xml_node = Xml_TreeView.SelectedNode.Parent.Tag as CustomXmlNode;
                    if(xml_node != null)
                    {
                        // Blank the parent's value instead of having to remove the node
                        xml_node.Value = string.Empty;
                        delete_node = Xml_TreeView.SelectedNode;
                    }
                }

                // The tree node is removed only after the model change, so the two stay in step.
                if(delete_node != null)
                {
                    delete_node.Remove();
                    return true;
                }

                LoggingNotification.LogWarningAndShowUser("Unable to delete item", "Error Deleting");
            }
            catch(Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
            }
            return false;
        }

        void DeleteNode_Button_Click(object sender, EventArgs e)
        {
            DeleteItem();
        }

        /// <summary>
        /// Right-click selects the clicked node, then prepares and shows the context menu for it.
        /// The checks and enabled states of the level and action items are recomputed from the node
        /// each time. Nothing is shown in read-only mode, although the node is still selected.
        /// </summary>
        void Xml_TreeView_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            if(e.Button == MouseButtons.Right)
            {
                // Selecting first makes the menu handlers, which all read SelectedNode, act on the
                // node that was clicked.
                Xml_TreeView.SelectedNode = e.Node;

                if(_readOnly) return;

                // Resolves a value node to its parent element, so the menu shows the element's
                // settings.
                CustomXmlNode xml_node = GetCustomXmlNodeFromTreeNode(Xml_TreeView.SelectedNode);

                CustomXmlActions[] actions = (CustomXmlActions[])Enum.GetValues(typeof(CustomXmlActions));
                for(int ci = 0; ci < actions.Length; ++ci)
                {
                    _action_MenuItems[ci].Checked = (xml_node.Action == actions[ci]);
                    // CreateIfNotExists is enabled at every level; other actions are enabled only
                    // when the level is neither OncePerBatch nor OncePerDocument. Attributes never
                    // get AppendNew. Example: an attribute at OncePerPage gets create and replace
                    // but not append, and an element at OncePerDocument gets create only.
                    _action_MenuItems[ci].Enabled = ((actions[ci] == CustomXmlActions.CreateIfNotExists) ||
                                                        ((xml_node.ProcessLevel != XmlProcessLevel.OncePerBatch) && (xml_node.ProcessLevel != XmlProcessLevel.OncePerDocument)))
                                                    && ((xml_node.Type != CustomXmlNodeTypes.Attribute)
                                                        || (actions[ci] != CustomXmlActions.AppendNew)
                                                        );
                }

                XmlProcessLevel avaliable_levels = xml_node.AvailableProcessLevels;
                // The sum of every defined level value is compared with the node's available
                // levels; with flag values this equals the value that has every level set, so
                // all_levels is true only when the node offers every level.
                bool all_levels = ((int)avaliable_levels == Enum.GetValues(typeof(XmlProcessLevel)).Cast<int>().Sum());
                XmlProcessLevel[] levels = (XmlProcessLevel[])Enum.GetValues(typeof(XmlProcessLevel));
                for(int level_index = 0; level_index < levels.Length; ++level_index)
                {
                    _level_MenuItems[level_index].Enabled = avaliable_levels.HasFlag(levels[level_index]);
                    _level_MenuItems[level_index].Checked = (xml_node.ProcessLevel == levels[level_index]);
                    // When not every level is available, the OncePerDocument item is relabelled to
                    // mean creation along with the parent rather than creation of the file.
                    if(levels[level_index] == XmlProcessLevel.OncePerDocument)
                    {
                        if(all_levels)
                        {
                            _level_MenuItems[level_index].Text = CustomXmlNode.XmlProcessLevelToString(XmlProcessLevel.OncePerDocument);
                            _level_MenuItems[level_index].ToolTipText = CREATE_FILE_TOOLTIP;
                        } else {
                            _level_MenuItems[level_index].Text = "(create with parent)";
                            _level_MenuItems[level_index].ToolTipText = CREATE_WITH_PARENT_TOOLTIP;
                        }
                    }
                }

                // Placeholder append and replace are disabled for declarations. The handlers
                // themselves also ignore declaration and DocType nodes.
                _appendPlaceholder_MenuItem.Enabled = xml_node.Type != CustomXmlNodeTypes.Declaration;
                _replacePlaceholder_MenuItem.Enabled = xml_node.Type != CustomXmlNodeTypes.Declaration;

                _nodeContextMenu.Show(Cursor.Position);
            }
        }

        /// <summary>
        /// Returns the node's own model node, or for an untagged value node its parent's model
        /// node; returns null if neither has one.
        /// </summary>
        CustomXmlNode GetCustomXmlNodeFromTreeNode(TreeNode tree_node)
        {
            CustomXmlNode custom_xml_node = tree_node.Tag as CustomXmlNode;

            if(custom_xml_node == null && tree_node.Parent != null)
                custom_xml_node = tree_node.Parent.Tag as CustomXmlNode;

            return custom_xml_node;
        }

        /// <summary>
        /// Picks the icon from level and action using LoadActionIcons' layout: import session
        /// starts at 1, page at 4, line item at 7, then append adds 1 and replace adds 2. Example:
        /// OncePerLineItem with OverwriteExisting gives 7 + 2 = 9, ItemReplace.bmp. Any other level
        /// gets the diamond at 0, whatever the action. The same index is used when selected, and
        /// the method returns true.
        /// </summary>
        bool ApplyIconToTreeNode(TreeNode tree_node, CustomXmlNode custom_xml_node)
        {
            int image_index = 0;
            switch(custom_xml_node.ProcessLevel)
            {
                case XmlProcessLevel.OncePerImportSession:
                    image_index = 1;
                    break;
                case XmlProcessLevel.OncePerPage:
                    image_index = 4;
                    break;
                case XmlProcessLevel.OncePerLineItem:
                    image_index = 7;
                    break;
                default:
                    image_index = 0;
                    break;
            }

            if(image_index != 0)
            {
                if(custom_xml_node.Action == CustomXmlActions.AppendNew)
                {
                    image_index += 1;
                } else if(custom_xml_node.Action == CustomXmlActions.OverwriteExisting) {
                    image_index += 2;
                }
            }
            
            tree_node.ImageIndex = image_index;
            tree_node.SelectedImageIndex = image_index;

            return true;
        }

        /// <summary>
        /// Ignored while a node is being inserted, because its Tag may still be null.
        /// </summary>
        void Xml_TreeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            if(_addingToTree) return;

            EnableNodeButtons(); // Done on AfterSelect, as we need to know the selected node to disable 'add' buttons when a value exists
        }

        /// <summary>
        /// Recomputes the add and delete buttons from the selection and the read-only state. Adding
        /// needs a selected element or schema, and AddValue additionally needs that element to have
        /// no value yet. Delete is enabled for elements, attributes, comments and value nodes under
        /// them, never for schemas, declarations or DocTypes.
        /// </summary>
        void EnableNodeButtons()
        {
            CustomXmlNode xml_node = null;
            if(Xml_TreeView.SelectedNode != null)
            {
                xml_node = Xml_TreeView.SelectedNode.Tag as CustomXmlNode;
            }

            bool can_add_new = (!_readOnly && (xml_node != null) &&
                                    ((xml_node.Type == CustomXmlNodeTypes.Element) ||
                                     (xml_node.Type == CustomXmlNodeTypes.Schema)
                                    )
                                );
            bool value_exists = (!_readOnly && (xml_node != null) && (!string.IsNullOrEmpty(xml_node.Value)));

            AddAttribute_Button.Enabled = can_add_new;
            AddComment_Button.Enabled = can_add_new;
            AddElement_Button.Enabled = can_add_new;
            AddElementWithValue_Button.Enabled = can_add_new;

            AddValue_Button.Enabled = can_add_new && !value_exists;

            // For an untagged value node, the parent's type decides whether Delete is enabled,
            // matching DeleteItem's blank-the-value path; the add buttons stay disabled for value
            // nodes.
            if( !_readOnly &&
                (Xml_TreeView.SelectedNode != null) &&
                (Xml_TreeView.SelectedNode.Parent != null) &&
                (xml_node == null) )
            {
                xml_node = Xml_TreeView.SelectedNode.Parent.Tag as CustomXmlNode;
            }
            DeleteNode_Button.Enabled = (!_readOnly && (xml_node != null) &&
                                            ((xml_node.Type == CustomXmlNodeTypes.Element) ||
                                            (xml_node.Type == CustomXmlNodeTypes.Attribute) ||
                                            (xml_node.Type == CustomXmlNodeTypes.Comment)
                                        ));
        }

        /// <summary>
        /// Replaces the model with a blank document whose default document node is named
        /// "Document", keeping the default namespace, then redraws the tree.
        /// </summary>
        void NewXml_ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SimpleXmlDocument blank_document = new SimpleXmlDocument(_logger);
            blank_document.RemoveDefaultNamespace = false;
            blank_document.CreateDefaultDocumentNode("Document");

            _fileRoot = CustomXmlNode.CreateFromXmlDocument(blank_document);
            LoadNodeActionsToTreeView(_fileRoot);
        }

        /// <summary>
        /// Replaces the model with nodes built from the current KFI, honouring
        /// UseMultiDocumentStructure.
        /// </summary>
        void ImportKfi_ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            _fileRoot = XmlIndexFileBuilder.CustomXmlNodeFromKfi(CurrentKfi, UseMultiDocumentStructure, _logger);

            LoadNodeActionsToTreeView(_fileRoot);
        }

        void ImportDefault_ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Builds the default layout over every field of the current KFI, passing indexes 0 to
            // Count - 1.
            _fileRoot = XmlIndexFileBuilder.BuildDefaultXmlNodes(CurrentKfi, Enumerable.Range(0, CurrentKfi.Fields.Count), _logger);

            LoadNodeActionsToTreeView(_fileRoot);
        }

        /// <summary>
        /// Loads a sample XML file as the new template. Placeholder runs are escaped first so the
        /// text parses as XML, and a parse failure is shown to the user with the model left
        /// unchanged.
        /// </summary>
        void ImportXml_ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            using(OpenFileDialog folder_browser_dlg = new OpenFileDialog())
            {
                folder_browser_dlg.Title = "Browse for Sample XML File";
                folder_browser_dlg.Filter = "XML files (*.xml)|*.xml|All files (*.*)|*.*";
                folder_browser_dlg.InitialDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
                folder_browser_dlg.RestoreDirectory = false;
                if(folder_browser_dlg.ShowDialog() == DialogResult.OK)
                {
                    string sample_xml = System.IO.File.ReadAllText(folder_browser_dlg.FileName);
                    // Each "<<...>>" run containing no '>' is XML-encoded, so for example "<<F1>>"
                    // is read as text rather than as markup.
                    sample_xml = Regex.Replace(sample_xml, @"<<[^>]+>>", EscapePlaceholder);

                    SimpleXmlDocument xml_document = new SimpleXmlDocument(_logger);
                    xml_document.RemoveDefaultNamespace = false;
                    string error_message;
                    if(xml_document.LoadDocumentNodeFromText(sample_xml, false, out error_message))
                    {
                        _fileRoot = CustomXmlNode.CreateFromXmlDocument(xml_document);
                        LoadNodeActionsToTreeView(_fileRoot);
                    } else {
                        LoggingNotification.LogWarningAndShowUser("Failed to load XML file '" + folder_browser_dlg.FileName + "' due to error '" + error_message + "'", ApplicationInstance.ApplicationInfo.ApplicationInstanceName);
                    }
                }
            }
        }

        /// <summary>
        /// ClearAll does not refresh the buttons itself, so this handler does it afterwards.
        /// </summary>
        void ClearAll_MenuItem_Click(object sender, EventArgs e)
        {
            ClearAll();
            EnableNodeButtons();
        }

        void ClearAll()
        {
            Xml_TreeView.Nodes.Clear();
            _fileRoot = null;
        }

        /// <summary>
        /// Loads the XmlFormat of the first enabled index file that uses a custom XML format and
        /// has a non-empty XmlFormat; if there is none, the empty list makes LoadFromPackedNodes
        /// clear the editor.
        /// </summary>
        void CopyFromKFI_MenuItem_Click(object sender, EventArgs e)
        {
            _packedNodes = KfiOutputUtil.EnabledIndexFiles(CurrentKfi).FirstOrDefault(f => f.UseCustomFormat && (f.FileType == IndexFileTypes.Xml) && ((f.XmlFormat?.Count ?? 0) > 0))?.XmlFormat ?? new List<string>();

            LoadFromPackedNodes();
        }

        /// <summary>
        /// Unpacks _packedNodes into _fileRoot and redraws, or clears everything for an empty list.
        /// Either way, the buttons are refreshed for the new selection.
        /// </summary>
        void LoadFromPackedNodes()
        {
            if(_packedNodes.Count > 0)
            {
                _fileRoot = CustomXmlNode.Unpack(_packedNodes, _logger);
                LoadNodeActionsToTreeView(_fileRoot);
            } else {
                ClearAll();
            }

            EnableNodeButtons();
        }

        /// <summary>
        /// Entry point for callers whose KFI changed. A hidden control only marks the menus stale,
        /// and OnVisibleChanged rebuilds them later.
        /// </summary>
        public void UpdateKfiPlaceholders()
        {
            if(Visible == false)
            {
                _placeholderUpdatePending = true;
                return;
            }

            SetupPlaceholders();
        }

        /// <summary>
        /// Clears the pending flag and records the KFI first, then rebuilds the placeholder
        /// submenus of all five add buttons and of the context menu's Append and Replace items.
        /// Each target gets its own click handler, which decides how a chosen placeholder is
        /// applied.
        /// </summary>
        void SetupPlaceholders()
        {
            _placeholderUpdatePending = false;
            _lastKfi = CurrentKfi;

            SetupDropDownButtonPlaceholders(AddElementWithValue_Button, InsertElementNameValuePlaceholder_MenuItem_Click);
            SetupDropDownButtonPlaceholders(AddElement_Button, InsertElementNamePlaceholder_MenuItem_Click);
            SetupDropDownButtonPlaceholders(AddValue_Button, InsertElementValuePlaceholder_MenuItem_Click);
            SetupDropDownButtonPlaceholders(AddAttribute_Button, InsertAttributePlaceholder_MenuItem_Click);
            SetupDropDownButtonPlaceholders(AddComment_Button, InsertCommentPlaceholder_MenuItem_Click);

            SetupContextMenuPlaceholders(_appendPlaceholder_MenuItem, AppendPlaceholder_MenuItem_Click);
            SetupContextMenuPlaceholders(_replacePlaceholder_MenuItem, ReplacePlaceholder_MenuItem_Click);
        }

        /// <summary>
        /// Replaces the menu's submenus with placeholder groups for the current KFI: Fields, then
        /// Zone Image Paths if any field uses its zone as an image, then System, then three group
        /// menus if the KFI has OMR groups.
        /// </summary>
        void SetupContextMenuPlaceholders(ToolStripMenuItem menu, EventHandler menu_on_click)
        {
            menu.DropDownItems.Clear();

            KfiConfiguration kfi = CurrentKfi;

            ToolStripMenuItem fields_menu = new ToolStripMenuItem("Fields");
            foreach(KfiFieldConfiguration kfi_field in kfi.Fields)
            {
                // Field placeholders use the field's Index plus one, so the field with Index 0
                // gets "<<F1>>"; the item text is the field name, or empty when the name is null.
                AddPlaceholderMenuItem(kfi_field.Name ?? string.Empty, $"<<F{kfi_field.Index + 1}>>", fields_menu, menu_on_click);
            }
            menu.DropDownItems.Add(fields_menu);

            IEnumerable<KfiFieldConfiguration> zone_fields = kfi.Fields.Where(f => f.UseZoneAsImage);
            if(zone_fields.Any())
            {
                ToolStripMenuItem zoneImages_menu = new ToolStripMenuItem("Zone Image Paths");
                foreach(KfiFieldConfiguration kfi_field in zone_fields)
                {
                    AddPlaceholderMenuItem(kfi_field.Name ?? string.Empty, $"<<Z{kfi_field.Index + 1}>>", zoneImages_menu, menu_on_click);
                }
                menu.DropDownItems.Add(zoneImages_menu);
            }

            ToolStripMenuItem system_menu = new ToolStripMenuItem("System");
            foreach(PlaceholderDefinition placeholder in PlaceholderDefinitions.System.Items)
            {
                AddPlaceholderMenuItem(placeholder.Description, placeholder.Text, system_menu, menu_on_click);
            }
            menu.DropDownItems.Add(system_menu);

            IList<KfiOmrGroupConfiguration> omr_groups = kfi.OmrGroups;
            // The three group menus list the same groups with G, H and V prefixes and one-based
            // numbers; with three groups that is G1 to G3, H1 to H3 and V1 to V3.
            if(omr_groups.Any())
            {
                ToolStripMenuItem omrGroups_menu = new ToolStripMenuItem("Groups");
                for(int group_index =0; group_index < omr_groups.Count; ++group_index)
                {
                    AddPlaceholderMenuItem(kfi.GroupNameOrDefault(group_index), $"<<G{group_index + 1}>>", omrGroups_menu, menu_on_click);
                }
                menu.DropDownItems.Add(omrGroups_menu);

                ToolStripMenuItem omrGroupsHits_menu = new ToolStripMenuItem("Groups (Hits Combined)");
                for(int group_index = 0; group_index < omr_groups.Count; ++group_index)
                {
                    AddPlaceholderMenuItem(kfi.GroupNameOrDefault(group_index), $"<<H{group_index + 1}>>", omrGroupsHits_menu, menu_on_click);
                }
                menu.DropDownItems.Add(omrGroupsHits_menu);

                ToolStripMenuItem omrGroupsHitsExpValue_menu = new ToolStripMenuItem("Groups (Hits Combined Expected Value)");
                for(int group_index = 0; group_index < omr_groups.Count; ++group_index)
                {
                    AddPlaceholderMenuItem(kfi.GroupNameOrDefault(group_index), $"<<V{group_index + 1}>>", omrGroupsHitsExpValue_menu, menu_on_click);
                }
                menu.DropDownItems.Add(omrGroupsHitsExpValue_menu);
            }
        }

        /// <summary>
        /// Same menu layout as SetupContextMenuPlaceholders, built onto a DropDownButton.
        /// </summary>
        void SetupDropDownButtonPlaceholders(DropDownButton button, EventHandler menu_on_click)
        {
            // Removes every item after the first, so the button's first item survives repeated
            // rebuilds while the placeholder groups are replaced.
            while(button.ItemCount > 1)
                button.RemoveItem(button.ItemCount - 1);

            ToolStripMenuItem fields_menu = new ToolStripMenuItem("Fields");
            foreach(KfiFieldConfiguration kfi_field in CurrentKfi.Fields)
            {
                AddPlaceholderMenuItem(kfi_field.Name ?? string.Empty, $"<<F{kfi_field.Index + 1}>>", fields_menu, menu_on_click);
            }
            button.AddItem(fields_menu);

            IEnumerable<KfiFieldConfiguration> zone_fields = CurrentKfi.Fields.Where(f => f.UseZoneAsImage);
            if(zone_fields.Any())
            {
                ToolStripMenuItem zoneImages_menu = new ToolStripMenuItem("Zone Image Paths");
                foreach(KfiFieldConfiguration kfi_field in zone_fields)
                {
                    AddPlaceholderMenuItem(kfi_field.Name ?? string.Empty, $"<<Z{kfi_field.Index + 1}>>", zoneImages_menu, menu_on_click);
                }
                button.AddItem(zoneImages_menu);
            }

            ToolStripMenuItem system_menu = new ToolStripMenuItem("System");
            foreach(PlaceholderDefinition placeholder in PlaceholderDefinitions.System.Items)
            {
                AddPlaceholderMenuItem(placeholder.Description, placeholder.Text, system_menu, menu_on_click);
            }
            button.AddItem(system_menu);

            IList<KfiOmrGroupConfiguration> omr_groups = SettingsUtil.CurrentKfi(_appContext).OmrGroups;
            if(omr_groups.Any())
            {
                ToolStripMenuItem omrGroups_menu = new ToolStripMenuItem("Groups");
                for(int group_index =0; group_index < omr_groups.Count; ++group_index)
                {
                    AddPlaceholderMenuItem(CurrentKfi.GroupNameOrDefault(group_index), $"<<G{group_index + 1}>>", omrGroups_menu, menu_on_click);
                }
                button.AddItem(omrGroups_menu);

                ToolStripMenuItem omrGroupsHits_menu = new ToolStripMenuItem("Groups (Hits Combined)");
                for(int group_index = 0; group_index < omr_groups.Count; ++group_index)
                {
                    AddPlaceholderMenuItem(CurrentKfi.GroupNameOrDefault(group_index), $"<<H{group_index + 1}>>", omrGroupsHits_menu, menu_on_click);
                }
                button.AddItem(omrGroupsHits_menu);

                ToolStripMenuItem omrGroupsHitsExpValue_menu = new ToolStripMenuItem("Groups (Hits Combined Expected Value)");
                for(int group_index = 0; group_index < omr_groups.Count; ++group_index)
                {
                    AddPlaceholderMenuItem(CurrentKfi.GroupNameOrDefault(group_index), $"<<V{group_index + 1}>>", omrGroupsHitsExpValue_menu, menu_on_click);
                }
                button.AddItem(omrGroupsHitsExpValue_menu);
            }
        }

        /// <summary>
        /// Creates a placeholder item under parent_menu, shown by name and carrying the long-format
        /// placeholder in its Tag; click handlers convert the Tag back to short format before
        /// storing it. Nothing is added when parent_menu is null.
        /// </summary>
        void AddPlaceholderMenuItem(string name, string short_placeholder, ToolStripMenuItem parent_menu, EventHandler on_click)
        {
            string long_placeholder = ConvertPlaceholdersToLongFormat(short_placeholder);

            if(parent_menu != null)
            {
                ToolStripMenuItem new_item = new ToolStripMenuItem(name, null, on_click);
                new_item.Tag = long_placeholder;

                parent_menu.DropDownItems.Add(new_item);
            }
        }

        /// <summary>
        /// Adds an element whose name is the placeholder stripped of its delimiters and whose value
        /// is the placeholder in short form.
        /// </summary>
        void InsertElementNameValuePlaceholder_MenuItem_Click(object sender, EventArgs e)
        {
            if( sender is ToolStripMenuItem menu &&
                (menu.Tag != null) )
            {
                string placeholder = ObjectConverter.ToNonNullString(menu.Tag);
                string name = _extractNameFromTag.Replace(placeholder, string.Empty);
                AddNewItem(CustomXmlNodeTypes.Element, name, ConvertPlaceholdersToShortFormat(placeholder));
            }
        }

        /// <summary>
        /// Sets the selected element's value to the placeholder, through AddNewItem's empty-name
        /// path.
        /// </summary>
        void InsertElementValuePlaceholder_MenuItem_Click(object sender, EventArgs e)
        {
            if( sender is ToolStripMenuItem menu &&
                (menu.Tag != null) )
            {
                string placeholder = ObjectConverter.ToNonNullString(menu.Tag);
                AddNewItem(CustomXmlNodeTypes.Element, string.Empty, ConvertPlaceholdersToShortFormat(placeholder));
            }
        }

        /// <summary>
        /// Adds an empty element named after the placeholder, with delimiters stripped.
        /// </summary>
        void InsertElementNamePlaceholder_MenuItem_Click(object sender, EventArgs e)
        {
            if( sender is ToolStripMenuItem menu &&
                (menu.Tag != null) )
            {
                string placeholder = ObjectConverter.ToNonNullString(menu.Tag);
                string name = _extractNameFromTag.Replace(placeholder, string.Empty);
                AddNewItem(CustomXmlNodeTypes.Element, name, string.Empty);
            }
        }

        /// <summary>
        /// Adds an attribute named after the placeholder, with the placeholder itself as its value.
        /// </summary>
        void InsertAttributePlaceholder_MenuItem_Click(object sender, EventArgs e)
        {
            if( sender is ToolStripMenuItem menu &&
                (menu.Tag != null) )
            {
                string placeholder = ObjectConverter.ToNonNullString(menu.Tag);
                string name = _extractNameFromTag.Replace(placeholder, string.Empty);
                AddNewItem(CustomXmlNodeTypes.Attribute, name, ConvertPlaceholdersToShortFormat(placeholder));
            }
        }

        /// <summary>
        /// Adds a comment whose text is the placeholder in short form.
        /// </summary>
        void InsertCommentPlaceholder_MenuItem_Click(object sender, EventArgs e)
        {
            if( sender is ToolStripMenuItem menu &&
                (menu.Tag != null) )
            {
                string placeholder = ObjectConverter.ToNonNullString(menu.Tag);
                AddNewItem(CustomXmlNodeTypes.Comment, string.Empty, ConvertPlaceholdersToShortFormat(placeholder));
            }
        }

        /// <summary>
        /// Appends the chosen placeholder, in short form, to the selected item. Elements and
        /// schemas get it on their name, while attributes and comments get it on their value. A
        /// value node appends to its parent's value and refreshes the parent. Declarations and
        /// DocTypes are left unchanged.
        /// </summary>
        void AppendPlaceholder_MenuItem_Click(object sender, EventArgs e)
        {
            if( sender is ToolStripMenuItem menu &&
                (menu.Tag != null) )
            {
                string placeholder = ConvertPlaceholdersToShortFormat(ObjectConverter.ToNonNullString(menu.Tag));

                // SelectedNode is taken as non-null here, because the menu only opens from a
                // right-click that sets it.
                CustomXmlNode xml_node = Xml_TreeView.SelectedNode.Tag as CustomXmlNode;
                if(xml_node != null)
                {
                    if( (xml_node.Type == CustomXmlNodeTypes.Element) ||
                        (xml_node.Type == CustomXmlNodeTypes.Schema) )
                    {
                        xml_node.Name += (placeholder);
                        RefreshTreeNodeFromCustomXmlNode(Xml_TreeView.SelectedNode, xml_node);
                        return;
                    } else if( (xml_node.Type == CustomXmlNodeTypes.Attribute) ||
                               (xml_node.Type == CustomXmlNodeTypes.Comment) )
                    {
                        xml_node.Value += (placeholder);
                        RefreshTreeNodeFromCustomXmlNode(Xml_TreeView.SelectedNode, xml_node);
                        return;
                    }
                } else if((xml_node = Xml_TreeView.SelectedNode.Parent?.Tag as CustomXmlNode) != null) {
                    xml_node.Value += (placeholder);
                    RefreshTreeNodeFromCustomXmlNode(Xml_TreeView.SelectedNode.Parent, xml_node);
                }
            }
        }

        /// <summary>
        /// Replaces content with the chosen placeholder. The name comes from the long-form Tag
        /// before conversion, because the delimiter regex is written for that form.
        /// </summary>
        void ReplacePlaceholder_MenuItem_Click(object sender, EventArgs e)
        {
            if( sender is ToolStripMenuItem menu &&
                (menu.Tag != null) )
            {
                string placeholder = ObjectConverter.ToNonNullString(menu.Tag);
                string name = _extractNameFromTag.Replace(placeholder, string.Empty);
                placeholder = ConvertPlaceholdersToShortFormat(placeholder);

                CustomXmlNode xml_node = Xml_TreeView.SelectedNode.Tag as CustomXmlNode;
                if(xml_node != null)
                {
                    if( (xml_node.Type == CustomXmlNodeTypes.Element) ||
                        (xml_node.Type == CustomXmlNodeTypes.Schema) )
                    {
                        // The default "name"/"value" pair from the element-with-value button is
                        // taken as untouched, so its value is replaced too. Otherwise only the
                        // name changes, becoming the cleaned placeholder name.
                        if(xml_node.Name == "name" && xml_node.Value == "value")
                        {
                            xml_node.Value = placeholder;
                        }
                        xml_node.Name = SimpleXmlNode.CleanNodeName(name, "_");
                        RefreshTreeNodeFromCustomXmlNode(Xml_TreeView.SelectedNode, xml_node);
                        return;
                    } else if( (xml_node.Type == CustomXmlNodeTypes.Attribute) ||
                               (xml_node.Type == CustomXmlNodeTypes.Comment) )
                    {
                        // Attributes and comments only have their value replaced; an attribute's
                        // name is kept.
                        xml_node.Value = placeholder;
                        RefreshTreeNodeFromCustomXmlNode(Xml_TreeView.SelectedNode, xml_node);
                        return;
                    }
                } else if((xml_node = Xml_TreeView.SelectedNode.Parent?.Tag as CustomXmlNode) != null) {
                    // For a value node, the parent's value is always replaced, and its name is
                    // replaced as well only when it still holds the default pair.
                    if(xml_node.Name == "name" && xml_node.Value == "value")
                    {
                        xml_node.Name = SimpleXmlNode.CleanNodeName(name, "_");
                    }
                    xml_node.Value = placeholder;
                    RefreshTreeNodeFromCustomXmlNode(Xml_TreeView.SelectedNode.Parent, xml_node);
                }
            }
        }

        /// <summary>
        /// Read-only disables the whole toolstrip, so no new, import or export action is available,
        /// and refreshes the node buttons, which all check _readOnly.
        /// </summary>
        void ApplyReadonlyState()
        {
            Xml_ToolStrip.Enabled = !_readOnly;
            EnableNodeButtons();
        }

        /// <summary>
        /// Match evaluators for the placeholder regexes: import XML-encodes each matched run, and
        /// raw export decodes it again.
        /// </summary>
        static string EscapePlaceholder(Match match)
        {
            return SimpleXmlDocument.XmlEncode(match.Value);
        }

        static string UnescapePlaceholder(Match match)
        {
            return SimpleXmlDocument.XmlDecode(match.Value);
        }

        void Export_ToolStripButton_Click(object sender, EventArgs e)
        {
            ExportTemplate(false);
        }

        void CreateForNorvetra_MenuItem_Click(object sender, EventArgs e)
        {
            _fileRoot = XmlIndexFileBuilder.NorvetraXmlNodeFromKfi(CurrentKfi, false, _logger);

            LoadNodeActionsToTreeView(_fileRoot);
        }

        void ExportWithRawPlaceholders_MenuItem_Click(object sender, EventArgs e)
        {
            ExportTemplate(true);
        }

        /// <summary>
        /// Writes the template to a chosen file. Any existing file is deleted first, a document is
        /// built from the model, the page-level and then the line-item-level nodes are applied to
        /// it, and the text is written. Failures are logged and reported with a failure
        /// notification.
        /// </summary>
        void ExportTemplate(bool leave_placeholders_raw)
        {
            try
            {
                using(SaveFileDialog folder_browser_dlg = new SaveFileDialog())
                {
                    folder_browser_dlg.Title = "Export Template As XML File";
                    folder_browser_dlg.Filter = "XML files (*.xml)|*.xml|All files (*.*)|*.*";
                    folder_browser_dlg.InitialDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
                    folder_browser_dlg.RestoreDirectory = false;
                    if(folder_browser_dlg.ShowDialog() == DialogResult.OK)
                    {
                        // The target file is deleted before the document is built from that file
                        // name.
                        var safe_deleter = new LoggedSafeFileDeleter(_logger);
                        safe_deleter.Delete(folder_browser_dlg.FileName);

                        SimpleXmlDocument xml_document = CustomXmlNode.GetXmlDocument(_fileRoot, folder_browser_dlg.FileName, null, _logger);

                        // The page level is applied before the line-item level, and null is passed
                        // as the last argument in both calls.
                        CustomXmlNode.UpdateCustomXmlDocument(_fileRoot, xml_document, XmlProcessLevel.OncePerPage, null);
                        CustomXmlNode.UpdateCustomXmlDocument(_fileRoot, xml_document, XmlProcessLevel.OncePerLineItem, null);

                        string xml = xml_document.Text(true);
                        // The reverse of the escaping done on import. Each escaped
                        // &lt;&lt;...&gt;&gt; run goes back to <<...>>, which leaves the file as
                        // invalid XML, as the menu tooltip warns. The pattern stops at the first
                        // &gt;, so one placeholder never spans two.
                        if(leave_placeholders_raw)
                            xml = Regex.Replace(xml, @"&lt;&lt;((?!&gt;).)*&gt;&gt;", UnescapePlaceholder);

                        System.IO.File.WriteAllText(folder_browser_dlg.FileName, xml);

                        FadingNotification.ShowDialog("Custom XML Template exported to '" + folder_browser_dlg.FileName + "'", this, _logger, 2000, 50, false);
                    }
                }
            }
            catch(Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
                FadingNotification.ShowDialog("Custom XML Template export Failed", this, _logger, 2000, 50, true);
            }
        }

        /// <summary>
        /// Disposes the designer's component container, which owns the tooltip.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if(disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: a two-column, seven-row table holds the toolstrip across row 0 and the
        /// tree in column 0 spanning rows 1 to 6. Column 1 stacks the Element, Value, Element with
        /// value, Attribute, Comment and Delete buttons, and the last row stretches. All tree,
        /// button and menu events are wired here.
        /// </summary>
        void InitializeComponent()
        {
            components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(CustomXmlEditor));
            CustomXml_TableLayoutPanel = new TableLayoutPanel();
            Xml_TreeView = new TreeView();
            DeleteNode_Button = new Button();
            Xml_ToolStrip = new ToolStrip();
            NewXml_ToolStripDropDownButton = new ToolStripDropDownButton();
            ImportXml_ToolStripMenuItem = new ToolStripMenuItem();
            ImportKfi_ToolStripMenuItem = new ToolStripMenuItem();
            NewXml_ToolStripMenuItem = new ToolStripMenuItem();
            CopyFromKFI_MenuItem = new ToolStripMenuItem();
            ClearAll_MenuItem = new ToolStripMenuItem();
            Export_ToolStripButton = new ToolStripDropDownButton();
            ExportEscapePlaceholders_MenuItem = new ToolStripMenuItem();
            ExportWithRawPlaceholders_MenuItem = new ToolStripMenuItem();
            XmlEditor_ToolTip = new ToolTip(components);
            AddComment_Button = new DropDownButton();
            AddElementWithValue_Button = new DropDownButton();
            AddAttribute_Button = new DropDownButton();
            AddElement_Button = new DropDownButton();
            AddValue_Button = new DropDownButton();
            ImportDefault_ToolStripMenuItem = new ToolStripMenuItem();
            CustomXml_TableLayoutPanel.SuspendLayout();
            Xml_ToolStrip.SuspendLayout();
            SuspendLayout();
            // 
            // CustomXml_TableLayoutPanel
            // 
            CustomXml_TableLayoutPanel.ColumnCount = 2;
            CustomXml_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            CustomXml_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            CustomXml_TableLayoutPanel.Controls.Add(AddComment_Button, 1, 5);
            CustomXml_TableLayoutPanel.Controls.Add(AddElementWithValue_Button, 1, 3);
            CustomXml_TableLayoutPanel.Controls.Add(AddAttribute_Button, 1, 4);
            CustomXml_TableLayoutPanel.Controls.Add(AddElement_Button, 1, 1);
            CustomXml_TableLayoutPanel.Controls.Add(AddValue_Button, 1, 2);
            CustomXml_TableLayoutPanel.Controls.Add(Xml_TreeView, 0, 1);
            CustomXml_TableLayoutPanel.Controls.Add(DeleteNode_Button, 1, 6);
            CustomXml_TableLayoutPanel.Controls.Add(Xml_ToolStrip, 0, 0);
            CustomXml_TableLayoutPanel.Dock = DockStyle.Fill;
            CustomXml_TableLayoutPanel.Location = new Point(0, 0);
            CustomXml_TableLayoutPanel.Margin = new Padding(4, 5, 4, 5);
            CustomXml_TableLayoutPanel.Name = "CustomXml_TableLayoutPanel";
            CustomXml_TableLayoutPanel.RowCount = 7;
            CustomXml_TableLayoutPanel.RowStyles.Add(new RowStyle());
            CustomXml_TableLayoutPanel.RowStyles.Add(new RowStyle());
            CustomXml_TableLayoutPanel.RowStyles.Add(new RowStyle());
            CustomXml_TableLayoutPanel.RowStyles.Add(new RowStyle());
            CustomXml_TableLayoutPanel.RowStyles.Add(new RowStyle());
            CustomXml_TableLayoutPanel.RowStyles.Add(new RowStyle());
            CustomXml_TableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            CustomXml_TableLayoutPanel.Size = new Size(657, 658);
            CustomXml_TableLayoutPanel.TabIndex = 9;
            // 
            // Xml_TreeView
            // 
            Xml_TreeView.Dock = DockStyle.Fill;
            Xml_TreeView.Location = new Point(4, 43);
            Xml_TreeView.Margin = new Padding(4, 5, 4, 5);
            Xml_TreeView.Name = "Xml_TreeView";
            CustomXml_TableLayoutPanel.SetRowSpan(Xml_TreeView, 6);
            Xml_TreeView.Size = new Size(489, 610);
            Xml_TreeView.TabIndex = 0;
            Xml_TreeView.AfterLabelEdit += Xml_TreeView_AfterLabelEdit;
            Xml_TreeView.BeforeCollapse += Xml_TreeView_BeforeCollapse;
            Xml_TreeView.BeforeExpand += Xml_TreeView_BeforeExpand;
            Xml_TreeView.AfterSelect += Xml_TreeView_AfterSelect;
            Xml_TreeView.NodeMouseClick += Xml_TreeView_NodeMouseClick;
            Xml_TreeView.NodeMouseDoubleClick += Xml_TreeView_NodeMouseDoubleClick;
            Xml_TreeView.MouseDown += Xml_TreeView_MouseDown;
            // 
            // DeleteNode_Button
            // 
            DeleteNode_Button.AutoSize = true;
            DeleteNode_Button.Location = new Point(501, 354);
            DeleteNode_Button.Margin = new Padding(4, 5, 4, 5);
            DeleteNode_Button.Name = "DeleteNode_Button";
            DeleteNode_Button.Size = new Size(142, 77);
            DeleteNode_Button.TabIndex = 6;
            DeleteNode_Button.Text = "Delete\r\nSelected";
            XmlEditor_ToolTip.SetToolTip(DeleteNode_Button, "Delete the selected node");
            DeleteNode_Button.UseVisualStyleBackColor = true;
            DeleteNode_Button.Click += DeleteNode_Button_Click;
            // 
            // Xml_ToolStrip
            // 
            CustomXml_TableLayoutPanel.SetColumnSpan(Xml_ToolStrip, 2);
            Xml_ToolStrip.ImageScalingSize = new Size(24, 24);
            Xml_ToolStrip.Items.AddRange(new ToolStripItem[] {
                NewXml_ToolStripDropDownButton,
                Export_ToolStripButton});
            Xml_ToolStrip.Location = new Point(0, 0);
            Xml_ToolStrip.Name = "Xml_ToolStrip";
            Xml_ToolStrip.Padding = new Padding(0, 0, 3, 0);
            Xml_ToolStrip.Size = new Size(657, 38);
            Xml_ToolStrip.TabIndex = 9;
            Xml_ToolStrip.Text = "toolStrip1";
            // 
            // NewXml_ToolStripDropDownButton
            // 
            NewXml_ToolStripDropDownButton.DropDownItems.AddRange(new ToolStripItem[] {
                ImportXml_ToolStripMenuItem,
                ImportKfi_ToolStripMenuItem,
                ImportDefault_ToolStripMenuItem,
                NewXml_ToolStripMenuItem,
                CopyFromKFI_MenuItem,
                ClearAll_MenuItem});
            NewXml_ToolStripDropDownButton.ImageTransparentColor = Color.White;
            NewXml_ToolStripDropDownButton.Name = "NewXml_ToolStripDropDownButton";
            NewXml_ToolStripDropDownButton.Size = new Size(65, 33);
            NewXml_ToolStripDropDownButton.Text = "New";
            NewXml_ToolStripDropDownButton.ToolTipText = "Generate a new definition for custom XML output";
            // 
            // ImportXml_ToolStripMenuItem
            // 
            ImportXml_ToolStripMenuItem.Name = "ImportXml_ToolStripMenuItem";
            ImportXml_ToolStripMenuItem.Size = new Size(365, 34);
            ImportXml_ToolStripMenuItem.Text = "Create from an existing XML file";
            ImportXml_ToolStripMenuItem.ToolTipText = "Select an existing XML file to use as a template for the custom XML definition";
            ImportXml_ToolStripMenuItem.Click += ImportXml_ToolStripMenuItem_Click;
            // 
            // ImportKfi_ToolStripMenuItem
            // 
            ImportKfi_ToolStripMenuItem.Name = "ImportKfi_ToolStripMenuItem";
            ImportKfi_ToolStripMenuItem.Size = new Size(365, 34);
            ImportKfi_ToolStripMenuItem.Text = "Create from the KFI";
            ImportKfi_ToolStripMenuItem.ToolTipText = "Generate default custom XML based on the current KFI";
            ImportKfi_ToolStripMenuItem.Click += ImportKfi_ToolStripMenuItem_Click;
            // 
            // NewXml_ToolStripMenuItem
            // 
            NewXml_ToolStripMenuItem.Name = "NewXml_ToolStripMenuItem";
            NewXml_ToolStripMenuItem.Size = new Size(365, 34);
            NewXml_ToolStripMenuItem.Text = "Create New";
            NewXml_ToolStripMenuItem.ToolTipText = "Generate an empty custom XML definition";
            NewXml_ToolStripMenuItem.Click += NewXml_ToolStripMenuItem_Click;
            // 
            // CopyFromKFI_MenuItem
            // 
            CopyFromKFI_MenuItem.Name = "CopyFromKFI_MenuItem";
            CopyFromKFI_MenuItem.Size = new Size(365, 34);
            CopyFromKFI_MenuItem.Text = "Copy from the KFI custom XML";
            CopyFromKFI_MenuItem.ToolTipText = "Copy the custom XML already defined for the current KFI";
            CopyFromKFI_MenuItem.Click += CopyFromKFI_MenuItem_Click;
            // 
            // ClearAll_MenuItem
            // 
            ClearAll_MenuItem.Name = "ClearAll_MenuItem";
            ClearAll_MenuItem.Size = new Size(365, 34);
            ClearAll_MenuItem.Text = "Clear All";
            ClearAll_MenuItem.ToolTipText = "Clear the custom XML";
            ClearAll_MenuItem.Click += ClearAll_MenuItem_Click;
            // 
            // Export_ToolStripButton
            // 
            Export_ToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Text;
            Export_ToolStripButton.DropDownItems.AddRange(new ToolStripItem[] {
                ExportEscapePlaceholders_MenuItem,
                ExportWithRawPlaceholders_MenuItem});
            Export_ToolStripButton.Image = (Image)resources.GetObject("Export_ToolStripButton.Image");
            Export_ToolStripButton.ImageTransparentColor = Color.Magenta;
            Export_ToolStripButton.Name = "Export_ToolStripButton";
            Export_ToolStripButton.Size = new Size(81, 33);
            Export_ToolStripButton.Text = "Export";
            // 
            // ExportEscapePlaceholders_MenuItem
            // 
            ExportEscapePlaceholders_MenuItem.Name = "ExportEscapePlaceholders_MenuItem";
            ExportEscapePlaceholders_MenuItem.Size = new Size(351, 34);
            ExportEscapePlaceholders_MenuItem.Text = "Export (escape placeholders)";
            ExportEscapePlaceholders_MenuItem.ToolTipText = "Export the XML escaping any placeholders allowing for import into other systems or XML editors";
            ExportEscapePlaceholders_MenuItem.Click += Export_ToolStripButton_Click;
            // 
            // ExportWithRawPlaceholders_MenuItem
            // 
            ExportWithRawPlaceholders_MenuItem.Name = "ExportWithRawPlaceholders_MenuItem";
            ExportWithRawPlaceholders_MenuItem.Size = new Size(351, 34);
            ExportWithRawPlaceholders_MenuItem.Text = "Export (with raw placeholders)";
            ExportWithRawPlaceholders_MenuItem.ToolTipText = "Export the XML keeping the placeholders unescaped for easy hand editting (note: this file will not be valid XML)";
            ExportWithRawPlaceholders_MenuItem.Click += ExportWithRawPlaceholders_MenuItem_Click;
            // 
            // AddComment_Button
            // 
            AddComment_Button.AutoSize = true;
            AddComment_Button.Location = new Point(501, 298);
            AddComment_Button.Margin = new Padding(4, 5, 4, 5);
            AddComment_Button.Name = "AddComment_Button";
            AddComment_Button.Size = new Size(152, 46);
            AddComment_Button.TabIndex = 10;
            AddComment_Button.Text = "+ Comment";
            XmlEditor_ToolTip.SetToolTip(AddComment_Button, "Add an comment node (e.g. <!-- a note -->)");
            AddComment_Button.UseVisualStyleBackColor = true;
            AddComment_Button.Click += AddComment_Button_Click;
            // 
            // AddElementWithValue_Button
            // 
            AddElementWithValue_Button.AutoSize = true;
            AddElementWithValue_Button.Location = new Point(501, 155);
            AddElementWithValue_Button.Margin = new Padding(4, 5, 4, 5);
            AddElementWithValue_Button.Name = "AddElementWithValue_Button";
            AddElementWithValue_Button.Size = new Size(142, 77);
            AddElementWithValue_Button.TabIndex = 7;
            AddElementWithValue_Button.Text = "+ Element\r\nwith value";
            XmlEditor_ToolTip.SetToolTip(AddElementWithValue_Button, "Add an element node with a value (e.g. <name>value</name>)");
            AddElementWithValue_Button.UseVisualStyleBackColor = true;
            AddElementWithValue_Button.Click += AddElementWithValue_Button_Click;
            // 
            // AddAttribute_Button
            // 
            AddAttribute_Button.AutoSize = true;
            AddAttribute_Button.Location = new Point(501, 242);
            AddAttribute_Button.Margin = new Padding(4, 5, 4, 5);
            AddAttribute_Button.Name = "AddAttribute_Button";
            AddAttribute_Button.Size = new Size(142, 46);
            AddAttribute_Button.TabIndex = 5;
            AddAttribute_Button.Text = "+ Attribute";
            XmlEditor_ToolTip.SetToolTip(AddAttribute_Button, "Add an attribute to an element node (e.g. <name id='value'>)");
            AddAttribute_Button.UseVisualStyleBackColor = true;
            AddAttribute_Button.Click += AddAttribute_Button_Click;
            // 
            // AddElement_Button
            // 
            AddElement_Button.AutoSize = true;
            AddElement_Button.Location = new Point(501, 43);
            AddElement_Button.Margin = new Padding(4, 5, 4, 5);
            AddElement_Button.Name = "AddElement_Button";
            AddElement_Button.Size = new Size(142, 46);
            AddElement_Button.TabIndex = 3;
            AddElement_Button.Text = "+ Element";
            XmlEditor_ToolTip.SetToolTip(AddElement_Button, "Add an element node (e.g. <name />)");
            AddElement_Button.UseVisualStyleBackColor = true;
            AddElement_Button.Click += AddElement_Button_Click;
            // 
            // AddValue_Button
            // 
            AddValue_Button.AutoSize = true;
            AddValue_Button.Location = new Point(501, 99);
            AddValue_Button.Margin = new Padding(4, 5, 4, 5);
            AddValue_Button.Name = "AddValue_Button";
            AddValue_Button.Size = new Size(142, 46);
            AddValue_Button.TabIndex = 4;
            AddValue_Button.Text = "+ Value";
            XmlEditor_ToolTip.SetToolTip(AddValue_Button, "Add a value to an element node (only 1 value can be attached to each element node)");
            AddValue_Button.UseVisualStyleBackColor = true;
            AddValue_Button.Click += AddValue_Button_Click;
            // 
            // ImportDefault_ToolStripMenuItem
            // 
            ImportDefault_ToolStripMenuItem.Name = "ImportDefault_ToolStripMenuItem";
            ImportDefault_ToolStripMenuItem.Size = new Size(365, 34);
            ImportDefault_ToolStripMenuItem.Text = "Create from the Default Format";
            ImportDefault_ToolStripMenuItem.Click += ImportDefault_ToolStripMenuItem_Click;
            // 
            // CustomXmlEditor
            // 
            AutoScaleDimensions = new SizeF(9F, 20F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(CustomXml_TableLayoutPanel);
            Margin = new Padding(4, 5, 4, 5);
            Name = "CustomXmlEditor";
            Size = new Size(657, 658);
            CustomXml_TableLayoutPanel.ResumeLayout(false);
            CustomXml_TableLayoutPanel.PerformLayout();
            Xml_ToolStrip.ResumeLayout(false);
            Xml_ToolStrip.PerformLayout();
            ResumeLayout(false);
        }

    }
}

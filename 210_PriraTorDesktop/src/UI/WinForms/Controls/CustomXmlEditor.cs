/*
 * Provides a WinForms control for building a custom XML output template as a tree. A CustomXmlNode
 * model held in _fileRoot is mirrored into a TreeView whose node Tags point back at that model, so
 * label edits, the add and delete buttons and context-menu choices write straight into the model.
 * A template can arrive as packed strings (through Initialise, PackedNodes or a copy from the
 * KFI), come from a sample XML file, or be generated from the current KFI, and PackedNodes packs
 * the live model back out. Placeholder menus are rebuilt from the current KFI's fields, zone
 * fields, system items and OMR groups, and that rebuild is put off while the control is hidden.
 * Initialise must run before PackedNodes is set or any menu is used.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Core.Kfis;
using PriraTor.Core.Placeholders;
using PriraTor.Core.Settings;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Logging;
using PriraTor.IO;
using PriraTor.Kfis.Output;
using PriraTor.Placeholders;
using PriraTor.Primitives;
using PriraTor.Xml;
using Microsoft.Extensions.Logging;

namespace PriraTor.Desktop.UI.WinForms.Controls
{
    /// <summary>
    /// Each tree node created here carries its CustomXmlNode in Tag, except an element's value
    /// node, whose Tag stays null and whose parent is the element. Selection handling, label
    /// editing, deletion and the placeholder menus all rely on this: a null Tag means "use the
    /// parent's model node and treat the text as its Value".
    /// </summary>
    internal class CustomXmlEditor : UserControl
    {
        // constants
        private readonly Color DECLARATION_COLOUR = Color.DarkGray;
        /// <summary>
        /// These colours are set on tree node text by node type in AddTreeNodeFromCustomXmlNode.
        /// The value, attribute and comment colours are also applied to the matching add buttons in
        /// Initialise, so each button's text matches the nodes it creates.
        /// </summary>
        private readonly Color ATTRIBUTE_COLOUR = Color.DarkOrange;
        private readonly Color VALUE_COLOUR = Color.Blue;
        private readonly Color DOCTYPE_COLOUR = Color.Purple;
        private readonly Color COMMENT_COLOUR = Color.LightSkyBlue;

        /// <summary>
        /// These two tooltips are swapped onto the Batch level menu item on each right-click,
        /// depending on whether the node offers every process level or only a subset.
        /// </summary>
        private const string CREATE_FILE_TOOLTIP = "Create if the XML file does not exist";
        private const string CREATE_WITH_PARENT_TOOLTIP = "Create when the parent item is created";

        /// <summary>
        /// Used to recognise a complete doctype value so the tree can show it without its outer
        /// angle brackets. For example, '&lt;!DOCTYPE note&gt;' is displayed as '!DOCTYPE note',
        /// and AfterLabelEdit wraps the edited text back in '&lt;' and '&gt;' before storing it.
        /// </summary>
        private const string DOCTYPE_LEADING = "<!DOCTYPE ";
        private const string DOCTYPE_TRAILING = ">";

        // fields
        private CustomXmlNode _fileRoot;
        /// <summary>
        /// Built once in Initialise in this order: the level items, a separator, the action items,
        /// a second separator, then Append and Replace. A right-click refreshes the enabled and
        /// checked state of these items before the menu is shown.
        /// </summary>
        private ContextMenuStrip _nodeContextMenu;
        /// <summary>
        /// A menu item's position in this list is cast straight to CustomXmlActions in
        /// SetNodeAction_Click, so the list order must match the enum's numeric values.
        /// </summary>
        private List<ToolStripMenuItem> _action_MenuItems;
        private ToolStripItem _actionLevelSeparator_MenuItem;
        /// <summary>
        /// Parallel to the array returned by Enum.GetValues(typeof(XmlProcessLevel)): item i stands
        /// for levels[i], and both the click handler and the right-click refresh look items up by
        /// that index.
        /// </summary>
        private List<ToolStripMenuItem> _level_MenuItems;
        private ToolStripItem _placeholderSeparator_MenuItem;
        /// <summary>
        /// The Append and Replace items start with empty drop-downs; SetupContextMenuPlaceholders
        /// fills them with placeholder submenus.
        /// </summary>
        private ToolStripMenuItem _appendPlaceholder_MenuItem;
        private ToolStripMenuItem _replacePlaceholder_MenuItem;
        /// <summary>
        /// Holds the KFI configuration the placeholder menus were last built for. The PackedNodes
        /// setter compares it with CurrentKfi to decide whether those menus need rebuilding.
        /// </summary>
        private KfiConfiguration _lastKfi;
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        private PriraTor.Core.Common.AppContext _appContext;
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        private ILogger _logger;

        // controls
        private IContainer components;
        private TableLayoutPanel CustomXml_TableLayoutPanel;
        private DropDownButton AddElementWithValue_Button;
        private DropDownButton AddAttribute_Button;
        private DropDownButton AddElement_Button;
        private DropDownButton AddValue_Button;
        /// <summary>
        /// Shows the model. Root-level tree nodes come from LoadNodeActionsToTreeView, and deeper
        /// nodes are added recursively or by the add buttons.
        /// </summary>
        private TreeView Xml_TreeView;
        private Button DeleteNode_Button;
        private ToolStrip Xml_ToolStrip;
        private ToolStripDropDownButton NewXml_ToolStripDropDownButton;
        private ToolStripMenuItem ImportXml_ToolStripMenuItem;
        private ToolStripMenuItem ImportKfi_ToolStripMenuItem;
        private ToolStripMenuItem NewXml_ToolStripMenuItem;
        private ToolStripMenuItem CopyFromKFI_MenuItem;
        private ToolStripMenuItem ClearAll_MenuItem;
        private ToolTip XmlEditor_ToolTip;
        private DropDownButton AddComment_Button;
        private ToolStripDropDownButton Export_ToolStripButton;
        private ToolStripMenuItem ExportWithRawPlaceholders_MenuItem;
        private ToolStripMenuItem ExportEscapePlaceholders_MenuItem;
        private ToolStripMenuItem ImportDefault_ToolStripMenuItem;

        // properties
        private List<string> _packedNodes = new List<string>();
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        internal List<string> PackedNodes
        {
            // Packs the live model instead of returning _packedNodes, so edits made in the tree
            // since loading are included. When there is no model, because it was cleared or an
            // empty list was loaded, an empty list is returned.
            get
            {
                if (_fileRoot != null)
                    return CustomXmlNode.Pack(_fileRoot);
                else
                    return new List<string>();
            }
            set
            {
                // Reloading and placeholder setup both read CurrentKfi through _appContext, so
                // setting this before Initialise would have no configuration to work from; the
                // exception makes that order explicit.
                if (_appContext == null)
                {
                    throw new InvalidOperationException("Custom Xml Editor needs Initialise() called before resetting the PackedNodes");
                }
                // A null list is treated as empty, which makes LoadFromPackedNodes clear the tree
                // and drop the model.
                _packedNodes = value ?? new List<string>();
                LoadFromPackedNodes();
                // The placeholder menus are rebuilt only when the KFI differs from the one they
                // were last built for. Otherwise the existing menus are kept as they are.
                if (_appContext != null && _lastKfi != CurrentKfi)
                {
                    SetupPlaceholders();
                }
            }
        }
        /// <summary>
        /// Resolved from the app context on every access, so successive reads can return a
        /// different KFI if settings change. The placeholder converters, the menu builders and the
        /// import handlers all read it this way.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        private Configuration.Models.KfiConfiguration CurrentKfi => SettingsUtil.CurrentKfi(_appContext);
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        internal bool CopyFromKfiVisible { get; private set; }
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        internal bool UseMultiDocumentStructure { get; set; }
        /// <summary>
        /// ApplyReadonlyState runs only when the value actually changes. It disables the toolbar
        /// and the add and delete buttons. Label editing and the right-click menu check _readOnly
        /// directly each time they are used.
        /// </summary>
        private bool _readOnly = false;
        [DefaultValue(typeof(bool), "false")]
        public bool ReadOnly
        {
            get => _readOnly;
            set
            {
                if (_readOnly != value)
                {
                    _readOnly = value;
                    ApplyReadonlyState();
                }
            }
        }

        /// <summary>
        /// Set by MouseDown to true only for a left-button press with more than one click.
        /// BeforeExpand and BeforeCollapse read it to cancel the expand or collapse that a
        /// double-click would cause.
        /// </summary>
        private bool _doubleClick = false;

        // constructor
        public CustomXmlEditor()
        {
            InitializeComponent();
        }

        // methods
        internal bool Initialise(PriraTor.Core.Common.AppContext app_context, ILogger logger, bool copy_from_kfi_visible, List<string> packed_nodes = null, bool skip_placeholder_setup = true)
        {
            // Must run before PackedNodes is set. It stores the context, logger and initial packed
            // nodes, builds the node context menu and icon list, loads the tree, and then either
            // builds the placeholder menus now or marks them pending until the control is shown.
            // It returns true whenever it completes.
            _appContext = app_context;
            _logger = logger;
            CopyFromKfiVisible = copy_from_kfi_visible;

            // assign packed nodes early as the placeholders setup will reference it
            _packedNodes = packed_nodes ?? new List<string>();

            // build context menu
            var resource_loader = new ResourceLoader();
            // Loads the toolbar image from an embedded resource stream.
            NewXml_ToolStripDropDownButton.Image = Image.FromStream(resource_loader.GetResourceStream("PriraTor.Desktop.Resources.Bitmaps.Asterisk.png"));
            _nodeContextMenu = new ContextMenuStrip();
            var actions = (CustomXmlActions[])Enum.GetValues(typeof(CustomXmlActions));
            var levels = (XmlProcessLevel[])Enum.GetValues(typeof(XmlProcessLevel));
            // One menu item is created per XmlProcessLevel value, in Enum.GetValues order, and
            // each shares SetNodeProcessLevel_Click. The handler recovers the chosen level from
            // the item's position in this list.
            _level_MenuItems = levels.Select(level => (ToolStripMenuItem)_nodeContextMenu.Items.Add(CustomXmlNode.XmlProcessLevelToString(level), null, new EventHandler(SetNodeProcessLevel_Click))).ToList();
            // Adding an item with the text "-" produces a menu separator.
            _actionLevelSeparator_MenuItem = _nodeContextMenu.Items.Add("-");
            _action_MenuItems = actions.Select(action => (ToolStripMenuItem)_nodeContextMenu.Items.Add(CustomXmlNode.CustomXmlActionToString(action), null, new EventHandler(SetNodeAction_Click))).ToList();

            // applied disabled visible setup
            _level_MenuItems[Array.IndexOf(levels, XmlProcessLevel.None)].Visible = false; // idx 0
            // None and File stay hidden. Their items still exist so that list positions keep
            // lining up with the enum array.
            _level_MenuItems[Array.IndexOf(levels, XmlProcessLevel.File)].Visible = false; // idx 2

            // apply tool tips
            _level_MenuItems[Array.IndexOf(levels, XmlProcessLevel.Batch)].ToolTipText = CREATE_FILE_TOOLTIP;
            // These tooltips are the defaults. The Batch item's text and tooltip are rewritten on
            // each right-click.
            _level_MenuItems[Array.IndexOf(levels, XmlProcessLevel.Document)].ToolTipText = "Apply during the document phase";
            _level_MenuItems[Array.IndexOf(levels, XmlProcessLevel.Item)].ToolTipText = "Apply during the Line Items phase";
            // Action items are addressed by position here. Positions 0, 1 and 2 are taken to be
            // the create, append and replace actions, in the order Enum.GetValues returns them.
            _action_MenuItems[0].ToolTipText = "Only create if the item does not already exist or if the parent item is created";
            _action_MenuItems[1].ToolTipText = "Always append a new xml element or a create if it doesn't exist";
            _action_MenuItems[2].ToolTipText = "Always replace the existing xml item or a create if it doesn't exist";

            // add remaining menu items
            _placeholderSeparator_MenuItem = _nodeContextMenu.Items.Add("-");
            // Append and Replace start with no drop-down entries. SetupPlaceholders fills them
            // later, either now or when the control first becomes visible.
            _appendPlaceholder_MenuItem = (ToolStripMenuItem)_nodeContextMenu.Items.Add("Append");
            _replacePlaceholder_MenuItem = (ToolStripMenuItem)_nodeContextMenu.Items.Add("Replace");
            // The check margin is needed so the Checked state set on the level and action items
            // during a right-click is visible.
            _nodeContextMenu.ShowCheckMargin = true;
            _nodeContextMenu.ShowImageMargin = false;

            // setup images/colours
            Xml_TreeView.ImageList = LoadActionIcons(resource_loader);

            // Loads the packed nodes stored above, or clears the tree if there are none. The
            // button states are then refreshed from the current selection, which is normally none,
            // so the add and delete buttons start disabled.
            LoadFromPackedNodes();

            EnableNodeButtons();

            AddValue_Button.ForeColor = VALUE_COLOUR;
            AddAttribute_Button.ForeColor = ATTRIBUTE_COLOUR;
            AddComment_Button.ForeColor = COMMENT_COLOUR;

            // The copy item is shown only when the caller asked for it. It is enabled only if an
            // enabled index file uses a custom XML format with a non-empty XmlFormat, which is the
            // same filter CopyFromKFI_MenuItem_Click uses to pick the file it copies from.
            CopyFromKFI_MenuItem.Visible = CopyFromKfiVisible;
            if (CopyFromKfiVisible)
            {
                CopyFromKFI_MenuItem.Enabled = KfiOutputUtil.EnabledIndexFiles(CurrentKfi).Any(f => f.UseCustomFormat && f.FileType == IndexFileTypes.Xml && (f.XmlFormat?.Count ?? 0) > 0);
            }
            // With setup skipped, the pending flag makes OnVisibleChanged build the menus when the
            // control is next shown. Recording the KFI now stops a later PackedNodes assignment
            // for the same KFI from triggering an extra rebuild.
            if (skip_placeholder_setup)
            {
                _placeholderUpdatePending = true;
                _lastKfi = CurrentKfi;
            }
            else
            {
                SetupPlaceholders();
            }
            return true;
        }

        /// <summary>
        /// The position of each name in the array becomes that image's index: 0 is the plain icon
        /// for nodes without a process level, followed by three images per level.
        /// </summary>
        private ImageList LoadActionIcons(ResourceLoader resource_loader)
        {
            // action for a node that doesnt ahve a defined action (normally the value inside an element
            // (because the default icon for the treeview is the standard windows folder icon.
            var icon_names = new string[]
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
            // Each resource stream is turned into an Image and appended, so the image indexes
            // follow the array order exactly.
            var action_icons = new ImageList();
            foreach (var icon_name in icon_names)
            {
                action_icons.Images.Add(Image.FromStream(resource_loader.GetResourceStream(icon_name)));
            }
            return action_icons;
        }

        // events
        private bool _placeholderUpdatePending = false;
        /// <summary>
        /// Menus marked pending while the control was hidden are built the first time it becomes
        /// visible. SetupPlaceholders clears the flag, so later visibility changes do not rebuild
        /// them again.
        /// </summary>
        protected override void OnVisibleChanged(EventArgs e)
        {
            if (Visible && _placeholderUpdatePending)
            {
                SetupPlaceholders();
            }
            base.OnVisibleChanged(e);
        }

        /// <summary>
        /// Applies the clicked action to the selected node. A selected value node resolves to its
        /// element, and the icon is then redrawn on the element's tree node rather than on the
        /// value node. Any exception is logged and not rethrown.
        /// </summary>
        private void SetNodeAction_Click(object sender, EventArgs e)
        {
            try
            {
                var node = GetCustomXmlNodeFromTreeNode(Xml_TreeView.SelectedNode);
                // The clicked item's index in _action_MenuItems is cast directly to the enum. For
                // example, the second action item gives (CustomXmlActions)1.
                node.Action = (CustomXmlActions)_action_MenuItems.IndexOf((ToolStripMenuItem)sender);
                if (Xml_TreeView.SelectedNode.Tag == null && Xml_TreeView.SelectedNode.Parent != null)
                {
                    ApplyIconToTreeNode(Xml_TreeView.SelectedNode.Parent, node);
                }
                else
                {
                    ApplyIconToTreeNode(Xml_TreeView.SelectedNode, node);
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        /// <summary>
        /// Applies the clicked process level to the selected node, or to its element when a value
        /// node is selected. MakeValid lets the model adjust the node after the level change, and
        /// the icon is then redrawn from the node's resulting level and action.
        /// </summary>
        private void SetNodeProcessLevel_Click(object sender, EventArgs e)
        {
            try
            {
                var node = GetCustomXmlNodeFromTreeNode(Xml_TreeView.SelectedNode);
                var levels = (XmlProcessLevel[])Enum.GetValues(typeof(XmlProcessLevel));
                // Looks the level up by menu position in the same enum array that built the items,
                // so the mapping holds whatever the enum's numeric values are.
                node.ProcessLevel = levels[_level_MenuItems.IndexOf((ToolStripMenuItem)sender)];
                node.MakeValid();
                if (Xml_TreeView.SelectedNode.Tag == null && Xml_TreeView.SelectedNode.Parent != null)
                {
                    ApplyIconToTreeNode(Xml_TreeView.SelectedNode.Parent, node);
                }
                else
                {
                    ApplyIconToTreeNode(Xml_TreeView.SelectedNode, node);
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        // node manipulation methods
        private void RefreshTreeNodeFromCustomXmlNode(TreeNode treenode, CustomXmlNode custom_xml_node)
        {
            switch (custom_xml_node.Type)
            {
                case CustomXmlNodeTypes.Attribute:
                    // Attributes are shown as name='value'. AfterLabelEdit parses this same form
                    // back when the user edits the label.
                    treenode.Text = custom_xml_node.Name + "='" + ConvertPlaceholdersToLongFormat(custom_xml_node.Value) + "'";
                    break;
                case CustomXmlNodeTypes.Declaration:
                    treenode.Text = ConvertPlaceholdersToLongFormat(custom_xml_node.Value);
                    break;
                case CustomXmlNodeTypes.Element:
                case CustomXmlNodeTypes.ArrayElement:
                    treenode.Text = ConvertPlaceholdersToLongFormat(custom_xml_node.Name);
                    // The element's value child is the child tree node that has no Tag.
                    var value_node = treenode.Nodes.Cast<TreeNode>().FirstOrDefault(node => node.Tag == null);
                    if (value_node != null)
                        value_node.Text = ConvertPlaceholdersToLongFormat(custom_xml_node.Value ?? string.Empty);
                    break;
                case CustomXmlNodeTypes.Comment:
                    treenode.Text = ConvertPlaceholdersToLongFormat(custom_xml_node.Value);
                    break;
                case CustomXmlNodeTypes.Doctype:
                    string display_value = custom_xml_node.Value;
                    // When the stored value is a full '<!DOCTYPE ...>' the first and last
                    // characters are cut off. For example, '<!DOCTYPE a>' has length 13 and
                    // Substring(1, 11) gives '!DOCTYPE a'. A value that does not match keeps its
                    // brackets.
                    if (display_value.StartsWith(DOCTYPE_LEADING, StringComparison.InvariantCultureIgnoreCase) && display_value.EndsWith(DOCTYPE_TRAILING))
                    {
                        display_value = display_value.Substring(1, display_value.Length - 2);
                    }
                    treenode.Text = ConvertPlaceholdersToLongFormat(display_value);
                    break;
            }
        }

        /// <summary>
        /// Creates one tree node for a model node, without its children. It sets the text by node
        /// type, links the model node through Tag, applies a colour (or a value child for elements)
        /// and sets the level/action icon. It returns the new tree node so callers can add children
        /// beneath it.
        /// </summary>
        private TreeNode AddTreeNodeFromCustomXmlNode(TreeNodeCollection treenode_collection, CustomXmlNode custom_xml_node)
        {
            var text = string.Empty;
            switch (custom_xml_node.Type)
            {
                case CustomXmlNodeTypes.Attribute:
                    text = custom_xml_node.Name + "='" + ConvertPlaceholdersToLongFormat(custom_xml_node.Value) + "'";
                    break;
                case CustomXmlNodeTypes.Declaration:
                    text = ConvertPlaceholdersToLongFormat(custom_xml_node.Value);
                    break;
                case CustomXmlNodeTypes.Element:
                case CustomXmlNodeTypes.ArrayElement:
                    text = ConvertPlaceholdersToLongFormat(custom_xml_node.Name);
                    break;
                case CustomXmlNodeTypes.Comment:
                    text = ConvertPlaceholdersToLongFormat(custom_xml_node.Value);
                    break;
                case CustomXmlNodeTypes.Doctype:
                    text = custom_xml_node.Value;
                    if (text.StartsWith(DOCTYPE_LEADING, StringComparison.InvariantCultureIgnoreCase) && text.EndsWith(DOCTYPE_TRAILING))
                    {
                        text = text.Substring(1, text.Length - 2);
                    }
                    text = ConvertPlaceholdersToLongFormat(text);
                    break;
            }
            // While the flag is set, Xml_TreeView_AfterSelect returns early, so selection changes
            // caused by adding nodes do not recompute the button states.
            _addingToTree = true; /// don't reset the enabled state & selection of add/remove buttons
            var new_node = treenode_collection.Add(text);
            new_node.Tag = custom_xml_node;
            _addingToTree = false;

            // apply colours by type
            switch (custom_xml_node.Type)
            {
                case CustomXmlNodeTypes.Attribute:
                    new_node.ForeColor = ATTRIBUTE_COLOUR;
                    break;
                case CustomXmlNodeTypes.Declaration:
                    new_node.ForeColor = DECLARATION_COLOUR;
                    break;
                case CustomXmlNodeTypes.Element:
                case CustomXmlNodeTypes.ArrayElement:
                    // Element text keeps the default colour. Its value, if any, becomes an
                    // untagged child tree node coloured VALUE_COLOUR.
                    AddElementValueTreeNode(new_node, custom_xml_node);
                    break;
                case CustomXmlNodeTypes.Comment:
                    new_node.ForeColor = COMMENT_COLOUR;
                    break;
                case CustomXmlNodeTypes.Doctype:
                    new_node.ForeColor = DOCTYPE_COLOUR;
                    break;
            }

            ApplyIconToTreeNode(new_node, custom_xml_node);

            return new_node;
        }

        /// <summary>
        /// Adds the untagged value child beneath an element's tree node. It returns the element's
        /// tree node when a child was added, and null when the value is null or empty, in which
        /// case no child is created.
        /// </summary>
        private TreeNode AddElementValueTreeNode(TreeNode element_treenode, CustomXmlNode custom_xml_node)
        {
            if (!String.IsNullOrEmpty(custom_xml_node.Value))
            {
                _addingToTree = true;  /// don't reset the enabled state/selection of add/remove buttons
                var value_tree_node = element_treenode.Nodes.Add(ConvertPlaceholdersToLongFormat(custom_xml_node.Value));
                value_tree_node.ForeColor = VALUE_COLOUR;
                _addingToTree = false;
                return element_treenode;
            }
            return null;
        }

        /// <summary>
        /// The model stores placeholders in short form such as &lt;&lt;F1&gt;&gt;. Anything shown
        /// in the tree or stored in a placeholder menu Tag passes through this first, and edited
        /// text going back into the model passes through ConvertPlaceholdersToShortFormat. A new
        /// converter is built from CurrentKfi on each call.
        /// </summary>
        private string ConvertPlaceholdersToLongFormat(string value)
        {
            return PlaceholderConverterFactory.CreateLongFormatConverter(CurrentKfi, _logger).Convert(value);
        }

        private string ConvertPlaceholdersToShortFormat(string value)
        {
            return PlaceholderConverterFactory.CreateShortFormatConverter(CurrentKfi, _logger).Convert(value);
        }

        // tree view node *display* methods operate at the TreeView member of the control
        // i.e. will fail with a Null reference exception if called prior to initialising the TreeView
        private void LoadNodeActionsToTreeView(CustomXmlNode file_root)
        {
            // Rebuilds the tree from scratch from the given root, which must not be null.
            // ShowRootLines is turned off because the tree only ever holds a few root-level
            // entries.
            Xml_TreeView.Nodes.Clear();
            Xml_TreeView.ShowRootLines = false;

            // add the custom xml declaration and one instance of Doctype & element (if required)
            // as these should be the only one's that aren't in batch or document conditions
            if (file_root.Nodes.Count > 1 && file_root.Nodes[0].Type == CustomXmlNodeTypes.Declaration)
                AddTreeNodeFromCustomXmlNode(Xml_TreeView.Nodes, file_root.Nodes[0]);
            // Of the root's children, only comments, the first Doctype and the first ArrayElement
            // are shown; later duplicates and root-level nodes of other types are skipped. For
            // example, a root holding [Declaration, Comment, ArrayElement A, ArrayElement B] shows
            // Declaration, Comment and A.
            var doctype_added = false;
            var element_added = false;
            foreach (var xml_node in file_root.Nodes)
            {
                switch (xml_node.Type)
                {
                    case CustomXmlNodeTypes.Comment:
                        // easiest if comments reside?/display at the root level
                        AddXmlNodeToTreeView(Xml_TreeView.Nodes, xml_node);
                        break;
                    case CustomXmlNodeTypes.Doctype:
                        if (!doctype_added)
                        {
                            AddXmlNodeToTreeView(Xml_TreeView.Nodes, xml_node);
                            doctype_added = true;
                        }
                        break;
                    case CustomXmlNodeTypes.ArrayElement:
                        if (!element_added)
                        {
                            AddXmlNodeToTreeView(Xml_TreeView.Nodes, xml_node);
                            element_added = true;
                        }
                        break;
                }
            }
            // Expands everything so newly loaded content is fully visible. A double-click cannot
            // collapse nodes again, because of the BeforeCollapse handler.
            Xml_TreeView.ExpandAll();
        }

        /// <summary>
        /// Adds the node and then recurses depth-first into its children, in model order, beneath
        /// the tree node just created.
        /// </summary>
        private void AddXmlNodeToTreeView(TreeNodeCollection parent_nodes, CustomXmlNode xml_node)
        {
            var new_node = AddTreeNodeFromCustomXmlNode(parent_nodes, xml_node);
            foreach (var child_node in xml_node.Nodes)
            {
                AddXmlNodeToTreeView(new_node.Nodes, child_node);
            }
        }

        /// <summary>
        /// LabelEdit is switched on or off at each double-click from the current read-only state.
        /// An edit begins only when the control is writable and the clicked node is not already
        /// being edited.
        /// </summary>
        private void Xml_TreeView_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            Xml_TreeView.LabelEdit = !_readOnly;
            if (!_readOnly && e.Node?.IsEditing == false)
            {
                e.Node.BeginEdit();
            }
        }

        /// <summary>
        /// Relies on MouseDown having recorded the left double-click before the tree tries to
        /// toggle the node. Cancelling here keeps the node's state unchanged while the double-click
        /// starts a label edit instead.
        /// </summary>
        private void Xml_TreeView_BeforeCollapse(object sender, TreeViewCancelEventArgs e)
        {
            // don't allow for collapsing due to double click - should allow for single click to be used for the clicking
            if (_doubleClick && e.Action == TreeViewAction.Collapse)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// This is the expand counterpart of BeforeCollapse: an expand triggered by a left
        /// double-click is cancelled, while single clicks on the expander still work.
        /// </summary>
        private void Xml_TreeView_BeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
            // don't allow for collapsing due to double click - should allow for single click to be used for the clicking
            if (_doubleClick && e.Action == TreeViewAction.Expand)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Each mouse press overwrites the flag, so a later single click or right click clears it
        /// again.
        /// </summary>
        private void Xml_TreeView_MouseDown(object sender, MouseEventArgs e)
        {
            _doubleClick = e.Clicks > 1 && e.Button == System.Windows.Forms.MouseButtons.Left;
        }

        /// <summary>
        /// Writes an edited label back into the model. A tagged node is updated according to its
        /// type, and an untagged value node updates its parent element's Value. Exceptions are
        /// logged and swallowed, and the node keeps the text the user typed.
        /// </summary>
        private void Xml_TreeView_AfterLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            try
            {
                // A null label means the edit was cancelled or nothing changed, so the model is
                // left as it is.
                if (e.Label == null)
                    return;
                var xml_node = e.Node.Tag as CustomXmlNode;
                var text = e.Label;
                // When the label contains line-break characters, newline characters are stripped
                // and the node's text is reset to the cleaned string.
                if (text.Contains('\n') || text.Contains('\r'))
                {
                    text = text.Replace("\n", string.Empty);
                    text = Regex.Replace(text, "^\n+|\n+$", string.Empty);
                    text = text.Replace("\n", string.Empty);
                    e.Node.Text = text;
                }
                if (xml_node != null)
                {
                    switch (xml_node.Type)
                    {
                        // Element names are stored exactly as typed, with no short-form conversion
                        // or name cleaning. Comments and values are converted to short form, while
                        // declarations are stored raw.
                        case CustomXmlNodeTypes.Element:
                        case CustomXmlNodeTypes.ArrayElement:
                            xml_node.Name = text;
                            break;
                        case CustomXmlNodeTypes.Declaration:
                            xml_node.Value = text;
                            break;
                        case CustomXmlNodeTypes.Comment:
                            xml_node.Value = ConvertPlaceholdersToShortFormat(text);
                            break;
                        case CustomXmlNodeTypes.Doctype:
                            // Restores the angle brackets that were stripped for display, so a
                            // label of '!DOCTYPE note' is stored as '<!DOCTYPE note>'.
                            xml_node.Value = "<" + text + ">";
                            break;
                        case CustomXmlNodeTypes.Attribute:
                            // as the sibling is an attribute then the sibling must be the attribute *name* i.e. assume attributes are only on elements
                            var name_value = text.Split(new char[] { '=' }, 2);
                            if (name_value.Length == 2)
                            {
                                xml_node.Name = name_value[0];
                                if (name_value[1].Length > 2)
                                {
                                    xml_node.Value = ConvertPlaceholdersToShortFormat(name_value[1].Substring(1, name_value[1].Length - 2));
                                }
                                else
                                {
                                    xml_node.Value = string.Empty;
                                }
                            }
                            break;
                    }
                }
                else if (e.Node.Parent != null)
                {
                    // get the parent node and apply the label to the text
                    xml_node = e.Node.Parent.Tag as CustomXmlNode;
                    // An untagged node is an element's value line. Only an Element or ArrayElement
                    // parent receives the edited text as its Value, converted to short form.
                    if (xml_node != null)
                    {
                        if (xml_node.Type == CustomXmlNodeTypes.Element || xml_node.Type == CustomXmlNodeTypes.ArrayElement)
                        {
                            xml_node.Value = ConvertPlaceholdersToShortFormat(text);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }
        #region Add & Remove Nodes

        /// <summary>
        /// The five add buttons differ only in the type, name and value they pass to AddNewItem. An
        /// Element with an empty name means "set the selected element's value" rather than "add a
        /// child element".
        /// </summary>
        private void AddElement_Button_Click(object sender, EventArgs e)
        {
            AddNewItem(CustomXmlNodeTypes.Element, "name", string.Empty);
        }

        private void AddValue_Button_Click(object sender, EventArgs e)
        {
            AddNewItem(CustomXmlNodeTypes.Element, string.Empty, "value");
        }

        private void AddElementWithValue_Button_Click(object sender, EventArgs e)
        {
            AddNewItem(CustomXmlNodeTypes.Element, "name", "value");
        }

        private void AddAttribute_Button_Click(object sender, EventArgs e)
        {
            AddNewItem(CustomXmlNodeTypes.Attribute, "attribute", "value");
        }

        private void AddComment_Button_Click(object sender, EventArgs e)
        {
            AddNewItem(CustomXmlNodeTypes.Comment, string.Empty, "comment");
        }

        /// <summary>
        /// Adds to the selected tree node, which must be tagged as an Element or ArrayElement.
        /// Attributes, comments and named elements become new child model nodes with a matching
        /// tree node, while an unnamed element sets the selected element's Value instead. It
        /// returns true on success, and false with a warning or logged error otherwise.
        /// </summary>
        private bool AddNewItem(CustomXmlNodeTypes item_type, string item_name, string item_value)
        {
            try
            {
                if (Xml_TreeView.SelectedNode == null)
                {
                    LoggingNotification.LogWarningAndShowUser("Please select an item to add to", "Nothing Selected");
                    return false;
                }

                // A selected value node has no Tag, so parent_node is null and the call ends with
                // the "not an element" warning. Attributes and comments are rejected the same way.
                var parent_node = Xml_TreeView.SelectedNode.Tag as CustomXmlNode;
                if (parent_node != null && (parent_node.Type == CustomXmlNodeTypes.Element || parent_node.Type == CustomXmlNodeTypes.ArrayElement))
                {
                    switch (item_type)
                    {
                        case CustomXmlNodeTypes.Attribute: //pass
                        case CustomXmlNodeTypes.Comment: // pass
                        // The when-guard sends only named elements to this shared block.
                        // Attributes, comments and named elements all fall through to it, and an
                        // unnamed element reaches the default branch.
                        case CustomXmlNodeTypes.Element when !string.IsNullOrEmpty(item_name): // pass
                            // Every name added here is passed through CleanNodeName with "_" as
                            // its replacement argument, including attribute names and the empty
                            // comment name.
                            item_name = SimpleXmlNode.CleanNodeName(item_name, "_");
                            // New nodes start at Batch level with the Create action. They are
                            // linked to the parent both through the constructor and the parent's
                            // Nodes list, and mirrored into the tree, so the model and the tree
                            // stay in step.
                            var new_node = new CustomXmlNode(item_type, item_name, item_value, XmlProcessLevel.Batch, CustomXmlActions.Create, parent_node);
                            parent_node.Nodes.Add(new_node);
                            AddTreeNodeFromCustomXmlNode(Xml_TreeView.SelectedNode.Nodes, new_node);
                            break;
                        default:
                            // for ** non ** attribute/element
                            if (item_type == CustomXmlNodeTypes.Element && string.IsNullOrEmpty(item_name))
                            {
                                // Overwrites any existing Value and adds a value child to the
                                // tree. AddValue_Button is disabled while the element already has
                                // a value, which keeps that button to one value line per element.
                                parent_node.Value = item_value;
                                AddElementValueTreeNode(Xml_TreeView.SelectedNode, parent_node);
                            }
                            else
                            {
                                _logger.LogWarning("Unknown item to add");
                                return false;
                            }
                            break;
                    }
                    // Expands the selected node so the added child or value line is visible
                    // straight away.
                    Xml_TreeView.SelectedNode.ExpandAll();
                    return true;
                }
                _logger.LogWarning("Selected item is not an element and can't be added to");
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
            return false;
        }

        private bool DeleteItem()
        {
            try
            {
                if (Xml_TreeView.SelectedNode == null)
                {
                    LoggingNotification.LogWarningAndShowUser("Please select an item to delete", "Nothing Selected");
                    return false;
                }

                // A tagged node is removed from its parent's list. The root has no parent, so it
                // cannot be deleted and the user sees the "Unable to delete item" warning instead.
                CustomXmlNode node = Xml_TreeView.SelectedNode.Tag as CustomXmlNode;
                TreeNode treenode = null;
                if (node != null)
                {
                    if (node.Parent != null)
                    {
                        node.Parent.Nodes.Remove(node);
                        treenode = Xml_TreeView.SelectedNode;
                    }
                }
                else if (Xml_TreeView.SelectedNode.Parent != null)
                {// we are deleting the value of an element via the value node so the parent has the data
                    // When a value line is selected, the data lives on the parent element:
                    // clearing its Value and removing the untagged tree node deletes the value.
                    node = Xml_TreeView.SelectedNode.Parent.Tag as CustomXmlNode;
                    if (node != null)
                    {
                        node.Value = string.Empty;
                        treenode = Xml_TreeView.SelectedNode;
                    }
                }

                // The tree node is removed only after the model was changed, so the tree never
                // loses a node the model still holds.
                if (treenode != null)
                {
                    treenode.Remove();
                    return true;
                }
                else
                {
                    LoggingNotification.LogWarningAndShowUser("Unable to delete item", "Error Deleting");
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
            return false;
        }

        private void DeleteNode_Button_Click(object sender, EventArgs e)
        {
            DeleteItem();
        }
        #endregion

        /// <summary>
        /// Only a right-click is handled. The node under the cursor is selected first so every menu
        /// handler acts on it, and read-only mode stops the menu from opening.
        /// </summary>
        private void Xml_TreeView_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                // select the node...
                Xml_TreeView.SelectedNode = e.Node;
                if (_readOnly)
                    return;

                // load the actions into the menu from the custom xml node
                var node = GetCustomXmlNodeFromTreeNode(Xml_TreeView.SelectedNode);
                var actions = (CustomXmlActions[])Enum.GetValues(typeof(CustomXmlActions));
                for (int i = 0; i < actions.Length; i++)
                {
                    _action_MenuItems[i].Checked = node.Action == actions[i];
                    // Create is always enabled. Append and Replace are enabled only above Batch
                    // level, and Append is also disabled for attributes. For example, an attribute
                    // at Document level can use Create or Replace but not Append.
                    _action_MenuItems[i].Enabled = (actions[i] == CustomXmlActions.Create || node.ProcessLevel > XmlProcessLevel.Batch) && (node.Type != CustomXmlNodeTypes.Attribute || actions[i] != CustomXmlActions.Append);
                }
                var available_levels = node.AvailableProcessLevels;
                // Compares the node's available-levels flags with the sum of every defined level
                // value. For an enum of distinct flag bits this is true only when every level is
                // available.
                var all_levels_available = (int)available_levels == Enum.GetValues(typeof(XmlProcessLevel)).Cast<int>().Sum();
                var levels = (XmlProcessLevel[])Enum.GetValues(typeof(XmlProcessLevel));
                for (int i = 0; i < levels.Length; i++)
                {
                    _level_MenuItems[i].Enabled = available_levels.HasFlag(levels[i]);
                    _level_MenuItems[i].Checked = node.ProcessLevel == levels[i];
                    // When every level is available, the Batch item keeps its normal text and the
                    // create-file tooltip. Otherwise it is relabelled "(create with parent)" with
                    // the matching tooltip.
                    if (levels[i] == XmlProcessLevel.Batch)
                    {
                        if (all_levels_available)
                        {
                            _level_MenuItems[i].Text = CustomXmlNode.XmlProcessLevelToString(XmlProcessLevel.Batch);
                            _level_MenuItems[i].ToolTipText = CREATE_FILE_TOOLTIP;
                        }
                        else
                        {
                            _level_MenuItems[i].Text = "(create with parent)";
                            _level_MenuItems[i].ToolTipText = CREATE_WITH_PARENT_TOOLTIP;
                        }
                    }
                }

                // Declarations cannot take placeholders through the Append and Replace submenus.
                _appendPlaceholder_MenuItem.Enabled = node.Type != CustomXmlNodeTypes.Declaration; //enable the append option only if its not a declaration field
                _replacePlaceholder_MenuItem.Enabled = node.Type != CustomXmlNodeTypes.Declaration; //enable the replace option only if its not a declaration field

                // Shown at the current cursor position rather than being attached to the tree, so
                // it only appears through this handler.
                _nodeContextMenu.Show(Cursor.Position);
            }
        }

        /// <summary>
        /// Resolves a tree node to its model node. An untagged value line resolves to its parent's
        /// model node, and the method returns null if neither node carries a CustomXmlNode.
        /// </summary>
        private CustomXmlNode GetCustomXmlNodeFromTreeNode(TreeNode tree_node)
        {
            var node = tree_node.Tag as CustomXmlNode;
            if (node == null && tree_node.Parent != null) // must be the value tree node, use the parent node
            {
                node = tree_node.Parent.Tag as CustomXmlNode;
            }
            return node;
        }

        private bool ApplyIconToTreeNode(TreeNode tree_node, CustomXmlNode custom_xml_node)
        {
            // The icon index is a base per level plus an offset per action, matching the order in
            // LoadActionIcons. Batch maps to 1, Document to 4 and Item to 7; Append adds 1 and
            // Replace adds 2. For example, Document with Replace gives 4 + 2 = 6, which is
            // DocumentReplace.bmp.
            var icon_idx = 0; // default icon doesn't have an action
            switch (custom_xml_node.ProcessLevel)
            {
                case XmlProcessLevel.Batch:
                    icon_idx = 1;
                    break;
                case XmlProcessLevel.Document:
                    icon_idx = 4;
                    break;
                case XmlProcessLevel.Item:
                    icon_idx = 7;
                    break;
                default:
                    icon_idx = 0; // default icon doesn't have an action either
                    break;
            }

            // Nodes at None, File or any other unlisted level keep index 0 whatever their action
            // is. Create adds nothing to the base index.
            if (icon_idx != 0) //icon has an action, adjust accordingly
            {
                if (custom_xml_node.Action == CustomXmlActions.Append)
                {
                    icon_idx++;
                }
                else if (custom_xml_node.Action == CustomXmlActions.Replace)
                {
                    icon_idx += 2;
                }
            }

            tree_node.ImageIndex = icon_idx;
            tree_node.SelectedImageIndex = icon_idx;

            return true;
        }

        // keep track of the last enabled and selection state of the node buttons
        private bool _addingToTree = false;
        /// <summary>
        /// Updates the button states after each user selection. Selection changes that happen while
        /// nodes are being added are ignored through _addingToTree.
        /// </summary>
        private void Xml_TreeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            if (_addingToTree)
                return;
            EnableNodeButtons();
        }

        /// <summary>
        /// Sets the add and delete buttons from the selected node. All of them are disabled when
        /// the control is read-only or nothing suitable is selected.
        /// </summary>
        private void EnableNodeButtons()
        {
            CustomXmlNode xml_node = null;
            if (Xml_TreeView.SelectedNode != null)
            {
                xml_node = Xml_TreeView.SelectedNode.Tag as CustomXmlNode;
            }
            var is_element = !_readOnly && xml_node != null && (xml_node.Type == CustomXmlNodeTypes.Element || xml_node.Type == CustomXmlNodeTypes.ArrayElement);
            // Checks Value on whatever tagged node is selected. It only matters together with
            // is_element, where it stops a second value being added to an element.
            var element_has_value = !_readOnly && xml_node != null && !string.IsNullOrEmpty(xml_node.Value);
            AddAttribute_Button.Enabled = is_element;
            AddComment_Button.Enabled = is_element;
            AddElement_Button.Enabled = is_element;
            AddElementWithValue_Button.Enabled = is_element;
            AddValue_Button.Enabled = is_element && !element_has_value;

            // if the selected node is the element's "value node assume this is the element and not the value
            if (!_readOnly && Xml_TreeView.SelectedNode != null && Xml_TreeView.SelectedNode.Parent != null && xml_node == null)
            { // no xml node because it's the value node assume its the element for the delete action
                xml_node = Xml_TreeView.SelectedNode.Parent.Tag as CustomXmlNode;
            }
            // Delete is offered for elements, attributes and comments, or for a value line of such
            // an element. ArrayElement, declaration and doctype nodes cannot be deleted from here.
            DeleteNode_Button.Enabled = !_readOnly && (xml_node != null
                && (xml_node.Type == CustomXmlNodeTypes.Element
                    || xml_node.Type == CustomXmlNodeTypes.Attribute || xml_node.Type == CustomXmlNodeTypes.Comment));
        }

        /// <summary>
        /// Replaces the model with a fresh document whose default node is named "Document".
        /// RemoveDefaultNamespace is switched off on the document before that node is created.
        /// </summary>
        private void NewXml_ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var new_doc = new PriraTor.Xml.SimpleXmlDocument(_logger);
            new_doc.RemoveDefaultNamespace = false;
            new_doc.CreateDefaultDocumentNode("Document");
            _fileRoot = CustomXmlNode.CreateFromXmlDocument(new_doc);
            LoadNodeActionsToTreeView(_fileRoot);
        }

        private void ImportKfi_ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Builds a new model from the current KFI, using UseMultiDocumentStructure to choose
            // the structure, and reloads the tree. The previous model is discarded.
            _fileRoot = XmlIndexFileBuilder.CustomXmlNodeFromKfi(CurrentKfi, UseMultiDocumentStructure, _logger);
            LoadNodeActionsToTreeView(_fileRoot);
        }
        private void ImportDefault_ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Builds the default nodes for every field index of the current KFI. For example, 3
            // fields give Range(0, 3), which is indexes 0, 1 and 2.
            _fileRoot = XmlIndexFileBuilder.BuildDefaultXmlNodes(CurrentKfi, Enumerable.Range(0, CurrentKfi.Fields.Count), _logger);
            LoadNodeActionsToTreeView(_fileRoot);
        }

        private void ImportXml_ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            using (var dialog = new OpenFileDialog())
            {
                dialog.Title = "Browse for Sample XML File";
                dialog.Filter = "XML files (*.xml)|*.xml|All files (*.*)|*.*";
                dialog.InitialDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments);
                dialog.RestoreDirectory = false;

                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    var raw_xml = File.ReadAllText(dialog.FileName);
                    // Every <<...>> placeholder in the file is XML-encoded before parsing, so the
                    // parser reads it as text instead of markup. The raw-placeholder export
                    // reverses this.
                    raw_xml = Regex.Replace(raw_xml, "<<[^>]+>>", EscapePlaceholder);
                    var xml_doc = new PriraTor.Xml.SimpleXmlDocument(_logger);
                    xml_doc.RemoveDefaultNamespace = false;
                    // On a parse failure the user sees the file name and the error message, and
                    // the current model and tree are left unchanged.
                    if (xml_doc.LoadDocumentNodeFromText(raw_xml, false, out var error_msg))
                    {
                        _fileRoot = CustomXmlNode.CreateFromXmlDocument(xml_doc);
                        LoadNodeActionsToTreeView(_fileRoot);
                    }
                    else
                    {
                        LoggingNotification.LogWarningAndShowUser($"Failed to load XML file '{dialog.FileName}' due to error '{error_msg}'", ApplicationInstance.ApplicationInfo.ApplicationInstanceName);
                    }
                }
            }
        }

        /// <summary>
        /// The buttons are refreshed after clearing because the selection is gone and nothing can
        /// be added to.
        /// </summary>
        private void ClearAll_MenuItem_Click(object sender, EventArgs e)
        {
            ClearAll();

            EnableNodeButtons();
        }

        /// <summary>
        /// Dropping the model makes PackedNodes return an empty list until a new template is loaded
        /// or created.
        /// </summary>
        private void ClearAll()
        {
            Xml_TreeView.Nodes.Clear();
            _fileRoot = null;
        }

        private void CopyFromKFI_MenuItem_Click(object sender, EventArgs e)
        {
            // Copies the XmlFormat of the first enabled index file that uses a custom XML format
            // with at least one entry. If there is none, an empty list is used, which clears the
            // editor.
            _packedNodes = KfiOutputUtil.EnabledIndexFiles(CurrentKfi).FirstOrDefault(f => f.UseCustomFormat && f.FileType == IndexFileTypes.Xml && (f.XmlFormat?.Count ?? 0) > 0)?.XmlFormat ?? new List<string>();
            LoadFromPackedNodes();
        }

        /// <summary>
        /// A non-empty list is unpacked into a new model and shown, while an empty list clears both
        /// the tree and the model. The button states are refreshed in either case.
        /// </summary>
        private void LoadFromPackedNodes()
        {
            if (_packedNodes.Count > 0)
            {
                _fileRoot = CustomXmlNode.Unpack(_packedNodes, _logger);
                LoadNodeActionsToTreeView(_fileRoot);
            }
            else
            {
                ClearAll();
            }
            EnableNodeButtons();
        }

        #region placeholders
        /// <summary>
        /// Lets callers ask for the placeholder menus to be rebuilt after KFI changes. While the
        /// control is hidden, the work is deferred to OnVisibleChanged.
        /// </summary>
        public void UpdateKfiPlaceholders()
        {
            if (Visible)
            {
                SetupPlaceholders();
            }
            else
            {
                _placeholderUpdatePending = true;
            }
        }

        /// <summary>
        /// Clears the pending flag and records the KFI used, then rebuilds the drop-down lists of
        /// all five add buttons and the Append and Replace submenus. Each button or submenu gets
        /// its own click handler for inserting the placeholder.
        /// </summary>
        private void SetupPlaceholders()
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

        private void SetupContextMenuPlaceholders(ToolStripMenuItem menu, EventHandler menu_on_click)
        {
            // The submenu is emptied completely before being refilled, so repeated rebuilds do not
            // duplicate entries.
            menu.DropDownItems.Clear();
            var kfi = CurrentKfi;
            var kfi_items = new ToolStripMenuItem("Fields");
            foreach (var field in kfi.Fields)
            {
                // Fields are numbered from one in placeholders: a field whose Index is 0 gives
                // <<F1>>. A null field name is shown as empty text.
                AddPlaceholderMenuItem(field.Name ?? string.Empty, $"<<F{field.Index + 1}>>", kfi_items, menu_on_click);
            }
            menu.DropDownItems.Add(kfi_items);

            // The zone image submenu is added only when at least one field has UseZoneAsImage set.
            // It uses the same one-based numbering with a Z prefix.
            var fields_with_zones = kfi.Fields.Where(f => f.UseZoneAsImage);
            if (fields_with_zones.Any())
            {
                var zone_image_paths = new ToolStripMenuItem("Zone Image Paths");
                foreach (var field in fields_with_zones)
                {
                    AddPlaceholderMenuItem(field.Name ?? string.Empty, $"<<Z{field.Index + 1}>>", zone_image_paths, menu_on_click);
                }
                menu.DropDownItems.Add(zone_image_paths);
            }

            var system_menu = new ToolStripMenuItem("System");
            foreach (var item in Core.Placeholders.PlaceholderDefinitions.System.Items)
            {
                // System items supply their own description and placeholder text.
                AddPlaceholderMenuItem(item.Description, item.Text, system_menu, menu_on_click);
            }
            menu.DropDownItems.Add(system_menu);

            // For each OMR group, three submenus list the same group names with G, H and V
            // placeholders. For example, two groups give <<G1>> and <<G2>>, <<H1>> and <<H2>>, and
            // <<V1>> and <<V2>>.
            var groups = kfi.OmrGroups;
            if (groups.Any())
            {
                var group_items = new ToolStripMenuItem("Groups");
                for (int i = 0; i < groups.Count; i++)
                {
                    AddPlaceholderMenuItem(kfi.GroupNameOrDefault(i), $"<<G{i + 1}>>", group_items, menu_on_click);
                }
                menu.DropDownItems.Add(group_items);

                var group_hits = new ToolStripMenuItem("Groups (Hits Combined)");
                for (int i = 0; i < groups.Count; i++)
                {
                    AddPlaceholderMenuItem(kfi.GroupNameOrDefault(i), $"<<H{i + 1}>>", group_hits, menu_on_click);
                }
                menu.DropDownItems.Add(group_hits);

                var group_values = new ToolStripMenuItem("Groups (Hits Combined Expected Value)");
                for (int i = 0; i < groups.Count; i++)
                {
                    AddPlaceholderMenuItem(kfi.GroupNameOrDefault(i), $"<<V{i + 1}>>", group_values, menu_on_click);
                }
                menu.DropDownItems.Add(group_values);
            }
        }

        /// <summary>
        /// Builds the same placeholder submenus as SetupContextMenuPlaceholders, but as items of a
        /// DropDownButton wired to the given insert handler.
        /// </summary>
        private void SetupDropDownButtonPlaceholders(DropDownButton button, EventHandler menu_on_click)
        {
            // Removes items from the end until one remains. The first item is kept and only the
            // placeholder entries after it are rebuilt.
            while (button.ItemCount > 1)
            {
                button.RemoveItem(button.ItemCount - 1);
            }
            var kfi_items = new ToolStripMenuItem("Fields");
            foreach (var field in CurrentKfi.Fields)
            {
                AddPlaceholderMenuItem(field.Name ?? string.Empty, $"<<F{field.Index + 1}>>", kfi_items, menu_on_click);
            }
            button.AddItem(kfi_items);

            var fields_with_zones = CurrentKfi.Fields.Where(f => f.UseZoneAsImage);
            if (fields_with_zones.Any())
            {
                var zone_image_paths = new ToolStripMenuItem("Zone Image Paths");
                foreach (var field in fields_with_zones)
                {
                    AddPlaceholderMenuItem(field.Name ?? string.Empty, $"<<Z{field.Index + 1}>>", zone_image_paths, menu_on_click);
                }
                button.AddItem(zone_image_paths);
            }

            var system_menu = new ToolStripMenuItem("System");
            foreach (var item in Core.Placeholders.PlaceholderDefinitions.System.Items)
            {
                AddPlaceholderMenuItem(item.Description, item.Text, system_menu, menu_on_click);
            }
            button.AddItem(system_menu);

            var groups = SettingsUtil.CurrentKfi(_appContext).OmrGroups;
            if (groups.Any())
            {
                var group_items = new ToolStripMenuItem("Groups");
                for (int i = 0; i < groups.Count; i++)
                {
                    AddPlaceholderMenuItem(CurrentKfi.GroupNameOrDefault(i), $"<<G{i + 1}>>", group_items, menu_on_click);
                }
                button.AddItem(group_items);

                var group_hits = new ToolStripMenuItem("Groups (Hits Combined)");
                for (int i = 0; i < groups.Count; i++)
                {
                    AddPlaceholderMenuItem(CurrentKfi.GroupNameOrDefault(i), $"<<H{i + 1}>>", group_hits, menu_on_click);
                }
                button.AddItem(group_hits);

                var group_values = new ToolStripMenuItem("Groups (Hits Combined Expected Value)");
                for (int i = 0; i < groups.Count; i++)
                {
                    AddPlaceholderMenuItem(CurrentKfi.GroupNameOrDefault(i), $"<<V{i + 1}>>", group_values, menu_on_click);
                }
                button.AddItem(group_values);
            }
        }

        /// <summary>
        /// Menu items store the long-form placeholder in Tag. The click handlers read it back and
        /// convert it to short form before writing it into the model. Nothing is added when no
        /// parent menu is given.
        /// </summary>
        private void AddPlaceholderMenuItem(string name, string short_placeholder, ToolStripMenuItem parent_menu, EventHandler on_click)
        {
            var placeholder = ConvertPlaceholdersToLongFormat(short_placeholder);
            if (parent_menu != null)
            {
                var menu_item = new ToolStripMenuItem(name, null, on_click);
                menu_item.Tag = placeholder;
                parent_menu.DropDownItems.Add(menu_item);
            }
        }

        /// <summary>
        /// Strips a leading "&lt;&lt;" or "&lt;&lt;(" and a trailing ")&gt;&gt;" or "&gt;&gt;" to
        /// get a bare name. For example, "&lt;&lt;(Total)&gt;&gt;" becomes "Total" and
        /// "&lt;&lt;Total&gt;&gt;" also becomes "Total".
        /// </summary>
        private readonly Regex _extractNameFromTag = new Regex(@"^<<\(?|\)?>>$", RegexOptions.Compiled);
        /// <summary>
        /// Adds a child element named after the placeholder, with the placeholder itself as its
        /// value. AddNewItem then cleans the derived name with CleanNodeName.
        /// </summary>
        private void InsertElementNameValuePlaceholder_MenuItem_Click(object sender, EventArgs e)
        {
            var menu_item = sender as ToolStripMenuItem;
            if (menu_item?.Tag != null)
            {
                string text = ObjectConverter.ToNonNullString(menu_item.Tag);
                var name = _extractNameFromTag.Replace(text, string.Empty); // remove the placeholder characters
                AddNewItem(CustomXmlNodeTypes.Element, name, ConvertPlaceholdersToShortFormat(text));
            }
        }

        /// <summary>
        /// An empty name sends AddNewItem down its value path, so the placeholder becomes the
        /// selected element's Value.
        /// </summary>
        private void InsertElementValuePlaceholder_MenuItem_Click(object sender, EventArgs e)
        {
            var menu_item = sender as ToolStripMenuItem;
            if (menu_item?.Tag != null)
            {
                string text = ObjectConverter.ToNonNullString(menu_item.Tag);
                AddNewItem(CustomXmlNodeTypes.Element, string.Empty, ConvertPlaceholdersToShortFormat(text));
            }
        }

        /// <summary>
        /// Adds a child element named after the placeholder, with no value.
        /// </summary>
        private void InsertElementNamePlaceholder_MenuItem_Click(object sender, EventArgs e)
        {
            var menu_item = sender as ToolStripMenuItem;
            if (menu_item?.Tag != null)
            {
                string text = ObjectConverter.ToNonNullString(menu_item.Tag);
                var name = _extractNameFromTag.Replace(text, string.Empty); // remove the placeholder characters
                AddNewItem(CustomXmlNodeTypes.Element, name, string.Empty);
            }
        }

        /// <summary>
        /// Adds an attribute named after the placeholder, whose value is the short-form
        /// placeholder.
        /// </summary>
        private void InsertAttributePlaceholder_MenuItem_Click(object sender, EventArgs e)
        {
            var menu_item = sender as ToolStripMenuItem;
            if (menu_item?.Tag != null)
            {
                string text = ObjectConverter.ToNonNullString(menu_item.Tag);
                var name = _extractNameFromTag.Replace(text, string.Empty); // remove the placeholder characters
                AddNewItem(CustomXmlNodeTypes.Attribute, name, ConvertPlaceholdersToShortFormat(text));
            }
        }

        /// <summary>
        /// Adds a comment whose text is the short-form placeholder.
        /// </summary>
        private void InsertCommentPlaceholder_MenuItem_Click(object sender, EventArgs e)
        {
            var menu_item = sender as ToolStripMenuItem;
            if (menu_item?.Tag != null)
            {
                string text = ObjectConverter.ToNonNullString(menu_item.Tag);
                AddNewItem(CustomXmlNodeTypes.Comment, string.Empty, ConvertPlaceholdersToShortFormat(text));
            }
        }

        /// <summary>
        /// Appends the short-form placeholder to the selected node: to the Name of an element, or
        /// to the Value of an attribute or comment. For a value line, it is appended to the parent
        /// element's Value. The tree text is then refreshed.
        /// </summary>
        private void AppendPlaceholder_MenuItem_Click(object sender, EventArgs e)
        {
            var menu_item = sender as ToolStripMenuItem;
            if (menu_item?.Tag != null)
            {
                var text = ConvertPlaceholdersToShortFormat(ObjectConverter.ToNonNullString(menu_item.Tag)); // into short form <<F1>>
                var node = Xml_TreeView.SelectedNode?.Tag as CustomXmlNode;
                if (node != null)
                {
                    if (node.Type == CustomXmlNodeTypes.Element || node.Type == CustomXmlNodeTypes.ArrayElement)
                    {
                        // The placeholder is added to the element name without passing it through
                        // CleanNodeName, unlike the names set by AddNewItem and by Replace.
                        node.Name = node.Name + text;
                        RefreshTreeNodeFromCustomXmlNode(Xml_TreeView.SelectedNode, node);
                    }
                    else if (node.Type == CustomXmlNodeTypes.Attribute || node.Type == CustomXmlNodeTypes.Comment)
                    {
                        node.Value = node.Value + text;
                        RefreshTreeNodeFromCustomXmlNode(Xml_TreeView.SelectedNode, node);
                    }
                }
                else
                {
                    // assume its the value node...
                    var parent_node = Xml_TreeView.SelectedNode?.Parent?.Tag as CustomXmlNode;
                    if (parent_node != null)
                    {
                        // Appends to the element's existing value; a null value contributes
                        // nothing, so the result is just the placeholder.
                        parent_node.Value = parent_node.Value + text;
                        RefreshTreeNodeFromCustomXmlNode(Xml_TreeView.SelectedNode.Parent, parent_node);
                    }
                }
            }
        }
        /// <summary>
        /// Replaces content on the selected node with the chosen placeholder. An element's name
        /// becomes the cleaned name derived from the placeholder, while an attribute's or comment's
        /// value, or a value line's element value, becomes the short-form placeholder.
        /// </summary>
        private void ReplacePlaceholder_MenuItem_Click(object sender, EventArgs e)
        {
            var menu_item = sender as ToolStripMenuItem;
            if (menu_item?.Tag != null)
            {
                string text = ObjectConverter.ToNonNullString(menu_item.Tag);
                var name = _extractNameFromTag.Replace(text, string.Empty); // remove the placeholder characters
                text = ConvertPlaceholdersToShortFormat(text); // into short form <<F1>>
                var node = Xml_TreeView.SelectedNode?.Tag as CustomXmlNode;
                if (node != null)
                {
                    if (node.Type == CustomXmlNodeTypes.Element || node.Type == CustomXmlNodeTypes.ArrayElement)
                    {
                        // if we had just created via new element 'name' & value
                        if (node.Name == "name" && node.Value == "value")
                        { // replace the value with the selected item
                            node.Value = text; // doesn't matter if user selects name or value
                        }
                        // The element name is always replaced here, even when only the value was
                        // swapped above. For example, an element named "name" with value "value"
                        // ends up with the cleaned placeholder name and the placeholder as its
                        // value.
                        node.Name = SimpleXmlNode.CleanNodeName(name, "_");
                        RefreshTreeNodeFromCustomXmlNode(Xml_TreeView.SelectedNode, node);
                    }
                    else if (node.Type == CustomXmlNodeTypes.Attribute || node.Type == CustomXmlNodeTypes.Comment)
                    {
                        node.Value = text;
                        RefreshTreeNodeFromCustomXmlNode(Xml_TreeView.SelectedNode, node);
                    }
                }
                else
                {
                    // assume its the value node...
                    var parent_node = Xml_TreeView.SelectedNode?.Parent?.Tag as CustomXmlNode;
                    if (parent_node != null)
                    {
                        // A value line of an untouched "name"/"value" element also renames its
                        // element, so one pick fills both parts.
                        if (parent_node.Name == "name" && parent_node.Value == "value")
                        { // replace the name
                            parent_node.Name = SimpleXmlNode.CleanNodeName(name, "_");
                        }
                        parent_node.Value = text;
                        RefreshTreeNodeFromCustomXmlNode(Xml_TreeView.SelectedNode.Parent, parent_node);
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// The toolbar is disabled as a whole, and EnableNodeButtons recomputes every add and
        /// delete button with _readOnly taken into account.
        /// </summary>
        private void ApplyReadonlyState()
        {
            Xml_ToolStrip.Enabled = !_readOnly;
            EnableNodeButtons();
        }

        /// <summary>
        /// XmlEncode and XmlDecode form the pair used around placeholders: encoding on import so
        /// they parse as text, and decoding on raw export so they appear unescaped in the output
        /// file.
        /// </summary>
        private static string EscapePlaceholder(Match match)
        {
            return PriraTor.Xml.SimpleXmlDocument.XmlEncode(match.Value);
        }

        private static string UnescapePlaceholder(Match match)
        {
            return PriraTor.Xml.SimpleXmlDocument.XmlDecode(match.Value);
        }

        /// <summary>
        /// Exports with placeholders left XML-escaped, so the saved file stays valid XML.
        /// </summary>
        private void Export_ToolStripButton_Click(object sender, EventArgs e)
        {
            ExportTemplate(false);
        }

        /// <summary>
        /// Replaces the model with nodes built by XmlIndexFileBuilder from the current KFI and
        /// reloads the tree.
        /// </summary>
        private void CreateForNorvetra_MenuItem_Click(object sender, EventArgs e)
        {
            _fileRoot = XmlIndexFileBuilder.NorvetraXmlNodeFromKfi(CurrentKfi, false, _logger);
            LoadNodeActionsToTreeView(_fileRoot);
        }

        private void ExportWithRawPlaceholders_MenuItem_Click(object sender, EventArgs e)
        {
            ExportTemplate(true);
        }

        /// <summary>
        /// Writes the whole template, including its document-level and item-level parts, to a
        /// user-chosen file. When leave_placeholders_raw is true, encoded placeholders are decoded
        /// back to their &lt;&lt;...&gt;&gt; form. A failure is logged and reported through a
        /// failure notification.
        /// </summary>
        private void ExportTemplate(bool leave_placeholders_raw)
        {
            try
            {
                using (var dialog = new SaveFileDialog())
                {
                    dialog.Title = "Export Template As XML File";
                    dialog.Filter = "XML files (*.xml)|*.xml|All files (*.*)|*.*";
                    dialog.InitialDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments);
                    dialog.RestoreDirectory = false;

                    if (dialog.ShowDialog() == DialogResult.OK)
                    {
                        // export the *full* custom xml now to preserve the document tags (i.e. Batch, Document & Item) as user's may have it wrapped in batch & doc by mistake
                        var file_deleter = new LoggedSafeFileDeleter(_logger);
                        // Any existing file at the chosen path is deleted first, before
                        // GetXmlDocument is given that path and the new content is written there.
                        file_deleter.Delete(dialog.FileName);
                        var xml_doc = CustomXmlNode.GetXmlDocument(_fileRoot, dialog.FileName, null, _logger);
                        // get the document definition this time
                        CustomXmlNode.UpdateCustomXmlDocument(_fileRoot, xml_doc, XmlProcessLevel.Document, null);
                        // The Item-level pass runs after the Document-level pass, so both sets of
                        // nodes are merged into the same document before it is formatted.
                        CustomXmlNode.UpdateCustomXmlDocument(_fileRoot, xml_doc, XmlProcessLevel.Item, null);
                        var formatted_xml = xml_doc.Text(true);
                        if (leave_placeholders_raw)
                        {
                            // Matches an encoded open pair, then any text not starting an encoded
                            // '>', then an encoded close pair, and decodes each match. For
                            // example, '&lt;&lt;F1&gt;&gt;' is written as '<<F1>>'.
                            formatted_xml = Regex.Replace(formatted_xml, "&lt;&lt;((?!&gt;).)*&gt;&gt;", UnescapePlaceholder);
                        }

                        File.WriteAllText(dialog.FileName, formatted_xml);

                        // show a message with a time out of 2000ms for user acknowledgement
                        FadingNotification.ShowDialog($"Custom XML Template exported to '{dialog.FileName}'", this, _logger, 2000, 50, false);
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                FadingNotification.ShowDialog($"Custom XML Template export Failed", this, _logger, 2000, 50, true);
            }
        }

        /// <summary>
        /// Disposes the designer component container, which owns the tooltip, before the base
        /// control cleans up.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out a two-column, seven-row table: the toolbar spans row 0, the tree fills column 0
        /// across rows 1 to 6, and the element, value, element-with-value, attribute, comment and
        /// delete buttons sit in column 1, rows 1 to 6. The last row takes the remaining height. It
        /// also wires the tree, button and menu events to the handlers above.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            var resources = new ComponentResourceManager(typeof(CustomXmlEditor));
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
            Xml_TreeView.AfterLabelEdit += new NodeLabelEditEventHandler(Xml_TreeView_AfterLabelEdit);
            Xml_TreeView.BeforeCollapse += new TreeViewCancelEventHandler(Xml_TreeView_BeforeCollapse);
            Xml_TreeView.BeforeExpand += new TreeViewCancelEventHandler(Xml_TreeView_BeforeExpand);
            Xml_TreeView.AfterSelect += new TreeViewEventHandler(Xml_TreeView_AfterSelect);
            Xml_TreeView.NodeMouseClick += new TreeNodeMouseClickEventHandler(Xml_TreeView_NodeMouseClick);
            Xml_TreeView.NodeMouseDoubleClick += new TreeNodeMouseClickEventHandler(Xml_TreeView_NodeMouseDoubleClick);
            Xml_TreeView.MouseDown += new MouseEventHandler(Xml_TreeView_MouseDown);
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
            DeleteNode_Button.Click += new EventHandler(DeleteNode_Button_Click);
            // 
            // Xml_ToolStrip
            // 
            CustomXml_TableLayoutPanel.SetColumnSpan(Xml_ToolStrip, 2);
            Xml_ToolStrip.ImageScalingSize = new Size(24, 24);
            Xml_ToolStrip.Items.AddRange(new ToolStripItem[] { NewXml_ToolStripDropDownButton, Export_ToolStripButton });
            Xml_ToolStrip.Location = new Point(0, 0);
            Xml_ToolStrip.Name = "Xml_ToolStrip";
            Xml_ToolStrip.Padding = new Padding(0, 0, 3, 0);
            Xml_ToolStrip.Size = new Size(657, 38);
            Xml_ToolStrip.TabIndex = 9;
            Xml_ToolStrip.Text = "toolStrip1";
            // 
            // NewXml_ToolStripDropDownButton
            // 
            NewXml_ToolStripDropDownButton.DropDownItems.AddRange(new ToolStripItem[] { ImportXml_ToolStripMenuItem, ImportKfi_ToolStripMenuItem, ImportDefault_ToolStripMenuItem, NewXml_ToolStripMenuItem, CopyFromKFI_MenuItem, ClearAll_MenuItem });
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
            ImportXml_ToolStripMenuItem.Click += new EventHandler(ImportXml_ToolStripMenuItem_Click);
            // 
            // ImportKfi_ToolStripMenuItem
            // 
            ImportKfi_ToolStripMenuItem.Name = "ImportKfi_ToolStripMenuItem";
            ImportKfi_ToolStripMenuItem.Size = new Size(365, 34);
            ImportKfi_ToolStripMenuItem.Text = "Create from the KFI";
            ImportKfi_ToolStripMenuItem.ToolTipText = "Generate default custom XML based on the current KFI";
            ImportKfi_ToolStripMenuItem.Click += new EventHandler(ImportKfi_ToolStripMenuItem_Click);
            // 
            // NewXml_ToolStripMenuItem
            // 
            NewXml_ToolStripMenuItem.Name = "NewXml_ToolStripMenuItem";
            NewXml_ToolStripMenuItem.Size = new Size(365, 34);
            NewXml_ToolStripMenuItem.Text = "Create New";
            NewXml_ToolStripMenuItem.ToolTipText = "Generate an empty custom XML definition";
            NewXml_ToolStripMenuItem.Click += new EventHandler(NewXml_ToolStripMenuItem_Click);
            // 
            // CopyFromKFI_MenuItem
            // 
            CopyFromKFI_MenuItem.Name = "CopyFromKFI_MenuItem";
            CopyFromKFI_MenuItem.Size = new Size(365, 34);
            CopyFromKFI_MenuItem.Text = "Copy from the KFI custom XML";
            CopyFromKFI_MenuItem.ToolTipText = "Copy the custom XML already defined for the current KFI";
            CopyFromKFI_MenuItem.Click += new EventHandler(CopyFromKFI_MenuItem_Click);
            // 
            // ClearAll_MenuItem
            // 
            ClearAll_MenuItem.Name = "ClearAll_MenuItem";
            ClearAll_MenuItem.Size = new Size(365, 34);
            ClearAll_MenuItem.Text = "Clear All";
            ClearAll_MenuItem.ToolTipText = "Clear the custom XML";
            ClearAll_MenuItem.Click += new EventHandler(ClearAll_MenuItem_Click);
            // 
            // Export_ToolStripButton
            // 
            Export_ToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Text;
            Export_ToolStripButton.DropDownItems.AddRange(new ToolStripItem[] { ExportEscapePlaceholders_MenuItem, ExportWithRawPlaceholders_MenuItem });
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
            ExportEscapePlaceholders_MenuItem.Click += new EventHandler(Export_ToolStripButton_Click);
            // 
            // ExportWithRawPlaceholders_MenuItem
            // 
            ExportWithRawPlaceholders_MenuItem.Name = "ExportWithRawPlaceholders_MenuItem";
            ExportWithRawPlaceholders_MenuItem.Size = new Size(351, 34);
            ExportWithRawPlaceholders_MenuItem.Text = "Export (with raw placeholders)";
            ExportWithRawPlaceholders_MenuItem.ToolTipText = "Export the XML keeping the placeholders unescaped for easy hand editting (note: this file will not be valid XML)";
            ExportWithRawPlaceholders_MenuItem.Click += new EventHandler(ExportWithRawPlaceholders_MenuItem_Click);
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
            AddComment_Button.Click += new EventHandler(AddComment_Button_Click);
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
            AddElementWithValue_Button.Click += new EventHandler(AddElementWithValue_Button_Click);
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
            AddAttribute_Button.Click += new EventHandler(AddAttribute_Button_Click);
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
            AddElement_Button.Click += new EventHandler(AddElement_Button_Click);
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
            AddValue_Button.Click += new EventHandler(AddValue_Button_Click);
            // 
            // ImportDefault_ToolStripMenuItem
            // 
            ImportDefault_ToolStripMenuItem.Name = "ImportDefault_ToolStripMenuItem";
            ImportDefault_ToolStripMenuItem.Size = new Size(365, 34);
            ImportDefault_ToolStripMenuItem.Text = "Create from the Default Format";
            ImportDefault_ToolStripMenuItem.Click += new EventHandler(ImportDefault_ToolStripMenuItem_Click);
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

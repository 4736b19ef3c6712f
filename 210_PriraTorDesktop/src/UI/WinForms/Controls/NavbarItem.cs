/*
 * Wraps tree view nodes as a tree of navbar items that carry an id, a data object and permission
 * flags. A root item is built over the tree view's own node collection and has no node or parent;
 * every other item is made by its parent, owns one TreeNode whose Tag points back to it, and
 * shares the parent's navbar. Each item keeps its children twice, in a list and in its node
 * collection, and the child methods update both. Hiding detaches only the node, so a hidden item
 * stays in its parent's list.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Extensions.Logging;

namespace PriraTor.Desktop.UI.WinForms.Controls
{
    [DebuggerDisplay("{Text}, Data={DataObject}")]
    internal class NavbarItem
    {
        private readonly ILogger _logger;
        private readonly TreeNode _treeNode;
        private readonly TreeNodeCollection _treeNodes;
        private readonly List<NavbarItem> _children = new List<NavbarItem>();

        public bool CanMove { get; set; } = true;
        public bool CanRemove { get; set; } = true;

        private NavbarItem(string id, ILogger logger)
        {
            Id = id;
            _logger = logger;
        }

        /// <summary>
        /// Root constructor: with no node, Text and Checked need a child item; with no Parent,
        /// Index is -1, Show and Hide only log a warning and Remove does nothing.
        /// </summary>
        internal NavbarItem(string id, VerticalNavbar navbar, TreeView tree_view, ILogger logger)
        :this(id, logger)
        {
            Id = id;
            _treeNode = null;
            _treeNodes = tree_view.Nodes;
            Navbar = navbar;
            Items = new NavbarItemCollection(this);
        }

        internal NavbarItem(string id, NavbarItem parent, TreeNode tree_node, ILogger logger)
            :this(id, logger)
        {
            _treeNode = tree_node;
            _treeNodes = tree_node.Nodes;
            _treeNode.Tag = this;
            Parent = parent;
            Navbar = parent.Navbar;
            Items = new NavbarItemCollection(this);
        }

        public VerticalNavbar Navbar { get; }
        public NavbarItem Parent { get; }
        public NavbarItemCollection Items { get; }

        internal TreeNode TreeNodeInternal => _treeNode;

        internal NavbarItem AddChildInternal(string id, string text, object data_object, int insert_at = -1)
        {
            // A non-negative insert_at places the node and the child at that position in both
            // collections; anything else appends to both.
            if (insert_at > -1)
            {
                var node = _treeNodes.Insert(insert_at, text);
                var insert_item = new NavbarItem(id, this, node, _logger);
                insert_item.DataObject = data_object;

                _children.Insert(insert_at, insert_item);
                return insert_item;
            }

            var added = _treeNodes.Add(text);
            var item = new NavbarItem(id, this, added, _logger);
            item.DataObject = data_object;

            _children.Add(item);
            return item;
        }

        internal int FindChildInternal(NavbarItem item)
            => _children.IndexOf(item);

        internal NavbarItem ChildByIndexInternal(int index)
            => _children[index];

        /// <summary>
        /// Case-insensitive under the current culture; with duplicate ids the first match wins, and
        /// null means none.
        /// </summary>
        internal NavbarItem ChildByIdInternal(string id)
            => _children.FirstOrDefault(item => string.Equals(item.Id, id, System.StringComparison.CurrentCultureIgnoreCase));
        internal void InsertChildInternal(int index, NavbarItem item)
        {
            // The item's Parent is fixed at construction and is not changed here.
            _children.Insert(index, item);
            _treeNodes.Insert(index, item._treeNode);
        }

        internal void RemoveChildInternal(NavbarItem item)
        {
            _children.Remove(item);
            // The node leaves this item's nodes together with its own subtree.
            _treeNodes.Remove(item._treeNode);
        }

        internal void ClearChildrenInternal()
        {
            _children.Clear();
            _treeNodes.Clear();
        }

        /// <summary>
        /// Read-only wrapper over the live list, so later changes show through it.
        /// </summary>
        internal IReadOnlyList<NavbarItem> ChildrenInternal
            => _children.AsReadOnly();

        internal int ChildCountInternal
            => _children.Count;

        public string Id { get; }

        public string Text
        {
            get => _treeNode.Text;
            set => _treeNode.Text = value;
        }

        /// <summary>
        /// Position in the parent's child list, which counts hidden items too; -1 for the root.
        /// </summary>
        public int Index => Parent?.FindChildInternal(this) ?? -1;


        public bool ShowCheckBox { get; set; }

        public bool Checked
        {
            get => _treeNode.Checked;
            set => _treeNode.Checked = value;
        }

        public object DataObject { get; set; }

        public bool CanAddItems { get; set; }
        public bool CanRemoveItems { get; set; }

        public bool CanReorderItems { get; set; }

        public ContextMenuStrip ContextMenuStrip
        {
            // Null for the root item, which has no node.
            get => _treeNode?.ContextMenuStrip;
            set => _treeNode.ContextMenuStrip = value;
        }


        // Helpers
        public bool Visible
        {
            // True only while the node is attached to its parent's nodes (the tree's own nodes for
            // children of the root item).
            get => Parent?._treeNodes != null && Parent._treeNodes.Contains(_treeNode);
            set
            {
                if (value)
                {
                    Show();
                }
                else
                {
                    Hide();
                }
            }
        }

        public void Show()
        {
            if (Parent?._treeNodes != null)
            {
                // Adds only when absent, so repeated calls add nothing; the node is appended, so a
                // shown item goes to the end of the visible nodes, not back to its old place.
                if (!(Parent._treeNodes.Contains(_treeNode)))
                {
                    _logger.LogDebug($"Showing navbar item '{Id}'");
                    Parent._treeNodes.Add(_treeNode);
                }
            }
            else
            {
                _logger.LogWarning("Unable to show node, no parent found");
            }
        }

        public void Hide()
        {
            if (Parent?._treeNodes != null)
            {
                if (Parent._treeNodes.Contains(_treeNode))
                {
                    _logger.LogDebug($"Hiding navbar item '{Id}'");
                    // The item and its node's children stay in the parent's child list, so Show
                    // can bring it back.
                    Parent._treeNodes.Remove(_treeNode);
                }
            }
            else
            {
                _logger.LogWarning("Unable to hide node, no parent found");
            }
        }

        /// <summary>
        /// Does nothing on the root item.
        /// </summary>
        public void Expand()
            => _treeNode?.Expand();

        public void Collapse()
            => _treeNode?.Collapse();

        public void Remove()
        {
            // Detaches from both the parent's list and its nodes; nothing happens for the root.
            Parent?.RemoveChildInternal(this);
        }
    }
}

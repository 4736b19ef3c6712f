using System;
using System.Linq;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Graphics.OptionalContent
{
    /// <summary>
    /// Represents optional content display tree.
    /// See Tree-Structured Display of Optional Content Groups in PDF Reference Guide for more details.
    /// </summary>
    public class PdfOptionalContentDisplayTree
    {

        PdfOptionalContentDisplayTreeNodeCollection _nodes;

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfOptionalContentDisplayTree" /> class.
        /// </summary>
        public PdfOptionalContentDisplayTree()
        {
            _nodes = new PdfOptionalContentDisplayTreeNodeCollection();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfOptionalContentDisplayTree" /> class.
        /// </summary>
        /// <param name="tree">Tree cos array.</param>
        /// <param name="wrapper">The wrapper.</param>
        internal PdfOptionalContentDisplayTree(PdfCosArray tree, PdfOptionalContentGroupList wrapper)
            : this()
        {
            // Holds the last group or label node created at this level, so that a following array
            // becomes that node's children.
            PdfOptionalContentDisplayTreeNode node = null;
            for (int i = 0; i < tree.Length; i++)
            {
                // An entry may be a group dictionary, a label string or a nested array. Each test
                // below is independent, and any other object type is skipped.
                PdfCosDictionaryContainer dict = tree[i] as PdfCosDictionaryContainer;

                if (dict != null)
                {
                    // A dictionary is matched against the OCGs array by IndexOf. One not listed
                    // there has no group and is dropped without a node.
                    PdfOptionalContentGroup ocg = wrapper.GetOptionalContentGroupForCosObject(dict);

                    if (ocg != null)
                    {
                        node = new PdfOptionalContentDisplayTreeNode(ocg);
                        _nodes.Add(node);
                    }
                }

                PdfCosString str = tree[i] as PdfCosString;

                if (str != null)
                {
                    node = new PdfOptionalContentDisplayTreeNode(str.Value);
                    _nodes.Add(node);
                }

                PdfCosArray array = tree[i] as PdfCosArray;

                if (array != null)
                {
                    // An array that follows a group or label becomes that node's children,
                    // replacing any it already had.
                    if (node != null)
                    {
                        node.Nodes = new PdfOptionalContentDisplayTreeNodeCollection(array, wrapper);
                    }
                    else
                    {
                        // An array at the start of the tree has no preceding node. Only its first
                        // top-level node is kept, so its siblings are not added to the root.
                        PdfOptionalContentDisplayTreeNodeCollection nodesCollection = new PdfOptionalContentDisplayTreeNodeCollection(array, wrapper);

                        if (nodesCollection.Count > 0)
                        {
                            _nodes.Add(nodesCollection[0]);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The root group nodes.
        /// </summary>
        public PdfOptionalContentDisplayTreeNodeCollection Nodes { get { return _nodes; } }

        /// <summary>
        /// Builds the cos order array for the tree.
        /// </summary>
        internal PdfCosArray BuildOrderArray()
        {
            // Produces a flat array in which each group is followed by an array of its children,
            // and each label is written as an array that starts with the label string.
            return _nodes.BuildCosArray();
        }
    }

    /// <summary>
    /// Represents node in optional content display tree.
    /// </summary>
    public class PdfOptionalContentDisplayTreeNode
    {
        string _label;
        PdfOptionalContentGroup _group;
        PdfOptionalContentDisplayTreeNodeCollection _nodes;

        /// <summary>
        /// Initializes instance of optional content display tree node.
        /// </summary>
        /// <param name="group">The optional content group.</param>
        public PdfOptionalContentDisplayTreeNode(PdfOptionalContentGroup group)
        {
            // Group and Label are mutually exclusive. Each setter clears the other field, so a
            // node is either a group node or a label node.
            Group = group;
            _label = null;
            _nodes = new PdfOptionalContentDisplayTreeNodeCollection();
        }
        /// <summary>
        /// Initializes instance of optional content display tree node.
        /// </summary>
        /// <param name="label">The label.</param>
        public PdfOptionalContentDisplayTreeNode(string label)
        {
            Label = label;
            _group = null;
            _nodes = new PdfOptionalContentDisplayTreeNodeCollection();
        }

        /// <summary>
        /// Gets or sets the label.
        /// </summary>
        public string Label
        {
            get { return _label; }
            set
            {
                // A null label is rejected, so a label node never holds null and BuildCosArray
                // never writes a null string.
                if (value == null)
                {
                    throw new ArgumentNullException("Label");
                }

                _label = value;
                _group = null;
            }
        }
        /// <summary>
        /// Gets or sets the optional content group.
        /// </summary>
        public PdfOptionalContentGroup Group
        {
            get { return _group; }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("Group");
                }

                _group = value;
                _label = null;
            }
        }

        /// <summary>
        /// The child nodes.
        /// </summary>
        public PdfOptionalContentDisplayTreeNodeCollection Nodes { get { return _nodes; } internal set { _nodes = value; } }

        /// <summary>
        /// Builds the cos array entries for this node.
        /// </summary>
        internal PdfCosArray BuildCosArray()
        {
            PdfCosArray retVal = new PdfCosArray();
            // A group node writes its dictionary, followed by a child array only when it has
            // children. For example, group G with children A and B yields G, [A B].
            if (_group != null)
            {
                retVal.Add(_group.CosDictionary);

                if (_nodes.Count > 0)
                {
                    retVal.Add(_nodes.BuildCosArray());
                }
            }
            else if (_nodes.Count > 0)
            {
                // A label node with children is written as a single array that starts with the
                // label. For example, label "L" with children A and B yields ["L" A B].
                PdfCosArray reverseNode = new PdfCosArray();
                reverseNode.Add(new PdfCosString(_label));

                PdfCosArray array = _nodes.BuildCosArray();

                for (int i = 0; i < array.Length; i++)
                {
                    reverseNode.Add(array[i]);
                }

                retVal.Add(reverseNode);
            }
            else
            {
                // A label node without children is written as a bare string.
                retVal.Add(new PdfCosString(_label));
            }

            return retVal;
        }
    }

    /// <summary>
    /// Represents collection of optional content display tree nodes.
    /// </summary>
    public class PdfOptionalContentDisplayTreeNodeCollection : System.Collections.ObjectModel.Collection<PdfOptionalContentDisplayTreeNode>
    {
        /// <summary>
        /// Initializes instance of <see cref="PdfOptionalContentDisplayTreeNodeCollection" />.
        /// </summary>
        public PdfOptionalContentDisplayTreeNodeCollection() { }

        /// <summary>
        /// Initializes instance of <see cref="PdfOptionalContentDisplayTreeNodeCollection" />.
        /// </summary>
        /// <param name="tree">The tree.</param>
        /// <param name="wrapper">The wrapper.</param>
        internal PdfOptionalContentDisplayTreeNodeCollection(PdfCosArray tree, PdfOptionalContentGroupList wrapper)
        {
            // The target starts as this collection and may switch to a label's child list, so
            // later siblings can be added under that label.
            PdfOptionalContentDisplayTreeNodeCollection collection = this;
            PdfOptionalContentDisplayTreeNode node = null;

            for (int i = 0; i < tree.Length; i++)
            {
                PdfCosDictionaryContainer dict = tree[i] as PdfCosDictionaryContainer;

                if (dict != null)
                {
                    PdfOptionalContentGroup ocg = wrapper.GetOptionalContentGroupForCosObject(dict);

                    if (ocg != null)
                    {
                        node = new PdfOptionalContentDisplayTreeNode(ocg);
                        collection.Add(node);
                    }
                }

                PdfCosString str = tree[i] as PdfCosString;

                if (str != null)
                {
                    node = new PdfOptionalContentDisplayTreeNode(str.Value);
                    collection.Add(node);

                    // A string in the first position is the label of this array. The nodes after
                    // it become its children rather than its siblings, which is the reverse of
                    // BuildCosArray.
                    if (i == 0)
                    {
                        collection = node.Nodes;
                    }
                }

                PdfCosArray array = tree[i] as PdfCosArray;

                // An array that comes before any node has no owner and is ignored at this nesting
                // level.
                if (array != null && node != null)
                {
                    node.Nodes = new PdfOptionalContentDisplayTreeNodeCollection(array, wrapper);
                }
            }
        }

        /// <summary>
        /// Inserts item at given index.
        /// </summary>        
        protected override void InsertItem(int index, PdfOptionalContentDisplayTreeNode newItem)
        {
            // Adding the same node instance twice is silently ignored. It is not an error.
            if (IndexOf(newItem) == -1)
            {
                base.InsertItem(index, newItem);
            }
        }
        /// <summary>
        /// Sets item at given index.
        /// </summary>
        protected override void SetItem(int index, PdfOptionalContentDisplayTreeNode newItem)
        {
            base.SetItem(index, newItem);
        }
        /// <summary>
        /// Removes item at given index.
        /// </summary>
        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
        }
        /// <summary>
        /// Removes all items from the collection.
        /// </summary>
        protected override void ClearItems()
        {
            base.ClearItems();
        }

        /// <summary>
        /// Concatenates the output of BuildCosArray for each node in order, which gives the array
        /// written back as the Order entry.
        /// </summary>
        internal PdfCosArray BuildCosArray()
        {
            PdfCosArray retVal = new PdfCosArray();
            for (int i = 0; i < Count; i++)
            {
                PdfCosArray cmd = base[i].BuildCosArray();
                for (int x = 0; x < cmd.Length; x++)
                {
                    retVal.Add(cmd[x]);
                }
            }
            return retVal;
        }
    }
}

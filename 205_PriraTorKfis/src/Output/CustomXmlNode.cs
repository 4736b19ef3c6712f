using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using System.IO;
using System.Text.RegularExpressions;
using PriraTor.Xml;
using PriraTor.Placeholders;
using Microsoft.Extensions.Logging;
using PriraTor.Primitives.Extensions;

namespace PriraTor.Kfis.Output
{
    /// <summary>
    /// Node in a template tree describing the XML output; each node carries a type, name, value,
    /// the stage it applies at and the action (create once, append, replace) used when writing it.
    /// </summary>
    public class CustomXmlNode
    {
        #region Private fields

        private int _nodeID;
        private int _parentID;
        private char _quoteChar = '"';
        /// <summary>
        /// Lazily shared with the parent, so every node in one tree reads and writes the same
        /// prefix-to-URI table.
        /// </summary>
        private Dictionary<string, string> _namespaceTable = null;
        /// <summary>
        /// None doubles as "not yet computed", so a subtree whose children combine to None is
        /// recomputed on every call.
        /// </summary>
        private XmlProcessLevel _cachedCombinedChildProcessLevel;

        #endregion

        public CustomXmlNode()
            : this(CustomXmlNodeTypes.Element, string.Empty, string.Empty, XmlProcessLevel.FileCreation, CustomXmlActions.CreateOnce, null)
        {
        }

        public CustomXmlNode(CustomXmlNodeTypes node_type, string node_name, string node_value, XmlProcessLevel process_level, CustomXmlActions node_action, CustomXmlNode parent_node)
        {
            Type = node_type;
            Name = node_name;
            Value = node_value;
            ProcessLevel = process_level;
            Action = node_action;
            Nodes = new List<CustomXmlNode>();
            Parent = parent_node;

            // If this is a namespace declaration we need to record it in the node so we know how to write it out correctly
            if ((node_type == CustomXmlNodeTypes.Attribute) && (node_name.StartsWith("xmlns", StringComparison.CurrentCultureIgnoreCase)))
            {
                string nameSpace = null;

                if (node_name.StartsWith("xmlns:", StringComparison.CurrentCultureIgnoreCase))
                {
                    // xmlns:<some namespace>  eg "xmlns:ns"
                    nameSpace = node_name.Substring(6);
                }
                else if (node_name.Equals("xmlns", StringComparison.CurrentCultureIgnoreCase))
                {
                    // xmlns  - default namespace
                    nameSpace = string.Empty;
                }

                // Registering here relies on Parent already being set, so the declaration lands in
                // the shared table of the whole tree.
                if (nameSpace != null)
                {
                    IsNamespaceDeclaration = true;

                    // If this node is for a namespace declaration, add it to the namespace table
                    if (NamespaceTable.ContainsKey(nameSpace))
                    {
                        NamespaceTable[nameSpace] = Value;
                    }
                    else
                    {
                        NamespaceTable.Add(nameSpace, Value);
                    }
                }
            }
        }

        public CustomXmlNodeTypes Type { get; set; }
        public string Name { get; set; }
        public string Value { get; set; }
        public XmlProcessLevel ProcessLevel { get; set; }
        public CustomXmlActions Action { get; set; }

        /// <summary>
        /// True when any ancestor is Append or Replace, so the action of every descendant under
        /// such a node is locked.
        /// </summary>
        public bool ActionLocked
        {
            get
            {
                // Only allow action to altered if it is consistent with the parent (and there are no conflicting levels further up the chain)
                return ((Parent != null)
                        && ((Parent.Action == CustomXmlActions.Append) || (Parent.Action == CustomXmlActions.Replace) || Parent.ActionLocked));
            }
        }

        /// <summary>
        /// Bitwise OR of the ProcessLevel of every descendant, cached per node; pass reset_cache
        /// true after the tree changes, or a stale result is returned.
        /// </summary>
        /// <summary>
        /// The cached combined level (worked out on first use).
        /// </summary>
        public XmlProcessLevel CombinedChildProcessLevel() => CombinedChildProcessLevel(false);

        public XmlProcessLevel CombinedChildProcessLevel(bool reset_cache)
        {
            // Nothing on the current note could require creating nodes -
            // get it from the children output (and ignore the ProcessLevel of any Comment nodes)
            if ((_cachedCombinedChildProcessLevel == XmlProcessLevel.None) || reset_cache)
            {
                foreach (CustomXmlNode node in Nodes)
                {
                    // The cache is ORed into, never cleared first, so a reset can add levels but
                    // cannot drop levels that are no longer present.
                    _cachedCombinedChildProcessLevel |= node.CombinedChildProcessLevel(reset_cache) | node.ProcessLevel;
                }
            }

            return _cachedCombinedChildProcessLevel;
        }

        /// <summary>
        /// Process levels a node may be given: only FileCreation for the root, declaration and
        /// document element, every level for their direct children, and otherwise levels at or
        /// below the nearest ancestor set later than FileCreation.
        /// </summary>
        public XmlProcessLevel AvailableProcessLevels
        {
            get
            {
                if ((Type == CustomXmlNodeTypes.FileRoot) || (Type == CustomXmlNodeTypes.Declaration) || (Type == CustomXmlNodeTypes.DocumentElement))
                {
                    return XmlProcessLevel.FileCreation;
                }
                else if ((Parent == null) || (Parent.Type == CustomXmlNodeTypes.FileRoot) || (Parent.Type == CustomXmlNodeTypes.Declaration) || (Parent.Type == CustomXmlNodeTypes.DocumentElement))
                {
                    // Sum of all flag values, which equals the combination of every level as long
                    // as each enum value is a distinct single bit.
                    return (XmlProcessLevel)((XmlProcessLevel[])Enum.GetValues(typeof(XmlProcessLevel))).Cast<int>().Sum();
                }
                else if (Parent.ProcessLevel > XmlProcessLevel.FileCreation)
                {
                    // The ancestors process level determines the available levels
                    return (XmlProcessLevel)(((XmlProcessLevel[])Enum.GetValues(typeof(XmlProcessLevel))).Where((flag) => (flag >= Parent.ProcessLevel)).Cast<int>().Sum() | (int)XmlProcessLevel.FileCreation);
                }

                return Parent.AvailableProcessLevels;
            }
        }

        public List<CustomXmlNode> Nodes { get; set; }
        public CustomXmlNode Parent { get; set; }

        public string Prefix
        {
            get
            {
                if (IsNamespaceDeclaration)
                {
                    return string.Empty;
                }
                else
                {
                    // Text before the first colon; a name with no colon gives IndexOf -1, clamped
                    // to 0, so the prefix is empty.
                    return Name.Substring(0, Math.Max(0, Name.IndexOf(':')));
                }
            }
        }

        public bool IsNamespaceDeclaration { get; }

        /// <summary>
        /// True when this declaration defines the prefix used by its own parent element; such
        /// attributes are skipped on output because the element was already created in that
        /// namespace.
        /// </summary>
        public bool IsParentNamespaceDeclaration
        {
            get
            {
                if (!IsNamespaceDeclaration)
                {
                    return false;
                }
                else if (Name.Length > 6)
                {
                    // A name longer than "xmlns" must be "xmlns:<prefix>", so the text after the
                    // six-character lead is compared with the parent's prefix.
                    return (Name.Substring(6).Equals(Parent?.Prefix, StringComparison.CurrentCultureIgnoreCase));
                }
                else
                {
                    // A plain "xmlns" matches a parent with no prefix, or no parent at all.
                    return string.IsNullOrEmpty(Parent?.Prefix);
                }
            }
        }


        /// <summary>
        /// URI for this node's prefix from the tree-wide table, or empty when the prefix was never
        /// declared.
        /// </summary>
        public string NameSpace
        {
            get
            {
                string ns_prefix = Prefix;
                if (NamespaceTable.ContainsKey(ns_prefix))
                {
                    return NamespaceTable[ns_prefix];
                }

                return string.Empty;
            }
        }

        public Dictionary<string, string> NamespaceTable
        {
            get
            {
                if (_namespaceTable == null)
                {
                    if (Parent != null)
                    {
                        _namespaceTable = Parent.NamespaceTable;
                    }
                    else
                    {
                        // Created only on the root; the case-insensitive comparer makes prefix
                        // lookups ignore case.
                        _namespaceTable = new Dictionary<string, string>((int)5, StringComparer.CurrentCultureIgnoreCase);
                    }
                }

                return _namespaceTable;
            }
        }

        /// <summary>
        /// Forces the CreateOnce action on FileCreation nodes, since any other action is invalid at
        /// that level; called on every node after it is unpacked.
        /// </summary>
        public void MakeValid()
        {
            // FileCreation process levels can only be used CreateOnce
            if ((ProcessLevel == XmlProcessLevel.FileCreation) && (Action != CustomXmlActions.CreateOnce))
            {
                Action = CustomXmlActions.CreateOnce;
            }
        }

        /// <summary>
        /// The three Add helpers always create nodes at FileCreation with the CreateOnce action;
        /// change those fields afterwards if needed.
        /// </summary>
        public CustomXmlNode AddAttribute(string name, string value)
        {
            CustomXmlNode node = new CustomXmlNode(CustomXmlNodeTypes.Attribute, name, value, XmlProcessLevel.FileCreation, CustomXmlActions.CreateOnce, this);
            Nodes.Add(node);

            return node;
        }

        public CustomXmlNode AddElement(string name, string value)
        {
            CustomXmlNode node = new CustomXmlNode(CustomXmlNodeTypes.Element, name, value, XmlProcessLevel.FileCreation, CustomXmlActions.CreateOnce, this);
            Nodes.Add(node);

            return node;
        }

        public CustomXmlNode AddContainerElement(string name)
        {
            CustomXmlNode node = new CustomXmlNode(CustomXmlNodeTypes.Element, name, string.Empty, XmlProcessLevel.FileCreation, CustomXmlActions.CreateOnce, this);
            Nodes.Add(node);

            return node;
        }

        /// <summary>
        /// Initialise the structure of CustomXmlNode from a simple XmlDocument
        // The document root will be the doc element
        /// </summary>
        /// <param name="xml_document"></param>
        /// <returns></returns>
        public static CustomXmlNode CreateFromXmlDocument(SimpleXmlDocument xml_document)
        {
            CustomXmlNode fileRoot = new CustomXmlNode(CustomXmlNodeTypes.FileRoot, string.Empty, string.Empty, XmlProcessLevel.FileCreation, CustomXmlActions.CreateOnce, null);

            if (xml_document.XmlDeclaration != null)
            {
                fileRoot.Nodes.Add(new CustomXmlNode(CustomXmlNodeTypes.Declaration, string.Empty, xml_document.XmlDeclaration.InnerText, XmlProcessLevel.FileCreation, CustomXmlActions.CreateOnce, fileRoot));
            }

            // Find the first element above the document element - any nodes earlier than this need to be before the document element
            // This could be a comment or DocType element which exists *before* the document element, and must be actioned appropriately
            XmlNode commentNode = (xml_document.DocumentNode.BaseNode.ParentNode?.FirstChild);

            while (commentNode != null)
            {
                switch (commentNode.NodeType)
                {
                    case XmlNodeType.Comment:
                        // Can't have a DocType or Document element defined - just a simple comment
                        fileRoot.Nodes.Add(new CustomXmlNode(CustomXmlNodeTypes.Comment, string.Empty, commentNode.InnerText, XmlProcessLevel.FileCreation, CustomXmlActions.CreateOnce, fileRoot));
                        break;

                    case XmlNodeType.DocumentType:
                        // Include only a valid "DocType" fragment - use the full fragment if defined, but strip any bad "Subset" definition
                        string docTypeFragment = commentNode.OuterXml ?? string.Empty;      // Full document type node

                        // Regex.IsMatch on a "[]" with nothing in it at the end; e.g. "<!DOCTYPE a
                        // []>" becomes "<!DOCTYPE a>".
                        if (string.IsNullOrEmpty((commentNode as XmlDocumentType)?.InternalSubset) && Regex.IsMatch(docTypeFragment, @"\[\]\s*>$"))
                        {
                            // No DTD Subset definition is defined, so must remove the trailing "[]"
                            docTypeFragment = Regex.Replace(docTypeFragment, @"\[\]\s*>$", ">");
                        }

                        fileRoot.Nodes.Add(new CustomXmlNode(CustomXmlNodeTypes.DocType, string.Empty, docTypeFragment, XmlProcessLevel.FileCreation, CustomXmlActions.CreateOnce, fileRoot));
                        break;

                    case XmlNodeType.Element:
                        // Document element - convert into CustomXmlNode format
                        CustomXmlNode nodeDef = CreateFromXmlNode(xml_document.DocumentNode.BaseNode, fileRoot);       // Create an element node for the document - note this may also contain comments etc as children...
                        nodeDef.Type = CustomXmlNodeTypes.DocumentElement;      // This node is of type Document element

                        fileRoot.Nodes.Add(nodeDef);
                        break;
                }

                commentNode = commentNode.NextSibling;
            }

            return fileRoot;
        }

        private static CustomXmlNode CreateFromXmlNode(XmlNode xml_node, CustomXmlNode parent_node)
        {
            // Attributes are added before the child elements, so in Nodes they always come ahead
            // of children, and update writes them in that order.
            CustomXmlNode thisNode = new CustomXmlNode(CustomXmlNodeTypes.Element, xml_node.Name, SimpleXmlNode.GetNodeText(xml_node), XmlProcessLevel.FileCreation, CustomXmlActions.CreateOnce, parent_node);
            if (xml_node.Attributes != null)
            {
                foreach (XmlAttribute attribute in xml_node.Attributes)
                {
                    thisNode.AddAttribute(attribute.Name, attribute.Value);
                }
            }

            // Recurse over the node, add child elements
            // Element and Comment nodes are created as children of the current node - any others are ignored
            foreach (XmlNode child_node in xml_node.ChildNodes)
            {
                switch (child_node.NodeType)
                {
                    case XmlNodeType.Element:
                        thisNode.Nodes.Add(CreateFromXmlNode(child_node, thisNode));
                        break;

                    case XmlNodeType.Comment:
                        // Add the comment node
                        thisNode.Nodes.Add(new CustomXmlNode(CustomXmlNodeTypes.Comment, string.Empty, child_node.InnerText, XmlProcessLevel.FileCreation, CustomXmlActions.CreateOnce, thisNode));
                        break;
                }
            }

            return thisNode;
        }

        /// <summary>
        /// Loads the target file when it exists; otherwise builds a new document from the
        /// FileCreation part of the template. Throws when creating the root-level nodes fails.
        /// </summary>
        public static SimpleXmlDocument GetXmlDocument(CustomXmlNode file_root, string target_path, PlaceholderReplacer placeholder_replacer, ILogger logger)
        {
            SimpleXmlDocument xmlDocument = new SimpleXmlDocument(logger);

            // Force a refresh of the CombinedChildProcessLevel - in case it's been used before the tree was completed
            file_root.CombinedChildProcessLevel(true);

            string xmlNamespace = null;

            if (File.Exists(target_path))
            {
                xmlDocument.LoadDocumentNode(target_path, false, out xmlNamespace);
            }
            else
            {
                // New file required - create empty XML document
                string xmlDeclaration = string.Empty;

                // Create output XML using the declaration (if present) - otherwise use the default
                if ((file_root.Nodes.Count > 1) && (file_root.Nodes[0].Type == CustomXmlNodeTypes.Declaration))
                {
                    xmlDeclaration = file_root.Nodes[0].Value;
                }

                xmlDocument.CreateEmptyDocument(xmlDeclaration, false);

                // Create all nodes above the document element
                if (!CreateRootLevelNodes(file_root, xmlDocument, placeholder_replacer, logger))
                {
                    throw new InvalidOperationException("Failed to create root level nodes");
                }
            }

            return xmlDocument;
        }

        /// <summary>
        /// Applies only the template nodes for one process level to the document; adds nothing
        /// above the document element.
        /// </summary>
        public static void UpdateCustomXmlDocument(CustomXmlNode file_root, SimpleXmlDocument xml_document, XmlProcessLevel process_level, PlaceholderReplacer placeholder_replacer)
        {
            // Process the document element
            UpdateXmlNode(GetDocumentNode(file_root), xml_document.DocumentNode, process_level, false, placeholder_replacer);
        }

        private static bool CreateRootLevelNodes(CustomXmlNode file_root, SimpleXmlDocument xml_document, PlaceholderReplacer placeholder_replacer, ILogger logger)
        {
            try
            {
                foreach (CustomXmlNode node in file_root.Nodes)
                {
                    switch (node.Type)
                    {
                        case CustomXmlNodeTypes.Comment:
                            // Root-level nodes are written in template order, so a comment placed
                            // before the document element in the template stays before it in the
                            // output.
                            xml_document.AppendCommentNode(node.Value ?? string.Empty);     // Note - comment nodes can only use Document Action
                            break;

                        case CustomXmlNodeTypes.DocType:
                            xml_document.AppendDtdFragmentNode(node.Value ?? string.Empty);
                            break;

                        case CustomXmlNodeTypes.DocumentElement:
                            // Create new document node
                            xml_document.AddDocumentNode(node.Name, node.NameSpace);

                            // created_parent_node is true here, so every FileCreation child of the
                            // new document element is created no matter what its action is.
                            if (!UpdateXmlNode(node, xml_document.DocumentNode, XmlProcessLevel.FileCreation, true, placeholder_replacer))
                            {
                                return false;
                            }
                            break;

                        default:
                            // Ignore - no other root types are supported
                            break;
                    }
                }
            }
            catch (Exception exc)
            {
                logger.LogError("{ex}", exc);
                return false;
            }

            return true;
        }

        // Only update attributes & element values, and children of current node() - dont modify the current node
        private static bool UpdateXmlNode(CustomXmlNode node_action, SimpleXmlNode xml_node, XmlProcessLevel process_level, bool created_parent_node, PlaceholderReplacer placeholder_replacer)
        {
            // Working copy of the existing children; every match removes its element from the
            // list, so two template nodes with the same name pair with two different elements.
            List<SimpleXmlNode> availableNodes = new List<SimpleXmlNode>(xml_node.ChildElements);

            for (int i = 0; i < node_action.Nodes.Count; i++)
            {
                bool createNode = false;
                CustomXmlNode childAction = node_action.Nodes[i];

                // Only process levels that don't exceed the current level
                if (childAction.ProcessLevel <= process_level)
                {
                    // We need to find any nodes that already exist, that match the node we're trying to create
                    SimpleXmlNode existing_node = null;

                    // Nodes are created only at their own level, or beneath a parent that was just
                    // created at this pass.
                    if ((childAction.ProcessLevel == process_level) || created_parent_node)
                    {
                        if (childAction.Type == CustomXmlNodeTypes.Comment)
                        {
                            // Only add comment nodes to newly created parent nodes - normal handling of comments can cause issues with multiple columns refering to the same CustomXmlNode
                            createNode = created_parent_node;
                        }
                        else if (created_parent_node || (childAction.Action == CustomXmlActions.Append))
                        {
                            // Append the current node
                            createNode = true;
                        }
                        else if (childAction.Action == CustomXmlActions.Replace)
                        {
                            // Delete any existing matching nodes, then create the node as if appending it
                            if (childAction.Type == CustomXmlNodeTypes.Element)
                            {
                                // Replace the first matching element - the new node will follow the most recent (last) matching node in the document
                                existing_node = FindMatchingElement(childAction, availableNodes, true);
                                if (existing_node != null)
                                {
                                    xml_node.BaseNode.RemoveChild(existing_node.BaseNode);
                                }
                            }
                            else if (childAction.Type == CustomXmlNodeTypes.Attribute)
                            {
                                xml_node.DeleteAttribute(childAction.Name);
                            }

                            // Now append the new node in its place
                            existing_node = null;       // Since any matching node was deleted, just create a new node
                            createNode = true;
                        }
                        else
                        {
                            // Create Once - dont recreate any matching nodes
                            if (childAction.Type == CustomXmlNodeTypes.Element)
                            {
                                // FileCreation nodes match the first element with that name; later
                                // levels match the last one, which is the one most recently
                                // appended for the current batch, document or item.
                                existing_node = FindMatchingElement(childAction, availableNodes, childAction.ProcessLevel == XmlProcessLevel.FileCreation);
                                createNode = (existing_node == null);
                            }
                            else if (childAction.Type == CustomXmlNodeTypes.Attribute)
                            {
                                createNode = !xml_node.ContainsAttribute(childAction.Name);
                            }
                        }
                    }
                    else
                    {
                        if (childAction.Type != CustomXmlNodeTypes.Comment)
                        {
                            existing_node = FindMatchingElement(childAction, availableNodes, childAction.ProcessLevel == XmlProcessLevel.FileCreation);
                        }
                    }

                    // Look for placeholder values to replace & do so
                    string nodeValue = childAction.Value;

                    // Placeholders are expanded only for nodes being created and only when the
                    // value contains "<<"; a null result from the replacer becomes empty.
                    if (createNode && (placeholder_replacer != null) && !string.IsNullOrEmpty(nodeValue) && nodeValue.Contains("<<"))
                    {
                        nodeValue = placeholder_replacer.Replace(nodeValue) ?? string.Empty;
                    }

                    if (childAction.Type == CustomXmlNodeTypes.Element)
                    {
                        bool appendChildren;

                        // Create a child element at the current level
                        if (createNode)
                        {
                            if (string.IsNullOrEmpty(nodeValue))
                            {
                                existing_node = xml_node.AppendChildNode(childAction.Name, childAction.NameSpace);
                            }
                            else
                            {
                                existing_node = xml_node.AppendChildNodeWithText(childAction.Name, nodeValue, childAction.NameSpace);
                            }

                            appendChildren = true;
                        }
                        else
                        {
                            // If the node already exists or is to be appended, only actually create any children nodes if one or more of them must be created
                            appendChildren = ((childAction.CombinedChildProcessLevel(false) & process_level) != XmlProcessLevel.None);
                        }

                        // When nothing matched and nothing was created, existing_node can be null
                        // here.
                        if (appendChildren && (existing_node != null))
                        {
                            // Process child nodes for the node
                            UpdateXmlNode(childAction, existing_node, process_level, createNode, placeholder_replacer);
                        }
                    }
                    else if (childAction.Type == CustomXmlNodeTypes.Attribute)
                    {
                        // Attributes are never overwritten; an existing attribute with the same
                        // name is left as it is.
                        if (!childAction.IsParentNamespaceDeclaration && !xml_node.ContainsAttribute(childAction.Name))
                        {
                            // Create any child attributes of the current node
                            if (childAction.IsNamespaceDeclaration)
                            {
                                xml_node.AppendAttribute(childAction.Name, nodeValue);
                            }
                            else
                            {
                                xml_node.AppendAttribute(childAction.Name, nodeValue, childAction.NameSpace);
                            }
                        }
                    }
                    else if (childAction.Type == CustomXmlNodeTypes.Comment)
                    {
                        // Create a new comment at the current level
                        if (createNode)
                        {
                            // Don't create unnecessary empty comments
                            if (!string.IsNullOrWhiteSpace(nodeValue))
                            {
                                xml_node.AppendCommentNode(nodeValue);
                            }
                        }
                    }
                }
            }

            return true;
        }

        private static SimpleXmlNode FindMatchingElement(CustomXmlNode custom_xml_node, List<SimpleXmlNode> available_nodes, bool search_forwards)
        {
            SimpleXmlNode matchingNode;

            if (search_forwards)
            {
                // Names are compared case-insensitively against the full qualified name, prefix
                // included.
                matchingNode = available_nodes.Find((element) => (element.BaseNode.Name.Equals(custom_xml_node.Name, StringComparison.CurrentCultureIgnoreCase)));
            }
            else
            {
                matchingNode = available_nodes.FindLast((element) => (element.BaseNode.Name.Equals(custom_xml_node.Name, StringComparison.CurrentCultureIgnoreCase)));
            }

            if (matchingNode != null)
            {
                available_nodes.Remove(matchingNode);
            }

            return matchingNode;
        }

        public static string CustomXmlActionToString(CustomXmlActions xml_action)
        {
            switch (xml_action)
            {
                case CustomXmlActions.Append:
                    return "Append";
                case CustomXmlActions.Replace:
                    return "Replace";
                default:
                    return "Create Once";
            }
        }

        public static string XmlProcessLevelToString(XmlProcessLevel xml_process_level)
        {
            switch (xml_process_level)
            {
                case XmlProcessLevel.FileCreation:
                    return "XML Initialisation";
                case XmlProcessLevel.Batch:
                    return "Batch";
                case XmlProcessLevel.Document:
                    return "Document";
                case XmlProcessLevel.Item:
                    return "Line Items";
                default:
                    return "Unknown";
            }
        }

        /// <summary>
        /// Lists the nodes in pre-order, root first; a parent always comes before its children,
        /// which Pack and Unpack rely on.
        /// </summary>
        public static List<CustomXmlNode> Flatten(CustomXmlNode xml_node)
        {
            List<CustomXmlNode> flat_nodes = new List<CustomXmlNode>(256);

            if (!BuildFlatList(flat_nodes, xml_node))
            {
                return null;
            }

            return flat_nodes;
        }

        /// <summary>
        /// Build a flat list of all custom xml nodes
        /// </summary>
        /// <param name="flat_nodes"></param>
        /// <param name="xml_node"></param>
        /// <returns></returns>
        private static bool BuildFlatList(List<CustomXmlNode> flat_nodes, CustomXmlNode xml_node)
        {
            flat_nodes.Add(xml_node);

            foreach (CustomXmlNode child_node in xml_node.Nodes)
            {
                if (!BuildFlatList(flat_nodes, child_node))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Serialises the tree to one comma-separated line per node: id, parent id, type, level,
        /// action, quote character, name, value. Node ids are the pre-order positions, so each
        /// parent id is lower than its own id.
        /// </summary>
        public static List<string> Pack(CustomXmlNode file_node)
        {
            // Create a flattened array of nodes
            List<CustomXmlNode> flatList = Flatten(file_node);

            if ((flatList != null) && (flatList.Count > 0))
            {
                List<string> packedNodes = new List<string>(128);

                // Root node with no parent
                flatList[0]._nodeID = 0;
                flatList[0]._parentID = -1;
                packedNodes.Add(CustomXmlNode.PackNode(flatList[0]));
                for (int i = 1; i < flatList.Count; i++)
                {
                    flatList[i]._nodeID = i;
                    // Valid because the parent was numbered earlier in this loop.
                    flatList[i]._parentID = flatList[i].Parent._nodeID;
                    packedNodes.Add(CustomXmlNode.PackNode(flatList[i]));
                }

                return packedNodes;
            }
            else
            {
                throw new InvalidOperationException("Unable to pack custom XML nodes");
            }
        }

        public static string PackNode(CustomXmlNode xml_node)
        {
            // Add the Action, ProcessLevel, Name and Value values for this node
            StringBuilder nodeText = new StringBuilder(32);

            // Fields that hold their default value are written empty to keep the lines short;
            // UnpackEnum restores the same defaults.
            string nodeType = PackEnum(xml_node.Type, CustomXmlNodeTypes.Element);
            string processLevel = PackEnum(xml_node.ProcessLevel, XmlProcessLevel.FileCreation);
            string action = PackEnum(xml_node.Action, CustomXmlActions.CreateOnce);
            string nameQuote = string.Empty;

            string nodeName = RemoveNewLines(xml_node.Name ?? string.Empty);
            string nodeValue = RemoveNewLines(xml_node.Value ?? string.Empty);

            if (xml_node._quoteChar != '"')
            {
                nameQuote = xml_node._quoteChar.ToString();
            }

            // Names or values containing a quote or comma are quoted, so the split on commas
            // during unpacking keeps them whole.
            if (Regex.IsMatch(nodeName, @"["",]"))
            {
                nodeName = nodeName.SurroundWithQuotes("\"");
            }

            if (Regex.IsMatch(nodeValue, @"["",]"))
            {
                nodeValue = nodeValue.SurroundWithQuotes("\"");
            }

            // Pack field data comma-separated string
            nodeText.AppendFormat("{0},{1},{2},{3},{4},{5},{6},{7}", xml_node._nodeID, xml_node._parentID,
                                        nodeType, processLevel, action, nameQuote, nodeName, nodeValue);

            return nodeText.ToString();
        }


        private static string PackEnum<T>(T value, T default_value)
            where T : IComparable, IConvertible
        {
            if (value.CompareTo(default_value) != 0)
            {
                return Convert.ChangeType(value, typeof(int)).ToString();
            }

            return string.Empty;
        }

        /// <summary>
        /// Line breaks would split a packed record; CR is dropped, leading and trailing whitespace
        /// is trimmed, and inner LF becomes a space, so e.g. "a\r\nb" becomes "a b".
        /// </summary>
        private static string RemoveNewLines(string value)
        {
            if (Regex.IsMatch(value, "[\n\r]"))
            {
                value = value.Replace("\r", string.Empty);
                value = Regex.Replace(value, @"^[ \t\n]+|[ \t\n]+$", string.Empty);
                value = value.Replace('\n', ' ');
            }

            return value;
        }

        /// <summary>
        /// Rebuilds a tree from lines made by Pack; returns null for no lines. Lines must be in
        /// pre-order, because parents are looked up by position among the nodes already unpacked.
        /// </summary>
        public static CustomXmlNode Unpack(IList<string> packed_nodes, ILogger logger)
        {
            int count = packed_nodes.Count;

            if (count == 0)
            {
                return null;
            }

            // Recreate the array of flat nodes
            List<CustomXmlNode> flatCustomXmlNodes = new List<CustomXmlNode>(count);

            // Recreate the child nodes
            for (int i = 0; i < count; i++)
            {
                flatCustomXmlNodes.Add(CustomXmlNode.UnpackNode(packed_nodes[i], flatCustomXmlNodes, logger));
            }

            // Return the first flat custom xml node - thats now the root of the tree
            return flatCustomXmlNodes[0];
        }

        public static CustomXmlNode UnpackNode(string packed_node_text, List<CustomXmlNode> flat_nodes, ILogger logger)
        {
            // Split the packed Content into its component parts
            string[] fieldDetails = packed_node_text.SplitExtended(",", true, -1, StringComparison.CurrentCulture, '"').ToArray();

            if (fieldDetails.Length == 8)
            {
                CustomXmlNode parentNode = null;
                int parentID;

                if (int.TryParse(fieldDetails[1], out parentID) && (parentID > -1))
                {
                    // Parent id is used as a list index, so a parent id that does not point to an
                    // earlier line throws.
                    parentNode = flat_nodes[parentID];
                }

                CustomXmlNode newNode = new CustomXmlNode(CustomXmlNode.UnpackEnum<CustomXmlNodeTypes>(fieldDetails[2], CustomXmlNodeTypes.Element, logger),
                                                            fieldDetails[6], fieldDetails[7], UnpackEnum<XmlProcessLevel>(fieldDetails[3], XmlProcessLevel.FileCreation, logger),
                                                            UnpackEnum<CustomXmlActions>(fieldDetails[4], CustomXmlActions.CreateOnce, logger), parentNode);

                int nodeID;

                newNode._nodeID = int.TryParse(fieldDetails[0], out nodeID) ? nodeID : 0;
                // An unparsable parent id gives 0 from TryParse but leaves the node without a
                // parent.
                newNode._parentID = parentID;

                // Optionally store quote character used on Name/Value
                if (!string.IsNullOrEmpty(fieldDetails[5]))
                {
                    newNode._quoteChar = fieldDetails[5][0];
                }

                if (parentNode != null)
                {
                    parentNode.Nodes.Add(newNode);
                }

                newNode.MakeValid();

                return newNode;
            }
            else
            {
                throw new InvalidOperationException("Invalid Node format '" + packed_node_text + "' - can't unpack node");
            }
        }

        private static T UnpackEnum<T>(string value, T default_value, ILogger logger)
            where T : IComparable, IConvertible
        {
            if (!string.IsNullOrEmpty(value))
            {
                try
                {
                    // Converts to int and then casts to the enum; text that is not a number is
                    // logged and the default is used.
                    return (T)Convert.ChangeType(value, typeof(int));
                }
                catch (Exception exc)
                {
                    logger.LogError("{ex}", exc);
                }
            }

            return default_value;
        }

        /// <summary>
        /// Returns null when the template has no document element, and the update then fails on the
        /// null node.
        /// </summary>
        public static CustomXmlNode GetDocumentNode(CustomXmlNode file_root)
        {
            return file_root.Nodes.FirstOrDefault((n) => (n.Type == CustomXmlNodeTypes.DocumentElement));
        }
    }
}

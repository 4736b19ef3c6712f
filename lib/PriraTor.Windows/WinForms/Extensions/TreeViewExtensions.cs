// Written for the build (not shipped): the tree view helper the desktop client's (210) CSV editor calls to find the
// placeholders the user ticked.
using System.Windows.Forms;

namespace PriraTor.Windows.WinForms.Extensions;

public static class TreeViewExtensions
{
    /// <summary>Every checked node of the tree, at any depth, in the order the tree shows them.</summary>
    public static List<TreeNode> CheckedNodes(this TreeView tree_view)
    {
        var checked_nodes = new List<TreeNode>();
        AddChecked(tree_view.Nodes, checked_nodes);
        return checked_nodes;
    }

    private static void AddChecked(TreeNodeCollection nodes, List<TreeNode> checked_nodes)
    {
        foreach (TreeNode node in nodes)
        {
            if (node.Checked)
                checked_nodes.Add(node);
            AddChecked(node.Nodes, checked_nodes);
        }
    }
}

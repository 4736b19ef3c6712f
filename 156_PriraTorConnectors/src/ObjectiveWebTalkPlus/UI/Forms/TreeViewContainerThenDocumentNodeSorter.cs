/*
 * Orders tree nodes so folders and files come before every other object type, and sorts each group
 * by node text. A node's type comes from passing its Name to
 * ObjectiveHelper.GetObjectTypeFromObjectId.
 */
using System.Collections;
using PriraTor.Connectors.ObjectiveWebTalkPlus.Common;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.UI.Forms;

/// <summary>
/// Sort tree nodes, folders and files first
/// </summary>
internal class TreeViewContainerThenDocumentNodeSorter : IComparer
{
    public int Compare(object? x, object? y)
    {
        // Arguments that are not TreeNode become null through "as" and sort like null nodes.
        return CompareTreeNodes(x as TreeNode, y as TreeNode);
    }


    public int CompareTreeNodes(TreeNode? x, TreeNode? y)
    {
        if (x == null && y == null)
        {
            return 0;
        }

        // Null nodes sort after non-null ones.
        if (x == null && y != null)
        {
            return 1;
        }

        if (y == null && x != null)
        {
            return -1;
        }
        
        ObjectTypeEnum type_x = ObjectiveWebTalkPlus.Common.ObjectiveHelper.GetObjectTypeFromObjectId(x?.Name);
        ObjectTypeEnum type_y = ObjectiveWebTalkPlus.Common.ObjectiveHelper.GetObjectTypeFromObjectId(y?.Name);

        if (IsFolderOrFile(type_x) && IsFolderOrFile(type_y))
        {
            return String.Compare(x!.Text, y!.Text);
        }

        // Same group on both sides: a culture-sensitive compare of the displayed Text decides.
        if (!IsFolderOrFile(type_x) && !IsFolderOrFile(type_y))
        {
            return String.Compare(x!.Text, y!.Text);
        }

        // For example, a folder against another type returns -1, so the folder comes first.
        if (IsFolderOrFile(type_x) && !IsFolderOrFile(type_y))
        {
            return -1;
        }

        return 1;

    }

    private static bool IsFolderOrFile(ObjectTypeEnum object_type)
    {
        return object_type is ObjectTypeEnum.ObjectTypeFolder or ObjectTypeEnum.ObjectTypeFile;
    }
}

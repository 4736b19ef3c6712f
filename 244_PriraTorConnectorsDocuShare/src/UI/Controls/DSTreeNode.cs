/*
 * Builds a tree node for a DSItemInfo, using the item's title as text and keeping the item in
 * NodeInfo. Collections use the "folder" image. Other items use an icon for the extension mapped
 * from their MIME type, which is added to the tree view's shared ImageList on first use; without
 * one they fall back to the "file" image. tree_view must have an ImageList.
 */
namespace PriraTor.Connectors.DocuShare.UI.Controls
{
    internal class DSTreeNode : System.Windows.Forms.TreeNode
    {
        internal DSTreeNode(Library.DSItemInfo node, System.Windows.Forms.TreeView tree_view) : base(node.Title)
        {
            NodeInfo = node;

            if (node.IsCollection)
            {
                ImageKey = "folder";
                SelectedImageKey = "folder";
            }
            else
            {
                var extension = PriraTor.Connectors.Shared.Core.IO.Windows.MimeTypeMapper.Instance.QueryExtension(node.MimeType);
                var key = "file";
                if (!string.IsNullOrEmpty(extension))
                {
                    if (!tree_view.ImageList!.Images.ContainsKey(extension))
                    {
                        var icon = PriraTor.Connectors.Shared.Core.IO.Windows.FileSystemIcon.RetrieveForFile(extension, false);
                        if (icon != null)
                        {
                            tree_view.ImageList!.Images.Add(extension, icon);
                        }
                    }
                    // The check is repeated because the icon lookup may return null, in which case
                    // the generic "file" key stays.
                    if (tree_view.ImageList!.Images.ContainsKey(extension))
                    {
                        key = extension;
                    }
                }
                ImageKey = key;
                SelectedImageKey = key;
            }
        }

        internal Library.DSItemInfo NodeInfo { get; private set; }
    }
}

/*
 * A read-only view of one folder: its path, name and file count, plus the IDs that link it to its
 * parent.
 */
namespace PriraTor.Desktop.IO.UI
{
    internal interface IFolderTreeNode
    {
        string FolderPath { get; }
        string FolderName { get; }
        string NodeID { get; }
        string ParentID { get; }
        int FileCount { get; }
        bool IsEmpty { get; }
    }
}

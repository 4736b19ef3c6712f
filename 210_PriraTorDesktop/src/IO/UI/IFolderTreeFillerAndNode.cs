/*
 * Contracts for a cancellable filler that hands each built folder node to a callback, and for the
 * path, name, file count and IDs a node exposes.
 */
namespace PriraTor.Desktop.IO.UI
{
  internal delegate void NodeAdder(FolderTreeNode node);

  internal interface IFolderTreeFiller
  {
    bool Fill(NodeAdder adder_callback);

    void Cancel();
  }

  internal interface IFolderTreeNode
  {
    string FolderPath { get; }

    string FolderName { get; }

    int FileCount { get; }

    bool IsEmpty { get; }

    string NodeID { get; }

    string ParentID { get; }
  }
}

/*
 * The contract for a cancellable folder walker that reports its nodes through NodeAdder.
 */
namespace PriraTor.Desktop.IO.UI
{
    internal delegate void NodeAdder(FolderTreeNode? node);

    internal interface IFolderTreeFiller
    {
        bool Fill(NodeAdder adder_callback);
        void Cancel();
    }
}

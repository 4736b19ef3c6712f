/*
 * Callback signature that names a document from an output folder, a child path, a filename and an
 * owner window.
 */
using System.Windows.Forms;

namespace PriraTor.Desktop.Jobs.Managers
{
    internal delegate NameDocumentResult NameDocumentDelegate(string base_output_folder, string child_folder_path, string filename, IWin32Window owner_window);
}

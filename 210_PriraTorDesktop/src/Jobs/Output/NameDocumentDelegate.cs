/*
 * The callback shape for naming an output document from its folders and file name, with an owner
 * window.
 */
using System.Windows.Forms;

namespace PriraTor.Desktop.Jobs.Output
{
  internal delegate NameDocumentResult NameDocumentDelegate(
    string base_output_folder,
    string child_folder_path,
    string filename,
    IWin32Window owner_window);
}

/*
 * A callback that receives a conflicting file path and a dialog owner window and returns a string.
 */
using System.Windows.Forms;

namespace PriraTor.Kfis;

public delegate string FileNameConflictHandler(string file_path, IWin32Window owner);

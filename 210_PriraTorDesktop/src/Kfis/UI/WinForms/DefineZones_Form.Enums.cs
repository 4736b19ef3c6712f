using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Desktop.UI;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Scanning;
using Microsoft.Extensions.Logging;

using System.Windows.Forms;

namespace PriraTor.Desktop.Kfis.UI.WinForms;

internal partial class DefineZones_Form : FenveTia, IMoveZones
{
    /// <summary>
    /// Declaration order fixes each value (0 to 3); add new sides at the end so stored or cast
    /// values keep their meaning.
    /// </summary>
    private enum AlignmentType_Enum
    {
        Left_Alignment = 0,
        Top_Alignment = 1,
        Right_Alignment = 2,
        Bottom_Alignment = 3
    }

    private enum ContextMode_Enum
    {
        Default_Mode = 0,
        Align_Mode = 1,
        Clone_Mode = 2,
        Resize_Mode = 3,
        // Names the form's files use that the enum did not hold (states of their own).
        None = 4,
        Normal_Mode = 5,
        Select_Mode = 6,
    }

    internal enum TemplateMode_Enum
    {
        All_Mode = 0,
        Data_Mode = 1,
        Group_Mode = 2,
        Omit_Mode = 3,
        Rego_Mode = 4,
        Grid_Mode = 5,
        // Names the form's files use that the enum did not hold (states of their own).
        None = 6,
        Page_Mode = 7,
    }

    /// <summary>
    /// Values are explicit and 12 and 13 are skipped, so code that casts or stores these numbers
    /// must keep each value as it is.
    /// </summary>
    private enum ToolMode_Enum
    {
        Select_Mode = 0,
        Add_Mode = 1,
        Ruler_Mode = 2,
        Delete_Mode = 3,
        Trash_Mode = 4,
        Deskew_Mode = 5,
        Reorder_Mode = 6,
        ModifyPages_Mode = 7,
        Rotate_Mode = 8,
        Rotate90_Mode = 9,
        Rotate180_Mode = 10,
        Rotate270_Mode = 11,
        Move_Mode = 14,
        AdjustOMR_Mode = 15,
        AdjustGroup_Mode = 16,
        Modify_Mode = 17,
        Test_Mode = 18,
        Duplicate_Mode = 19,
        // Names the form's files use that the enum did not hold (states of their own).
        Zoom_Mode = 20,
    }

    /// <summary>
    /// Unknown is 4, after the four real kinds; new kinds placed before it would shift its value.
    /// </summary>
    private enum ZoneType
    {
        Data_Zone = 0,
        Group_Zone = 1,
        Omit_Zone = 2,
        Rego_Point = 3,
        Unknown = 4
    }
}

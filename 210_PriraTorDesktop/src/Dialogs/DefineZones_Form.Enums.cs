/*
 * Enumerations that the zone-definition form uses to track which kind of template items it shows,
 * the active tool, the zone kind, the alignment edge and the context action.
 */
using PriraTor.Desktop.UI.WinForms;

namespace PriraTor.Desktop.Dialogs
{
    partial class DefineZones_Form : FenveTia, IMoveZones
    {
        internal enum TemplateMode_Enum { All_Mode, Data_Mode, Group_Mode, Omit_Mode, Rego_Mode, Grid_Mode }
        /// <summary>
        /// Move_Mode is fixed at 14, so the values 12 and 13 are skipped and every later member
        /// counts up from 14.
        /// </summary>
        enum ToolMode_Enum { Select_Mode, Add_Mode, Ruler_Mode, Delete_Mode, Trash_Mode, Deskew_Mode, Reorder_Mode, ModifyPages_Mode, Rotate_Mode, Rotate90_Mode, Rotate180_Mode, Rotate270_Mode, Move_Mode = 14, AdjustOMR_Mode, AdjustGroup_Mode, Modify_Mode, Test_Mode, Duplicate_Mode }
        enum ZoneType { Data_Zone, Group_Zone, Omit_Zone, Rego_Point, Unknown }
        enum AlignmentType_Enum { Left_Alignment, Top_Alignment, Right_Alignment, Bottom_Alignment }
        enum ContextMode_Enum { Default_Mode, Align_Mode, Clone_Mode, Resize_Mode }
    }
}

/*
 * Template configuration kinds; the default value zero is Other_Type, followed by the KFI, KFI
 * field and grid kinds.
 */
using System.Windows.Forms;
using PriraTor.Core.Common;
using PriraTor.Core.Common.Identity;
using PriraTor.Core.Documents.Zones;
using PriraTor.Kfis;

namespace PriraTor.Desktop.Dialogs
{
    internal enum TemplateConfigurationTypes
    {
        Other_Type,
        KFI_Type,
        KFI_Field_Type,
        Grid_Type
    }
}

/*
 * Kinds of template configuration item: KFI, KFI field, grid, or other.
 */
namespace PriraTor.Desktop.Kfis.UI.WinForms
{
    internal enum TemplateConfigurationTypes
    {
        Other_Type,
        KFI_Type,
        KFI_Field_Type,
        Grid_Type
    }
}

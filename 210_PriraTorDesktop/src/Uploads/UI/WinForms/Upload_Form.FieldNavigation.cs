// Written for the build: the shipped designer wires the field breadcrumbs to these two handlers,
// which the first commit does not hold. Choosing a breadcrumb shows that level of the field tree,
// as the grid's view-group button does; an edit that cannot be committed keeps the current level.
namespace PriraTor.Desktop.Uploads.UI.WinForms;

internal partial class Upload_Form
{
    private void FieldNavigation_BreadcrumbsControl_BeforeNavigate(object target_item, ref bool cancel)
    {
        cancel = !Field_GridView.EndEdit();
    }

    private void FieldNavigation_BreadcrumbsControl_AfterNavigate(object target_item)
    {
        _parentFieldRow = target_item as PriraTor.Uploads.UploadFieldRow;
        RefreshFieldView();
    }
}

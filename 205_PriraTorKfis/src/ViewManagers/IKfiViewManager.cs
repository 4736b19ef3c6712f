/*
 * Lets field processing drive the view: report field initialisation, field selection and zone
 * selection (zone defaults to null), reload fields, show registration point counts and errors, and
 * reset to the first page.
 */
using PriraTor.Kfis.Contexts;
using PriraTor.Kfis.Models;

namespace PriraTor.Kfis.ViewManagers
{
    public interface IKfiViewManager
    {
        bool CanViewPages { get; }
        IActiveDocumentViewManager ActiveDocument { get; }
        bool ShowingHiddenFields { get; }
        void FieldsInitialised();
        void FieldSelected();
        void FieldZoneSelected(IKfiFieldContext field_context, FieldZone zone = null);
        void ReloadFields();
        void UpdateRegistrationPointStatus(bool using_rego_points, int minimum_points_required, int points_found, bool has_rego_point_error);
        void ResetViewToFirstPageOfActiveDocument();

        void SubmitStarted();
    }
}

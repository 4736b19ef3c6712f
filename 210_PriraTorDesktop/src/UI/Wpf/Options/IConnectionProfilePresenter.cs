/*
 * Profile presenter that converts itself to a named configuration reference or a RestSync
 * reference model, matches a reference by name or uid, and reports whether it redirects to another
 * profile.
 */
using PriraTor.RestSync.Api.Models;
using PriraTor.Configuration.Models;

namespace PriraTor.Desktop.UI.Wpf.Options
{
    internal interface IConnectionProfilePresenter
    {
        NamedObjectReference<ConnectionProfileConfiguration> ToNamedObjectReference();

        ConnectionProfileReferenceModel ToConnectionProfileReferenceModel();

        bool HasSameNameOrUid(NamedObjectReference<ConnectionProfileConfiguration> reference);

        bool RedirectsToAnotherProfile();
    }
}

/*
 * Capture frontend step with no fields of its own; only the "capture" discriminator sets it apart
 * in JSON.
 */
using PriraTor.WebApps.Administration.Pages.Indexing.Processing;

namespace PriraTor.WebApps.App.Indexing.API.Models.Frontends
{
    public class CaptureFrontendModel : ItemActionFrontendModel
    {
    }
}

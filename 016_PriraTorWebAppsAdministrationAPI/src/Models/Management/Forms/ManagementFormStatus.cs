/*
 * States a managed form can hold, from Saved through Submitting, Held and Approving to Approved or
 * Deleted.
 */
using PriraTor.WebApps.Administration.API.Models.Shared.Fields.Models;
using PriraTor.WebApps.Administration.API.Models.Shared.Templates;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace PriraTor.WebApps.Administration.API.Models.Management.Forms;

public enum ManagementFormStatus
{
    Saved,
    Submitting,
    Submitted,
    Held,
    Approving,
    Approved,
    Deleted
}

/*
 * Exposes a form to the filter system as an object member holding five string fields: token,
 * pageId, campaignId, submissionId and id.
 */
using PriraTor.WebApps.Forms.Domain.Entities;
using PriraTor.WebApps.Forms.Sessions;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Util.Filter.Bundles;
using PriraTor.WebApps.Util.Filter.Data;

namespace PriraTor.WebApps.Forms;

public class FormDataMember : FilterObjectData
{
    public FormDataMember(string name, Form form) : base(name)
    {
        AddForBundle(form);
    }

    private void AddForBundle(Form form)
    {
        // A null Token or PageId becomes an empty string, so filters get a string rather than null
        // for these two.
        Add(new FilterPrimitive<string>("token", form.Token ?? string.Empty));
        Add(new FilterPrimitive<string>("pageId", form.PageId ?? string.Empty));
        Add(new FilterPrimitive<string>("campaignId", form.CampaignId.ToString() ?? string.Empty));
        Add(new FilterPrimitive<string>("submissionId", form.SubmissionId.ToString() ?? string.Empty));
        Add(new FilterPrimitive<string>("id", form.Id.ToString() ?? string.Empty));
    }
}

using Microsoft.Extensions.Logging;
using Microsoft.SharePoint.Client;
using Microsoft.SharePoint.Client.CompliancePolicy;
using PriraTor.Connectors.SharePointOnline.Client;

namespace PriraTor.Connectors.SharePoint2016.Library;

/// <summary>
/// The members SharePoint Online adds to 199's SharePointClient: retention labels.
/// </summary>
public partial class SharePointClient
{
    private const string COMPLIANCE_TAG_FIELD = "_ComplianceTag";

    /// <summary>
    /// The retention labels the site at the URL offers.
    /// </summary>
    public SpClientResult<IEnumerable<RetentionLabel>> GetAvailableRetentionLabels(string site_url)
    {
        try
        {
            using var client_context = GetClientContext(site_url, out _);
            var tags = SPPolicyStoreProxy.GetAvailableTagsForSite(client_context, site_url);
            client_context.ExecuteQuery();
            return tags.Value.Select(tag => new RetentionLabel(tag.TagName)).ToList();
        }
        catch (Exception e)
        {
            _logger.LogWarning(e, e.ToString());
            return e;
        }
    }

    /// <summary>
    /// Applies the retention label to the uploaded document's list item.
    /// </summary>
    public SpClientResult SetRetentionLabel(SPFile document_info, RetentionLabel retention_label)
    {
        try
        {
            using var client_context = GetClientContext(document_info.Url, out _);
            var list_item = client_context.Web.Lists.GetById(document_info.ListId).GetItemById(document_info.Id);
            list_item[COMPLIANCE_TAG_FIELD] = retention_label.Value;
            list_item.Update();
            client_context.ExecuteQuery();
            return SpClientResult.Ok();
        }
        catch (Exception e)
        {
            _logger.LogWarning(e, e.ToString());
            return e;
        }
    }
}

using Microsoft.Extensions.Logging;
using Microsoft.SharePoint.Client;
using Microsoft.SharePoint.Client.CompliancePolicy;

namespace PriraTor.Connectors.SharePointOnline.Client;

/// <summary>
/// The members SharePoint Online adds to the client: retention labels, and the names the web-app connector gives
/// the library lookup and the workflow starts.
/// </summary>
public partial class SharePointClient
{
    private const string COMPLIANCE_TAG_FIELD = "_ComplianceTag";

    public SpList DocumentLibraryFromUrl(string page_url) => DocumentLibraryFromURL(page_url);

    public bool StartSp2010Workflow(SpFile document_info, WorkflowAssociationTypes association_type,
        string association_name, string content_type_name, Dictionary<string, object> initiation_parameters,
        out string error_message) =>
        StartSP2010Workflow(document_info, association_type, association_name, content_type_name,
            initiation_parameters, out error_message);

    public bool StartSp2013Workflow(SpFile document_info, WorkflowAssociationTypes association_type,
        string association_name, string content_type_name, Dictionary<string, object> initiation_parameters,
        out string error_message) =>
        StartSP2013Workflow(document_info, association_type, association_name, content_type_name,
            initiation_parameters, out error_message);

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
    public SpClientResult SetRetentionLabel(SpFile document_info, RetentionLabel retention_label)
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

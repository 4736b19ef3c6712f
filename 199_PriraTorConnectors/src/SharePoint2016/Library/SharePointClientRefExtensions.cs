/*
 * Gives ref-argument forms of SharePointClient methods that hand back their error text or item
 * list through an out argument. Each wrapper calls the out form, copies the out value into the
 * caller's ref variable and returns the method's bool unchanged. The ref variable is always
 * overwritten, even on success, so the caller's earlier value never survives.
 */
using System;
using System.Collections.Generic;
using PriraTor.Connectors.SharePoint2016.Library.Workflow;

namespace PriraTor.Connectors.SharePoint2016.Library;

/// <summary>
/// The forms of SharePointClient's methods that hand their last result back through a ref argument, as the
/// connector's client actions call them (written for the build: the methods themselves take an out argument).
/// </summary>
public static class SharePointClientRefExtensions
{
    public static bool DeleteDocument(this SharePointClient client, string document_url, ref string error_message)
    {
        // The ref parameter here does not match out, so this call binds to the client's own out
        // method and does not recurse into the extension.
        var deleted = client.DeleteDocument(document_url, out var error);
        error_message = error;
        return deleted;
    }

    public static bool GetFieldValuesFromList(this SharePointClient client, string site_url, Guid list_id,
        string field_name, ref List<FieldListItem> list_items_out)
    {
        var found = client.GetFieldValuesFromList(site_url, list_id, field_name, out var list_items);
        list_items_out = list_items;
        return found;
    }

    public static bool StartSP2010Workflow(this SharePointClient client, SPFile document_info,
        WorkflowAssociationTypes association_type, string association_name, string content_type_name,
        Dictionary<string, object> initiation_parameters, ref string error_message)
    {
        // The same pattern serves both workflow versions, with every argument passed through in
        // order.
        var started = client.StartSP2010Workflow(document_info, association_type, association_name, content_type_name,
            initiation_parameters, out var error);
        error_message = error;
        return started;
    }

    public static bool StartSP2013Workflow(this SharePointClient client, SPFile document_info,
        WorkflowAssociationTypes association_type, string association_name, string content_type_name,
        Dictionary<string, object> initiation_parameters, ref string error_message)
    {
        var started = client.StartSP2013Workflow(document_info, association_type, association_name, content_type_name,
            initiation_parameters, out var error);
        error_message = error;
        return started;
    }
}

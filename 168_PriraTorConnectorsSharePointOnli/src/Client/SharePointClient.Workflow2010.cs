using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Xml;
using Microsoft.Extensions.Logging;
using Microsoft.SharePoint.Client;
using Microsoft.SharePoint.Client.Workflow;
using PriraTor.Connectors.SharePoint.Library;
using PriraTor.Connectors.SharePoint2016.Library.WorkflowService;

namespace PriraTor.Connectors.SharePoint2016.Library;

/// <summary>
/// SharePoint 2010 workflows (written for the build: the connector's upload actions call this, and the shipped client
/// holds only the 2013 workflow half): starting an associated workflow on a document through the web's workflow web
/// service (workflow.asmx, whose client 199 holds in WorkflowService). 199's copy builds the credential from 199's own
/// connection settings (with a domain), which this client does not hold.
/// </summary>
public partial class SharePointClient
{
    private const string WORKFLOW_SERVICE_PATH = "_vti_bin/workflow.asmx";

    /// <summary>
    /// Starts the named 2010 workflow (associated with the document's list or with its content type) on the document,
    /// with the initiation parameters as the workflow's association data.
    /// </summary>
    public bool StartSP2010Workflow(SPFile document_info, WorkflowAssociationTypes association_type,
        string association_name, string content_type_name, Dictionary<string, object> initiation_parameters,
        out string error_message)
    {
        try
        {
            using ClientContext client_context = GetClientContext(document_info.Url, out WebUrl file_weburl);
            var list = GetListFromWebByRootFolder(client_context, file_weburl.ListRootFolder);

            var association = GetWorkflowAssociations(client_context, list, association_type, content_type_name)
                .FirstOrDefault(workflow => string.Equals(workflow.Name, association_name, StringComparison.CurrentCultureIgnoreCase));
            if (association == null)
            {
                throw new Exception($"Unable to find workflow association '{association_name}'");
            }

            var parameters_document = new XmlDocument();
            var parameters = parameters_document.CreateElement("Data");
            foreach (var (name, value) in initiation_parameters ?? new Dictionary<string, object>())
            {
                var element = parameters_document.CreateElement(XmlConvert.EncodeLocalName(name));
                element.InnerText = Convert.ToString(value) ?? "";
                parameters.AppendChild(element);
            }

            var service_uri = new Uri(SPHelper.UrlJoin(file_weburl.SiteUrl, WORKFLOW_SERVICE_PATH));
            var binding = new BasicHttpBinding(service_uri.Scheme == Uri.UriSchemeHttps
                ? BasicHttpSecurityMode.Transport
                : BasicHttpSecurityMode.TransportCredentialOnly);
            binding.Security.Transport.ClientCredentialType = HttpClientCredentialType.Ntlm;

            _logger.LogInformation($"Starting SharePoint 2010 workflow '{association.Name}' on '{document_info.Url}'");
            using var workflow_client = new WorkflowSoapClient(binding, new EndpointAddress(service_uri));
            workflow_client.ClientCredentials.Windows.ClientCredential = new System.Net.NetworkCredential(_connectionSettings.Username, _connectionSettings.Password);
            workflow_client.StartWorkflow(new StartWorkflowRequest(
                new StartWorkflowRequestBody(document_info.Url, association.Id.ToString("B"), parameters)));

            error_message = null;
            return true;
        }
        catch (Exception e)
        {
            _logger.LogWarning(e, e.ToString());
            error_message = e.Message;
            return false;
        }
    }

    private IEnumerable<WorkflowAssociation> GetWorkflowAssociations(ClientContext client_context, List list,
        WorkflowAssociationTypes association_type, string content_type_name)
    {
        WorkflowAssociationCollection associations;
        if (association_type == WorkflowAssociationTypes.ContentType)
        {
            var content_types = client_context.LoadQuery(list.ContentTypes.Where(type => !type.Hidden));
            client_context.ExecuteQuery();
            var content_type = content_types.FirstOrDefault(type =>
                string.Equals(type.Name, content_type_name, StringComparison.CurrentCultureIgnoreCase));
            if (content_type == null)
            {
                throw new Exception($"Content type '{content_type_name}' does not exist");
            }

            associations = content_type.WorkflowAssociations;
        }
        else
        {
            associations = list.WorkflowAssociations;
        }

        var enabled = client_context.LoadQuery(associations.Where(workflow => workflow.Enabled && workflow.AllowManual));
        client_context.ExecuteQuery();
        return enabled.ToArray();
    }
}

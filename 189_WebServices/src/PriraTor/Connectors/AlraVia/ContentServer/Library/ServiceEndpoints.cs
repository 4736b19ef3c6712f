/*
 * Holds the path suffix of each web service, relative to the server address, and offers two preset
 * layouts. SetCwsDefaults and SetEwsDefaults fill every suffix at once. SessionParameters calls
 * one of them from its constructor according to the server version, and any suffix can be
 * overridden afterwards. The directory-services path is the same in both layouts, while records
 * management and security clearance sit under roots of their own, apart from the main service
 * path.
 */
namespace PriraTor.Connectors.AlraVia.ContentServer.Library;

public class ServiceEndpoints {
	public ServiceEndpointSuffix AuthenticationEndpointSuffix { get; set; }
	public ServiceEndpointSuffix OTDirectoryServicesEndpointSuffix { get; set; }
	public ServiceEndpointSuffix ContentServiceEndpointSuffix { get; set; }
	public ServiceEndpointSuffix DocumentManagementEndpointSuffix { get; set; }
	public ServiceEndpointSuffix MemberServiceEndpointSuffix { get; set; }
	public ServiceEndpointSuffix WorkflowServiceEndpointSuffix { get; set; }
	public ServiceEndpointSuffix RecordsManagementEndpointSuffix { get; set; }
	public ServiceEndpointSuffix SecurityClearanceEndpointSuffix { get; set; }

	/// <summary>
	/// Overwrites all eight suffixes, including any that were set earlier.
	/// </summary>
	public void SetCwsDefaults() {
		AuthenticationEndpointSuffix = "/cws/authentication.svc";
		OTDirectoryServicesEndpointSuffix = "/otdsws/services/Authentication";
		ContentServiceEndpointSuffix = "/cws/contentservice.svc";
		DocumentManagementEndpointSuffix = "/cws/documentmanagement.svc";
		MemberServiceEndpointSuffix = "/cws/memberservice.svc";
		WorkflowServiceEndpointSuffix = "/cws/workflowservice.svc";
		RecordsManagementEndpointSuffix = "/cs-services-recordsmanagement/recordsmanagement.svc";
		SecurityClearanceEndpointSuffix = "/cs-services-rmsecmanagement/rmsecmanagement.svc";
	}

	public void SetEwsDefaults() {
		AuthenticationEndpointSuffix = "/les-services/authentication.svc";
		OTDirectoryServicesEndpointSuffix = "/otdsws/services/Authentication";
		ContentServiceEndpointSuffix = "/les-services/contentservice.svc";
		DocumentManagementEndpointSuffix = "/les-services/documentmanagement.svc";
		MemberServiceEndpointSuffix = "/les-services/memberservice.svc";
		WorkflowServiceEndpointSuffix = "/les-services/workflowservice.svc";
		RecordsManagementEndpointSuffix = "/les-services-recordsmanagement/recordsmanagement.svc";
		SecurityClearanceEndpointSuffix = "/les-services-rmsecmanagement/rmsecmanagement.svc";
	}
}

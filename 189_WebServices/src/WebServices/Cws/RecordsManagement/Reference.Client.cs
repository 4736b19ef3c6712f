#pragma warning disable 1591

namespace WebServices.Cws.RecordsManagement {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="RMRemoveOfficial", WrapperNamespace="urn:RecMan.service.livelink.alravia.com", IsWrapped=true)]
    internal class RMRemoveOfficialRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public OTAuthentication OTAuthentication;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:RecMan.service.livelink.alravia.com", Order=0)]
        public long NodeID;
        
        public RMRemoveOfficialRequest() {
        }
        
        public RMRemoveOfficialRequest(OTAuthentication OTAuthentication, long NodeID) {
            this.OTAuthentication = OTAuthentication;
            this.NodeID = NodeID;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="RMRemoveOfficialResponse", WrapperNamespace="urn:RecMan.service.livelink.alravia.com", IsWrapped=true)]
    internal class RMRemoveOfficialResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public OTAuthentication OTAuthentication;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:RecMan.service.livelink.alravia.com", Order=0)]
        public bool RMRemoveOfficialResult;
        
        public RMRemoveOfficialResponse() {
        }
        
        public RMRemoveOfficialResponse(OTAuthentication OTAuthentication, bool RMRemoveOfficialResult) {
            this.OTAuthentication = OTAuthentication;
            this.RMRemoveOfficialResult = RMRemoveOfficialResult;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="RMRemoveProvenances", WrapperNamespace="urn:RecMan.service.livelink.alravia.com", IsWrapped=true)]
    internal class RMRemoveProvenancesRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public OTAuthentication OTAuthentication;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:RecMan.service.livelink.alravia.com", Order=0)]
        public long NodeID;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:RecMan.service.livelink.alravia.com", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute("provenanceIDs")]
        public long[] provenanceIDs;
        
        public RMRemoveProvenancesRequest() {
        }
        
        public RMRemoveProvenancesRequest(OTAuthentication OTAuthentication, long NodeID, long[] provenanceIDs) {
            this.OTAuthentication = OTAuthentication;
            this.NodeID = NodeID;
            this.provenanceIDs = provenanceIDs;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="RMRemoveProvenancesResponse", WrapperNamespace="urn:RecMan.service.livelink.alravia.com", IsWrapped=true)]
    internal class RMRemoveProvenancesResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public OTAuthentication OTAuthentication;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:RecMan.service.livelink.alravia.com", Order=0)]
        public bool RMRemoveProvenancesResult;
        
        public RMRemoveProvenancesResponse() {
        }
        
        public RMRemoveProvenancesResponse(OTAuthentication OTAuthentication, bool RMRemoveProvenancesResult) {
            this.OTAuthentication = OTAuthentication;
            this.RMRemoveProvenancesResult = RMRemoveProvenancesResult;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="RMRemoveXReference", WrapperNamespace="urn:RecMan.service.livelink.alravia.com", IsWrapped=true)]
    internal class RMRemoveXReferenceRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public OTAuthentication OTAuthentication;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:RecMan.service.livelink.alravia.com", Order=0)]
        public long NodeID;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:RecMan.service.livelink.alravia.com", Order=1)]
        public long xNodeID;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:RecMan.service.livelink.alravia.com", Order=2)]
        public string DocXRefTyp;
        
        public RMRemoveXReferenceRequest() {
        }
        
        public RMRemoveXReferenceRequest(OTAuthentication OTAuthentication, long NodeID, long xNodeID, string DocXRefTyp) {
            this.OTAuthentication = OTAuthentication;
            this.NodeID = NodeID;
            this.xNodeID = xNodeID;
            this.DocXRefTyp = DocXRefTyp;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="RMRemoveXReferenceResponse", WrapperNamespace="urn:RecMan.service.livelink.alravia.com", IsWrapped=true)]
    internal class RMRemoveXReferenceResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public OTAuthentication OTAuthentication;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:RecMan.service.livelink.alravia.com", Order=0)]
        public bool RMRemoveXReferenceResult;
        
        public RMRemoveXReferenceResponse() {
        }
        
        public RMRemoveXReferenceResponse(OTAuthentication OTAuthentication, bool RMRemoveXReferenceResult) {
            this.OTAuthentication = OTAuthentication;
            this.RMRemoveXReferenceResult = RMRemoveXReferenceResult;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    internal class RecordsManagementClient : System.ServiceModel.ClientBase<WebServices.Cws.RecordsManagement.RecordsManagement>, WebServices.Cws.RecordsManagement.RecordsManagement {
        
        public RecordsManagementClient() : 
                base(RecordsManagementClient.GetDefaultBinding(), RecordsManagementClient.GetDefaultEndpointAddress()) {
            this.Endpoint.Name = EndpointConfiguration.BasicHttpBinding_RecordsManagement.ToString();
        }
        
        public RecordsManagementClient(EndpointConfiguration endpointConfiguration) : 
                base(RecordsManagementClient.GetBindingForEndpoint(endpointConfiguration), RecordsManagementClient.GetEndpointAddress(endpointConfiguration)) {
            this.Endpoint.Name = endpointConfiguration.ToString();
        }
        
        public RecordsManagementClient(EndpointConfiguration endpointConfiguration, string remoteAddress) : 
                base(RecordsManagementClient.GetBindingForEndpoint(endpointConfiguration), new System.ServiceModel.EndpointAddress(remoteAddress)) {
            this.Endpoint.Name = endpointConfiguration.ToString();
        }
        
        public RecordsManagementClient(EndpointConfiguration endpointConfiguration, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(RecordsManagementClient.GetBindingForEndpoint(endpointConfiguration), remoteAddress) {
            this.Endpoint.Name = endpointConfiguration.ToString();
        }
        
        public RecordsManagementClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public System.Threading.Tasks.Task<WebServices.Cws.RecordsManagement.RMShowAllHoldsResponse> RMShowAllHoldsAsync(WebServices.Cws.RecordsManagement.RMShowAllHoldsRequest request) {
            return base.Channel.RMShowAllHoldsAsync(request);
        }
        
        public System.Threading.Tasks.Task<WebServices.Cws.RecordsManagement.RMShowParentHoldsResponse> RMShowParentHoldsAsync(WebServices.Cws.RecordsManagement.RMShowParentHoldsRequest request) {
            return base.Channel.RMShowParentHoldsAsync(request);
        }
        
        public System.Threading.Tasks.Task<WebServices.Cws.RecordsManagement.RMUpdateDetailsResponse> RMUpdateDetailsAsync(WebServices.Cws.RecordsManagement.RMUpdateDetailsRequest request) {
            return base.Channel.RMUpdateDetailsAsync(request);
        }
        
        public System.Threading.Tasks.Task<WebServices.Cws.RecordsManagement.RMUserFunctionalAccessResponse> RMUserFunctionalAccessAsync(WebServices.Cws.RecordsManagement.RMUserFunctionalAccessRequest request) {
            return base.Channel.RMUserFunctionalAccessAsync(request);
        }
        
        public System.Threading.Tasks.Task<WebServices.Cws.RecordsManagement.HoldCollectInfoResponse> HoldCollectInfoAsync(WebServices.Cws.RecordsManagement.HoldCollectInfoRequest request) {
            return base.Channel.HoldCollectInfoAsync(request);
        }
        
        public System.Threading.Tasks.Task<WebServices.Cws.RecordsManagement.HoldRetrieveItemsResponse> HoldRetrieveItemsAsync(WebServices.Cws.RecordsManagement.HoldRetrieveItemsRequest request) {
            return base.Channel.HoldRetrieveItemsAsync(request);
        }
        
        public System.Threading.Tasks.Task<WebServices.Cws.RecordsManagement.RMApplyClassificationResponse> RMApplyClassificationAsync(WebServices.Cws.RecordsManagement.RMApplyClassificationRequest request) {
            return base.Channel.RMApplyClassificationAsync(request);
        }
        
        public System.Threading.Tasks.Task<WebServices.Cws.RecordsManagement.RMApplyHoldResponse> RMApplyHoldAsync(WebServices.Cws.RecordsManagement.RMApplyHoldRequest request) {
            return base.Channel.RMApplyHoldAsync(request);
        }
        
        public System.Threading.Tasks.Task<WebServices.Cws.RecordsManagement.RMApplyProvenancesResponse> RMApplyProvenancesAsync(WebServices.Cws.RecordsManagement.RMApplyProvenancesRequest request) {
            return base.Channel.RMApplyProvenancesAsync(request);
        }
        
        public System.Threading.Tasks.Task<WebServices.Cws.RecordsManagement.RMApplySecondaryClassificationResponse> RMApplySecondaryClassificationAsync(WebServices.Cws.RecordsManagement.RMApplySecondaryClassificationRequest request) {
            return base.Channel.RMApplySecondaryClassificationAsync(request);
        }
        
        public System.Threading.Tasks.Task<WebServices.Cws.RecordsManagement.RMBatchApplyHoldResponse> RMBatchApplyHoldAsync(WebServices.Cws.RecordsManagement.RMBatchApplyHoldRequest request) {
            return base.Channel.RMBatchApplyHoldAsync(request);
        }
        
        public System.Threading.Tasks.Task<WebServices.Cws.RecordsManagement.RMBatchMarkOfficialResponse> RMBatchMarkOfficialAsync(WebServices.Cws.RecordsManagement.RMBatchMarkOfficialRequest request) {
            return base.Channel.RMBatchMarkOfficialAsync(request);
        }
        
        public System.Threading.Tasks.Task<WebServices.Cws.RecordsManagement.RMBatchRemoveClassificationResponse> RMBatchRemoveClassificationAsync(WebServices.Cws.RecordsManagement.RMBatchRemoveClassificationRequest request) {
            return base.Channel.RMBatchRemoveClassificationAsync(request);
        }
        
        public System.Threading.Tasks.Task<WebServices.Cws.RecordsManagement.RMBatchRemoveHoldResponse> RMBatchRemoveHoldAsync(WebServices.Cws.RecordsManagement.RMBatchRemoveHoldRequest request) {
            return base.Channel.RMBatchRemoveHoldAsync(request);
        }
        
        public System.Threading.Tasks.Task<WebServices.Cws.RecordsManagement.RMBatchRemoveOfficialResponse> RMBatchRemoveOfficialAsync(WebServices.Cws.RecordsManagement.RMBatchRemoveOfficialRequest request) {
            return base.Channel.RMBatchRemoveOfficialAsync(request);
        }
        
        public System.Threading.Tasks.Task<WebServices.Cws.RecordsManagement.RMBatchUpdateResponse> RMBatchUpdateAsync(WebServices.Cws.RecordsManagement.RMBatchUpdateRequest request) {
            return base.Channel.RMBatchUpdateAsync(request);
        }

        public System.Threading.Tasks.Task<WebServices.Cws.RecordsManagement.RMClassificationFavoritesResponse> RMClassificationFavoritesAsync(WebServices.Cws.RecordsManagement.RMClassificationFavoritesRequest request) {
            return base.Channel.RMClassificationFavoritesAsync(request);
        }
        
        public System.Threading.Tasks.Task<WebServices.Cws.RecordsManagement.RMClassificationPickListResponse> RMClassificationPickListAsync(WebServices.Cws.RecordsManagement.RMClassificationPickListRequest request) {
            return base.Channel.RMClassificationPickListAsync(request);
        }
        
        public System.Threading.Tasks.Task<WebServices.Cws.RecordsManagement.RMCreateHoldResponse> RMCreateHoldAsync(WebServices.Cws.RecordsManagement.RMCreateHoldRequest request) {
            return base.Channel.RMCreateHoldAsync(request);
        }
        
        public System.Threading.Tasks.Task<WebServices.Cws.RecordsManagement.RMCreateXReferenceResponse> RMCreateXReferenceAsync(WebServices.Cws.RecordsManagement.RMCreateXReferenceRequest request) {
            return base.Channel.RMCreateXReferenceAsync(request);
        }
        
        public System.Threading.Tasks.Task<WebServices.Cws.RecordsManagement.RMDeclareRecordResponse> RMDeclareRecordAsync(WebServices.Cws.RecordsManagement.RMDeclareRecordRequest request) {
            return base.Channel.RMDeclareRecordAsync(request);
        }
        
        public System.Threading.Tasks.Task<WebServices.Cws.RecordsManagement.RMDeleteHoldResponse> RMDeleteHoldAsync(WebServices.Cws.RecordsManagement.RMDeleteHoldRequest request) {
            return base.Channel.RMDeleteHoldAsync(request);
        }
        
        public System.Threading.Tasks.Task<WebServices.Cws.RecordsManagement.RMGetClassificationChildrenResponse> RMGetClassificationChildrenAsync(WebServices.Cws.RecordsManagement.RMGetClassificationChildrenRequest request) {
            return base.Channel.RMGetClassificationChildrenAsync(request);
        }
        
        public System.Threading.Tasks.Task<WebServices.Cws.RecordsManagement.RMGetClassificationInfoResponse> RMGetClassificationInfoAsync(WebServices.Cws.RecordsManagement.RMGetClassificationInfoRequest request) {
            return base.Channel.RMGetClassificationInfoAsync(request);
        }
        
        public System.Threading.Tasks.Task<WebServices.Cws.RecordsManagement.RMGetClassificationRootResponse> RMGetClassificationRootAsync(WebServices.Cws.RecordsManagement.RMGetClassificationRootRequest request) {
            return base.Channel.RMGetClassificationRootAsync(request);
        }
        
        public System.Threading.Tasks.Task<WebServices.Cws.RecordsManagement.RMGetClassifyInfoResponse> RMGetClassifyInfoAsync(WebServices.Cws.RecordsManagement.RMGetClassifyInfoRequest request) {
            return base.Channel.RMGetClassifyInfoAsync(request);
        }
        
        public System.Threading.Tasks.Task<WebServices.Cws.RecordsManagement.RMGetClassProviderResponse> RMGetClassProviderAsync(WebServices.Cws.RecordsManagement.RMGetClassProviderRequest request) {
            return base.Channel.RMGetClassProviderAsync(request);
        }
        
        public System.Threading.Tasks.Task<WebServices.Cws.RecordsManagement.RMGetCodesResponse> RMGetCodesAsync(WebServices.Cws.RecordsManagement.RMGetCodesRequest request) {
            return base.Channel.RMGetCodesAsync(request);
        }

        public System.Threading.Tasks.Task<WebServices.Cws.RecordsManagement.RMGetFieldInfosResponse> RMGetFieldInfosAsync(WebServices.Cws.RecordsManagement.RMGetFieldInfosRequest request) {
            return base.Channel.RMGetFieldInfosAsync(request);
        }
        
        public System.Threading.Tasks.Task<WebServices.Cws.RecordsManagement.RMGetHoldsResponse> RMGetHoldsAsync(WebServices.Cws.RecordsManagement.RMGetHoldsRequest request) {
            return base.Channel.RMGetHoldsAsync(request);
        }
        
        public System.Threading.Tasks.Task<WebServices.Cws.RecordsManagement.RMGetManagedTypesResponse> RMGetManagedTypesAsync(WebServices.Cws.RecordsManagement.RMGetManagedTypesRequest request) {
            return base.Channel.RMGetManagedTypesAsync(request);
        }
        
        public System.Threading.Tasks.Task<WebServices.Cws.RecordsManagement.RMGetRSIRetentionResponse> RMGetRSIRetentionAsync(WebServices.Cws.RecordsManagement.RMGetRSIRetentionRequest request) {
            return base.Channel.RMGetRSIRetentionAsync(request);
        }
        
        public System.Threading.Tasks.Task<WebServices.Cws.RecordsManagement.RMGetXReferenceResponse> RMGetXReferenceAsync(WebServices.Cws.RecordsManagement.RMGetXReferenceRequest request) {
            return base.Channel.RMGetXReferenceAsync(request);
        }
        
        public System.Threading.Tasks.Task<WebServices.Cws.RecordsManagement.RMListProvenancesResponse> RMListProvenancesAsync(WebServices.Cws.RecordsManagement.RMListProvenancesRequest request) {
            return base.Channel.RMListProvenancesAsync(request);
        }
        
        public System.Threading.Tasks.Task<WebServices.Cws.RecordsManagement.RMMarkOfficialResponse> RMMarkOfficialAsync(WebServices.Cws.RecordsManagement.RMMarkOfficialRequest request) {
            return base.Channel.RMMarkOfficialAsync(request);
        }
        
        public System.Threading.Tasks.Task<WebServices.Cws.RecordsManagement.RMRemoveClassificationResponse> RMRemoveClassificationAsync(WebServices.Cws.RecordsManagement.RMRemoveClassificationRequest request) {
            return base.Channel.RMRemoveClassificationAsync(request);
        }
        
        public System.Threading.Tasks.Task<WebServices.Cws.RecordsManagement.RMRemoveHoldResponse> RMRemoveHoldAsync(WebServices.Cws.RecordsManagement.RMRemoveHoldRequest request) {
            return base.Channel.RMRemoveHoldAsync(request);
        }
        
        public System.Threading.Tasks.Task<WebServices.Cws.RecordsManagement.RMRemoveOfficialResponse> RMRemoveOfficialAsync(WebServices.Cws.RecordsManagement.RMRemoveOfficialRequest request) {
            return base.Channel.RMRemoveOfficialAsync(request);
        }
        
        public System.Threading.Tasks.Task<WebServices.Cws.RecordsManagement.RMRemoveProvenancesResponse> RMRemoveProvenancesAsync(WebServices.Cws.RecordsManagement.RMRemoveProvenancesRequest request) {
            return base.Channel.RMRemoveProvenancesAsync(request);
        }
        
        public System.Threading.Tasks.Task<WebServices.Cws.RecordsManagement.RMRemoveXReferenceResponse> RMRemoveXReferenceAsync(WebServices.Cws.RecordsManagement.RMRemoveXReferenceRequest request) {
            return base.Channel.RMRemoveXReferenceAsync(request);
        }
        
        public virtual System.Threading.Tasks.Task OpenAsync() {
            return System.Threading.Tasks.Task.Factory.FromAsync(((System.ServiceModel.ICommunicationObject)(this)).BeginOpen(null, null), new System.Action<System.IAsyncResult>(((System.ServiceModel.ICommunicationObject)(this)).EndOpen));
        }
        
        public virtual System.Threading.Tasks.Task CloseAsync() {
            return System.Threading.Tasks.Task.Factory.FromAsync(((System.ServiceModel.ICommunicationObject)(this)).BeginClose(null, null), new System.Action<System.IAsyncResult>(((System.ServiceModel.ICommunicationObject)(this)).EndClose));
        }
        
        private static System.ServiceModel.Channels.Binding GetBindingForEndpoint(EndpointConfiguration endpointConfiguration) {
            if ((endpointConfiguration == EndpointConfiguration.BasicHttpBinding_RecordsManagement)) {
                System.ServiceModel.BasicHttpBinding result = new System.ServiceModel.BasicHttpBinding();
                result.MaxBufferSize = int.MaxValue;
                result.ReaderQuotas = System.Xml.XmlDictionaryReaderQuotas.Max;
                result.MaxReceivedMessageSize = 2147483647;
                result.AllowCookies = true;
                return result;
            }
            throw new System.InvalidOperationException(string.Format("Could not find endpoint with name \'{0}\'.", endpointConfiguration));
        }
        
        private static System.ServiceModel.EndpointAddress GetEndpointAddress(EndpointConfiguration endpointConfiguration) {
            if ((endpointConfiguration == EndpointConfiguration.BasicHttpBinding_RecordsManagement)) {
                return new System.ServiceModel.EndpointAddress("http://contentserver.example/cs-services-recordsmanagement/RecordsManagement.sv" +
                        "c");
            }
            throw new System.InvalidOperationException(string.Format("Could not find endpoint with name \'{0}\'.", endpointConfiguration));
        }
        
        private static System.ServiceModel.Channels.Binding GetDefaultBinding() {
            return RecordsManagementClient.GetBindingForEndpoint(EndpointConfiguration.BasicHttpBinding_RecordsManagement);
        }
        
        private static System.ServiceModel.EndpointAddress GetDefaultEndpointAddress() {
            return RecordsManagementClient.GetEndpointAddress(EndpointConfiguration.BasicHttpBinding_RecordsManagement);
        }
        
        public enum EndpointConfiguration {
            
            BasicHttpBinding_RecordsManagement,
        }
    }
}
#pragma warning restore 1591

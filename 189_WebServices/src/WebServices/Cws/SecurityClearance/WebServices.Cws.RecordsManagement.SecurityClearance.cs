namespace WebServices.Cws.SecurityClearance {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetUserSec", WrapperNamespace="urn:RMSecManagement.service.livelink.alravia.com", IsWrapped=true)]
    internal class GetUserSecRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public WebServices.Cws.SecurityClearance.OTAuthentication OTAuthentication;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:RMSecManagement.service.livelink.alravia.com", Order=0)]
        public long userID;
        
        public GetUserSecRequest() {
        }
        
        public GetUserSecRequest(WebServices.Cws.SecurityClearance.OTAuthentication OTAuthentication, long userID) {
            this.OTAuthentication = OTAuthentication;
            this.userID = userID;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetUserSecResponse", WrapperNamespace="urn:RMSecManagement.service.livelink.alravia.com", IsWrapped=true)]
    internal class GetUserSecResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public WebServices.Cws.SecurityClearance.OTAuthentication OTAuthentication;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:RMSecManagement.service.livelink.alravia.com", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("GetUserSecResult", IsNullable=true)]
        public WebServices.Cws.SecurityClearance.RMSecLevelInfo[] GetUserSecResult;
        
        public GetUserSecResponse() {
        }
        
        public GetUserSecResponse(WebServices.Cws.SecurityClearance.OTAuthentication OTAuthentication, WebServices.Cws.SecurityClearance.RMSecLevelInfo[] GetUserSecResult) {
            this.OTAuthentication = OTAuthentication;
            this.GetUserSecResult = GetUserSecResult;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetUserSuppMarks", WrapperNamespace="urn:RMSecManagement.service.livelink.alravia.com", IsWrapped=true)]
    internal class GetUserSuppMarksRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public WebServices.Cws.SecurityClearance.OTAuthentication OTAuthentication;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:RMSecManagement.service.livelink.alravia.com", Order=0)]
        public long userID;
        
        public GetUserSuppMarksRequest() {
        }
        
        public GetUserSuppMarksRequest(WebServices.Cws.SecurityClearance.OTAuthentication OTAuthentication, long userID) {
            this.OTAuthentication = OTAuthentication;
            this.userID = userID;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetUserSuppMarksResponse", WrapperNamespace="urn:RMSecManagement.service.livelink.alravia.com", IsWrapped=true)]
    internal class GetUserSuppMarksResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public WebServices.Cws.SecurityClearance.OTAuthentication OTAuthentication;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:RMSecManagement.service.livelink.alravia.com", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("GetUserSuppMarksResult", IsNullable=true)]
        public WebServices.Cws.SecurityClearance.RMSecSuppMarkInfo[] GetUserSuppMarksResult;
        
        public GetUserSuppMarksResponse() {
        }
        
        public GetUserSuppMarksResponse(WebServices.Cws.SecurityClearance.OTAuthentication OTAuthentication, WebServices.Cws.SecurityClearance.RMSecSuppMarkInfo[] GetUserSuppMarksResult) {
            this.OTAuthentication = OTAuthentication;
            this.GetUserSuppMarksResult = GetUserSuppMarksResult;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="IsServiceEnabled", WrapperNamespace="urn:RMSecManagement.service.livelink.alravia.com", IsWrapped=true)]
    internal class IsServiceEnabledRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public WebServices.Cws.SecurityClearance.OTAuthentication OTAuthentication;
        
        public IsServiceEnabledRequest() {
        }
        
        public IsServiceEnabledRequest(WebServices.Cws.SecurityClearance.OTAuthentication OTAuthentication) {
            this.OTAuthentication = OTAuthentication;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="IsServiceEnabledResponse", WrapperNamespace="urn:RMSecManagement.service.livelink.alravia.com", IsWrapped=true)]
    internal class IsServiceEnabledResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public WebServices.Cws.SecurityClearance.OTAuthentication OTAuthentication;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:RMSecManagement.service.livelink.alravia.com", Order=0)]
        public bool IsServiceEnabledResult;
        
        public IsServiceEnabledResponse() {
        }
        
        public IsServiceEnabledResponse(WebServices.Cws.SecurityClearance.OTAuthentication OTAuthentication, bool IsServiceEnabledResult) {
            this.OTAuthentication = OTAuthentication;
            this.IsServiceEnabledResult = IsServiceEnabledResult;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SetItemSec", WrapperNamespace="urn:RMSecManagement.service.livelink.alravia.com", IsWrapped=true)]
    internal class SetItemSecRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public WebServices.Cws.SecurityClearance.OTAuthentication OTAuthentication;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:RMSecManagement.service.livelink.alravia.com", Order=0)]
        public long nodeID;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:RMSecManagement.service.livelink.alravia.com", Order=1)]
        public WebServices.Cws.SecurityClearance.RMSecClearanceInfo secInfo;
        
        public SetItemSecRequest() {
        }
        
        public SetItemSecRequest(WebServices.Cws.SecurityClearance.OTAuthentication OTAuthentication, long nodeID, WebServices.Cws.SecurityClearance.RMSecClearanceInfo secInfo) {
            this.OTAuthentication = OTAuthentication;
            this.nodeID = nodeID;
            this.secInfo = secInfo;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SetItemSecResponse", WrapperNamespace="urn:RMSecManagement.service.livelink.alravia.com", IsWrapped=true)]
    internal class SetItemSecResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public WebServices.Cws.SecurityClearance.OTAuthentication OTAuthentication;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:RMSecManagement.service.livelink.alravia.com", Order=0)]
        public bool SetItemSecResult;
        
        public SetItemSecResponse() {
        }
        
        public SetItemSecResponse(WebServices.Cws.SecurityClearance.OTAuthentication OTAuthentication, bool SetItemSecResult) {
            this.OTAuthentication = OTAuthentication;
            this.SetItemSecResult = SetItemSecResult;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SetItemSuppMarks", WrapperNamespace="urn:RMSecManagement.service.livelink.alravia.com", IsWrapped=true)]
    internal class SetItemSuppMarksRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public WebServices.Cws.SecurityClearance.OTAuthentication OTAuthentication;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:RMSecManagement.service.livelink.alravia.com", Order=0)]
        public long nodeID;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:RMSecManagement.service.livelink.alravia.com", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute("suppMarks", IsNullable=true)]
        public string[] suppMarks;
        
        public SetItemSuppMarksRequest() {
        }
        
        public SetItemSuppMarksRequest(WebServices.Cws.SecurityClearance.OTAuthentication OTAuthentication, long nodeID, string[] suppMarks) {
            this.OTAuthentication = OTAuthentication;
            this.nodeID = nodeID;
            this.suppMarks = suppMarks;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SetItemSuppMarksResponse", WrapperNamespace="urn:RMSecManagement.service.livelink.alravia.com", IsWrapped=true)]
    internal class SetItemSuppMarksResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public WebServices.Cws.SecurityClearance.OTAuthentication OTAuthentication;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:RMSecManagement.service.livelink.alravia.com", Order=0)]
        public bool SetItemSuppMarksResult;
        
        public SetItemSuppMarksResponse() {
        }
        
        public SetItemSuppMarksResponse(WebServices.Cws.SecurityClearance.OTAuthentication OTAuthentication, bool SetItemSuppMarksResult) {
            this.OTAuthentication = OTAuthentication;
            this.SetItemSuppMarksResult = SetItemSuppMarksResult;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SetUserSec", WrapperNamespace="urn:RMSecManagement.service.livelink.alravia.com", IsWrapped=true)]
    internal class SetUserSecRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public WebServices.Cws.SecurityClearance.OTAuthentication OTAuthentication;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:RMSecManagement.service.livelink.alravia.com", Order=0)]
        public long userID;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:RMSecManagement.service.livelink.alravia.com", Order=1)]
        public int secLevel;
        
        public SetUserSecRequest() {
        }
        
        public SetUserSecRequest(WebServices.Cws.SecurityClearance.OTAuthentication OTAuthentication, long userID, int secLevel) {
            this.OTAuthentication = OTAuthentication;
            this.userID = userID;
            this.secLevel = secLevel;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SetUserSecResponse", WrapperNamespace="urn:RMSecManagement.service.livelink.alravia.com", IsWrapped=true)]
    internal class SetUserSecResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public WebServices.Cws.SecurityClearance.OTAuthentication OTAuthentication;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:RMSecManagement.service.livelink.alravia.com", Order=0)]
        public bool SetUserSecResult;
        
        public SetUserSecResponse() {
        }
        
        public SetUserSecResponse(WebServices.Cws.SecurityClearance.OTAuthentication OTAuthentication, bool SetUserSecResult) {
            this.OTAuthentication = OTAuthentication;
            this.SetUserSecResult = SetUserSecResult;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SetUserSuppMarks", WrapperNamespace="urn:RMSecManagement.service.livelink.alravia.com", IsWrapped=true)]
    internal class SetUserSuppMarksRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public WebServices.Cws.SecurityClearance.OTAuthentication OTAuthentication;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:RMSecManagement.service.livelink.alravia.com", Order=0)]
        public long userID;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:RMSecManagement.service.livelink.alravia.com", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute("suppMarks", IsNullable=true)]
        public string[] suppMarks;
        
        public SetUserSuppMarksRequest() {
        }
        
        public SetUserSuppMarksRequest(WebServices.Cws.SecurityClearance.OTAuthentication OTAuthentication, long userID, string[] suppMarks) {
            this.OTAuthentication = OTAuthentication;
            this.userID = userID;
            this.suppMarks = suppMarks;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SetUserSuppMarksResponse", WrapperNamespace="urn:RMSecManagement.service.livelink.alravia.com", IsWrapped=true)]
    internal class SetUserSuppMarksResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public WebServices.Cws.SecurityClearance.OTAuthentication OTAuthentication;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:RMSecManagement.service.livelink.alravia.com", Order=0)]
        public bool SetUserSuppMarksResult;
        
        public SetUserSuppMarksResponse() {
        }
        
        public SetUserSuppMarksResponse(WebServices.Cws.SecurityClearance.OTAuthentication OTAuthentication, bool SetUserSuppMarksResult) {
            this.OTAuthentication = OTAuthentication;
            this.SetUserSuppMarksResult = SetUserSuppMarksResult;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    internal class RMSecManagementClient : System.ServiceModel.ClientBase<WebServices.Cws.SecurityClearance.RMSecManagement>, WebServices.Cws.SecurityClearance.RMSecManagement {
        
        public RMSecManagementClient() : 
                base(RMSecManagementClient.GetDefaultBinding(), RMSecManagementClient.GetDefaultEndpointAddress()) {
            this.Endpoint.Name = EndpointConfiguration.BasicHttpBinding_RMSecManagement.ToString();
        }
        
        public RMSecManagementClient(EndpointConfiguration endpointConfiguration) : 
                base(RMSecManagementClient.GetBindingForEndpoint(endpointConfiguration), RMSecManagementClient.GetEndpointAddress(endpointConfiguration)) {
            this.Endpoint.Name = endpointConfiguration.ToString();
        }
        
        public RMSecManagementClient(EndpointConfiguration endpointConfiguration, string remoteAddress) : 
                base(RMSecManagementClient.GetBindingForEndpoint(endpointConfiguration), new System.ServiceModel.EndpointAddress(remoteAddress)) {
            this.Endpoint.Name = endpointConfiguration.ToString();
        }
        
        public RMSecManagementClient(EndpointConfiguration endpointConfiguration, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(RMSecManagementClient.GetBindingForEndpoint(endpointConfiguration), remoteAddress) {
            this.Endpoint.Name = endpointConfiguration.ToString();
        }
        
        public RMSecManagementClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public System.Threading.Tasks.Task<WebServices.Cws.SecurityClearance.DefinedRuleAssignResponse> DefinedRuleAssignAsync(WebServices.Cws.SecurityClearance.DefinedRuleAssignRequest request) {
            return base.Channel.DefinedRuleAssignAsync(request);
        }
        
        public System.Threading.Tasks.Task<WebServices.Cws.SecurityClearance.DefinedRuleEditResponse> DefinedRuleEditAsync(WebServices.Cws.SecurityClearance.DefinedRuleEditRequest request) {
            return base.Channel.DefinedRuleEditAsync(request);
        }
        
        public System.Threading.Tasks.Task<WebServices.Cws.SecurityClearance.DefinedRuleGetAllResponse> DefinedRuleGetAllAsync(WebServices.Cws.SecurityClearance.DefinedRuleGetAllRequest request) {
            return base.Channel.DefinedRuleGetAllAsync(request);
        }
        
        public System.Threading.Tasks.Task<WebServices.Cws.SecurityClearance.DefinedRuleRemoveResponse> DefinedRuleRemoveAsync(WebServices.Cws.SecurityClearance.DefinedRuleRemoveRequest request) {
            return base.Channel.DefinedRuleRemoveAsync(request);
        }
        
        public System.Threading.Tasks.Task<WebServices.Cws.SecurityClearance.GetItemSecResponse> GetItemSecAsync(WebServices.Cws.SecurityClearance.GetItemSecRequest request) {
            return base.Channel.GetItemSecAsync(request);
        }
        
        public System.Threading.Tasks.Task<WebServices.Cws.SecurityClearance.GetItemSuppMarksResponse> GetItemSuppMarksAsync(WebServices.Cws.SecurityClearance.GetItemSuppMarksRequest request) {
            return base.Channel.GetItemSuppMarksAsync(request);
        }
        
        public System.Threading.Tasks.Task<WebServices.Cws.SecurityClearance.GetSecSettingResponse> GetSecSettingAsync(WebServices.Cws.SecurityClearance.GetSecSettingRequest request) {
            return base.Channel.GetSecSettingAsync(request);
        }
        
        public System.Threading.Tasks.Task<WebServices.Cws.SecurityClearance.GetSupportedSubTypesResponse> GetSupportedSubTypesAsync(WebServices.Cws.SecurityClearance.GetSupportedSubTypesRequest request) {
            return base.Channel.GetSupportedSubTypesAsync(request);
        }
        
        public System.Threading.Tasks.Task<WebServices.Cws.SecurityClearance.GetUserSecResponse> GetUserSecAsync(WebServices.Cws.SecurityClearance.GetUserSecRequest request) {
            return base.Channel.GetUserSecAsync(request);
        }
        
        public System.Threading.Tasks.Task<WebServices.Cws.SecurityClearance.GetUserSuppMarksResponse> GetUserSuppMarksAsync(WebServices.Cws.SecurityClearance.GetUserSuppMarksRequest request) {
            return base.Channel.GetUserSuppMarksAsync(request);
        }
        
        public System.Threading.Tasks.Task<WebServices.Cws.SecurityClearance.IsServiceEnabledResponse> IsServiceEnabledAsync(WebServices.Cws.SecurityClearance.IsServiceEnabledRequest request) {
            return base.Channel.IsServiceEnabledAsync(request);
        }
        
        public System.Threading.Tasks.Task<WebServices.Cws.SecurityClearance.SetItemSecResponse> SetItemSecAsync(WebServices.Cws.SecurityClearance.SetItemSecRequest request) {
            return base.Channel.SetItemSecAsync(request);
        }
        
        public System.Threading.Tasks.Task<WebServices.Cws.SecurityClearance.SetItemSuppMarksResponse> SetItemSuppMarksAsync(WebServices.Cws.SecurityClearance.SetItemSuppMarksRequest request) {
            return base.Channel.SetItemSuppMarksAsync(request);
        }
        
        public System.Threading.Tasks.Task<WebServices.Cws.SecurityClearance.SetUserSecResponse> SetUserSecAsync(WebServices.Cws.SecurityClearance.SetUserSecRequest request) {
            return base.Channel.SetUserSecAsync(request);
        }
        
        public System.Threading.Tasks.Task<WebServices.Cws.SecurityClearance.SetUserSuppMarksResponse> SetUserSuppMarksAsync(WebServices.Cws.SecurityClearance.SetUserSuppMarksRequest request) {
            return base.Channel.SetUserSuppMarksAsync(request);
        }

        /// <summary>
        /// Opens the client connection
        /// </summary>
        public virtual System.Threading.Tasks.Task OpenAsync() {
            return System.Threading.Tasks.Task.Factory.FromAsync(((System.ServiceModel.ICommunicationObject)(this)).BeginOpen(null, null), new System.Action<System.IAsyncResult>(((System.ServiceModel.ICommunicationObject)(this)).EndOpen));
        }
        
        /// <summary>
        /// Closes the client connection
        /// </summary>
        public virtual System.Threading.Tasks.Task CloseAsync() {
            return System.Threading.Tasks.Task.Factory.FromAsync(((System.ServiceModel.ICommunicationObject)(this)).BeginClose(null, null), new System.Action<System.IAsyncResult>(((System.ServiceModel.ICommunicationObject)(this)).EndClose));
        }
        
        private static System.ServiceModel.Channels.Binding GetBindingForEndpoint(EndpointConfiguration endpointConfiguration) {
            if ((endpointConfiguration == EndpointConfiguration.BasicHttpBinding_RMSecManagement)) {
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
            if ((endpointConfiguration == EndpointConfiguration.BasicHttpBinding_RMSecManagement)) {
                return new System.ServiceModel.EndpointAddress("http://cs-server.example/cs-services-rmsecmanagement/RMSecManagement.svc");
            }
            throw new System.InvalidOperationException(string.Format("Could not find endpoint with name \'{0}\'.", endpointConfiguration));
        }
        
        private static System.ServiceModel.Channels.Binding GetDefaultBinding() {
            return RMSecManagementClient.GetBindingForEndpoint(EndpointConfiguration.BasicHttpBinding_RMSecManagement);
        }
        
        private static System.ServiceModel.EndpointAddress GetDefaultEndpointAddress() {
            return RMSecManagementClient.GetEndpointAddress(EndpointConfiguration.BasicHttpBinding_RMSecManagement);
        }
        
        public enum EndpointConfiguration {
            
            BasicHttpBinding_RMSecManagement,
        }
    }
}

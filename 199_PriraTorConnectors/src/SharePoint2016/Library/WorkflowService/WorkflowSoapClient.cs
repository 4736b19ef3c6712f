namespace PriraTor.Connectors.SharePoint2016.Library.WorkflowService {
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    internal partial class WorkflowSoapClient : System.ServiceModel.ClientBase<PriraTor.Connectors.SharePoint2016.Library.WorkflowService.WorkflowSoap>, PriraTor.Connectors.SharePoint2016.Library.WorkflowService.WorkflowSoap {
        
        /// <summary>
        /// Implement this partial method to configure the service endpoint.
        /// </summary>
        /// <param name="serviceEndpoint">The endpoint to configure</param>
        /// <param name="clientCredentials">The client credentials</param>
        static partial void ConfigureEndpoint(System.ServiceModel.Description.ServiceEndpoint serviceEndpoint, System.ServiceModel.Description.ClientCredentials clientCredentials);
        
        public WorkflowSoapClient(EndpointConfiguration endpointConfiguration) : 
                base(WorkflowSoapClient.GetBindingForEndpoint(endpointConfiguration), WorkflowSoapClient.GetEndpointAddress(endpointConfiguration)) {
            this.Endpoint.Name = endpointConfiguration.ToString();
            ConfigureEndpoint(this.Endpoint, this.ClientCredentials);
        }
        
        public WorkflowSoapClient(EndpointConfiguration endpointConfiguration, string remoteAddress) : 
                base(WorkflowSoapClient.GetBindingForEndpoint(endpointConfiguration), new System.ServiceModel.EndpointAddress(remoteAddress)) {
            this.Endpoint.Name = endpointConfiguration.ToString();
            ConfigureEndpoint(this.Endpoint, this.ClientCredentials);
        }
        
        public WorkflowSoapClient(EndpointConfiguration endpointConfiguration, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(WorkflowSoapClient.GetBindingForEndpoint(endpointConfiguration), remoteAddress) {
            this.Endpoint.Name = endpointConfiguration.ToString();
            ConfigureEndpoint(this.Endpoint, this.ClientCredentials);
        }
        
        public WorkflowSoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public PriraTor.Connectors.SharePoint2016.Library.WorkflowService.GetToDosForItemResponse GetToDosForItem(PriraTor.Connectors.SharePoint2016.Library.WorkflowService.GetToDosForItemRequest request) {
            return base.Channel.GetToDosForItem(request);
        }
        
        public System.Threading.Tasks.Task<PriraTor.Connectors.SharePoint2016.Library.WorkflowService.GetToDosForItemResponse> GetToDosForItemAsync(PriraTor.Connectors.SharePoint2016.Library.WorkflowService.GetToDosForItemRequest request) {
            return base.Channel.GetToDosForItemAsync(request);
        }
        
        public PriraTor.Connectors.SharePoint2016.Library.WorkflowService.GetTemplatesForItemResponse GetTemplatesForItem(PriraTor.Connectors.SharePoint2016.Library.WorkflowService.GetTemplatesForItemRequest request) {
            return base.Channel.GetTemplatesForItem(request);
        }
        
        public System.Threading.Tasks.Task<PriraTor.Connectors.SharePoint2016.Library.WorkflowService.GetTemplatesForItemResponse> GetTemplatesForItemAsync(PriraTor.Connectors.SharePoint2016.Library.WorkflowService.GetTemplatesForItemRequest request) {
            return base.Channel.GetTemplatesForItemAsync(request);
        }
        
        public PriraTor.Connectors.SharePoint2016.Library.WorkflowService.StartWorkflowResponse StartWorkflow(PriraTor.Connectors.SharePoint2016.Library.WorkflowService.StartWorkflowRequest request) {
            return base.Channel.StartWorkflow(request);
        }
        
        public System.Threading.Tasks.Task<PriraTor.Connectors.SharePoint2016.Library.WorkflowService.StartWorkflowResponse> StartWorkflowAsync(PriraTor.Connectors.SharePoint2016.Library.WorkflowService.StartWorkflowRequest request) {
            return base.Channel.StartWorkflowAsync(request);
        }
        
        public PriraTor.Connectors.SharePoint2016.Library.WorkflowService.AlterToDoResponse AlterToDo(PriraTor.Connectors.SharePoint2016.Library.WorkflowService.AlterToDoRequest request) {
            return base.Channel.AlterToDo(request);
        }
        
        public System.Threading.Tasks.Task<PriraTor.Connectors.SharePoint2016.Library.WorkflowService.AlterToDoResponse> AlterToDoAsync(PriraTor.Connectors.SharePoint2016.Library.WorkflowService.AlterToDoRequest request) {
            return base.Channel.AlterToDoAsync(request);
        }
        
        public PriraTor.Connectors.SharePoint2016.Library.WorkflowService.GetWorkflowDataForItemResponse GetWorkflowDataForItem(PriraTor.Connectors.SharePoint2016.Library.WorkflowService.GetWorkflowDataForItemRequest request) {
            return base.Channel.GetWorkflowDataForItem(request);
        }
        
        public System.Threading.Tasks.Task<PriraTor.Connectors.SharePoint2016.Library.WorkflowService.GetWorkflowDataForItemResponse> GetWorkflowDataForItemAsync(PriraTor.Connectors.SharePoint2016.Library.WorkflowService.GetWorkflowDataForItemRequest request) {
            return base.Channel.GetWorkflowDataForItemAsync(request);
        }
        
        public PriraTor.Connectors.SharePoint2016.Library.WorkflowService.ClaimReleaseTaskResponse ClaimReleaseTask(PriraTor.Connectors.SharePoint2016.Library.WorkflowService.ClaimReleaseTaskRequest request) {
            return base.Channel.ClaimReleaseTask(request);
        }
        
        public System.Threading.Tasks.Task<PriraTor.Connectors.SharePoint2016.Library.WorkflowService.ClaimReleaseTaskResponse> ClaimReleaseTaskAsync(PriraTor.Connectors.SharePoint2016.Library.WorkflowService.ClaimReleaseTaskRequest request) {
            return base.Channel.ClaimReleaseTaskAsync(request);
        }
        
        public PriraTor.Connectors.SharePoint2016.Library.WorkflowService.GetWorkflowTaskDataResponse GetWorkflowTaskData(PriraTor.Connectors.SharePoint2016.Library.WorkflowService.GetWorkflowTaskDataRequest request) {
            return base.Channel.GetWorkflowTaskData(request);
        }
        
        public System.Threading.Tasks.Task<PriraTor.Connectors.SharePoint2016.Library.WorkflowService.GetWorkflowTaskDataResponse> GetWorkflowTaskDataAsync(PriraTor.Connectors.SharePoint2016.Library.WorkflowService.GetWorkflowTaskDataRequest request) {
            return base.Channel.GetWorkflowTaskDataAsync(request);
        }
        
        public virtual System.Threading.Tasks.Task OpenAsync() {
            return System.Threading.Tasks.Task.Factory.FromAsync(((System.ServiceModel.ICommunicationObject)(this)).BeginOpen(null, null), new System.Action<System.IAsyncResult>(((System.ServiceModel.ICommunicationObject)(this)).EndOpen));
        }
        
        private static System.ServiceModel.Channels.Binding GetBindingForEndpoint(EndpointConfiguration endpointConfiguration) {
            if ((endpointConfiguration == EndpointConfiguration.WorkflowSoap)) {
                System.ServiceModel.BasicHttpBinding result = new System.ServiceModel.BasicHttpBinding();
                result.MaxBufferSize = int.MaxValue;
                result.ReaderQuotas = System.Xml.XmlDictionaryReaderQuotas.Max;
                result.MaxReceivedMessageSize = 2147483647;
                result.AllowCookies = true;
                result.Security.Mode = System.ServiceModel.BasicHttpSecurityMode.Transport;
                return result;
            }
            if ((endpointConfiguration == EndpointConfiguration.WorkflowSoap12)) {
                System.ServiceModel.Channels.CustomBinding result = new System.ServiceModel.Channels.CustomBinding();
                System.ServiceModel.Channels.TextMessageEncodingBindingElement textBindingElement = new System.ServiceModel.Channels.TextMessageEncodingBindingElement();
                textBindingElement.MessageVersion = System.ServiceModel.Channels.MessageVersion.CreateVersion(System.ServiceModel.EnvelopeVersion.Soap12, System.ServiceModel.Channels.AddressingVersion.None);
                result.Elements.Add(textBindingElement);
                System.ServiceModel.Channels.HttpsTransportBindingElement httpsBindingElement = new System.ServiceModel.Channels.HttpsTransportBindingElement();
                httpsBindingElement.AllowCookies = true;
                httpsBindingElement.MaxBufferSize = int.MaxValue;
                httpsBindingElement.MaxReceivedMessageSize = 2147483647;
                result.Elements.Add(httpsBindingElement);
                return result;
            }
            throw new System.InvalidOperationException(string.Format("Could not find endpoint with name \'{0}\'.", endpointConfiguration));
        }
        
        private static System.ServiceModel.EndpointAddress GetEndpointAddress(EndpointConfiguration endpointConfiguration) {
            if ((endpointConfiguration == EndpointConfiguration.WorkflowSoap)) {
                return new System.ServiceModel.EndpointAddress("https://prirator.sharepoint.com/_vti_bin/workflow.asmx");
            }
            if ((endpointConfiguration == EndpointConfiguration.WorkflowSoap12)) {
                return new System.ServiceModel.EndpointAddress("https://prirator.sharepoint.com/_vti_bin/workflow.asmx");
            }
            throw new System.InvalidOperationException(string.Format("Could not find endpoint with name \'{0}\'.", endpointConfiguration));
        }
        
        public enum EndpointConfiguration {
            
            WorkflowSoap,
            
            WorkflowSoap12,
        }
    }
}

namespace WebServices.Cws.WorkflowService
{
    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "SendWorkItemForUserReview", WrapperNamespace = "urn:WorkflowService.service.livelink.alravia.com", IsWrapped = true)]
    internal class SendWorkItemForUserReviewRequest
    {
        [System.ServiceModel.MessageHeaderAttribute(Namespace = "urn:api.ecm.alravia.com")]
        public OTAuthentication OTAuthentication;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "urn:WorkflowService.service.livelink.alravia.com", Order = 0)]
        public long processID;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "urn:WorkflowService.service.livelink.alravia.com", Order = 1)]
        public long subProcessID;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "urn:WorkflowService.service.livelink.alravia.com", Order = 2)]
        public int activityID;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "urn:WorkflowService.service.livelink.alravia.com", Order = 3)]
        public long userID;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "urn:WorkflowService.service.livelink.alravia.com", Order = 4)]
        public string title;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "urn:WorkflowService.service.livelink.alravia.com", Order = 5)]
        public string instructions;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "urn:WorkflowService.service.livelink.alravia.com", Order = 6)]
        public int duration;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "urn:WorkflowService.service.livelink.alravia.com", Order = 7)]
        public WorkItemPriority priority;

        public SendWorkItemForUserReviewRequest()
        {
        }

        public SendWorkItemForUserReviewRequest(OTAuthentication OTAuthentication, long processID, long subProcessID, int activityID, long userID, string title, string instructions, int duration, WorkItemPriority priority)
        {
            this.OTAuthentication = OTAuthentication;
            this.processID = processID;
            this.subProcessID = subProcessID;
            this.activityID = activityID;
            this.userID = userID;
            this.title = title;
            this.instructions = instructions;
            this.duration = duration;
            this.priority = priority;
        }
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "SendWorkItemForUserReviewResponse", WrapperNamespace = "urn:WorkflowService.service.livelink.alravia.com", IsWrapped = true)]
    internal class SendWorkItemForUserReviewResponse
    {
        [System.ServiceModel.MessageHeaderAttribute(Namespace = "urn:api.ecm.alravia.com")]
        public OTAuthentication OTAuthentication;

        public SendWorkItemForUserReviewResponse()
        {
        }

        public SendWorkItemForUserReviewResponse(OTAuthentication OTAuthentication)
        {
            this.OTAuthentication = OTAuthentication;
        }
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "StartProcess", WrapperNamespace = "urn:WorkflowService.service.livelink.alravia.com", IsWrapped = true)]
    internal class StartProcessRequest
    {
        [System.ServiceModel.MessageHeaderAttribute(Namespace = "urn:api.ecm.alravia.com")]
        public OTAuthentication OTAuthentication;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "urn:WorkflowService.service.livelink.alravia.com", Order = 0)]
        public ProcessStartData startData;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "urn:WorkflowService.service.livelink.alravia.com", Order = 1)]
        [System.Xml.Serialization.XmlElement("attachments")]
        public long[] attachments;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "urn:WorkflowService.service.livelink.alravia.com", Order = 2)]
        [System.Xml.Serialization.XmlElement("memberRoleIDs")]
        public long[] memberRoleIDs;

        public StartProcessRequest()
        {
        }

        public StartProcessRequest(OTAuthentication OTAuthentication, ProcessStartData startData, long[] attachments, long[] memberRoleIDs)
        {
            this.OTAuthentication = OTAuthentication;
            this.startData = startData;
            this.attachments = attachments;
            this.memberRoleIDs = memberRoleIDs;
        }
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "StartProcessResponse", WrapperNamespace = "urn:WorkflowService.service.livelink.alravia.com", IsWrapped = true)]
    internal class StartProcessResponse
    {
        [System.ServiceModel.MessageHeaderAttribute(Namespace = "urn:api.ecm.alravia.com")]
        public OTAuthentication OTAuthentication;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "urn:WorkflowService.service.livelink.alravia.com", Order = 0)]
        public ProcessInstance StartProcessResult;

        public StartProcessResponse()
        {
        }

        public StartProcessResponse(OTAuthentication OTAuthentication, ProcessInstance StartProcessResult)
        {
            this.OTAuthentication = OTAuthentication;
            this.StartProcessResult = StartProcessResult;
        }
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "StopProcess", WrapperNamespace = "urn:WorkflowService.service.livelink.alravia.com", IsWrapped = true)]
    internal class StopProcessRequest
    {
        [System.ServiceModel.MessageHeaderAttribute(Namespace = "urn:api.ecm.alravia.com")]
        public OTAuthentication OTAuthentication;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "urn:WorkflowService.service.livelink.alravia.com", Order = 0)]
        public long processID;

        public StopProcessRequest()
        {
        }

        public StopProcessRequest(OTAuthentication OTAuthentication, long processID)
        {
            this.OTAuthentication = OTAuthentication;
            this.processID = processID;
        }
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "StopProcessResponse", WrapperNamespace = "urn:WorkflowService.service.livelink.alravia.com", IsWrapped = true)]
    internal class StopProcessResponse
    {
        [System.ServiceModel.MessageHeaderAttribute(Namespace = "urn:api.ecm.alravia.com")]
        public OTAuthentication OTAuthentication;

        public StopProcessResponse()
        {
        }

        public StopProcessResponse(OTAuthentication OTAuthentication)
        {
            this.OTAuthentication = OTAuthentication;
        }
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "SuspendProcess", WrapperNamespace = "urn:WorkflowService.service.livelink.alravia.com", IsWrapped = true)]
    internal class SuspendProcessRequest
    {
        [System.ServiceModel.MessageHeaderAttribute(Namespace = "urn:api.ecm.alravia.com")]
        public OTAuthentication OTAuthentication;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "urn:WorkflowService.service.livelink.alravia.com", Order = 0)]
        public long processID;

        public SuspendProcessRequest()
        {
        }

        public SuspendProcessRequest(OTAuthentication OTAuthentication, long processID)
        {
            this.OTAuthentication = OTAuthentication;
            this.processID = processID;
        }
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "SuspendProcessResponse", WrapperNamespace = "urn:WorkflowService.service.livelink.alravia.com", IsWrapped = true)]
    internal class SuspendProcessResponse
    {
        [System.ServiceModel.MessageHeaderAttribute(Namespace = "urn:api.ecm.alravia.com")]
        public OTAuthentication OTAuthentication;

        public SuspendProcessResponse()
        {
        }

        public SuspendProcessResponse(OTAuthentication OTAuthentication)
        {
            this.OTAuthentication = OTAuthentication;
        }
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "UpdateProcessData", WrapperNamespace = "urn:WorkflowService.service.livelink.alravia.com", IsWrapped = true)]
    internal class UpdateProcessDataRequest
    {
        [System.ServiceModel.MessageHeaderAttribute(Namespace = "urn:api.ecm.alravia.com")]
        public OTAuthentication OTAuthentication;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "urn:WorkflowService.service.livelink.alravia.com", Order = 0)]
        public long processID;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "urn:WorkflowService.service.livelink.alravia.com", Order = 1)]
        public long subProcessID;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "urn:WorkflowService.service.livelink.alravia.com", Order = 2)]
        [System.Xml.Serialization.XmlElement("applicationData", IsNullable = true)]
        public ApplicationData[] applicationData;

        public UpdateProcessDataRequest()
        {
        }

        public UpdateProcessDataRequest(OTAuthentication OTAuthentication, long processID, long subProcessID, ApplicationData[] applicationData)
        {
            this.OTAuthentication = OTAuthentication;
            this.processID = processID;
            this.subProcessID = subProcessID;
            this.applicationData = applicationData;
        }
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "UpdateProcessDataResponse", WrapperNamespace = "urn:WorkflowService.service.livelink.alravia.com", IsWrapped = true)]
    internal class UpdateProcessDataResponse
    {
        [System.ServiceModel.MessageHeaderAttribute(Namespace = "urn:api.ecm.alravia.com")]
        public OTAuthentication OTAuthentication;

        public UpdateProcessDataResponse()
        {
        }

        public UpdateProcessDataResponse(OTAuthentication OTAuthentication)
        {
            this.OTAuthentication = OTAuthentication;
        }
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "UpdateWorkItemData", WrapperNamespace = "urn:WorkflowService.service.livelink.alravia.com", IsWrapped = true)]
    internal class UpdateWorkItemDataRequest
    {
        [System.ServiceModel.MessageHeaderAttribute(Namespace = "urn:api.ecm.alravia.com")]
        public OTAuthentication OTAuthentication;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "urn:WorkflowService.service.livelink.alravia.com", Order = 0)]
        public long processID;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "urn:WorkflowService.service.livelink.alravia.com", Order = 1)]
        public long subProcessID;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "urn:WorkflowService.service.livelink.alravia.com", Order = 2)]
        public int activityID;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "urn:WorkflowService.service.livelink.alravia.com", Order = 3)]
        [System.Xml.Serialization.XmlElement("applicationData", IsNullable = true)]
        public ApplicationData[] applicationData;

        public UpdateWorkItemDataRequest()
        {
        }

        public UpdateWorkItemDataRequest(OTAuthentication OTAuthentication, long processID, long subProcessID, int activityID, ApplicationData[] applicationData)
        {
            this.OTAuthentication = OTAuthentication;
            this.processID = processID;
            this.subProcessID = subProcessID;
            this.activityID = activityID;
            this.applicationData = applicationData;
        }
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "UpdateWorkItemDataResponse", WrapperNamespace = "urn:WorkflowService.service.livelink.alravia.com", IsWrapped = true)]
    internal class UpdateWorkItemDataResponse
    {
        [System.ServiceModel.MessageHeaderAttribute(Namespace = "urn:api.ecm.alravia.com")]
        public OTAuthentication OTAuthentication;

        public UpdateWorkItemDataResponse()
        {
        }

        public UpdateWorkItemDataResponse(OTAuthentication OTAuthentication)
        {
            this.OTAuthentication = OTAuthentication;
        }
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    internal class WorkflowServiceClient : System.ServiceModel.ClientBase<WorkflowService>, WorkflowService
    {
        public WorkflowServiceClient()
            : base(WorkflowServiceClient.GetDefaultBinding(), WorkflowServiceClient.GetDefaultEndpointAddress())
        {
            this.Endpoint.Name = EndpointConfiguration.BasicHttpBinding_WorkflowService.ToString();
        }

        public WorkflowServiceClient(EndpointConfiguration endpointConfiguration)
            : base(WorkflowServiceClient.GetBindingForEndpoint(endpointConfiguration), WorkflowServiceClient.GetEndpointAddress(endpointConfiguration))
        {
            this.Endpoint.Name = endpointConfiguration.ToString();
        }

        public WorkflowServiceClient(EndpointConfiguration endpointConfiguration, string remoteAddress)
            : base(WorkflowServiceClient.GetBindingForEndpoint(endpointConfiguration), new System.ServiceModel.EndpointAddress(remoteAddress))
        {
            this.Endpoint.Name = endpointConfiguration.ToString();
        }

        public WorkflowServiceClient(EndpointConfiguration endpointConfiguration, System.ServiceModel.EndpointAddress remoteAddress)
            : base(WorkflowServiceClient.GetBindingForEndpoint(endpointConfiguration), remoteAddress)
        {
            this.Endpoint.Name = endpointConfiguration.ToString();
        }

        public WorkflowServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress)
            : base(binding, remoteAddress)
        {
        }

        public System.Threading.Tasks.Task<AcceptWorkItemResponse> AcceptWorkItemAsync(AcceptWorkItemRequest request)
        {
            return this.Channel.AcceptWorkItemAsync(request);
        }

        public System.Threading.Tasks.Task<ArchiveProcessResponse> ArchiveProcessAsync(ArchiveProcessRequest request)
        {
            return this.Channel.ArchiveProcessAsync(request);
        }

        public System.Threading.Tasks.Task<CompleteWorkItemResponse> CompleteWorkItemAsync(CompleteWorkItemRequest request)
        {
            return this.Channel.CompleteWorkItemAsync(request);
        }

        public System.Threading.Tasks.Task<CreateProcessResponse> CreateProcessAsync(CreateProcessRequest request)
        {
            return this.Channel.CreateProcessAsync(request);
        }

        public System.Threading.Tasks.Task<DelegateWorkItemResponse> DelegateWorkItemAsync(DelegateWorkItemRequest request)
        {
            return this.Channel.DelegateWorkItemAsync(request);
        }

        public System.Threading.Tasks.Task<DeleteProcessResponse> DeleteProcessAsync(DeleteProcessRequest request)
        {
            return this.Channel.DeleteProcessAsync(request);
        }

        public System.Threading.Tasks.Task<GetListProcessesResultsResponse> GetListProcessesResultsAsync(GetListProcessesResultsRequest request)
        {
            return this.Channel.GetListProcessesResultsAsync(request);
        }

        public System.Threading.Tasks.Task<GetProcessDataResponse> GetProcessDataAsync(GetProcessDataRequest request)
        {
            return this.Channel.GetProcessDataAsync(request);
        }

        public System.Threading.Tasks.Task<GetProcessDefinitionResponse> GetProcessDefinitionAsync(GetProcessDefinitionRequest request)
        {
            return this.Channel.GetProcessDefinitionAsync(request);
        }

        public System.Threading.Tasks.Task<GetProcessDefinitionExResponse> GetProcessDefinitionExAsync(GetProcessDefinitionExRequest request)
        {
            return this.Channel.GetProcessDefinitionExAsync(request);
        }

        public System.Threading.Tasks.Task<GetProcessStartDataResponse> GetProcessStartDataAsync(GetProcessStartDataRequest request)
        {
            return this.Channel.GetProcessStartDataAsync(request);
        }

        public System.Threading.Tasks.Task<GetProcessStatusResponse> GetProcessStatusAsync(GetProcessStatusRequest request)
        {
            return this.Channel.GetProcessStatusAsync(request);
        }

        public System.Threading.Tasks.Task<GetWorkItemDataResponse> GetWorkItemDataAsync(GetWorkItemDataRequest request)
        {
            return this.Channel.GetWorkItemDataAsync(request);
        }

        public System.Threading.Tasks.Task<GetWorkItemDetailsResponse> GetWorkItemDetailsAsync(GetWorkItemDetailsRequest request)
        {
            return this.Channel.GetWorkItemDetailsAsync(request);
        }

        public System.Threading.Tasks.Task<ImportProcessDefinitionResponse> ImportProcessDefinitionAsync(ImportProcessDefinitionRequest request)
        {
            return this.Channel.ImportProcessDefinitionAsync(request);
        }

        public System.Threading.Tasks.Task<ListProcessesResponse> ListProcessesAsync(ListProcessesRequest request)
        {
            return this.Channel.ListProcessesAsync(request);
        }

        public System.Threading.Tasks.Task<ListProcessHistoryResponse> ListProcessHistoryAsync(ListProcessHistoryRequest request)
        {
            return this.Channel.ListProcessHistoryAsync(request);
        }

        public System.Threading.Tasks.Task<ListWorkItemsResponse> ListWorkItemsAsync(ListWorkItemsRequest request)
        {
            return this.Channel.ListWorkItemsAsync(request);
        }

        public System.Threading.Tasks.Task<ListWorkItemsExResponse> ListWorkItemsExAsync(ListWorkItemsExRequest request)
        {
            return this.Channel.ListWorkItemsExAsync(request);
        }

        public System.Threading.Tasks.Task<ReassignActivityResponse> ReassignActivityAsync(ReassignActivityRequest request)
        {
            return this.Channel.ReassignActivityAsync(request);
        }

        public System.Threading.Tasks.Task<ResumeProcessResponse> ResumeProcessAsync(ResumeProcessRequest request)
        {
            return this.Channel.ResumeProcessAsync(request);
        }

        public System.Threading.Tasks.Task<SendWorkItemForGroupReviewResponse> SendWorkItemForGroupReviewAsync(SendWorkItemForGroupReviewRequest request)
        {
            return this.Channel.SendWorkItemForGroupReviewAsync(request);
        }

        public System.Threading.Tasks.Task<SendWorkItemForReviewResponse> SendWorkItemForReviewAsync(SendWorkItemForReviewRequest request)
        {
            return this.Channel.SendWorkItemForReviewAsync(request);
        }

        public System.Threading.Tasks.Task<SendWorkItemForSubmapReviewResponse> SendWorkItemForSubmapReviewAsync(SendWorkItemForSubmapReviewRequest request)
        {
            return this.Channel.SendWorkItemForSubmapReviewAsync(request);
        }

        public System.Threading.Tasks.Task<SendWorkItemForUserReviewResponse> SendWorkItemForUserReviewAsync(SendWorkItemForUserReviewRequest request)
        {
            return this.Channel.SendWorkItemForUserReviewAsync(request);
        }

        public System.Threading.Tasks.Task<StartProcessResponse> StartProcessAsync(StartProcessRequest request)
        {
            return this.Channel.StartProcessAsync(request);
        }

        public System.Threading.Tasks.Task<StopProcessResponse> StopProcessAsync(StopProcessRequest request)
        {
            return this.Channel.StopProcessAsync(request);
        }

        public System.Threading.Tasks.Task<SuspendProcessResponse> SuspendProcessAsync(SuspendProcessRequest request)
        {
            return this.Channel.SuspendProcessAsync(request);
        }

        public System.Threading.Tasks.Task<UpdateProcessDataResponse> UpdateProcessDataAsync(UpdateProcessDataRequest request)
        {
            return this.Channel.UpdateProcessDataAsync(request);
        }

        public System.Threading.Tasks.Task<UpdateWorkItemDataResponse> UpdateWorkItemDataAsync(UpdateWorkItemDataRequest request)
        {
            return this.Channel.UpdateWorkItemDataAsync(request);
        }

        public virtual System.Threading.Tasks.Task OpenAsync()
        {
            var communicationObject = (System.ServiceModel.ICommunicationObject)this;
            return System.Threading.Tasks.Task.Factory.FromAsync(communicationObject.BeginOpen(null, null), new System.Action<System.IAsyncResult>(communicationObject.EndOpen));
        }

        public virtual System.Threading.Tasks.Task CloseAsync()
        {
            var communicationObject = (System.ServiceModel.ICommunicationObject)this;
            return System.Threading.Tasks.Task.Factory.FromAsync(communicationObject.BeginClose(null, null), new System.Action<System.IAsyncResult>(communicationObject.EndClose));
        }

        private static System.ServiceModel.Channels.Binding GetBindingForEndpoint(EndpointConfiguration endpointConfiguration)
        {
            if (endpointConfiguration == EndpointConfiguration.BasicHttpBinding_WorkflowService)
            {
                var result = new System.ServiceModel.BasicHttpBinding();
                result.MaxBufferSize = int.MaxValue;
                result.ReaderQuotas = System.Xml.XmlDictionaryReaderQuotas.Max;
                result.MaxReceivedMessageSize = int.MaxValue;
                result.AllowCookies = true;
                return result;
            }
            throw new System.InvalidOperationException(string.Format("Could not find endpoint with name '{0}'.", endpointConfiguration));
        }

        private static System.ServiceModel.EndpointAddress GetEndpointAddress(EndpointConfiguration endpointConfiguration)
        {
            if (endpointConfiguration == EndpointConfiguration.BasicHttpBinding_WorkflowService)
            {
                return new System.ServiceModel.EndpointAddress("http://contentserver.example/cws/WorkflowService.svc");
            }
            throw new System.InvalidOperationException(string.Format("Could not find endpoint with name '{0}'.", endpointConfiguration));
        }

        private static System.ServiceModel.Channels.Binding GetDefaultBinding()
        {
            return WorkflowServiceClient.GetBindingForEndpoint(EndpointConfiguration.BasicHttpBinding_WorkflowService);
        }

        private static System.ServiceModel.EndpointAddress GetDefaultEndpointAddress()
        {
            return WorkflowServiceClient.GetEndpointAddress(EndpointConfiguration.BasicHttpBinding_WorkflowService);
        }

        public enum EndpointConfiguration
        {
            BasicHttpBinding_WorkflowService,
        }
    }
}

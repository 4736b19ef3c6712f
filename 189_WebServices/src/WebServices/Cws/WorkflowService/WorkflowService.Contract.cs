namespace WebServices.Cws.WorkflowService {
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="urn:WorkflowService.service.livelink.alravia.com", ConfigurationName="WebServices.Cws.WorkflowService.WorkflowService")]
    internal interface WorkflowService {
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:WorkflowService.service.livelink.alravia.com/AcceptWorkItem", ReplyAction="urn:WorkflowService.service.livelink.alravia.com/WorkflowService/AcceptWorkItemResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject2))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<AcceptWorkItemResponse> AcceptWorkItemAsync(AcceptWorkItemRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:WorkflowService.service.livelink.alravia.com/ArchiveProcess", ReplyAction="urn:WorkflowService.service.livelink.alravia.com/WorkflowService/ArchiveProcessResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject2))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<ArchiveProcessResponse> ArchiveProcessAsync(ArchiveProcessRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:WorkflowService.service.livelink.alravia.com/CompleteWorkItem", ReplyAction="urn:WorkflowService.service.livelink.alravia.com/WorkflowService/CompleteWorkItemResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject2))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<CompleteWorkItemResponse> CompleteWorkItemAsync(CompleteWorkItemRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:WorkflowService.service.livelink.alravia.com/CreateProcess", ReplyAction="urn:WorkflowService.service.livelink.alravia.com/WorkflowService/CreateProcessResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject2))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<CreateProcessResponse> CreateProcessAsync(CreateProcessRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:WorkflowService.service.livelink.alravia.com/DelegateWorkItem", ReplyAction="urn:WorkflowService.service.livelink.alravia.com/WorkflowService/DelegateWorkItemResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject2))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<DelegateWorkItemResponse> DelegateWorkItemAsync(DelegateWorkItemRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:WorkflowService.service.livelink.alravia.com/DeleteProcess", ReplyAction="urn:WorkflowService.service.livelink.alravia.com/WorkflowService/DeleteProcessResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject2))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<DeleteProcessResponse> DeleteProcessAsync(DeleteProcessRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:WorkflowService.service.livelink.alravia.com/GetListProcessesResults", ReplyAction="urn:WorkflowService.service.livelink.alravia.com/WorkflowService/GetListProcessesResultsResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject2))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<GetListProcessesResultsResponse> GetListProcessesResultsAsync(GetListProcessesResultsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:WorkflowService.service.livelink.alravia.com/GetProcessData", ReplyAction="urn:WorkflowService.service.livelink.alravia.com/WorkflowService/GetProcessDataResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject2))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<GetProcessDataResponse> GetProcessDataAsync(GetProcessDataRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:WorkflowService.service.livelink.alravia.com/GetProcessDefinition", ReplyAction="urn:WorkflowService.service.livelink.alravia.com/WorkflowService/GetProcessDefinitionResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject2))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<GetProcessDefinitionResponse> GetProcessDefinitionAsync(GetProcessDefinitionRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:WorkflowService.service.livelink.alravia.com/GetProcessDefinitionEx", ReplyAction="urn:WorkflowService.service.livelink.alravia.com/WorkflowService/GetProcessDefinitionExResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject2))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<GetProcessDefinitionExResponse> GetProcessDefinitionExAsync(GetProcessDefinitionExRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:WorkflowService.service.livelink.alravia.com/GetProcessStartData", ReplyAction="urn:WorkflowService.service.livelink.alravia.com/WorkflowService/GetProcessStartDataResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject2))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<GetProcessStartDataResponse> GetProcessStartDataAsync(GetProcessStartDataRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:WorkflowService.service.livelink.alravia.com/GetProcessStatus", ReplyAction="urn:WorkflowService.service.livelink.alravia.com/WorkflowService/GetProcessStatusResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject2))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<GetProcessStatusResponse> GetProcessStatusAsync(GetProcessStatusRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:WorkflowService.service.livelink.alravia.com/GetWorkItemData", ReplyAction="urn:WorkflowService.service.livelink.alravia.com/WorkflowService/GetWorkItemDataResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject2))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<GetWorkItemDataResponse> GetWorkItemDataAsync(GetWorkItemDataRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:WorkflowService.service.livelink.alravia.com/GetWorkItemDetails", ReplyAction="urn:WorkflowService.service.livelink.alravia.com/WorkflowService/GetWorkItemDetailsResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject2))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<GetWorkItemDetailsResponse> GetWorkItemDetailsAsync(GetWorkItemDetailsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:WorkflowService.service.livelink.alravia.com/ImportProcessDefinition", ReplyAction="urn:WorkflowService.service.livelink.alravia.com/WorkflowService/ImportProcessDefinitionResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject2))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<ImportProcessDefinitionResponse> ImportProcessDefinitionAsync(ImportProcessDefinitionRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:WorkflowService.service.livelink.alravia.com/ListProcesses", ReplyAction="urn:WorkflowService.service.livelink.alravia.com/WorkflowService/ListProcessesResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject2))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<ListProcessesResponse> ListProcessesAsync(ListProcessesRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:WorkflowService.service.livelink.alravia.com/ListProcessHistory", ReplyAction="urn:WorkflowService.service.livelink.alravia.com/WorkflowService/ListProcessHistoryResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject2))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<ListProcessHistoryResponse> ListProcessHistoryAsync(ListProcessHistoryRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:WorkflowService.service.livelink.alravia.com/ListWorkItems", ReplyAction="urn:WorkflowService.service.livelink.alravia.com/WorkflowService/ListWorkItemsResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject2))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<ListWorkItemsResponse> ListWorkItemsAsync(ListWorkItemsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:WorkflowService.service.livelink.alravia.com/ListWorkItemsEx", ReplyAction="urn:WorkflowService.service.livelink.alravia.com/WorkflowService/ListWorkItemsExResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject2))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<ListWorkItemsExResponse> ListWorkItemsExAsync(ListWorkItemsExRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:WorkflowService.service.livelink.alravia.com/ReassignActivity", ReplyAction="urn:WorkflowService.service.livelink.alravia.com/WorkflowService/ReassignActivityResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject2))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<ReassignActivityResponse> ReassignActivityAsync(ReassignActivityRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:WorkflowService.service.livelink.alravia.com/ResumeProcess", ReplyAction="urn:WorkflowService.service.livelink.alravia.com/WorkflowService/ResumeProcessResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject2))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<ResumeProcessResponse> ResumeProcessAsync(ResumeProcessRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:WorkflowService.service.livelink.alravia.com/SendWorkItemForGroupReview", ReplyAction="urn:WorkflowService.service.livelink.alravia.com/WorkflowService/SendWorkItemForGroupReviewResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject2))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<SendWorkItemForGroupReviewResponse> SendWorkItemForGroupReviewAsync(SendWorkItemForGroupReviewRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:WorkflowService.service.livelink.alravia.com/SendWorkItemForReview", ReplyAction="urn:WorkflowService.service.livelink.alravia.com/WorkflowService/SendWorkItemForReviewResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject2))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<SendWorkItemForReviewResponse> SendWorkItemForReviewAsync(SendWorkItemForReviewRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:WorkflowService.service.livelink.alravia.com/SendWorkItemForSubmapReview", ReplyAction="urn:WorkflowService.service.livelink.alravia.com/WorkflowService/SendWorkItemForSubmapReviewResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject2))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<SendWorkItemForSubmapReviewResponse> SendWorkItemForSubmapReviewAsync(SendWorkItemForSubmapReviewRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:WorkflowService.service.livelink.alravia.com/SendWorkItemForUserReview", ReplyAction="urn:WorkflowService.service.livelink.alravia.com/WorkflowService/SendWorkItemForUserReviewResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject2))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<SendWorkItemForUserReviewResponse> SendWorkItemForUserReviewAsync(SendWorkItemForUserReviewRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:WorkflowService.service.livelink.alravia.com/StartProcess", ReplyAction="urn:WorkflowService.service.livelink.alravia.com/WorkflowService/StartProcessResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject2))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<StartProcessResponse> StartProcessAsync(StartProcessRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:WorkflowService.service.livelink.alravia.com/StopProcess", ReplyAction="urn:WorkflowService.service.livelink.alravia.com/WorkflowService/StopProcessResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject2))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<StopProcessResponse> StopProcessAsync(StopProcessRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:WorkflowService.service.livelink.alravia.com/SuspendProcess", ReplyAction="urn:WorkflowService.service.livelink.alravia.com/WorkflowService/SuspendProcessResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject2))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<SuspendProcessResponse> SuspendProcessAsync(SuspendProcessRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:WorkflowService.service.livelink.alravia.com/UpdateProcessData", ReplyAction="urn:WorkflowService.service.livelink.alravia.com/WorkflowService/UpdateProcessDataResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject2))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<UpdateProcessDataResponse> UpdateProcessDataAsync(UpdateProcessDataRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:WorkflowService.service.livelink.alravia.com/UpdateWorkItemData", ReplyAction="urn:WorkflowService.service.livelink.alravia.com/WorkflowService/UpdateWorkItemDataResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject2))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<UpdateWorkItemDataResponse> UpdateWorkItemDataAsync(UpdateWorkItemDataRequest request);
    }
}

#pragma warning disable 1591

namespace PriraTor.Connectors.SharePoint2016.Library.WorkflowService {
    
    
    /// <summary>
    /// Client contract for the server's workflow SOAP service. Each operation has a synchronous and
    /// a Task-based form with the same SOAP action; the request and response message types carry
    /// the wrapper element names the service expects, so renaming them or changing the Action
    /// strings breaks the calls.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [global::System.ServiceModel.ServiceContractAttribute(Namespace="http://schemas.microsoft.com/sharepoint/soap/workflow/", ConfigurationName="PriraTor.Connectors.SharePoint2016.Library.WorkflowService.WorkflowSoap")]
    internal interface WorkflowSoap {
        
        // CODEGEN: Generating message contract since the wrapper name (GetToDosForItem) of message GetToDosForItemRequest
        //     does not match the default value (GetToDosForItem)
        [global::System.ServiceModel.OperationContractAttribute(Action="http://schemas.microsoft.com/sharepoint/soap/workflow/GetToDosForItem", ReplyAction="*")]
        GetToDosForItemResponse GetToDosForItem(GetToDosForItemRequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (GetToDosForItem) of message GetToDosForItemRequest
        //     does not match the default value (GetToDosForItem)
        [global::System.ServiceModel.OperationContractAttribute(Action="http://schemas.microsoft.com/sharepoint/soap/workflow/GetToDosForItem", ReplyAction="*")]
        global::System.Threading.Tasks.Task<GetToDosForItemResponse> GetToDosForItemAsync(GetToDosForItemRequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (GetTemplatesForItem) of message GetTemplatesForItemRequest
        //     does not match the default value (GetTemplatesForItem)
        [global::System.ServiceModel.OperationContractAttribute(Action="http://schemas.microsoft.com/sharepoint/soap/workflow/GetTemplatesForItem", ReplyAction="*")]
        GetTemplatesForItemResponse GetTemplatesForItem(GetTemplatesForItemRequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (GetTemplatesForItem) of message GetTemplatesForItemRequest
        //     does not match the default value (GetTemplatesForItem)
        [global::System.ServiceModel.OperationContractAttribute(Action="http://schemas.microsoft.com/sharepoint/soap/workflow/GetTemplatesForItem", ReplyAction="*")]
        global::System.Threading.Tasks.Task<GetTemplatesForItemResponse> GetTemplatesForItemAsync(GetTemplatesForItemRequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (StartWorkflow) of message StartWorkflowRequest
        //     does not match the default value (StartWorkflow)
        [global::System.ServiceModel.OperationContractAttribute(Action="http://schemas.microsoft.com/sharepoint/soap/workflow/StartWorkflow", ReplyAction="*")]
        StartWorkflowResponse StartWorkflow(StartWorkflowRequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (StartWorkflow) of message StartWorkflowRequest
        //     does not match the default value (StartWorkflow)
        [global::System.ServiceModel.OperationContractAttribute(Action="http://schemas.microsoft.com/sharepoint/soap/workflow/StartWorkflow", ReplyAction="*")]
        global::System.Threading.Tasks.Task<StartWorkflowResponse> StartWorkflowAsync(StartWorkflowRequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (AlterToDo) of message AlterToDoRequest
        //     does not match the default value (AlterToDo)
        [global::System.ServiceModel.OperationContractAttribute(Action="http://schemas.microsoft.com/sharepoint/soap/workflow/AlterToDo", ReplyAction="*")]
        AlterToDoResponse AlterToDo(AlterToDoRequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (AlterToDo) of message AlterToDoRequest
        //     does not match the default value (AlterToDo)
        [global::System.ServiceModel.OperationContractAttribute(Action="http://schemas.microsoft.com/sharepoint/soap/workflow/AlterToDo", ReplyAction="*")]
        global::System.Threading.Tasks.Task<AlterToDoResponse> AlterToDoAsync(AlterToDoRequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (GetWorkflowDataForItem) of message GetWorkflowDataForItemRequest
        //     does not match the default value (GetWorkflowDataForItem)
        [global::System.ServiceModel.OperationContractAttribute(Action="http://schemas.microsoft.com/sharepoint/soap/workflow/GetWorkflowDataForItem", ReplyAction="*")]
        GetWorkflowDataForItemResponse GetWorkflowDataForItem(GetWorkflowDataForItemRequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (GetWorkflowDataForItem) of message GetWorkflowDataForItemRequest
        //     does not match the default value (GetWorkflowDataForItem)
        [global::System.ServiceModel.OperationContractAttribute(Action="http://schemas.microsoft.com/sharepoint/soap/workflow/GetWorkflowDataForItem", ReplyAction="*")]
        global::System.Threading.Tasks.Task<GetWorkflowDataForItemResponse> GetWorkflowDataForItemAsync(GetWorkflowDataForItemRequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (ClaimReleaseTask) of message ClaimReleaseTaskRequest
        //     does not match the default value (ClaimReleaseTask)
        [global::System.ServiceModel.OperationContractAttribute(Action="http://schemas.microsoft.com/sharepoint/soap/workflow/ClaimReleaseTask", ReplyAction="*")]
        ClaimReleaseTaskResponse ClaimReleaseTask(ClaimReleaseTaskRequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (ClaimReleaseTask) of message ClaimReleaseTaskRequest
        //     does not match the default value (ClaimReleaseTask)
        [global::System.ServiceModel.OperationContractAttribute(Action="http://schemas.microsoft.com/sharepoint/soap/workflow/ClaimReleaseTask", ReplyAction="*")]
        global::System.Threading.Tasks.Task<ClaimReleaseTaskResponse> ClaimReleaseTaskAsync(ClaimReleaseTaskRequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (GetWorkflowTaskData) of message GetWorkflowTaskDataRequest
        //     does not match the default value (GetWorkflowTaskData)
        [global::System.ServiceModel.OperationContractAttribute(Action="http://schemas.microsoft.com/sharepoint/soap/workflow/GetWorkflowTaskData", ReplyAction="*")]
        GetWorkflowTaskDataResponse GetWorkflowTaskData(GetWorkflowTaskDataRequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (GetWorkflowTaskData) of message GetWorkflowTaskDataRequest
        //     does not match the default value (GetWorkflowTaskData)
        [global::System.ServiceModel.OperationContractAttribute(Action="http://schemas.microsoft.com/sharepoint/soap/workflow/GetWorkflowTaskData", ReplyAction="*")]
        global::System.Threading.Tasks.Task<GetWorkflowTaskDataResponse> GetWorkflowTaskDataAsync(GetWorkflowTaskDataRequest request);
    }
}

#pragma warning restore 1591

using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Serialization;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace PriraTor.Connectors.SharePoint2016.Library.WorkflowService {
  [MessageContractAttribute(IsWrapped = false)]
  [DebuggerStepThroughAttribute()]
  [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
  internal class GetToDosForItemRequest {
    
    [MessageBodyMemberAttribute(Name="GetToDosForItem", Namespace="http://schemas.microsoft.com/sharepoint/soap/workflow/", Order=0)]
    public GetToDosForItemRequestBody Body;
    
    public GetToDosForItemRequest() {
    }
    
    public GetToDosForItemRequest(GetToDosForItemRequestBody Body) {
      this.Body = Body;
    }
  }

  [DataContractAttribute(Namespace="http://schemas.microsoft.com/sharepoint/soap/workflow/")]
  [DebuggerStepThroughAttribute()]
  [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
  internal class GetToDosForItemRequestBody {
    
    [DataMemberAttribute(EmitDefaultValue=false, Order=0)]
    public string item;
    
    public GetToDosForItemRequestBody() {
    }
    
    public GetToDosForItemRequestBody(string item) {
      this.item = item;
    }
  }

  [MessageContractAttribute(IsWrapped = false)]
  [DebuggerStepThroughAttribute()]
  [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
  internal class GetToDosForItemResponse {
    
    [MessageBodyMemberAttribute(Name="GetToDosForItemResponse", Namespace="http://schemas.microsoft.com/sharepoint/soap/workflow/", Order=0)]
    public GetToDosForItemResponseBody Body;
    
    public GetToDosForItemResponse() {
    }
    
    public GetToDosForItemResponse(GetToDosForItemResponseBody Body) {
      this.Body = Body;
    }
  }

  [DataContractAttribute(Namespace="http://schemas.microsoft.com/sharepoint/soap/workflow/")]
  [DebuggerStepThroughAttribute()]
  [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
  internal class GetToDosForItemResponseBody {
    
    [DataMemberAttribute(EmitDefaultValue=false, Order=0)]
    public System.Xml.XmlElement GetToDosForItemResult;
    
    public GetToDosForItemResponseBody() {
    }
    
    public GetToDosForItemResponseBody(System.Xml.XmlElement GetToDosForItemResult) {
      this.GetToDosForItemResult = GetToDosForItemResult;
    }
  }

  [MessageContractAttribute(IsWrapped = false)]
  [DebuggerStepThroughAttribute()]
  [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
  internal class GetTemplatesForItemRequest {
    
    [MessageBodyMemberAttribute(Name="GetTemplatesForItem", Namespace="http://schemas.microsoft.com/sharepoint/soap/workflow/", Order=0)]
    public GetTemplatesForItemRequestBody Body;
    
    public GetTemplatesForItemRequest() {
    }
    
    public GetTemplatesForItemRequest(GetTemplatesForItemRequestBody Body) {
      this.Body = Body;
    }
  }

  [DataContractAttribute(Namespace="http://schemas.microsoft.com/sharepoint/soap/workflow/")]
  [DebuggerStepThroughAttribute()]
  [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
  internal class GetTemplatesForItemRequestBody {
    
    [DataMemberAttribute(EmitDefaultValue=false, Order=0)]
    public string item;
    
    public GetTemplatesForItemRequestBody() {
    }
    
    public GetTemplatesForItemRequestBody(string item) {
      this.item = item;
    }
  }

  [MessageContractAttribute(IsWrapped = false)]
  [DebuggerStepThroughAttribute()]
  [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
  internal class GetTemplatesForItemResponse {
    
    [MessageBodyMemberAttribute(Name="GetTemplatesForItemResponse", Namespace="http://schemas.microsoft.com/sharepoint/soap/workflow/", Order=0)]
    public GetTemplatesForItemResponseBody Body;
    
    public GetTemplatesForItemResponse() {
    }
    
    public GetTemplatesForItemResponse(GetTemplatesForItemResponseBody Body) {
      this.Body = Body;
    }
  }

  [DataContractAttribute(Namespace="http://schemas.microsoft.com/sharepoint/soap/workflow/")]
  [DebuggerStepThroughAttribute()]
  [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
  internal class GetTemplatesForItemResponseBody {
    
    [DataMemberAttribute(EmitDefaultValue=false, Order=0)]
    public System.Xml.XmlElement GetTemplatesForItemResult;
    
    public GetTemplatesForItemResponseBody() {
    }
    
    public GetTemplatesForItemResponseBody(System.Xml.XmlElement GetTemplatesForItemResult) {
      this.GetTemplatesForItemResult = GetTemplatesForItemResult;
    }
  }

  [MessageContractAttribute(IsWrapped = false)]
  [DebuggerStepThroughAttribute()]
  [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
  internal class StartWorkflowRequest {
    
    [MessageBodyMemberAttribute(Name="StartWorkflow", Namespace="http://schemas.microsoft.com/sharepoint/soap/workflow/", Order=0)]
    public StartWorkflowRequestBody Body;
    
    public StartWorkflowRequest() {
    }
    
    public StartWorkflowRequest(StartWorkflowRequestBody Body) {
      this.Body = Body;
    }
  }

  [DataContractAttribute(Namespace="http://schemas.microsoft.com/sharepoint/soap/workflow/")]
  [DebuggerStepThroughAttribute()]
  [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
  internal class StartWorkflowRequestBody {
    
    [DataMemberAttribute(EmitDefaultValue=false, Order=0)]
    public string item;
    
    [DataMemberAttribute(EmitDefaultValue=false, Order=1)]
    public string templateId;
    
    [DataMemberAttribute(EmitDefaultValue=false, Order=2)]
    public System.Xml.XmlElement workflowParameters;
    
    public StartWorkflowRequestBody() {
    }
    
    public StartWorkflowRequestBody(string item, string templateId, System.Xml.XmlElement workflowParameters) {
      this.item = item;
      this.templateId = templateId;
      this.workflowParameters = workflowParameters;
    }
  }
  
  [MessageContractAttribute(IsWrapped = false)]
  [DebuggerStepThroughAttribute()]
  [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
  internal class StartWorkflowResponse {
    
    [MessageBodyMemberAttribute(Name="StartWorkflowResponse", Namespace="http://schemas.microsoft.com/sharepoint/soap/workflow/", Order=0)]
    public StartWorkflowResponseBody Body;
    
    public StartWorkflowResponse() {
    }
    
    public StartWorkflowResponse(StartWorkflowResponseBody Body) {
      this.Body = Body;
    }
  }

  [DataContractAttribute(Namespace="http://schemas.microsoft.com/sharepoint/soap/workflow/")]
  [DebuggerStepThroughAttribute()]
  [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
  internal class StartWorkflowResponseBody {
    
    [DataMemberAttribute(EmitDefaultValue=false, Order=0)]
    public System.Xml.XmlElement StartWorkflowResult;
    
    public StartWorkflowResponseBody() {
    }
    
    public StartWorkflowResponseBody(System.Xml.XmlElement StartWorkflowResult) {
      this.StartWorkflowResult = StartWorkflowResult;
    }
  }

  [MessageContractAttribute(IsWrapped = false)]
  [DebuggerStepThroughAttribute()]
  [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
  internal class AlterToDoRequest {
    
    [MessageBodyMemberAttribute(Name="AlterToDo", Namespace="http://schemas.microsoft.com/sharepoint/soap/workflow/", Order=0)]
    public AlterToDoRequestBody Body;
    
    public AlterToDoRequest() {
    }
    
    public AlterToDoRequest(AlterToDoRequestBody Body) {
      this.Body = Body;
    }
  }

  [DataContractAttribute(Namespace="http://schemas.microsoft.com/sharepoint/soap/workflow/")]
  [DebuggerStepThroughAttribute()]
  [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
  internal class AlterToDoRequestBody {
    
    [DataMemberAttribute(EmitDefaultValue=false, Order=0)]
    public string item;
    
    [DataMemberAttribute(Order=1)]
    public int todoId;
    
    [DataMemberAttribute(EmitDefaultValue=false, Order=2)]
    public string todoListId;
    
    [DataMemberAttribute(EmitDefaultValue=false, Order=3)]
    public System.Xml.XmlElement taskData;
    
    public AlterToDoRequestBody() {
    }
    
    public AlterToDoRequestBody(string item, int todoId, string todoListId, System.Xml.XmlElement taskData) {
      this.item = item;
      this.todoId = todoId;
      this.todoListId = todoListId;
      this.taskData = taskData;
    }
  }
  
  [MessageContractAttribute(IsWrapped = false)]
  [DebuggerStepThroughAttribute()]
  [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
  internal class AlterToDoResponse {
    
    [MessageBodyMemberAttribute(Name="AlterToDoResponse", Namespace="http://schemas.microsoft.com/sharepoint/soap/workflow/", Order=0)]
    public AlterToDoResponseBody Body;
    
    public AlterToDoResponse() {
    }
    
    public AlterToDoResponse(AlterToDoResponseBody Body) {
      this.Body = Body;
    }
  }

  [DataContractAttribute(Namespace="http://schemas.microsoft.com/sharepoint/soap/workflow/")]
  [DebuggerStepThroughAttribute()]
  [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
  internal class AlterToDoResponseBody {
    
    [DataMemberAttribute(EmitDefaultValue=false, Order=0)]
    public System.Xml.XmlElement AlterToDoResult;
    
    public AlterToDoResponseBody() {
    }
    
    public AlterToDoResponseBody(System.Xml.XmlElement AlterToDoResult) {
      this.AlterToDoResult = AlterToDoResult;
    }
  }

  [MessageContractAttribute(IsWrapped = false)]
  [DebuggerStepThroughAttribute()]
  [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
  internal class GetWorkflowDataForItemRequest {
    
    [MessageBodyMemberAttribute(Name="GetWorkflowDataForItem", Namespace="http://schemas.microsoft.com/sharepoint/soap/workflow/", Order=0)]
    public GetWorkflowDataForItemRequestBody Body;
    
    public GetWorkflowDataForItemRequest() {
    }
    
    public GetWorkflowDataForItemRequest(GetWorkflowDataForItemRequestBody Body) {
      this.Body = Body;
    }
  }

  [DataContractAttribute(Namespace="http://schemas.microsoft.com/sharepoint/soap/workflow/")]
  [DebuggerStepThroughAttribute()]
  [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
  internal class GetWorkflowDataForItemRequestBody {
    
    [DataMemberAttribute(EmitDefaultValue=false, Order=0)]
    public string item;
    
    public GetWorkflowDataForItemRequestBody() {
    }
    
    public GetWorkflowDataForItemRequestBody(string item) {
      this.item = item;
    }
  }

  [MessageContractAttribute(IsWrapped = false)]
  [DebuggerStepThroughAttribute()]
  [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
  internal class GetWorkflowDataForItemResponse {
    
    [MessageBodyMemberAttribute(Name="GetWorkflowDataForItemResponse", Namespace="http://schemas.microsoft.com/sharepoint/soap/workflow/", Order=0)]
    public GetWorkflowDataForItemResponseBody Body;
    
    public GetWorkflowDataForItemResponse() {
    }
    
    public GetWorkflowDataForItemResponse(GetWorkflowDataForItemResponseBody Body) {
      this.Body = Body;
    }
  }

  [DataContractAttribute(Namespace="http://schemas.microsoft.com/sharepoint/soap/workflow/")]
  [DebuggerStepThroughAttribute()]
  [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
  internal class GetWorkflowDataForItemResponseBody {
    
    [DataMemberAttribute(EmitDefaultValue=false, Order=0)]
    public System.Xml.XmlElement GetWorkflowDataForItemResult;
    
    public GetWorkflowDataForItemResponseBody() {
    }
    
    public GetWorkflowDataForItemResponseBody(System.Xml.XmlElement GetWorkflowDataForItemResult) {
      this.GetWorkflowDataForItemResult = GetWorkflowDataForItemResult;
    }
  }

  [MessageContractAttribute(IsWrapped = false)]
  [DebuggerStepThroughAttribute()]
  [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
  internal class ClaimReleaseTaskRequest {
    
    [MessageBodyMemberAttribute(Name="ClaimReleaseTask", Namespace="http://schemas.microsoft.com/sharepoint/soap/workflow/", Order=0)]
    public ClaimReleaseTaskRequestBody Body;
    
    public ClaimReleaseTaskRequest() {
    }
    
    public ClaimReleaseTaskRequest(ClaimReleaseTaskRequestBody Body) {
      this.Body = Body;
    }
  }

  [DataContractAttribute(Namespace="http://schemas.microsoft.com/sharepoint/soap/workflow/")]
  [DebuggerStepThroughAttribute()]
  [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
  internal class ClaimReleaseTaskRequestBody {
    
    [DataMemberAttribute(EmitDefaultValue=false, Order=0)]
    public string item;
    
    [DataMemberAttribute(Order=1)]
    public int taskId;
    
    [DataMemberAttribute(EmitDefaultValue=false, Order=2)]
    public string listId;
    
    [DataMemberAttribute(Order=3)]
    public bool fClaim;
    
    public ClaimReleaseTaskRequestBody() {
    }
    
    public ClaimReleaseTaskRequestBody(string item, int taskId, string listId, bool fClaim) {
      this.item = item;
      this.taskId = taskId;
      this.listId = listId;
      this.fClaim = fClaim;
    }
  }

  [MessageContractAttribute(IsWrapped = false)]
  [DebuggerStepThroughAttribute()]
  [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
  internal class ClaimReleaseTaskResponse {
    
    [MessageBodyMemberAttribute(Name="ClaimReleaseTaskResponse", Namespace="http://schemas.microsoft.com/sharepoint/soap/workflow/", Order=0)]
    public ClaimReleaseTaskResponseBody Body;
    
    public ClaimReleaseTaskResponse() {
    }
    
    public ClaimReleaseTaskResponse(ClaimReleaseTaskResponseBody Body) {
      this.Body = Body;
    }
  }

  [DataContractAttribute(Namespace="http://schemas.microsoft.com/sharepoint/soap/workflow/")]
  [DebuggerStepThroughAttribute()]
  [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
  internal class ClaimReleaseTaskResponseBody {
    
    [DataMemberAttribute(EmitDefaultValue=false, Order=0)]
    public System.Xml.XmlElement ClaimReleaseTaskResult;
    
    public ClaimReleaseTaskResponseBody() {
    }
    
    public ClaimReleaseTaskResponseBody(System.Xml.XmlElement ClaimReleaseTaskResult) {
      this.ClaimReleaseTaskResult = ClaimReleaseTaskResult;
    }
  }

  [MessageContractAttribute(IsWrapped = false)]
  [DebuggerStepThroughAttribute()]
  [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
  internal class GetWorkflowTaskDataRequest {
    
    [MessageBodyMemberAttribute(Name="GetWorkflowTaskData", Namespace="http://schemas.microsoft.com/sharepoint/soap/workflow/", Order=0)]
    public GetWorkflowTaskDataRequestBody Body;
    
    public GetWorkflowTaskDataRequest() {
    }
    
    public GetWorkflowTaskDataRequest(GetWorkflowTaskDataRequestBody Body) {
      this.Body = Body;
    }
  }

  [DataContractAttribute(Namespace="http://schemas.microsoft.com/sharepoint/soap/workflow/")]
  [DebuggerStepThroughAttribute()]
  [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
  internal class GetWorkflowTaskDataRequestBody {
    
    [DataMemberAttribute(EmitDefaultValue=false, Order=0)]
    public string item;
    
    [DataMemberAttribute(Order=1)]
    public int taskId;
    
    [DataMemberAttribute(EmitDefaultValue=false, Order=2)]
    public string listId;
    
    public GetWorkflowTaskDataRequestBody() {
    }
    
    public GetWorkflowTaskDataRequestBody(string item, int taskId, string listId) {
      this.item = item;
      this.taskId = taskId;
      this.listId = listId;
    }
  }

  [MessageContractAttribute(IsWrapped = false)]
  [DebuggerStepThroughAttribute()]
  [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
  internal class GetWorkflowTaskDataResponse {
    
    [MessageBodyMemberAttribute(Name="GetWorkflowTaskDataResponse", Namespace="http://schemas.microsoft.com/sharepoint/soap/workflow/", Order=0)]
    public GetWorkflowTaskDataResponseBody Body;
    
    public GetWorkflowTaskDataResponse() {
    }
    
    public GetWorkflowTaskDataResponse(GetWorkflowTaskDataResponseBody Body) {
      this.Body = Body;
    }
  }
  
  [DataContractAttribute(Namespace="http://schemas.microsoft.com/sharepoint/soap/workflow/")]
  [DebuggerStepThroughAttribute()]
  [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
  internal class GetWorkflowTaskDataResponseBody {
    
    [DataMemberAttribute(EmitDefaultValue=false, Order=0)]
    public System.Xml.XmlElement GetWorkflowTaskDataResult;
    
    public GetWorkflowTaskDataResponseBody() {
    }
    
    public GetWorkflowTaskDataResponseBody(System.Xml.XmlElement GetWorkflowTaskDataResult) {
      this.GetWorkflowTaskDataResult = GetWorkflowTaskDataResult;
    }
  }
}

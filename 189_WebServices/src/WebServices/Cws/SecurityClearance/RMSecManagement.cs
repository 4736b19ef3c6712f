#pragma warning disable 1591

namespace WebServices.Cws.SecurityClearance {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="urn:RMSecManagement.service.livelink.alravia.com", ConfigurationName="WebServices.Cws.SecurityClearance.RMSecManagement")]
    internal interface RMSecManagement {
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:RMSecManagement.service.livelink.alravia.com/DefinedRuleAssign", ReplyAction="urn:RMSecManagement.service.livelink.alravia.com/RMSecManagement/DefinedRuleAssignRespons" +
            "e")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<DefinedRuleAssignResponse> DefinedRuleAssignAsync(DefinedRuleAssignRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:RMSecManagement.service.livelink.alravia.com/DefinedRuleEdit", ReplyAction="urn:RMSecManagement.service.livelink.alravia.com/RMSecManagement/DefinedRuleEditResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<DefinedRuleEditResponse> DefinedRuleEditAsync(DefinedRuleEditRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:RMSecManagement.service.livelink.alravia.com/DefinedRuleGetAll", ReplyAction="urn:RMSecManagement.service.livelink.alravia.com/RMSecManagement/DefinedRuleGetAllRespons" +
            "e")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<DefinedRuleGetAllResponse> DefinedRuleGetAllAsync(DefinedRuleGetAllRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:RMSecManagement.service.livelink.alravia.com/DefinedRuleRemove", ReplyAction="urn:RMSecManagement.service.livelink.alravia.com/RMSecManagement/DefinedRuleRemoveResp" +
            "onse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<DefinedRuleRemoveResponse> DefinedRuleRemoveAsync(DefinedRuleRemoveRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:RMSecManagement.service.livelink.alravia.com/GetItemSec", ReplyAction="urn:RMSecManagement.service.livelink.alravia.com/RMSecManagement/GetItemSecResponse" +
            "")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<GetItemSecResponse> GetItemSecAsync(GetItemSecRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:RMSecManagement.service.livelink.alravia.com/GetItemSuppMarks", ReplyAction="urn:RMSecManagement.service.livelink.alravia.com/RMSecManagement/GetItemSuppMarksRespo" +
            "nse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<GetItemSuppMarksResponse> GetItemSuppMarksAsync(GetItemSuppMarksRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:RMSecManagement.service.livelink.alravia.com/GetSecSetting", ReplyAction="urn:RMSecManagement.service.livelink.alravia.com/RMSecManagement/GetSecSettingResponse" +
            "")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<GetSecSettingResponse> GetSecSettingAsync(GetSecSettingRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:RMSecManagement.service.livelink.alravia.com/GetSupportedSubTypes", ReplyAction="urn:RMSecManagement.service.livelink.alravia.com/RMSecManagement/GetSupportedSubType" +
            "sResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<GetSupportedSubTypesResponse> GetSupportedSubTypesAsync(GetSupportedSubTypesRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:RMSecManagement.service.livelink.alravia.com/GetUserSec", ReplyAction="urn:RMSecManagement.service.livelink.alravia.com/RMSecManagement/GetUserSecResponse" +
            "")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<GetUserSecResponse> GetUserSecAsync(GetUserSecRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:RMSecManagement.service.livelink.alravia.com/GetUserSuppMarks", ReplyAction="urn:RMSecManagement.service.livelink.alravia.com/RMSecManagement/GetUserSuppMarksRespon" +
            "se")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<GetUserSuppMarksResponse> GetUserSuppMarksAsync(GetUserSuppMarksRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:RMSecManagement.service.livelink.alravia.com/IsServiceEnabled", ReplyAction="urn:RMSecManagement.service.livelink.alravia.com/RMSecManagement/IsServiceEnable" +
            "dResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<IsServiceEnabledResponse> IsServiceEnabledAsync(IsServiceEnabledRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:RMSecManagement.service.livelink.alravia.com/SetItemSec", ReplyAction="urn:RMSecManagement.service.livelink.alravia.com/RMSecManagement/SetItemSecResponse" +
            "")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<SetItemSecResponse> SetItemSecAsync(SetItemSecRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:RMSecManagement.service.livelink.alravia.com/SetItemSuppMarks", ReplyAction="urn:RMSecManagement.service.livelink.alravia.com/RMSecManagement/SetItemSuppMarksRespons" +
            "e")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<SetItemSuppMarksResponse> SetItemSuppMarksAsync(SetItemSuppMarksRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:RMSecManagement.service.livelink.alravia.com/SetUserSec", ReplyAction="urn:RMSecManagement.service.livelink.alravia.com/RMSecManagement/SetUserSecResponse" +
            "")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<SetUserSecResponse> SetUserSecAsync(SetUserSecRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:RMSecManagement.service.livelink.alravia.com/SetUserSuppMarks", ReplyAction="urn:RMSecManagement.service.livelink.alravia.com/RMSecManagement/SetUserSuppMarksRespon" +
            "se")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<SetUserSuppMarksResponse> SetUserSuppMarksAsync(SetUserSuppMarksRequest request);
    }
}

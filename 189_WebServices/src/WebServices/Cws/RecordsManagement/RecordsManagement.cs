namespace WebServices.Cws.RecordsManagement
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="urn:RecMan.service.livelink.alravia.com", ConfigurationName="WebServices.Cws.RecordsManagement.RecordsManagement")]
    internal interface RecordsManagement
    {
        
        // CODEGEN: Generating message contract since the operation RMShowAllHolds is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="urn:RecMan.service.livelink.alravia.com/RMShowAllHolds", ReplyAction="urn:RecMan.service.livelink.alravia.com/RecordsManagement/RMShowAllHoldsResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject2))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<RMShowAllHoldsResponse> RMShowAllHoldsAsync(RMShowAllHoldsRequest request);
        
        // CODEGEN: Generating message contract since the operation RMShowParentHolds is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="urn:RecMan.service.livelink.alravia.com/RMShowParentHolds", ReplyAction="urn:RecMan.service.livelink.alravia.com/RecordsManagement/RMShowParentHoldsResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject2))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<RMShowParentHoldsResponse> RMShowParentHoldsAsync(RMShowParentHoldsRequest request);
        
        // CODEGEN: Generating message contract since the operation RMUpdateDetails is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="urn:RecMan.service.livelink.alravia.com/RMUpdateDetails", ReplyAction="urn:RecMan.service.livelink.alravia.com/RecordsManagement/RMUpdateDetailsResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject2))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<RMUpdateDetailsResponse> RMUpdateDetailsAsync(RMUpdateDetailsRequest request);
        
        // CODEGEN: Generating message contract since the operation RMUserFunctionalAccess is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="urn:RecMan.service.livelink.alravia.com/RMUserFunctionalAccess", ReplyAction="urn:RecMan.service.livelink.alravia.com/RecordsManagement/RMUserFunctionalAccessRespo" +
            "nse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject2))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<RMUserFunctionalAccessResponse> RMUserFunctionalAccessAsync(RMUserFunctionalAccessRequest request);
        
        // CODEGEN: Generating message contract since the operation HoldCollectInfo is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="urn:RecMan.service.livelink.alravia.com/HoldCollectInfo", ReplyAction="urn:RecMan.service.livelink.alravia.com/RecordsManagement/HoldCollectInfoResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject2))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<HoldCollectInfoResponse> HoldCollectInfoAsync(HoldCollectInfoRequest request);
        
        // CODEGEN: Generating message contract since the operation HoldRetrieveItems is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="urn:RecMan.service.livelink.alravia.com/HoldRetrieveItems", ReplyAction="urn:RecMan.service.livelink.alravia.com/RecordsManagement/HoldRetrieveItemsRespons" +
            "e")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject2))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<HoldRetrieveItemsResponse> HoldRetrieveItemsAsync(HoldRetrieveItemsRequest request);
        
        // CODEGEN: Generating message contract since the operation RMApplyClassification is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="urn:RecMan.service.livelink.alravia.com/RMApplyClassification", ReplyAction="urn:RecMan.service.livelink.alravia.com/RecordsManagement/RMApplyClassificationRespon" +
            "se")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject2))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<RMApplyClassificationResponse> RMApplyClassificationAsync(RMApplyClassificationRequest request);
        
        // CODEGEN: Generating message contract since the operation RMApplyHold is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="urn:RecMan.service.livelink.alravia.com/RMApplyHold", ReplyAction="urn:RecMan.service.livelink.alravia.com/RecordsManagement/RMApplyHoldResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject2))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<RMApplyHoldResponse> RMApplyHoldAsync(RMApplyHoldRequest request);
        
        // CODEGEN: Generating message contract since the operation RMApplyProvenances is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="urn:RecMan.service.livelink.alravia.com/RMApplyProvenances", ReplyAction="urn:RecMan.service.livelink.alravia.com/RecordsManagement/RMApplyProvenancesResp" +
            "onse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject2))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<RMApplyProvenancesResponse> RMApplyProvenancesAsync(RMApplyProvenancesRequest request);
        
        // CODEGEN: Generating message contract since the operation RMApplySecondaryClassification is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="urn:RecMan.service.livelink.alravia.com/RMApplySecondaryClassification", ReplyAction="urn:RecMan.service.livelink.alravia.com/RecordsManagement/RMApplySecondaryClassi" +
            "ficationResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject2))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<RMApplySecondaryClassificationResponse> RMApplySecondaryClassificationAsync(RMApplySecondaryClassificationRequest request);
        
        // CODEGEN: Generating message contract since the operation RMBatchApplyHold is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="urn:RecMan.service.livelink.alravia.com/RMBatchApplyHold", ReplyAction="urn:RecMan.service.livelink.alravia.com/RecordsManagement/RMBatchApplyHoldRespo" +
            "nse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject2))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<RMBatchApplyHoldResponse> RMBatchApplyHoldAsync(RMBatchApplyHoldRequest request);
        
        // CODEGEN: Generating message contract since the operation RMBatchMarkOfficial is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="urn:RecMan.service.livelink.alravia.com/RMBatchMarkOfficial", ReplyAction="urn:RecMan.service.livelink.alravia.com/RecordsManagement/RMBatchMarkOfficialResp" +
            "onse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject2))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<RMBatchMarkOfficialResponse> RMBatchMarkOfficialAsync(RMBatchMarkOfficialRequest request);
        
        // CODEGEN: Generating message contract since the operation RMBatchRemoveClassification is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="urn:RecMan.service.livelink.alravia.com/RMBatchRemoveClassification", ReplyAction="urn:RecMan.service.livelink.alravia.com/RecordsManagement/RMBatchRemoveClassificat" +
            "ionResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject2))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<RMBatchRemoveClassificationResponse> RMBatchRemoveClassificationAsync(RMBatchRemoveClassificationRequest request);
        
        // CODEGEN: Generating message contract since the operation RMBatchRemoveHold is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="urn:RecMan.service.livelink.alravia.com/RMBatchRemoveHold", ReplyAction="urn:RecMan.service.livelink.alravia.com/RecordsManagement/RMBatchRemoveHoldRes" +
            "ponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject2))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<RMBatchRemoveHoldResponse> RMBatchRemoveHoldAsync(RMBatchRemoveHoldRequest request);
        
        // CODEGEN: Generating message contract since the operation RMBatchRemoveOfficial is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="urn:RecMan.service.livelink.alravia.com/RMBatchRemoveOfficial", ReplyAction="urn:RecMan.service.livelink.alravia.com/RecordsManagement/RMBatchRemoveOfficialR" +
            "esponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject2))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<RMBatchRemoveOfficialResponse> RMBatchRemoveOfficialAsync(RMBatchRemoveOfficialRequest request);
        
        // CODEGEN: Generating message contract since the operation RMBatchUpdate is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="urn:RecMan.service.livelink.alravia.com/RMBatchUpdate", ReplyAction="urn:RecMan.service.livelink.alravia.com/RecordsManagement/RMBatchUpdateResponse" +
            "")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject2))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<RMBatchUpdateResponse> RMBatchUpdateAsync(RMBatchUpdateRequest request);
        
        // CODEGEN: Generating message contract since the operation RMClassificationFavorites is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="urn:RecMan.service.livelink.alravia.com/RMClassificationFavorites", ReplyAction="urn:RecMan.service.livelink.alravia.com/RecordsManagement/RMClassificationFa" +
            "voritesResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject2))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<RMClassificationFavoritesResponse> RMClassificationFavoritesAsync(RMClassificationFavoritesRequest request);
        
        // CODEGEN: Generating message contract since the operation RMClassificationPickList is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="urn:RecMan.service.livelink.alravia.com/RMClassificationPickList", ReplyAction="urn:RecMan.service.livelink.alravia.com/RecordsManagement/RMClassificationP" +
            "ickListResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject2))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<RMClassificationPickListResponse> RMClassificationPickListAsync(RMClassificationPickListRequest request);
        
        // CODEGEN: Generating message contract since the operation RMCreateHold is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="urn:RecMan.service.livelink.alravia.com/RMCreateHold", ReplyAction="urn:RecMan.service.livelink.alravia.com/RecordsManagement/RMCreateHoldResponse" +
            "")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject2))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<RMCreateHoldResponse> RMCreateHoldAsync(RMCreateHoldRequest request);
        
        // CODEGEN: Generating message contract since the operation RMCreateXReference is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="urn:RecMan.service.livelink.alravia.com/RMCreateXReference", ReplyAction="urn:RecMan.service.livelink.alravia.com/RecordsManagement/RMCreateXReferenceRespo" +
            "nse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject2))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<RMCreateXReferenceResponse> RMCreateXReferenceAsync(RMCreateXReferenceRequest request);
        
        // CODEGEN: Generating message contract since the operation RMDeclareRecord is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="urn:RecMan.service.livelink.alravia.com/RMDeclareRecord", ReplyAction="urn:RecMan.service.livelink.alravia.com/RecordsManagement/RMDeclareRecordResp" +
            "onse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject2))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<RMDeclareRecordResponse> RMDeclareRecordAsync(RMDeclareRecordRequest request);
        
        // CODEGEN: Generating message contract since the operation RMDeleteHold is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="urn:RecMan.service.livelink.alravia.com/RMDeleteHold", ReplyAction="urn:RecMan.service.livelink.alravia.com/RecordsManagement/RMDeleteHoldRespons" +
            "e")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject2))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<RMDeleteHoldResponse> RMDeleteHoldAsync(RMDeleteHoldRequest request);
        
        // CODEGEN: Generating message contract since the operation RMGetClassificationChildren is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="urn:RecMan.service.livelink.alravia.com/RMGetClassificationChildren", ReplyAction="urn:RecMan.service.livelink.alravia.com/RecordsManagement/RMGetClassifica" +
            "tionChildrenResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject2))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<RMGetClassificationChildrenResponse> RMGetClassificationChildrenAsync(RMGetClassificationChildrenRequest request);
        
        // CODEGEN: Generating message contract since the operation RMGetClassificationInfo is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="urn:RecMan.service.livelink.alravia.com/RMGetClassificationInfo", ReplyAction="urn:RecMan.service.livelink.alravia.com/RecordsManagement/RMGetClassificati" +
            "onInfoResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject2))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<RMGetClassificationInfoResponse> RMGetClassificationInfoAsync(RMGetClassificationInfoRequest request);
        
        // CODEGEN: Generating message contract since the operation RMGetClassificationRoot is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="urn:RecMan.service.livelink.alravia.com/RMGetClassificationRoot", ReplyAction="urn:RecMan.service.livelink.alravia.com/RecordsManagement/RMGetClassificati" +
            "onRootResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject2))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<RMGetClassificationRootResponse> RMGetClassificationRootAsync(RMGetClassificationRootRequest request);
        
        // CODEGEN: Generating message contract since the operation RMGetClassifyInfo is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="urn:RecMan.service.livelink.alravia.com/RMGetClassifyInfo", ReplyAction="urn:RecMan.service.livelink.alravia.com/RecordsManagement/RMGetClassifyInfoRe" +
            "sponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject2))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<RMGetClassifyInfoResponse> RMGetClassifyInfoAsync(RMGetClassifyInfoRequest request);
        
        // CODEGEN: Generating message contract since the operation RMGetClassProvider is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="urn:RecMan.service.livelink.alravia.com/RMGetClassProvider", ReplyAction="urn:RecMan.service.livelink.alravia.com/RecordsManagement/RMGetClassProviderRes" +
            "ponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject2))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<RMGetClassProviderResponse> RMGetClassProviderAsync(RMGetClassProviderRequest request);
        
        // CODEGEN: Generating message contract since the operation RMGetCodes is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="urn:RecMan.service.livelink.alravia.com/RMGetCodes", ReplyAction="urn:RecMan.service.livelink.alravia.com/RecordsManagement/RMGetCodesResponse" +
            "")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject2))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<RMGetCodesResponse> RMGetCodesAsync(RMGetCodesRequest request);
        
        // CODEGEN: Generating message contract since the operation RMGetFieldInfos is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="urn:RecMan.service.livelink.alravia.com/RMGetFieldInfos", ReplyAction="urn:RecMan.service.livelink.alravia.com/RecordsManagement/RMGetFieldInfosRe" +
            "sponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject2))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<RMGetFieldInfosResponse> RMGetFieldInfosAsync(RMGetFieldInfosRequest request);
        
        // CODEGEN: Generating message contract since the operation RMGetHolds is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="urn:RecMan.service.livelink.alravia.com/RMGetHolds", ReplyAction="urn:RecMan.service.livelink.alravia.com/RecordsManagement/RMGetHoldsResponse" +
            "")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject2))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<RMGetHoldsResponse> RMGetHoldsAsync(RMGetHoldsRequest request);
        
        // CODEGEN: Generating message contract since the operation RMGetManagedTypes is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="urn:RecMan.service.livelink.alravia.com/RMGetManagedTypes", ReplyAction="urn:RecMan.service.livelink.alravia.com/RecordsManagement/RMGetManagedTypesR" +
            "esponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject2))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<RMGetManagedTypesResponse> RMGetManagedTypesAsync(RMGetManagedTypesRequest request);
        
        // CODEGEN: Generating message contract since the operation RMGetRSIRetention is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="urn:RecMan.service.livelink.alravia.com/RMGetRSIRetention", ReplyAction="urn:RecMan.service.livelink.alravia.com/RecordsManagement/RMGetRSIRetentionR" +
            "esponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject2))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<RMGetRSIRetentionResponse> RMGetRSIRetentionAsync(RMGetRSIRetentionRequest request);
        
        // CODEGEN: Generating message contract since the operation RMGetXReference is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="urn:RecMan.service.livelink.alravia.com/RMGetXReference", ReplyAction="urn:RecMan.service.livelink.alravia.com/RecordsManagement/RMGetXReferenceResp" +
            "onse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject2))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<RMGetXReferenceResponse> RMGetXReferenceAsync(RMGetXReferenceRequest request);
        
        // CODEGEN: Generating message contract since the operation RMListProvenances is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="urn:RecMan.service.livelink.alravia.com/RMListProvenances", ReplyAction="urn:RecMan.service.livelink.alravia.com/RecordsManagement/RMListProvenancesR" +
            "esponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject2))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<RMListProvenancesResponse> RMListProvenancesAsync(RMListProvenancesRequest request);
        
        // CODEGEN: Generating message contract since the operation RMMarkOfficial is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="urn:RecMan.service.livelink.alravia.com/RMMarkOfficial", ReplyAction="urn:RecMan.service.livelink.alravia.com/RecordsManagement/RMMarkOfficialRespon" +
            "se")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject2))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<RMMarkOfficialResponse> RMMarkOfficialAsync(RMMarkOfficialRequest request);
        
        // CODEGEN: Generating message contract since the operation RMRemoveClassification is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="urn:RecMan.service.livelink.alravia.com/RMRemoveClassification", ReplyAction="urn:RecMan.service.livelink.alravia.com/RecordsManagement/RMRemoveClassi" +
            "ficationResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject2))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<RMRemoveClassificationResponse> RMRemoveClassificationAsync(RMRemoveClassificationRequest request);
        
        // CODEGEN: Generating message contract since the operation RMRemoveHold is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="urn:RecMan.service.livelink.alravia.com/RMRemoveHold", ReplyAction="urn:RecMan.service.livelink.alravia.com/RecordsManagement/RMRemoveHoldResp" +
            "onse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject2))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<RMRemoveHoldResponse> RMRemoveHoldAsync(RMRemoveHoldRequest request);
        
        // CODEGEN: Generating message contract since the operation RMRemoveOfficial is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="urn:RecMan.service.livelink.alravia.com/RMRemoveOfficial", ReplyAction="urn:RecMan.service.livelink.alravia.com/RecordsManagement/RMRemoveOfficialR" +
            "esponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject2))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<RMRemoveOfficialResponse> RMRemoveOfficialAsync(RMRemoveOfficialRequest request);
        
        // CODEGEN: Generating message contract since the operation RMRemoveProvenances is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="urn:RecMan.service.livelink.alravia.com/RMRemoveProvenances", ReplyAction="urn:RecMan.service.livelink.alravia.com/RecordsManagement/RMRemoveProvenancesR" +
            "esponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject2))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<RMRemoveProvenancesResponse> RMRemoveProvenancesAsync(RMRemoveProvenancesRequest request);
        
        // CODEGEN: Generating message contract since the operation RMRemoveXReference is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="urn:RecMan.service.livelink.alravia.com/RMRemoveXReference", ReplyAction="urn:RecMan.service.livelink.alravia.com/RecordsManagement/RMRemoveXReference" +
            "Response")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject2))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<RMRemoveXReferenceResponse> RMRemoveXReferenceAsync(RMRemoveXReferenceRequest request);
    }
}

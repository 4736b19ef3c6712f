namespace WebServices.Cws.DocumentManagement {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="urn:DocMan.service.livelink.alravia.com", ConfigurationName="WebServices.Cws.DocumentManagement.DocumentManagement")]
    internal interface DocumentManagement {
        [System.ServiceModel.OperationContractAttribute(Action="urn:DocMan.service.livelink.alravia.com/PurgeVersions", ReplyAction="urn:DocMan.service.livelink.alravia.com/DocumentManagement/PurgeVersionsResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<PurgeVersionsResponse> PurgeVersionsAsync(PurgeVersionsRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:DocMan.service.livelink.alravia.com/RearrangeNodes", ReplyAction="urn:DocMan.service.livelink.alravia.com/DocumentManagement/RearrangeNodesResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<RearrangeNodesResponse> RearrangeNodesAsync(RearrangeNodesRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:DocMan.service.livelink.alravia.com/RemoveFavorite", ReplyAction="urn:DocMan.service.livelink.alravia.com/DocumentManagement/RemoveFavoriteResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<RemoveFavoriteResponse> RemoveFavoriteAsync(RemoveFavoriteRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:DocMan.service.livelink.alravia.com/RemoveFromCollection", ReplyAction="urn:DocMan.service.livelink.alravia.com/DocumentManagement/RemoveFromCollectionResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<RemoveFromCollectionResponse> RemoveFromCollectionAsync(RemoveFromCollectionRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:DocMan.service.livelink.alravia.com/RemoveNodeRight", ReplyAction="urn:DocMan.service.livelink.alravia.com/DocumentManagement/RemoveNodeRightResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<RemoveNodeRightResponse> RemoveNodeRightAsync(RemoveNodeRightRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:DocMan.service.livelink.alravia.com/RenameNode", ReplyAction="urn:DocMan.service.livelink.alravia.com/DocumentManagement/RenameNodeResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<RenameNodeResponse> RenameNodeAsync(RenameNodeRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:DocMan.service.livelink.alravia.com/RepositionNode", ReplyAction="urn:DocMan.service.livelink.alravia.com/DocumentManagement/RepositionNodeResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<RepositionNodeResponse> RepositionNodeAsync(RepositionNodeRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:DocMan.service.livelink.alravia.com/ReserveNode", ReplyAction="urn:DocMan.service.livelink.alravia.com/DocumentManagement/ReserveNodeResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<ReserveNodeResponse> ReserveNodeAsync(ReserveNodeRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:DocMan.service.livelink.alravia.com/RunReport", ReplyAction="urn:DocMan.service.livelink.alravia.com/DocumentManagement/RunReportResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<RunReportResponse> RunReportAsync(RunReportRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:DocMan.service.livelink.alravia.com/SetCategoryInheritance", ReplyAction="urn:DocMan.service.livelink.alravia.com/DocumentManagement/SetCategoryInheritanceResp" +
            "onse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<SetCategoryInheritanceResponse> SetCategoryInheritanceAsync(SetCategoryInheritanceRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:DocMan.service.livelink.alravia.com/SetNodeMetadata", ReplyAction="urn:DocMan.service.livelink.alravia.com/DocumentManagement/SetNodeMetadataResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<SetNodeMetadataResponse> SetNodeMetadataAsync(SetNodeMetadataRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:DocMan.service.livelink.alravia.com/SetNodeRights", ReplyAction="urn:DocMan.service.livelink.alravia.com/DocumentManagement/SetNodeRightsResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<SetNodeRightsResponse> SetNodeRightsAsync(SetNodeRightsRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:DocMan.service.livelink.alravia.com/UnlockRelease", ReplyAction="urn:DocMan.service.livelink.alravia.com/DocumentManagement/UnlockReleaseResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<UnlockReleaseResponse> UnlockReleaseAsync(UnlockReleaseRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:DocMan.service.livelink.alravia.com/UnlockVersion", ReplyAction="urn:DocMan.service.livelink.alravia.com/DocumentManagement/UnlockVersionResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<UnlockVersionResponse> UnlockVersionAsync(UnlockVersionRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:DocMan.service.livelink.alravia.com/UnreserveNode", ReplyAction="urn:DocMan.service.livelink.alravia.com/DocumentManagement/UnreserveNodeResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<UnreserveNodeResponse> UnreserveNodeAsync(UnreserveNodeRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:DocMan.service.livelink.alravia.com/UpdateCategory", ReplyAction="urn:DocMan.service.livelink.alravia.com/DocumentManagement/UpdateCategoryResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<UpdateCategoryResponse> UpdateCategoryAsync(UpdateCategoryRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:DocMan.service.livelink.alravia.com/UpdateMultilingualMetadata", ReplyAction="urn:DocMan.service.livelink.alravia.com/DocumentManagement/UpdateMultilingualMetadat" +
            "aResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<UpdateMultilingualMetadataResponse> UpdateMultilingualMetadataAsync(UpdateMultilingualMetadataRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:DocMan.service.livelink.alravia.com/UpdateNode", ReplyAction="urn:DocMan.service.livelink.alravia.com/DocumentManagement/UpdateNodeResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<UpdateNodeResponse> UpdateNodeAsync(UpdateNodeRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:DocMan.service.livelink.alravia.com/UpdateNodeRight", ReplyAction="urn:DocMan.service.livelink.alravia.com/DocumentManagement/UpdateNodeRightResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<UpdateNodeRightResponse> UpdateNodeRightAsync(UpdateNodeRightRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:DocMan.service.livelink.alravia.com/UpdateNodeRights", ReplyAction="urn:DocMan.service.livelink.alravia.com/DocumentManagement/UpdateNodeRightsResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<UpdateNodeRightsResponse> UpdateNodeRightsAsync(UpdateNodeRightsRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:DocMan.service.livelink.alravia.com/UpdateNodeRightsContext", ReplyAction="urn:DocMan.service.livelink.alravia.com/DocumentManagement/UpdateNodeRightsContextResp" +
            "onse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<UpdateNodeRightsContextResponse> UpdateNodeRightsContextAsync(UpdateNodeRightsContextRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:DocMan.service.livelink.alravia.com/UpdateVersion", ReplyAction="urn:DocMan.service.livelink.alravia.com/DocumentManagement/UpdateVersionResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<UpdateVersionResponse> UpdateVersionAsync(UpdateVersionRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:DocMan.service.livelink.alravia.com/UpgradeCategoryItems", ReplyAction="urn:DocMan.service.livelink.alravia.com/DocumentManagement/UpgradeCategoryItemsRes" +
            "ponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<UpgradeCategoryItemsResponse> UpgradeCategoryItemsAsync(UpgradeCategoryItemsRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:DocMan.service.livelink.alravia.com/UpgradeCategoryItemsContext", ReplyAction="urn:DocMan.service.livelink.alravia.com/DocumentManagement/UpgradeCategoryItemsCon" +
            "textResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<UpgradeCategoryItemsContextResponse> UpgradeCategoryItemsContextAsync(UpgradeCategoryItemsContextRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:DocMan.service.livelink.alravia.com/GetMultilingualMetadata", ReplyAction="urn:DocMan.service.livelink.alravia.com/DocumentManagement/GetMultilingualMetadataR" +
            "esponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<GetMultilingualMetadataResponse> GetMultilingualMetadataAsync(GetMultilingualMetadataRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:DocMan.service.livelink.alravia.com/GetNode", ReplyAction="urn:DocMan.service.livelink.alravia.com/DocumentManagement/GetNodeResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<GetNodeResponse> GetNodeAsync(GetNodeRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:DocMan.service.livelink.alravia.com/GetNodeAuditRecords", ReplyAction="urn:DocMan.service.livelink.alravia.com/DocumentManagement/GetNodeAuditRecordsRespons" +
            "e")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<GetNodeAuditRecordsResponse> GetNodeAuditRecordsAsync(GetNodeAuditRecordsRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:DocMan.service.livelink.alravia.com/GetNodeByGUID", ReplyAction="urn:DocMan.service.livelink.alravia.com/DocumentManagement/GetNodeByGUIDResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<GetNodeByGUIDResponse> GetNodeByGUIDAsync(GetNodeByGUIDRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:DocMan.service.livelink.alravia.com/GetNodeByName", ReplyAction="urn:DocMan.service.livelink.alravia.com/DocumentManagement/GetNodeByNameResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<GetNodeByNameResponse> GetNodeByNameAsync(GetNodeByNameRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:DocMan.service.livelink.alravia.com/GetNodeByNickname", ReplyAction="urn:DocMan.service.livelink.alravia.com/DocumentManagement/GetNodeByNicknameResponse" +
            "")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<GetNodeByNicknameResponse> GetNodeByNicknameAsync(GetNodeByNicknameRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:DocMan.service.livelink.alravia.com/GetNodeByPath", ReplyAction="urn:DocMan.service.livelink.alravia.com/DocumentManagement/GetNodeByPathResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<GetNodeByPathResponse> GetNodeByPathAsync(GetNodeByPathRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:DocMan.service.livelink.alravia.com/GetNodeGUID", ReplyAction="urn:DocMan.service.livelink.alravia.com/DocumentManagement/GetNodeGUIDResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<GetNodeGUIDResponse> GetNodeGUIDAsync(GetNodeGUIDRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:DocMan.service.livelink.alravia.com/GetNodeRights", ReplyAction="urn:DocMan.service.livelink.alravia.com/DocumentManagement/GetNodeRightsResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<GetNodeRightsResponse> GetNodeRightsAsync(GetNodeRightsRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:DocMan.service.livelink.alravia.com/GetNodes", ReplyAction="urn:DocMan.service.livelink.alravia.com/DocumentManagement/GetNodesResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<GetNodesResponse> GetNodesAsync(GetNodesRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:DocMan.service.livelink.alravia.com/GetNodesByNickname", ReplyAction="urn:DocMan.service.livelink.alravia.com/DocumentManagement/GetNodesByNicknameRes" +
            "ponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<GetNodesByNicknameResponse> GetNodesByNicknameAsync(GetNodesByNicknameRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:DocMan.service.livelink.alravia.com/GetNodesInContainer", ReplyAction="urn:DocMan.service.livelink.alravia.com/DocumentManagement/GetNodesInContainerRes" +
            "ponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<GetNodesInContainerResponse> GetNodesInContainerAsync(GetNodesInContainerRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:DocMan.service.livelink.alravia.com/GetNodeTemplate", ReplyAction="urn:DocMan.service.livelink.alravia.com/DocumentManagement/GetNodeTemplateResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<GetNodeTemplateResponse> GetNodeTemplateAsync(GetNodeTemplateRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:DocMan.service.livelink.alravia.com/GetNodeTypes", ReplyAction="urn:DocMan.service.livelink.alravia.com/DocumentManagement/GetNodeTypesResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<GetNodeTypesResponse> GetNodeTypesAsync(GetNodeTypesRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:DocMan.service.livelink.alravia.com/GetPagedNodeAuditData", ReplyAction="urn:DocMan.service.livelink.alravia.com/DocumentManagement/GetPagedNodeAuditDataRespon" +
            "se")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<GetPagedNodeAuditDataResponse> GetPagedNodeAuditDataAsync(GetPagedNodeAuditDataRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:DocMan.service.livelink.alravia.com/GetRelease", ReplyAction="urn:DocMan.service.livelink.alravia.com/DocumentManagement/GetReleaseResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<GetReleaseResponse> GetReleaseAsync(GetReleaseRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:DocMan.service.livelink.alravia.com/GetRenditionContents", ReplyAction="urn:DocMan.service.livelink.alravia.com/DocumentManagement/GetRenditionContentsRespon" +
            "se")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<GetRenditionContentsResponse> GetRenditionContentsAsync(GetRenditionContentsRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:DocMan.service.livelink.alravia.com/GetRenditionContentsContext", ReplyAction="urn:DocMan.service.livelink.alravia.com/DocumentManagement/GetRenditionContentsCon" +
            "textResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<GetRenditionContentsContextResponse> GetRenditionContentsContextAsync(GetRenditionContentsContextRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:DocMan.service.livelink.alravia.com/GetRootNode", ReplyAction="urn:DocMan.service.livelink.alravia.com/DocumentManagement/GetRootNodeResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<GetRootNodeResponse> GetRootNodeAsync(GetRootNodeRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:DocMan.service.livelink.alravia.com/GetRootNodeTypes", ReplyAction="urn:DocMan.service.livelink.alravia.com/DocumentManagement/GetRootNodeTypesRespons" +
            "e")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<GetRootNodeTypesResponse> GetRootNodeTypesAsync(GetRootNodeTypesRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:DocMan.service.livelink.alravia.com/GetVersion", ReplyAction="urn:DocMan.service.livelink.alravia.com/DocumentManagement/GetVersionResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<GetVersionResponse> GetVersionAsync(GetVersionRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:DocMan.service.livelink.alravia.com/GetVersionByGUID", ReplyAction="urn:DocMan.service.livelink.alravia.com/DocumentManagement/GetVersionByGUIDResponse" +
            "")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<GetVersionByGUIDResponse> GetVersionByGUIDAsync(GetVersionByGUIDRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:DocMan.service.livelink.alravia.com/GetVersionContents", ReplyAction="urn:DocMan.service.livelink.alravia.com/DocumentManagement/GetVersionContentsResp" +
            "onse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<GetVersionContentsResponse> GetVersionContentsAsync(GetVersionContentsRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:DocMan.service.livelink.alravia.com/GetVersionContentsContext", ReplyAction="urn:DocMan.service.livelink.alravia.com/DocumentManagement/GetVersionContentsCon" +
            "textResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<GetVersionContentsContextResponse> GetVersionContentsContextAsync(GetVersionContentsContextRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:DocMan.service.livelink.alravia.com/GetVersionGUID", ReplyAction="urn:DocMan.service.livelink.alravia.com/DocumentManagement/GetVersionGUIDResponse" +
            "")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<GetVersionGUIDResponse> GetVersionGUIDAsync(GetVersionGUIDRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:DocMan.service.livelink.alravia.com/ListNodes", ReplyAction="urn:DocMan.service.livelink.alravia.com/DocumentManagement/ListNodesResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<ListNodesResponse> ListNodesAsync(ListNodesRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:DocMan.service.livelink.alravia.com/ListNodesByName", ReplyAction="urn:DocMan.service.livelink.alravia.com/DocumentManagement/ListNodesByNameRespo" +
            "nse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<ListNodesByNameResponse> ListNodesByNameAsync(ListNodesByNameRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:DocMan.service.livelink.alravia.com/ListNodesByPage", ReplyAction="urn:DocMan.service.livelink.alravia.com/DocumentManagement/ListNodesByPageResp" +
            "onse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<ListNodesByPageResponse> ListNodesByPageAsync(ListNodesByPageRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:DocMan.service.livelink.alravia.com/ListNodesByPageAndName", ReplyAction="urn:DocMan.service.livelink.alravia.com/DocumentManagement/ListNodesByPageAndNam" +
            "eResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<ListNodesByPageAndNameResponse> ListNodesByPageAndNameAsync(ListNodesByPageAndNameRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:DocMan.service.livelink.alravia.com/ListReferences", ReplyAction="urn:DocMan.service.livelink.alravia.com/DocumentManagement/ListReferencesResponse" +
            "")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<ListReferencesResponse> ListReferencesAsync(ListReferencesRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:DocMan.service.livelink.alravia.com/ListReleases", ReplyAction="urn:DocMan.service.livelink.alravia.com/DocumentManagement/ListReleasesResponse" +
            "")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<ListReleasesResponse> ListReleasesAsync(ListReleasesRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:DocMan.service.livelink.alravia.com/ListRenditions", ReplyAction="urn:DocMan.service.livelink.alravia.com/DocumentManagement/ListRenditionsRespon" +
            "se")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<ListRenditionsResponse> ListRenditionsAsync(ListRenditionsRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:DocMan.service.livelink.alravia.com/LockRelease", ReplyAction="urn:DocMan.service.livelink.alravia.com/DocumentManagement/LockReleaseResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<LockReleaseResponse> LockReleaseAsync(LockReleaseRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:DocMan.service.livelink.alravia.com/LockVersion", ReplyAction="urn:DocMan.service.livelink.alravia.com/DocumentManagement/LockVersionResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<LockVersionResponse> LockVersionAsync(LockVersionRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:DocMan.service.livelink.alravia.com/MoveNode", ReplyAction="urn:DocMan.service.livelink.alravia.com/DocumentManagement/MoveNodeResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<MoveNodeResponse> MoveNodeAsync(MoveNodeRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:DocMan.service.livelink.alravia.com/PromoteVersion", ReplyAction="urn:DocMan.service.livelink.alravia.com/DocumentManagement/PromoteVersionResponse" +
            "")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<PromoteVersionResponse> PromoteVersionAsync(PromoteVersionRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:DocMan.service.livelink.alravia.com/AddFavorite", ReplyAction="urn:DocMan.service.livelink.alravia.com/DocumentManagement/AddFavoriteResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<AddFavoriteResponse> AddFavoriteAsync(AddFavoriteRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:DocMan.service.livelink.alravia.com/AddMajorVersion", ReplyAction="urn:DocMan.service.livelink.alravia.com/DocumentManagement/AddMajorVersionResponse" +
            "")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<AddMajorVersionResponse> AddMajorVersionAsync(AddMajorVersionRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:DocMan.service.livelink.alravia.com/AddMajorVersionContext", ReplyAction="urn:DocMan.service.livelink.alravia.com/DocumentManagement/AddMajorVersionContextRes" +
            "ponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<AddMajorVersionContextResponse> AddMajorVersionContextAsync(AddMajorVersionContextRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:DocMan.service.livelink.alravia.com/AddNodeRight", ReplyAction="urn:DocMan.service.livelink.alravia.com/DocumentManagement/AddNodeRightResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<AddNodeRightResponse> AddNodeRightAsync(AddNodeRightRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:DocMan.service.livelink.alravia.com/AddToCollection", ReplyAction="urn:DocMan.service.livelink.alravia.com/DocumentManagement/AddToCollectionResponse" +
            "")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<AddToCollectionResponse> AddToCollectionAsync(AddToCollectionRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:DocMan.service.livelink.alravia.com/AddVersion", ReplyAction="urn:DocMan.service.livelink.alravia.com/DocumentManagement/AddVersionResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<AddVersionResponse> AddVersionAsync(AddVersionRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:DocMan.service.livelink.alravia.com/AddVersionContext", ReplyAction="urn:DocMan.service.livelink.alravia.com/DocumentManagement/AddVersionContextResp" +
            "onse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<AddVersionContextResponse> AddVersionContextAsync(AddVersionContextRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:DocMan.service.livelink.alravia.com/CopyNode", ReplyAction="urn:DocMan.service.livelink.alravia.com/DocumentManagement/CopyNodeResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<CopyNodeResponse> CopyNodeAsync(CopyNodeRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:DocMan.service.livelink.alravia.com/CreateCategory", ReplyAction="urn:DocMan.service.livelink.alravia.com/DocumentManagement/CreateCategoryResponse" +
            "")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<CreateCategoryResponse> CreateCategoryAsync(CreateCategoryRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:DocMan.service.livelink.alravia.com/CreateDocument", ReplyAction="urn:DocMan.service.livelink.alravia.com/DocumentManagement/CreateDocumentResponse" +
            "")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<CreateDocumentResponse> CreateDocumentAsync(CreateDocumentRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:DocMan.service.livelink.alravia.com/CreateDocumentContext", ReplyAction="urn:DocMan.service.livelink.alravia.com/DocumentManagement/CreateDocumentContextRespo" +
            "nse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<CreateDocumentContextResponse> CreateDocumentContextAsync(CreateDocumentContextRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:DocMan.service.livelink.alravia.com/CreateFolder", ReplyAction="urn:DocMan.service.livelink.alravia.com/DocumentManagement/CreateFolderResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<CreateFolderResponse> CreateFolderAsync(CreateFolderRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:DocMan.service.livelink.alravia.com/CreateNode", ReplyAction="urn:DocMan.service.livelink.alravia.com/DocumentManagement/CreateNodeResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<CreateNodeResponse> CreateNodeAsync(CreateNodeRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:DocMan.service.livelink.alravia.com/CreateNodeAndVersion", ReplyAction="urn:DocMan.service.livelink.alravia.com/DocumentManagement/CreateNodeAndVersionRes" +
            "ponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<CreateNodeAndVersionResponse> CreateNodeAndVersionAsync(CreateNodeAndVersionRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:DocMan.service.livelink.alravia.com/CreateNodeAndVersionContext", ReplyAction="urn:DocMan.service.livelink.alravia.com/DocumentManagement/CreateNodeAndVersionCon" +
            "textResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<CreateNodeAndVersionContextResponse> CreateNodeAndVersionContextAsync(CreateNodeAndVersionContextRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:DocMan.service.livelink.alravia.com/CreateRelease", ReplyAction="urn:DocMan.service.livelink.alravia.com/DocumentManagement/CreateReleaseResponse" +
            "")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<CreateReleaseResponse> CreateReleaseAsync(CreateReleaseRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:DocMan.service.livelink.alravia.com/CreateRendition", ReplyAction="urn:DocMan.service.livelink.alravia.com/DocumentManagement/CreateRenditionResponse" +
            "")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<CreateRenditionResponse> CreateRenditionAsync(CreateRenditionRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:DocMan.service.livelink.alravia.com/CreateRenditionContext", ReplyAction="urn:DocMan.service.livelink.alravia.com/DocumentManagement/CreateRenditionContex" +
            "tResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<CreateRenditionContextResponse> CreateRenditionContextAsync(CreateRenditionContextRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:DocMan.service.livelink.alravia.com/CreateShortcut", ReplyAction="urn:DocMan.service.livelink.alravia.com/DocumentManagement/CreateShortcutResponse" +
            "")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<CreateShortcutResponse> CreateShortcutAsync(CreateShortcutRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:DocMan.service.livelink.alravia.com/CreateSimpleDocument", ReplyAction="urn:DocMan.service.livelink.alravia.com/DocumentManagement/CreateSimpleDocumentRe" +
            "sponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<CreateSimpleDocumentResponse> CreateSimpleDocumentAsync(CreateSimpleDocumentRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:DocMan.service.livelink.alravia.com/CreateSimpleDocumentContext", ReplyAction="urn:DocMan.service.livelink.alravia.com/DocumentManagement/CreateSimpleDocumentCo" +
            "ntextResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<CreateSimpleDocumentContextResponse> CreateSimpleDocumentContextAsync(CreateSimpleDocumentContextRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:DocMan.service.livelink.alravia.com/CreateSimpleFolder", ReplyAction="urn:DocMan.service.livelink.alravia.com/DocumentManagement/CreateSimpleFolderRes" +
            "ponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<CreateSimpleFolderResponse> CreateSimpleFolderAsync(CreateSimpleFolderRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:DocMan.service.livelink.alravia.com/CreateURL", ReplyAction="urn:DocMan.service.livelink.alravia.com/DocumentManagement/CreateURLResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<CreateURLResponse> CreateURLAsync(CreateURLRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:DocMan.service.livelink.alravia.com/DeleteNode", ReplyAction="urn:DocMan.service.livelink.alravia.com/DocumentManagement/DeleteNodeResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<DeleteNodeResponse> DeleteNodeAsync(DeleteNodeRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:DocMan.service.livelink.alravia.com/DeleteRelease", ReplyAction="urn:DocMan.service.livelink.alravia.com/DocumentManagement/DeleteReleaseResponse" +
            "")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<DeleteReleaseResponse> DeleteReleaseAsync(DeleteReleaseRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:DocMan.service.livelink.alravia.com/DeleteRendition", ReplyAction="urn:DocMan.service.livelink.alravia.com/DocumentManagement/DeleteRenditionResponse" +
            "")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<DeleteRenditionResponse> DeleteRenditionAsync(DeleteRenditionRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:DocMan.service.livelink.alravia.com/DeleteVersion", ReplyAction="urn:DocMan.service.livelink.alravia.com/DocumentManagement/DeleteVersionResponse" +
            "")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<DeleteVersionResponse> DeleteVersionAsync(DeleteVersionRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:DocMan.service.livelink.alravia.com/GetAllFavorites", ReplyAction="urn:DocMan.service.livelink.alravia.com/DocumentManagement/GetAllFavoritesResponse" +
            "")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<GetAllFavoritesResponse> GetAllFavoritesAsync(GetAllFavoritesRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:DocMan.service.livelink.alravia.com/GetAllMultilingualMetadata", ReplyAction="urn:DocMan.service.livelink.alravia.com/DocumentManagement/GetAllMultilingualMeta" +
            "dataResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<GetAllMultilingualMetadataResponse> GetAllMultilingualMetadataAsync(GetAllMultilingualMetadataRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:DocMan.service.livelink.alravia.com/GetAttributeGroupDefinition", ReplyAction="urn:DocMan.service.livelink.alravia.com/DocumentManagement/GetAttributeGroupDefi" +
            "nitionResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<GetAttributeGroupDefinitionResponse> GetAttributeGroupDefinitionAsync(GetAttributeGroupDefinitionRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:DocMan.service.livelink.alravia.com/GetAttributeGroupTemplate", ReplyAction="urn:DocMan.service.livelink.alravia.com/DocumentManagement/GetAttributeGroupTemp" +
            "lateResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<GetAttributeGroupTemplateResponse> GetAttributeGroupTemplateAsync(GetAttributeGroupTemplateRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:DocMan.service.livelink.alravia.com/GetCategoryDefinition", ReplyAction="urn:DocMan.service.livelink.alravia.com/DocumentManagement/GetCategoryDefinitio" +
            "nResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<GetCategoryDefinitionResponse> GetCategoryDefinitionAsync(GetCategoryDefinitionRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:DocMan.service.livelink.alravia.com/GetCategoryDefinitions", ReplyAction="urn:DocMan.service.livelink.alravia.com/DocumentManagement/GetCategoryDefinit" +
            "ionsResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<GetCategoryDefinitionsResponse> GetCategoryDefinitionsAsync(GetCategoryDefinitionsRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:DocMan.service.livelink.alravia.com/GetCategoryInheritance", ReplyAction="urn:DocMan.service.livelink.alravia.com/DocumentManagement/GetCategoryInherit" +
            "anceResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<GetCategoryInheritanceResponse> GetCategoryInheritanceAsync(GetCategoryInheritanceRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:DocMan.service.livelink.alravia.com/GetCategoryTemplate", ReplyAction="urn:DocMan.service.livelink.alravia.com/DocumentManagement/GetCategoryTemplate" +
            "Response")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<GetCategoryTemplateResponse> GetCategoryTemplateAsync(GetCategoryTemplateRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:DocMan.service.livelink.alravia.com/GetMetadataLanguages", ReplyAction="urn:DocMan.service.livelink.alravia.com/DocumentManagement/GetMetadataLanguages" +
            "Response")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<GetMetadataLanguagesResponse> GetMetadataLanguagesAsync(GetMetadataLanguagesRequest request);
    }
}

namespace WebServices.Cws.DocumentManagement
{
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="UnlockReleaseResponse", WrapperNamespace="urn:DocMan.service.livelink.alravia.com", IsWrapped=true)]
    internal partial class UnlockReleaseResponse
    {
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public WebServices.Cws.DocumentManagement.OTAuthentication OTAuthentication;
        public UnlockReleaseResponse()
        {
        }
        public UnlockReleaseResponse(WebServices.Cws.DocumentManagement.OTAuthentication OTAuthentication)
        {
            this.OTAuthentication = OTAuthentication;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="UnlockVersion", WrapperNamespace="urn:DocMan.service.livelink.alravia.com", IsWrapped=true)]
    internal partial class UnlockVersionRequest
    {
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public WebServices.Cws.DocumentManagement.OTAuthentication OTAuthentication;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:DocMan.service.livelink.alravia.com", Order=0)]
        public long ID;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:DocMan.service.livelink.alravia.com", Order=1)]
        public long versionNum;
        public UnlockVersionRequest()
        {
        }
        public UnlockVersionRequest(WebServices.Cws.DocumentManagement.OTAuthentication OTAuthentication, long ID, long versionNum)
        {
            this.OTAuthentication = OTAuthentication;
            this.ID = ID;
            this.versionNum = versionNum;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="UnlockVersionResponse", WrapperNamespace="urn:DocMan.service.livelink.alravia.com", IsWrapped=true)]
    internal partial class UnlockVersionResponse
    {
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public WebServices.Cws.DocumentManagement.OTAuthentication OTAuthentication;
        public UnlockVersionResponse()
        {
        }
        public UnlockVersionResponse(WebServices.Cws.DocumentManagement.OTAuthentication OTAuthentication)
        {
            this.OTAuthentication = OTAuthentication;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="UnreserveNode", WrapperNamespace="urn:DocMan.service.livelink.alravia.com", IsWrapped=true)]
    internal partial class UnreserveNodeRequest
    {
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public WebServices.Cws.DocumentManagement.OTAuthentication OTAuthentication;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:DocMan.service.livelink.alravia.com", Order=0)]
        public long ID;
        public UnreserveNodeRequest()
        {
        }
        public UnreserveNodeRequest(WebServices.Cws.DocumentManagement.OTAuthentication OTAuthentication, long ID)
        {
            this.OTAuthentication = OTAuthentication;
            this.ID = ID;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="UnreserveNodeResponse", WrapperNamespace="urn:DocMan.service.livelink.alravia.com", IsWrapped=true)]
    internal partial class UnreserveNodeResponse
    {
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public WebServices.Cws.DocumentManagement.OTAuthentication OTAuthentication;
        public UnreserveNodeResponse()
        {
        }
        public UnreserveNodeResponse(WebServices.Cws.DocumentManagement.OTAuthentication OTAuthentication)
        {
            this.OTAuthentication = OTAuthentication;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="UpdateCategory", WrapperNamespace="urn:DocMan.service.livelink.alravia.com", IsWrapped=true)]
    internal partial class UpdateCategoryRequest
    {
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public WebServices.Cws.DocumentManagement.OTAuthentication OTAuthentication;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:DocMan.service.livelink.alravia.com", Order=0)]
        public long categoryID;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:DocMan.service.livelink.alravia.com", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute("attributes", IsNullable=true)]
        public WebServices.Cws.DocumentManagement.Attribute[] attributes;
        public UpdateCategoryRequest()
        {
        }
        public UpdateCategoryRequest(WebServices.Cws.DocumentManagement.OTAuthentication OTAuthentication, long categoryID, WebServices.Cws.DocumentManagement.Attribute[] attributes)
        {
            this.OTAuthentication = OTAuthentication;
            this.categoryID = categoryID;
            this.attributes = attributes;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="UpdateCategoryResponse", WrapperNamespace="urn:DocMan.service.livelink.alravia.com", IsWrapped=true)]
    internal partial class UpdateCategoryResponse
    {
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public WebServices.Cws.DocumentManagement.OTAuthentication OTAuthentication;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:DocMan.service.livelink.alravia.com", Order=0)]
        public WebServices.Cws.DocumentManagement.AttributeGroupDefinition UpdateCategoryResult;
        public UpdateCategoryResponse()
        {
        }
        public UpdateCategoryResponse(WebServices.Cws.DocumentManagement.OTAuthentication OTAuthentication, WebServices.Cws.DocumentManagement.AttributeGroupDefinition UpdateCategoryResult)
        {
            this.OTAuthentication = OTAuthentication;
            this.UpdateCategoryResult = UpdateCategoryResult;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="UpdateMultilingualMetadata", WrapperNamespace="urn:DocMan.service.livelink.alravia.com", IsWrapped=true)]
    internal partial class UpdateMultilingualMetadataRequest
    {
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public WebServices.Cws.DocumentManagement.OTAuthentication OTAuthentication;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:DocMan.service.livelink.alravia.com", Order=0)]
        public long nodeID;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:DocMan.service.livelink.alravia.com", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute("metadata", IsNullable=true)]
        public WebServices.Cws.DocumentManagement.MultilingualMetadata[] metadata;
        public UpdateMultilingualMetadataRequest()
        {
        }
        public UpdateMultilingualMetadataRequest(WebServices.Cws.DocumentManagement.OTAuthentication OTAuthentication, long nodeID, WebServices.Cws.DocumentManagement.MultilingualMetadata[] metadata)
        {
            this.OTAuthentication = OTAuthentication;
            this.nodeID = nodeID;
            this.metadata = metadata;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="UpdateMultilingualMetadataResponse", WrapperNamespace="urn:DocMan.service.livelink.alravia.com", IsWrapped=true)]
    internal partial class UpdateMultilingualMetadataResponse
    {
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public WebServices.Cws.DocumentManagement.OTAuthentication OTAuthentication;
        public UpdateMultilingualMetadataResponse()
        {
        }
        public UpdateMultilingualMetadataResponse(WebServices.Cws.DocumentManagement.OTAuthentication OTAuthentication)
        {
            this.OTAuthentication = OTAuthentication;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="UpdateNode", WrapperNamespace="urn:DocMan.service.livelink.alravia.com", IsWrapped=true)]
    internal partial class UpdateNodeRequest
    {
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public WebServices.Cws.DocumentManagement.OTAuthentication OTAuthentication;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:DocMan.service.livelink.alravia.com", Order=0)]
        public Node node;
        public UpdateNodeRequest()
        {
        }
        public UpdateNodeRequest(WebServices.Cws.DocumentManagement.OTAuthentication OTAuthentication, Node node)
        {
            this.OTAuthentication = OTAuthentication;
            this.node = node;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="UpdateNodeResponse", WrapperNamespace="urn:DocMan.service.livelink.alravia.com", IsWrapped=true)]
    internal partial class UpdateNodeResponse
    {
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public WebServices.Cws.DocumentManagement.OTAuthentication OTAuthentication;
        public UpdateNodeResponse()
        {
        }
        public UpdateNodeResponse(WebServices.Cws.DocumentManagement.OTAuthentication OTAuthentication)
        {
            this.OTAuthentication = OTAuthentication;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="UpdateNodeRight", WrapperNamespace="urn:DocMan.service.livelink.alravia.com", IsWrapped=true)]
    internal partial class UpdateNodeRightRequest
    {
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public WebServices.Cws.DocumentManagement.OTAuthentication OTAuthentication;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:DocMan.service.livelink.alravia.com", Order=0)]
        public long ID;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:DocMan.service.livelink.alravia.com", Order=1)]
        public WebServices.Cws.DocumentManagement.NodeRight nodeRight;
        public UpdateNodeRightRequest()
        {
        }
        public UpdateNodeRightRequest(WebServices.Cws.DocumentManagement.OTAuthentication OTAuthentication, long ID, WebServices.Cws.DocumentManagement.NodeRight nodeRight)
        {
            this.OTAuthentication = OTAuthentication;
            this.ID = ID;
            this.nodeRight = nodeRight;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="UpdateNodeRightResponse", WrapperNamespace="urn:DocMan.service.livelink.alravia.com", IsWrapped=true)]
    internal partial class UpdateNodeRightResponse
    {
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public WebServices.Cws.DocumentManagement.OTAuthentication OTAuthentication;
        public UpdateNodeRightResponse()
        {
        }
        public UpdateNodeRightResponse(WebServices.Cws.DocumentManagement.OTAuthentication OTAuthentication)
        {
            this.OTAuthentication = OTAuthentication;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="UpdateNodeRights", WrapperNamespace="urn:DocMan.service.livelink.alravia.com", IsWrapped=true)]
    internal partial class UpdateNodeRightsRequest
    {
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public WebServices.Cws.DocumentManagement.OTAuthentication OTAuthentication;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:DocMan.service.livelink.alravia.com", Order=0)]
        public WebServices.Cws.DocumentManagement.ChunkedOperationContext context;
        public UpdateNodeRightsRequest()
        {
        }
        public UpdateNodeRightsRequest(WebServices.Cws.DocumentManagement.OTAuthentication OTAuthentication, WebServices.Cws.DocumentManagement.ChunkedOperationContext context)
        {
            this.OTAuthentication = OTAuthentication;
            this.context = context;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="UpdateNodeRightsResponse", WrapperNamespace="urn:DocMan.service.livelink.alravia.com", IsWrapped=true)]
    internal partial class UpdateNodeRightsResponse
    {
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public WebServices.Cws.DocumentManagement.OTAuthentication OTAuthentication;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:DocMan.service.livelink.alravia.com", Order=0)]
        public WebServices.Cws.DocumentManagement.NodeRightUpdateInfo UpdateNodeRightsResult;
        public UpdateNodeRightsResponse()
        {
        }
        public UpdateNodeRightsResponse(WebServices.Cws.DocumentManagement.OTAuthentication OTAuthentication, WebServices.Cws.DocumentManagement.NodeRightUpdateInfo UpdateNodeRightsResult)
        {
            this.OTAuthentication = OTAuthentication;
            this.UpdateNodeRightsResult = UpdateNodeRightsResult;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="UpdateNodeRightsContext", WrapperNamespace="urn:DocMan.service.livelink.alravia.com", IsWrapped=true)]
    internal partial class UpdateNodeRightsContextRequest
    {
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public WebServices.Cws.DocumentManagement.OTAuthentication OTAuthentication;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:DocMan.service.livelink.alravia.com", Order=0)]
        public long nodeID;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:DocMan.service.livelink.alravia.com", Order=1)]
        public WebServices.Cws.DocumentManagement.RightOperation operation;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:DocMan.service.livelink.alravia.com", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute("rights", IsNullable=true)]
        public WebServices.Cws.DocumentManagement.NodeRight[] rights;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:DocMan.service.livelink.alravia.com", Order=3)]
        public WebServices.Cws.DocumentManagement.RightPropagation propagation;
        public UpdateNodeRightsContextRequest()
        {
        }
        public UpdateNodeRightsContextRequest(WebServices.Cws.DocumentManagement.OTAuthentication OTAuthentication, long nodeID, WebServices.Cws.DocumentManagement.RightOperation operation, WebServices.Cws.DocumentManagement.NodeRight[] rights, WebServices.Cws.DocumentManagement.RightPropagation propagation)
        {
            this.OTAuthentication = OTAuthentication;
            this.nodeID = nodeID;
            this.operation = operation;
            this.rights = rights;
            this.propagation = propagation;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="UpdateNodeRightsContextResponse", WrapperNamespace="urn:DocMan.service.livelink.alravia.com", IsWrapped=true)]
    internal partial class UpdateNodeRightsContextResponse
    {
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public WebServices.Cws.DocumentManagement.OTAuthentication OTAuthentication;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:DocMan.service.livelink.alravia.com", Order=0)]
        public WebServices.Cws.DocumentManagement.ChunkedOperationContext UpdateNodeRightsContextResult;
        public UpdateNodeRightsContextResponse()
        {
        }
        public UpdateNodeRightsContextResponse(WebServices.Cws.DocumentManagement.OTAuthentication OTAuthentication, WebServices.Cws.DocumentManagement.ChunkedOperationContext UpdateNodeRightsContextResult)
        {
            this.OTAuthentication = OTAuthentication;
            this.UpdateNodeRightsContextResult = UpdateNodeRightsContextResult;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="UpdateVersion", WrapperNamespace="urn:DocMan.service.livelink.alravia.com", IsWrapped=true)]
    internal partial class UpdateVersionRequest
    {
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public WebServices.Cws.DocumentManagement.OTAuthentication OTAuthentication;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:DocMan.service.livelink.alravia.com", Order=0)]
        public WebServices.Cws.DocumentManagement.Version version;
        public UpdateVersionRequest()
        {
        }
        public UpdateVersionRequest(WebServices.Cws.DocumentManagement.OTAuthentication OTAuthentication, WebServices.Cws.DocumentManagement.Version version)
        {
            this.OTAuthentication = OTAuthentication;
            this.version = version;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="UpdateVersionResponse", WrapperNamespace="urn:DocMan.service.livelink.alravia.com", IsWrapped=true)]
    internal partial class UpdateVersionResponse
    {
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public WebServices.Cws.DocumentManagement.OTAuthentication OTAuthentication;
        public UpdateVersionResponse()
        {
        }
        public UpdateVersionResponse(WebServices.Cws.DocumentManagement.OTAuthentication OTAuthentication)
        {
            this.OTAuthentication = OTAuthentication;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="UpgradeCategoryItems", WrapperNamespace="urn:DocMan.service.livelink.alravia.com", IsWrapped=true)]
    internal partial class UpgradeCategoryItemsRequest
    {
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public WebServices.Cws.DocumentManagement.OTAuthentication OTAuthentication;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:DocMan.service.livelink.alravia.com", Order=0)]
        public WebServices.Cws.DocumentManagement.ChunkedOperationContext context;
        public UpgradeCategoryItemsRequest()
        {
        }
        public UpgradeCategoryItemsRequest(WebServices.Cws.DocumentManagement.OTAuthentication OTAuthentication, WebServices.Cws.DocumentManagement.ChunkedOperationContext context)
        {
            this.OTAuthentication = OTAuthentication;
            this.context = context;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="UpgradeCategoryItemsResponse", WrapperNamespace="urn:DocMan.service.livelink.alravia.com", IsWrapped=true)]
    internal partial class UpgradeCategoryItemsResponse
    {
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public WebServices.Cws.DocumentManagement.OTAuthentication OTAuthentication;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:DocMan.service.livelink.alravia.com", Order=0)]
        public WebServices.Cws.DocumentManagement.CategoryItemsUpgradeInfo UpgradeCategoryItemsResult;
        public UpgradeCategoryItemsResponse()
        {
        }
        public UpgradeCategoryItemsResponse(WebServices.Cws.DocumentManagement.OTAuthentication OTAuthentication, WebServices.Cws.DocumentManagement.CategoryItemsUpgradeInfo UpgradeCategoryItemsResult)
        {
            this.OTAuthentication = OTAuthentication;
            this.UpgradeCategoryItemsResult = UpgradeCategoryItemsResult;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="UpgradeCategoryItemsContext", WrapperNamespace="urn:DocMan.service.livelink.alravia.com", IsWrapped=true)]
    internal partial class UpgradeCategoryItemsContextRequest
    {
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public WebServices.Cws.DocumentManagement.OTAuthentication OTAuthentication;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:DocMan.service.livelink.alravia.com", Order=0)]
        public long categoryID;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:DocMan.service.livelink.alravia.com", Order=1)]
        public long version;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:DocMan.service.livelink.alravia.com", Order=2)]
        public bool addVersion;
        public UpgradeCategoryItemsContextRequest()
        {
        }
        public UpgradeCategoryItemsContextRequest(WebServices.Cws.DocumentManagement.OTAuthentication OTAuthentication, long categoryID, long version, bool addVersion)
        {
            this.OTAuthentication = OTAuthentication;
            this.categoryID = categoryID;
            this.version = version;
            this.addVersion = addVersion;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="UpgradeCategoryItemsContextResponse", WrapperNamespace="urn:DocMan.service.livelink.alravia.com", IsWrapped=true)]
    internal partial class UpgradeCategoryItemsContextResponse
    {
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public WebServices.Cws.DocumentManagement.OTAuthentication OTAuthentication;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:DocMan.service.livelink.alravia.com", Order=0)]
        public WebServices.Cws.DocumentManagement.ChunkedOperationContext UpgradeCategoryItemsContextResult;
        public UpgradeCategoryItemsContextResponse()
        {
        }
        public UpgradeCategoryItemsContextResponse(WebServices.Cws.DocumentManagement.OTAuthentication OTAuthentication, WebServices.Cws.DocumentManagement.ChunkedOperationContext UpgradeCategoryItemsContextResult)
        {
            this.OTAuthentication = OTAuthentication;
            this.UpgradeCategoryItemsContextResult = UpgradeCategoryItemsContextResult;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetMultilingualMetadata", WrapperNamespace="urn:DocMan.service.livelink.alravia.com", IsWrapped=true)]
    internal partial class GetMultilingualMetadataRequest
    {
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public WebServices.Cws.DocumentManagement.OTAuthentication OTAuthentication;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:DocMan.service.livelink.alravia.com", Order=0)]
        public long nodeID;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:DocMan.service.livelink.alravia.com", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute("languageCodes", IsNullable=true)]
        public string[] languageCodes;
        public GetMultilingualMetadataRequest()
        {
        }
        public GetMultilingualMetadataRequest(WebServices.Cws.DocumentManagement.OTAuthentication OTAuthentication, long nodeID, string[] languageCodes)
        {
            this.OTAuthentication = OTAuthentication;
            this.nodeID = nodeID;
            this.languageCodes = languageCodes;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetMultilingualMetadataResponse", WrapperNamespace="urn:DocMan.service.livelink.alravia.com", IsWrapped=true)]
    internal partial class GetMultilingualMetadataResponse
    {
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public WebServices.Cws.DocumentManagement.OTAuthentication OTAuthentication;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:DocMan.service.livelink.alravia.com", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("GetMultilingualMetadataResult", IsNullable=true)]
        public WebServices.Cws.DocumentManagement.MultilingualMetadata[] GetMultilingualMetadataResult;
        public GetMultilingualMetadataResponse()
        {
        }
        public GetMultilingualMetadataResponse(WebServices.Cws.DocumentManagement.OTAuthentication OTAuthentication, WebServices.Cws.DocumentManagement.MultilingualMetadata[] GetMultilingualMetadataResult)
        {
            this.OTAuthentication = OTAuthentication;
            this.GetMultilingualMetadataResult = GetMultilingualMetadataResult;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetNode", WrapperNamespace="urn:DocMan.service.livelink.alravia.com", IsWrapped=true)]
    internal partial class GetNodeRequest
    {
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public WebServices.Cws.DocumentManagement.OTAuthentication OTAuthentication;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:DocMan.service.livelink.alravia.com", Order=0)]
        public long ID;
        public GetNodeRequest()
        {
        }
        public GetNodeRequest(WebServices.Cws.DocumentManagement.OTAuthentication OTAuthentication, long ID)
        {
            this.OTAuthentication = OTAuthentication;
            this.ID = ID;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetNodeResponse", WrapperNamespace="urn:DocMan.service.livelink.alravia.com", IsWrapped=true)]
    internal partial class GetNodeResponse
    {
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public WebServices.Cws.DocumentManagement.OTAuthentication OTAuthentication;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:DocMan.service.livelink.alravia.com", Order=0)]
        public WebServices.Cws.DocumentManagement.Node GetNodeResult;
        public GetNodeResponse()
        {
        }
        public GetNodeResponse(WebServices.Cws.DocumentManagement.OTAuthentication OTAuthentication, WebServices.Cws.DocumentManagement.Node GetNodeResult)
        {
            this.OTAuthentication = OTAuthentication;
            this.GetNodeResult = GetNodeResult;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetNodeAuditRecords", WrapperNamespace="urn:DocMan.service.livelink.alravia.com", IsWrapped=true)]
    internal partial class GetNodeAuditRecordsRequest
    {
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public WebServices.Cws.DocumentManagement.OTAuthentication OTAuthentication;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:DocMan.service.livelink.alravia.com", Order=0)]
        public long ID;
        public GetNodeAuditRecordsRequest()
        {
        }
        public GetNodeAuditRecordsRequest(WebServices.Cws.DocumentManagement.OTAuthentication OTAuthentication, long ID)
        {
            this.OTAuthentication = OTAuthentication;
            this.ID = ID;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetNodeAuditRecordsResponse", WrapperNamespace="urn:DocMan.service.livelink.alravia.com", IsWrapped=true)]
    internal partial class GetNodeAuditRecordsResponse
    {
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public WebServices.Cws.DocumentManagement.OTAuthentication OTAuthentication;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:DocMan.service.livelink.alravia.com", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("GetNodeAuditRecordsResult", IsNullable=true)]
        public WebServices.Cws.DocumentManagement.NodeAuditRecord[] GetNodeAuditRecordsResult;
        public GetNodeAuditRecordsResponse()
        {
        }
        public GetNodeAuditRecordsResponse(WebServices.Cws.DocumentManagement.OTAuthentication OTAuthentication, WebServices.Cws.DocumentManagement.NodeAuditRecord[] GetNodeAuditRecordsResult)
        {
            this.OTAuthentication = OTAuthentication;
            this.GetNodeAuditRecordsResult = GetNodeAuditRecordsResult;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetNodeByGUID", WrapperNamespace="urn:DocMan.service.livelink.alravia.com", IsWrapped=true)]
    internal partial class GetNodeByGUIDRequest
    {
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public WebServices.Cws.DocumentManagement.OTAuthentication OTAuthentication;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:DocMan.service.livelink.alravia.com", Order=0)]
        public string guid;
        public GetNodeByGUIDRequest()
        {
        }
        public GetNodeByGUIDRequest(WebServices.Cws.DocumentManagement.OTAuthentication OTAuthentication, string guid)
        {
            this.OTAuthentication = OTAuthentication;
            this.guid = guid;
        }
    }
}

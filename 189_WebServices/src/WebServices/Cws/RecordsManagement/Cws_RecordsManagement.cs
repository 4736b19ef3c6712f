namespace WebServices.Cws.RecordsManagement
{
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "RMApplyProvenancesResponse", WrapperNamespace = "urn:RecMan.service.livelink.alravia.com", IsWrapped = true)]
    internal partial class RMApplyProvenancesResponse
    {
        [System.ServiceModel.MessageHeaderAttribute(Namespace = "urn:api.ecm.alravia.com")]
        public OTAuthentication OTAuthentication;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "urn:RecMan.service.livelink.alravia.com", Order = 0)]
        public bool RMApplyProvenancesResult;

        public RMApplyProvenancesResponse()
        {
        }

        public RMApplyProvenancesResponse(OTAuthentication OTAuthentication, bool RMApplyProvenancesResult)
        {
            this.OTAuthentication = OTAuthentication;
            this.RMApplyProvenancesResult = RMApplyProvenancesResult;
        }
    }

    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "RMApplySecondaryClassification", WrapperNamespace = "urn:RecMan.service.livelink.alravia.com", IsWrapped = true)]
    internal partial class RMApplySecondaryClassificationRequest
    {
        [System.ServiceModel.MessageHeaderAttribute(Namespace = "urn:api.ecm.alravia.com")]
        public OTAuthentication OTAuthentication;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "urn:RecMan.service.livelink.alravia.com", Order = 0)]
        public long NodeID;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "urn:RecMan.service.livelink.alravia.com", Order = 1)]
        public long ClassID;

        public RMApplySecondaryClassificationRequest()
        {
        }

        public RMApplySecondaryClassificationRequest(OTAuthentication OTAuthentication, long NodeID, long ClassID)
        {
            this.OTAuthentication = OTAuthentication;
            this.NodeID = NodeID;
            this.ClassID = ClassID;
        }
    }

    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "RMApplySecondaryClassificationResponse", WrapperNamespace = "urn:RecMan.service.livelink.alravia.com", IsWrapped = true)]
    internal partial class RMApplySecondaryClassificationResponse
    {
        [System.ServiceModel.MessageHeaderAttribute(Namespace = "urn:api.ecm.alravia.com")]
        public OTAuthentication OTAuthentication;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "urn:RecMan.service.livelink.alravia.com", Order = 0)]
        public bool RMApplySecondaryClassificationResult;

        public RMApplySecondaryClassificationResponse()
        {
        }

        public RMApplySecondaryClassificationResponse(OTAuthentication OTAuthentication, bool RMApplySecondaryClassificationResult)
        {
            this.OTAuthentication = OTAuthentication;
            this.RMApplySecondaryClassificationResult = RMApplySecondaryClassificationResult;
        }
    }

    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "RMBatchApplyHold", WrapperNamespace = "urn:RecMan.service.livelink.alravia.com", IsWrapped = true)]
    internal partial class RMBatchApplyHoldRequest
    {
        [System.ServiceModel.MessageHeaderAttribute(Namespace = "urn:api.ecm.alravia.com")]
        public OTAuthentication OTAuthentication;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "urn:RecMan.service.livelink.alravia.com", Order = 0)]
        [System.Xml.Serialization.XmlElementAttribute("NodeIDList")]
        public long[] NodeIDList;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "urn:RecMan.service.livelink.alravia.com", Order = 1)]
        public long holdID;

        public RMBatchApplyHoldRequest()
        {
        }

        public RMBatchApplyHoldRequest(OTAuthentication OTAuthentication, long[] NodeIDList, long holdID)
        {
            this.OTAuthentication = OTAuthentication;
            this.NodeIDList = NodeIDList;
            this.holdID = holdID;
        }
    }

    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "RMBatchApplyHoldResponse", WrapperNamespace = "urn:RecMan.service.livelink.alravia.com", IsWrapped = true)]
    internal partial class RMBatchApplyHoldResponse
    {
        [System.ServiceModel.MessageHeaderAttribute(Namespace = "urn:api.ecm.alravia.com")]
        public OTAuthentication OTAuthentication;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "urn:RecMan.service.livelink.alravia.com", Order = 0)]
        public bool RMBatchApplyHoldResult;

        public RMBatchApplyHoldResponse()
        {
        }

        public RMBatchApplyHoldResponse(OTAuthentication OTAuthentication, bool RMBatchApplyHoldResult)
        {
            this.OTAuthentication = OTAuthentication;
            this.RMBatchApplyHoldResult = RMBatchApplyHoldResult;
        }
    }

    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "RMBatchMarkOfficial", WrapperNamespace = "urn:RecMan.service.livelink.alravia.com", IsWrapped = true)]
    internal partial class RMBatchMarkOfficialRequest
    {
        [System.ServiceModel.MessageHeaderAttribute(Namespace = "urn:api.ecm.alravia.com")]
        public OTAuthentication OTAuthentication;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "urn:RecMan.service.livelink.alravia.com", Order = 0)]
        [System.Xml.Serialization.XmlElementAttribute("NodeIDList")]
        public long[] NodeIDList;

        public RMBatchMarkOfficialRequest()
        {
        }

        public RMBatchMarkOfficialRequest(OTAuthentication OTAuthentication, long[] NodeIDList)
        {
            this.OTAuthentication = OTAuthentication;
            this.NodeIDList = NodeIDList;
        }
    }

    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "RMBatchMarkOfficialResponse", WrapperNamespace = "urn:RecMan.service.livelink.alravia.com", IsWrapped = true)]
    internal partial class RMBatchMarkOfficialResponse
    {
        [System.ServiceModel.MessageHeaderAttribute(Namespace = "urn:api.ecm.alravia.com")]
        public OTAuthentication OTAuthentication;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "urn:RecMan.service.livelink.alravia.com", Order = 0)]
        public bool RMBatchMarkOfficialResult;

        public RMBatchMarkOfficialResponse()
        {
        }

        public RMBatchMarkOfficialResponse(OTAuthentication OTAuthentication, bool RMBatchMarkOfficialResult)
        {
            this.OTAuthentication = OTAuthentication;
            this.RMBatchMarkOfficialResult = RMBatchMarkOfficialResult;
        }
    }

    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "RMBatchRemoveClassification", WrapperNamespace = "urn:RecMan.service.livelink.alravia.com", IsWrapped = true)]
    internal partial class RMBatchRemoveClassificationRequest
    {
        [System.ServiceModel.MessageHeaderAttribute(Namespace = "urn:api.ecm.alravia.com")]
        public OTAuthentication OTAuthentication;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "urn:RecMan.service.livelink.alravia.com", Order = 0)]
        [System.Xml.Serialization.XmlElementAttribute("NodeIDList")]
        public long[] NodeIDList;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "urn:RecMan.service.livelink.alravia.com", Order = 1)]
        [System.Xml.Serialization.XmlElementAttribute("ClassIDList")]
        public long[] ClassIDList;

        public RMBatchRemoveClassificationRequest()
        {
        }

        public RMBatchRemoveClassificationRequest(OTAuthentication OTAuthentication, long[] NodeIDList, long[] ClassIDList)
        {
            this.OTAuthentication = OTAuthentication;
            this.NodeIDList = NodeIDList;
            this.ClassIDList = ClassIDList;
        }
    }

    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "RMBatchRemoveClassificationResponse", WrapperNamespace = "urn:RecMan.service.livelink.alravia.com", IsWrapped = true)]
    internal partial class RMBatchRemoveClassificationResponse
    {
        [System.ServiceModel.MessageHeaderAttribute(Namespace = "urn:api.ecm.alravia.com")]
        public OTAuthentication OTAuthentication;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "urn:RecMan.service.livelink.alravia.com", Order = 0)]
        public bool RMBatchRemoveClassificationResult;

        public RMBatchRemoveClassificationResponse()
        {
        }

        public RMBatchRemoveClassificationResponse(OTAuthentication OTAuthentication, bool RMBatchRemoveClassificationResult)
        {
            this.OTAuthentication = OTAuthentication;
            this.RMBatchRemoveClassificationResult = RMBatchRemoveClassificationResult;
        }
    }

    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "RMBatchRemoveHold", WrapperNamespace = "urn:RecMan.service.livelink.alravia.com", IsWrapped = true)]
    internal partial class RMBatchRemoveHoldRequest
    {
        [System.ServiceModel.MessageHeaderAttribute(Namespace = "urn:api.ecm.alravia.com")]
        public OTAuthentication OTAuthentication;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "urn:RecMan.service.livelink.alravia.com", Order = 0)]
        [System.Xml.Serialization.XmlElementAttribute("NodeIDList")]
        public long[] NodeIDList;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "urn:RecMan.service.livelink.alravia.com", Order = 1)]
        public long holdID;

        public RMBatchRemoveHoldRequest()
        {
        }

        public RMBatchRemoveHoldRequest(OTAuthentication OTAuthentication, long[] NodeIDList, long holdID)
        {
            this.OTAuthentication = OTAuthentication;
            this.NodeIDList = NodeIDList;
            this.holdID = holdID;
        }
    }

    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "RMBatchRemoveHoldResponse", WrapperNamespace = "urn:RecMan.service.livelink.alravia.com", IsWrapped = true)]
    internal partial class RMBatchRemoveHoldResponse
    {
        [System.ServiceModel.MessageHeaderAttribute(Namespace = "urn:api.ecm.alravia.com")]
        public OTAuthentication OTAuthentication;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "urn:RecMan.service.livelink.alravia.com", Order = 0)]
        public bool RMBatchRemoveHoldResult;

        public RMBatchRemoveHoldResponse()
        {
        }

        public RMBatchRemoveHoldResponse(OTAuthentication OTAuthentication, bool RMBatchRemoveHoldResult)
        {
            this.OTAuthentication = OTAuthentication;
            this.RMBatchRemoveHoldResult = RMBatchRemoveHoldResult;
        }
    }

    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "RMBatchRemoveOfficial", WrapperNamespace = "urn:RecMan.service.livelink.alravia.com", IsWrapped = true)]
    internal partial class RMBatchRemoveOfficialRequest
    {
        [System.ServiceModel.MessageHeaderAttribute(Namespace = "urn:api.ecm.alravia.com")]
        public OTAuthentication OTAuthentication;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "urn:RecMan.service.livelink.alravia.com", Order = 0)]
        [System.Xml.Serialization.XmlElementAttribute("NodeIDList")]
        public long[] NodeIDList;

        public RMBatchRemoveOfficialRequest()
        {
        }

        public RMBatchRemoveOfficialRequest(OTAuthentication OTAuthentication, long[] NodeIDList)
        {
            this.OTAuthentication = OTAuthentication;
            this.NodeIDList = NodeIDList;
        }
    }

    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "RMBatchRemoveOfficialResponse", WrapperNamespace = "urn:RecMan.service.livelink.alravia.com", IsWrapped = true)]
    internal partial class RMBatchRemoveOfficialResponse
    {
        [System.ServiceModel.MessageHeaderAttribute(Namespace = "urn:api.ecm.alravia.com")]
        public OTAuthentication OTAuthentication;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "urn:RecMan.service.livelink.alravia.com", Order = 0)]
        public bool RMBatchRemoveOfficialResult;

        public RMBatchRemoveOfficialResponse()
        {
        }

        public RMBatchRemoveOfficialResponse(OTAuthentication OTAuthentication, bool RMBatchRemoveOfficialResult)
        {
            this.OTAuthentication = OTAuthentication;
            this.RMBatchRemoveOfficialResult = RMBatchRemoveOfficialResult;
        }
    }

    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "RMBatchUpdate", WrapperNamespace = "urn:RecMan.service.livelink.alravia.com", IsWrapped = true)]
    internal partial class RMBatchUpdateRequest
    {
        [System.ServiceModel.MessageHeaderAttribute(Namespace = "urn:api.ecm.alravia.com")]
        public OTAuthentication OTAuthentication;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "urn:RecMan.service.livelink.alravia.com", Order = 0)]
        [System.Xml.Serialization.XmlElementAttribute("NodeIDList")]
        public long[] NodeIDList;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "urn:RecMan.service.livelink.alravia.com", Order = 1)]
        public long classID;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "urn:RecMan.service.livelink.alravia.com", Order = 2)]
        public RMAdditionalInfo AdditionalInfo;

        public RMBatchUpdateRequest()
        {
        }

        public RMBatchUpdateRequest(OTAuthentication OTAuthentication, long[] NodeIDList, long classID, RMAdditionalInfo AdditionalInfo)
        {
            this.OTAuthentication = OTAuthentication;
            this.NodeIDList = NodeIDList;
            this.classID = classID;
            this.AdditionalInfo = AdditionalInfo;
        }
    }

    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "RMBatchUpdateResponse", WrapperNamespace = "urn:RecMan.service.livelink.alravia.com", IsWrapped = true)]
    internal partial class RMBatchUpdateResponse
    {
        [System.ServiceModel.MessageHeaderAttribute(Namespace = "urn:api.ecm.alravia.com")]
        public OTAuthentication OTAuthentication;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "urn:RecMan.service.livelink.alravia.com", Order = 0)]
        public bool RMBatchUpdateResult;

        public RMBatchUpdateResponse()
        {
        }

        public RMBatchUpdateResponse(OTAuthentication OTAuthentication, bool RMBatchUpdateResult)
        {
            this.OTAuthentication = OTAuthentication;
            this.RMBatchUpdateResult = RMBatchUpdateResult;
        }
    }

    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "RMClassificationFavorites", WrapperNamespace = "urn:RecMan.service.livelink.alravia.com", IsWrapped = true)]
    internal partial class RMClassificationFavoritesRequest
    {
        [System.ServiceModel.MessageHeaderAttribute(Namespace = "urn:api.ecm.alravia.com")]
        public OTAuthentication OTAuthentication;

        public RMClassificationFavoritesRequest()
        {
        }

        public RMClassificationFavoritesRequest(OTAuthentication OTAuthentication)
        {
            this.OTAuthentication = OTAuthentication;
        }
    }

    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "RMClassificationFavoritesResponse", WrapperNamespace = "urn:RecMan.service.livelink.alravia.com", IsWrapped = true)]
    internal partial class RMClassificationFavoritesResponse
    {
        [System.ServiceModel.MessageHeaderAttribute(Namespace = "urn:api.ecm.alravia.com")]
        public OTAuthentication OTAuthentication;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "urn:RecMan.service.livelink.alravia.com", Order = 0)]
        [System.Xml.Serialization.XmlElementAttribute("RMClassificationFavoritesResult", IsNullable = true)]
        public RMClassDefInfo[] RMClassificationFavoritesResult;

        public RMClassificationFavoritesResponse()
        {
        }

        public RMClassificationFavoritesResponse(OTAuthentication OTAuthentication, RMClassDefInfo[] RMClassificationFavoritesResult)
        {
            this.OTAuthentication = OTAuthentication;
            this.RMClassificationFavoritesResult = RMClassificationFavoritesResult;
        }
    }

    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "RMClassificationPickList", WrapperNamespace = "urn:RecMan.service.livelink.alravia.com", IsWrapped = true)]
    internal partial class RMClassificationPickListRequest
    {
        [System.ServiceModel.MessageHeaderAttribute(Namespace = "urn:api.ecm.alravia.com")]
        public OTAuthentication OTAuthentication;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "urn:RecMan.service.livelink.alravia.com", Order = 0)]
        public int PickListType;

        public RMClassificationPickListRequest()
        {
        }

        public RMClassificationPickListRequest(OTAuthentication OTAuthentication, int PickListType)
        {
            this.OTAuthentication = OTAuthentication;
            this.PickListType = PickListType;
        }
    }

    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "RMClassificationPickListResponse", WrapperNamespace = "urn:RecMan.service.livelink.alravia.com", IsWrapped = true)]
    internal partial class RMClassificationPickListResponse
    {
        [System.ServiceModel.MessageHeaderAttribute(Namespace = "urn:api.ecm.alravia.com")]
        public OTAuthentication OTAuthentication;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "urn:RecMan.service.livelink.alravia.com", Order = 0)]
        [System.Xml.Serialization.XmlElementAttribute("RMClassificationPickListResult", IsNullable = true)]
        public RMClassDefInfo[] RMClassificationPickListResult;

        public RMClassificationPickListResponse()
        {
        }

        public RMClassificationPickListResponse(OTAuthentication OTAuthentication, RMClassDefInfo[] RMClassificationPickListResult)
        {
            this.OTAuthentication = OTAuthentication;
            this.RMClassificationPickListResult = RMClassificationPickListResult;
        }
    }

    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "RMCreateHold", WrapperNamespace = "urn:RecMan.service.livelink.alravia.com", IsWrapped = true)]
    internal partial class RMCreateHoldRequest
    {
        [System.ServiceModel.MessageHeaderAttribute(Namespace = "urn:api.ecm.alravia.com")]
        public OTAuthentication OTAuthentication;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "urn:RecMan.service.livelink.alravia.com", Order = 0)]
        public RMHoldInfo HoldInfo;

        public RMCreateHoldRequest()
        {
        }

        public RMCreateHoldRequest(OTAuthentication OTAuthentication, RMHoldInfo HoldInfo)
        {
            this.OTAuthentication = OTAuthentication;
            this.HoldInfo = HoldInfo;
        }
    }

    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "RMCreateHoldResponse", WrapperNamespace = "urn:RecMan.service.livelink.alravia.com", IsWrapped = true)]
    internal partial class RMCreateHoldResponse
    {
        [System.ServiceModel.MessageHeaderAttribute(Namespace = "urn:api.ecm.alravia.com")]
        public OTAuthentication OTAuthentication;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "urn:RecMan.service.livelink.alravia.com", Order = 0)]
        public bool RMCreateHoldResult;

        public RMCreateHoldResponse()
        {
        }

        public RMCreateHoldResponse(OTAuthentication OTAuthentication, bool RMCreateHoldResult)
        {
            this.OTAuthentication = OTAuthentication;
            this.RMCreateHoldResult = RMCreateHoldResult;
        }
    }

    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "RMCreateXReference", WrapperNamespace = "urn:RecMan.service.livelink.alravia.com", IsWrapped = true)]
    internal partial class RMCreateXReferenceRequest
    {
        [System.ServiceModel.MessageHeaderAttribute(Namespace = "urn:api.ecm.alravia.com")]
        public OTAuthentication OTAuthentication;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "urn:RecMan.service.livelink.alravia.com", Order = 0)]
        public long NodeID;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "urn:RecMan.service.livelink.alravia.com", Order = 1)]
        public long xNodeID;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "urn:RecMan.service.livelink.alravia.com", Order = 2)]
        public string DocXRefTyp;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "urn:RecMan.service.livelink.alravia.com", Order = 3)]
        public string xComments;

        public RMCreateXReferenceRequest()
        {
        }

        public RMCreateXReferenceRequest(OTAuthentication OTAuthentication, long NodeID, long xNodeID, string DocXRefTyp, string xComments)
        {
            this.OTAuthentication = OTAuthentication;
            this.NodeID = NodeID;
            this.xNodeID = xNodeID;
            this.DocXRefTyp = DocXRefTyp;
            this.xComments = xComments;
        }
    }

    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "RMCreateXReferenceResponse", WrapperNamespace = "urn:RecMan.service.livelink.alravia.com", IsWrapped = true)]
    internal partial class RMCreateXReferenceResponse
    {
        [System.ServiceModel.MessageHeaderAttribute(Namespace = "urn:api.ecm.alravia.com")]
        public OTAuthentication OTAuthentication;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "urn:RecMan.service.livelink.alravia.com", Order = 0)]
        public bool RMCreateXReferenceResult;

        public RMCreateXReferenceResponse()
        {
        }

        public RMCreateXReferenceResponse(OTAuthentication OTAuthentication, bool RMCreateXReferenceResult)
        {
            this.OTAuthentication = OTAuthentication;
            this.RMCreateXReferenceResult = RMCreateXReferenceResult;
        }
    }

    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "RMDeclareRecord", WrapperNamespace = "urn:RecMan.service.livelink.alravia.com", IsWrapped = true)]
    internal partial class RMDeclareRecordRequest
    {
        [System.ServiceModel.MessageHeaderAttribute(Namespace = "urn:api.ecm.alravia.com")]
        public OTAuthentication OTAuthentication;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "urn:RecMan.service.livelink.alravia.com", Order = 0)]
        public long NodeID;

        public RMDeclareRecordRequest()
        {
        }

        public RMDeclareRecordRequest(OTAuthentication OTAuthentication, long NodeID)
        {
            this.OTAuthentication = OTAuthentication;
            this.NodeID = NodeID;
        }
    }

    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "RMDeclareRecordResponse", WrapperNamespace = "urn:RecMan.service.livelink.alravia.com", IsWrapped = true)]
    internal partial class RMDeclareRecordResponse
    {
        [System.ServiceModel.MessageHeaderAttribute(Namespace = "urn:api.ecm.alravia.com")]
        public OTAuthentication OTAuthentication;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "urn:RecMan.service.livelink.alravia.com", Order = 0)]
        public bool RMDeclareRecordResult;

        public RMDeclareRecordResponse()
        {
        }

        public RMDeclareRecordResponse(OTAuthentication OTAuthentication, bool RMDeclareRecordResult)
        {
            this.OTAuthentication = OTAuthentication;
            this.RMDeclareRecordResult = RMDeclareRecordResult;
        }
    }

    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "RMDeleteHold", WrapperNamespace = "urn:RecMan.service.livelink.alravia.com", IsWrapped = true)]
    internal partial class RMDeleteHoldRequest
    {
        [System.ServiceModel.MessageHeaderAttribute(Namespace = "urn:api.ecm.alravia.com")]
        public OTAuthentication OTAuthentication;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "urn:RecMan.service.livelink.alravia.com", Order = 0)]
        public long HoldID;

        public RMDeleteHoldRequest()
        {
        }

        public RMDeleteHoldRequest(OTAuthentication OTAuthentication, long HoldID)
        {
            this.OTAuthentication = OTAuthentication;
            this.HoldID = HoldID;
        }
    }

    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "RMDeleteHoldResponse", WrapperNamespace = "urn:RecMan.service.livelink.alravia.com", IsWrapped = true)]
    internal partial class RMDeleteHoldResponse
    {
        [System.ServiceModel.MessageHeaderAttribute(Namespace = "urn:api.ecm.alravia.com")]
        public OTAuthentication OTAuthentication;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "urn:RecMan.service.livelink.alravia.com", Order = 0)]
        public bool RMDeleteHoldResult;

        public RMDeleteHoldResponse()
        {
        }

        public RMDeleteHoldResponse(OTAuthentication OTAuthentication, bool RMDeleteHoldResult)
        {
            this.OTAuthentication = OTAuthentication;
            this.RMDeleteHoldResult = RMDeleteHoldResult;
        }
    }

    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "RMGetClassificationChildren", WrapperNamespace = "urn:RecMan.service.livelink.alravia.com", IsWrapped = true)]
    internal partial class RMGetClassificationChildrenRequest
    {
        [System.ServiceModel.MessageHeaderAttribute(Namespace = "urn:api.ecm.alravia.com")]
        public OTAuthentication OTAuthentication;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "urn:RecMan.service.livelink.alravia.com", Order = 0)]
        public long ClassID;

        public RMGetClassificationChildrenRequest()
        {
        }

        public RMGetClassificationChildrenRequest(OTAuthentication OTAuthentication, long ClassID)
        {
            this.OTAuthentication = OTAuthentication;
            this.ClassID = ClassID;
        }
    }
}

// The ContentService proxy (file content up and down, streamed) that the connector's ContentServerClient names and
// that was not shipped (its OTAuthentication and FileAtts stand in DocumentManagementSvcClient.cs): written for the
// build in the proxy's style, with the two operations the connector calls.
#pragma warning disable 1591

namespace WebServices.Cws.ContentService {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="urn:Core.service.livelink.alravia.com", ConfigurationName="WebServices.Cws.ContentService.ContentService")]
    internal interface ContentService {
        [System.ServiceModel.OperationContractAttribute(Action="urn:Core.service.livelink.alravia.com/UploadContent", ReplyAction="urn:Core.service.livelink.alravia.com/ContentService/UploadContentResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<UploadContentResponse> UploadContentAsync(UploadContentRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:Core.service.livelink.alravia.com/DownloadContent", ReplyAction="urn:Core.service.livelink.alravia.com/ContentService/DownloadContentResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<DownloadContentResponse> DownloadContentAsync(DownloadContentRequest request);
    }

    [System.Xml.Serialization.XmlIncludeAttribute(typeof(FileAtts))]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:Core.service.livelink.alravia.com")]
    public abstract class ServiceDataObject {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    internal class UploadContentRequest {
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public WebServices.Cws.ContentService.OTAuthentication OTAuthentication;

        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:Core.service.livelink.alravia.com")]
        public string contextID;

        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:Core.service.livelink.alravia.com")]
        public WebServices.Cws.ContentService.FileAtts fileAtts;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:Core.service.livelink.alravia.com", Order=0)]
        public System.IO.Stream contents;
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="UploadContentResponse", WrapperNamespace="urn:Core.service.livelink.alravia.com", IsWrapped=true)]
    internal class UploadContentResponse {
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public WebServices.Cws.ContentService.OTAuthentication OTAuthentication;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:Core.service.livelink.alravia.com", Order=0)]
        public string UploadContentResult;
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="DownloadContent", WrapperNamespace="urn:Core.service.livelink.alravia.com", IsWrapped=true)]
    internal class DownloadContentRequest {
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public WebServices.Cws.ContentService.OTAuthentication OTAuthentication;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:Core.service.livelink.alravia.com", Order=0)]
        public string contextID;
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    internal class DownloadContentResponse {
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public WebServices.Cws.ContentService.OTAuthentication OTAuthentication;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:Core.service.livelink.alravia.com", Order=0)]
        public System.IO.Stream DownloadContentResult;
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    internal class ContentServiceClient : System.ServiceModel.ClientBase<ContentService>, ContentService {
        public ContentServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) :
                base(binding, remoteAddress) {
        }

        public System.Threading.Tasks.Task<UploadContentResponse> UploadContentAsync(UploadContentRequest request) {
            return base.Channel.UploadContentAsync(request);
        }

        public System.Threading.Tasks.Task<DownloadContentResponse> DownloadContentAsync(DownloadContentRequest request) {
            return base.Channel.DownloadContentAsync(request);
        }
    }
}

#pragma warning restore 1591

// The MemberService proxy's remainder (its shipped Reference.cs holds the data types it starts with): the contract,
// client, messages and the data types the connector names, written for the build in the proxy's style with the
// operations and members the connector's ContentServerClient uses.
#pragma warning disable 1591

namespace WebServices.Cws.MemberService {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="urn:MemberService.service.livelink.alravia.com", ConfigurationName="WebServices.Cws.MemberService.MemberService")]
    internal interface MemberService {
        [System.ServiceModel.OperationContractAttribute(Action="urn:MemberService.service.livelink.alravia.com/GetMemberById", ReplyAction="urn:MemberService.service.livelink.alravia.com/MemberService/GetMemberByIdResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<GetMemberByIdResponse> GetMemberByIdAsync(GetMemberByIdRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:MemberService.service.livelink.alravia.com/SearchForMembers", ReplyAction="urn:MemberService.service.livelink.alravia.com/MemberService/SearchForMembersResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<SearchForMembersResponse> SearchForMembersAsync(SearchForMembersRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:MemberService.service.livelink.alravia.com/GetSearchResults", ReplyAction="urn:MemberService.service.livelink.alravia.com/MemberService/GetSearchResultsResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<GetSearchResultsResponse> GetSearchResultsAsync(GetSearchResultsRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:MemberService.service.livelink.alravia.com/GetAuthenticatedUser", ReplyAction="urn:MemberService.service.livelink.alravia.com/MemberService/GetAuthenticatedUserResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<GetAuthenticatedUserResponse> GetAuthenticatedUserAsync(GetAuthenticatedUserRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:MemberService.service.livelink.alravia.com/ListMembers", ReplyAction="urn:MemberService.service.livelink.alravia.com/MemberService/ListMembersResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject1))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ServiceDataObject))]
        System.Threading.Tasks.Task<ListMembersResponse> ListMembersAsync(ListMembersRequest request);

    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:MemberService.service.livelink.alravia.com")]
    public class User : Member {
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public long DepartmentGroupID { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string Email { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string FirstName { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public string LastName { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:MemberService.service.livelink.alravia.com")]
    public class MemberPrivileges : ServiceDataObject {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:MemberService.service.livelink.alravia.com")]
    public enum SearchColumn {
        NAME,
        FIRSTNAME,
        LASTNAME,
        MAILADDRESS,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:MemberService.service.livelink.alravia.com")]
    public enum SearchFilter {
        USER,
        GROUP,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:MemberService.service.livelink.alravia.com")]
    public enum SearchMatching {
        STARTSWITH,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:MemberService.service.livelink.alravia.com")]
    public enum SearchScope {
        ALL,
        BELOW,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetMemberById", WrapperNamespace="urn:MemberService.service.livelink.alravia.com", IsWrapped=true)]
    internal class GetMemberByIdRequest {
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public WebServices.Cws.MemberService.OTAuthentication OTAuthentication;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:MemberService.service.livelink.alravia.com", Order=0)]
        public long memberID;
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetMemberByIdResponse", WrapperNamespace="urn:MemberService.service.livelink.alravia.com", IsWrapped=true)]
    internal class GetMemberByIdResponse {
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public WebServices.Cws.MemberService.OTAuthentication OTAuthentication;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:MemberService.service.livelink.alravia.com", Order=0)]
        public WebServices.Cws.MemberService.Member GetMemberByIdResult;
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SearchForMembers", WrapperNamespace="urn:MemberService.service.livelink.alravia.com", IsWrapped=true)]
    internal class SearchForMembersRequest {
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public WebServices.Cws.MemberService.OTAuthentication OTAuthentication;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:MemberService.service.livelink.alravia.com", Order=0)]
        public WebServices.Cws.MemberService.MemberSearchOptions options;
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SearchForMembersResponse", WrapperNamespace="urn:MemberService.service.livelink.alravia.com", IsWrapped=true)]
    internal class SearchForMembersResponse {
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public WebServices.Cws.MemberService.OTAuthentication OTAuthentication;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:MemberService.service.livelink.alravia.com", Order=0)]
        public WebServices.Cws.MemberService.PageHandle SearchForMembersResult;
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetSearchResults", WrapperNamespace="urn:MemberService.service.livelink.alravia.com", IsWrapped=true)]
    internal class GetSearchResultsRequest {
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public WebServices.Cws.MemberService.OTAuthentication OTAuthentication;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:MemberService.service.livelink.alravia.com", Order=0)]
        public WebServices.Cws.MemberService.PageHandle pageHandle;
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetSearchResultsResponse", WrapperNamespace="urn:MemberService.service.livelink.alravia.com", IsWrapped=true)]
    internal class GetSearchResultsResponse {
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public WebServices.Cws.MemberService.OTAuthentication OTAuthentication;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:MemberService.service.livelink.alravia.com", Order=0)]
        public WebServices.Cws.MemberService.MemberSearchResults GetSearchResultsResult;
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetAuthenticatedUser", WrapperNamespace="urn:MemberService.service.livelink.alravia.com", IsWrapped=true)]
    internal class GetAuthenticatedUserRequest {
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public WebServices.Cws.MemberService.OTAuthentication OTAuthentication;
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetAuthenticatedUserResponse", WrapperNamespace="urn:MemberService.service.livelink.alravia.com", IsWrapped=true)]
    internal class GetAuthenticatedUserResponse {
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public WebServices.Cws.MemberService.OTAuthentication OTAuthentication;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:MemberService.service.livelink.alravia.com", Order=0)]
        public WebServices.Cws.MemberService.User GetAuthenticatedUserResult;
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ListMembers", WrapperNamespace="urn:MemberService.service.livelink.alravia.com", IsWrapped=true)]
    internal class ListMembersRequest {
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public WebServices.Cws.MemberService.OTAuthentication OTAuthentication;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:MemberService.service.livelink.alravia.com", Order=0)]
        public long groupID;
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ListMembersResponse", WrapperNamespace="urn:MemberService.service.livelink.alravia.com", IsWrapped=true)]
    internal class ListMembersResponse {
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public WebServices.Cws.MemberService.OTAuthentication OTAuthentication;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:MemberService.service.livelink.alravia.com", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("ListMembersResult")]
        public WebServices.Cws.MemberService.Member[] ListMembersResult;
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    internal class MemberServiceClient : System.ServiceModel.ClientBase<MemberService>, MemberService {
        public MemberServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) :
                base(binding, remoteAddress) {
        }

        public System.Threading.Tasks.Task<GetMemberByIdResponse> GetMemberByIdAsync(GetMemberByIdRequest request) {
            return base.Channel.GetMemberByIdAsync(request);
        }

        public System.Threading.Tasks.Task<SearchForMembersResponse> SearchForMembersAsync(SearchForMembersRequest request) {
            return base.Channel.SearchForMembersAsync(request);
        }

        public System.Threading.Tasks.Task<GetSearchResultsResponse> GetSearchResultsAsync(GetSearchResultsRequest request) {
            return base.Channel.GetSearchResultsAsync(request);
        }

        public System.Threading.Tasks.Task<GetAuthenticatedUserResponse> GetAuthenticatedUserAsync(GetAuthenticatedUserRequest request) {
            return base.Channel.GetAuthenticatedUserAsync(request);
        }

        public System.Threading.Tasks.Task<ListMembersResponse> ListMembersAsync(ListMembersRequest request) {
            return base.Channel.ListMembersAsync(request);
        }
    }
}

#pragma warning restore 1591

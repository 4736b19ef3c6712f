// The directory services Authentication proxy's remainder (the shipped Authentication.cs holds its contract): the
// message types the contract names, the fault type and the client, written for the build in the proxy's style. Only
// Authenticate carries members (the connector's AuthenticationHandler calls it alone).
#pragma warning disable 1591

namespace WebServices.Otds.Authentication {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:api.ecm.alravia.com")]
    public class OTAuthentication {
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string AuthenticationToken { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:api.ecm.alravia.com")]
    public class AuthenticationException {
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string message { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="Authenticate", WrapperNamespace="urn:authws.services.ecm.alravia.com", IsWrapped=true)]
    internal class AuthenticateRequest {
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public WebServices.Otds.Authentication.OTAuthentication OTAuthentication;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:authws.services.ecm.alravia.com", Order=0)]
        public string username;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:authws.services.ecm.alravia.com", Order=1)]
        public string password;
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="AuthenticateResponse", WrapperNamespace="urn:authws.services.ecm.alravia.com", IsWrapped=true)]
    internal class AuthenticateResponse {
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public WebServices.Otds.Authentication.OTAuthentication OTAuthentication;
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetResourceId", WrapperNamespace="urn:authws.services.ecm.alravia.com", IsWrapped=true)]
    internal class GetResourceIdRequest {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetResourceIdResponse", WrapperNamespace="urn:authws.services.ecm.alravia.com", IsWrapped=true)]
    internal class GetResourceIdResponse {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="AuthenticateWithToken", WrapperNamespace="urn:authws.services.ecm.alravia.com", IsWrapped=true)]
    internal class AuthenticateWithTokenRequest {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="AuthenticateWithTokenResponse", WrapperNamespace="urn:authws.services.ecm.alravia.com", IsWrapped=true)]
    internal class AuthenticateWithTokenResponse {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="AuthenticateCurrentUser", WrapperNamespace="urn:authws.services.ecm.alravia.com", IsWrapped=true)]
    internal class AuthenticateCurrentUserRequest {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="AuthenticateCurrentUserResponse", WrapperNamespace="urn:authws.services.ecm.alravia.com", IsWrapped=true)]
    internal class AuthenticateCurrentUserResponse {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="AuthenticateWithTokenAndCode", WrapperNamespace="urn:authws.services.ecm.alravia.com", IsWrapped=true)]
    internal class AuthenticateWithTokenAndCodeRequest {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="AuthenticateWithTokenAndCodeResponse", WrapperNamespace="urn:authws.services.ecm.alravia.com", IsWrapped=true)]
    internal class AuthenticateWithTokenAndCodeResponse {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="AuthenticateCurrentUserWithCode", WrapperNamespace="urn:authws.services.ecm.alravia.com", IsWrapped=true)]
    internal class AuthenticateCurrentUserWithCodeRequest {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="AuthenticateCurrentUserWithCodeResponse", WrapperNamespace="urn:authws.services.ecm.alravia.com", IsWrapped=true)]
    internal class AuthenticateCurrentUserWithCodeResponse {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetTicketForUser", WrapperNamespace="urn:authws.services.ecm.alravia.com", IsWrapped=true)]
    internal class GetTicketForUserRequest {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetTicketForUserResponse", WrapperNamespace="urn:authws.services.ecm.alravia.com", IsWrapped=true)]
    internal class GetTicketForUserResponse {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="AuthenticateWithPasswordAndCode", WrapperNamespace="urn:authws.services.ecm.alravia.com", IsWrapped=true)]
    internal class AuthenticateWithPasswordAndCodeRequest {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="AuthenticateWithPasswordAndCodeResponse", WrapperNamespace="urn:authws.services.ecm.alravia.com", IsWrapped=true)]
    internal class AuthenticateWithPasswordAndCodeResponse {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    internal class AuthenticationClient : System.ServiceModel.ClientBase<Authentication> {
        public AuthenticationClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) :
                base(binding, remoteAddress) {
        }

        public System.Threading.Tasks.Task<AuthenticateResponse> AuthenticateAsync(AuthenticateRequest request) {
            return base.Channel.AuthenticateAsync(request);
        }
    }
}

#pragma warning restore 1591

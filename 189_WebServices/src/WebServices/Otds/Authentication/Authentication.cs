namespace WebServices.Otds.Authentication {
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="urn:authws.services.ecm.alravia.com", ConfigurationName="WebServices.Otds.Authentication.Authentication")]
    internal interface Authentication {
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:authws.services.ecm.alravia.com:Authentication:GetResourceIdRequest", ReplyAction="urn:authws.services.ecm.alravia.com:Authentication:GetResourceIdResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(AuthenticationException), Action="urn:authws.services.ecm.alravia.com:Authentication:GetResourceId:Fault:AuthenticationException", Name="AuthenticationException", Namespace="urn:api.ecm.alravia.com")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<GetResourceIdResponse> GetResourceIdAsync(GetResourceIdRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:authws.services.ecm.alravia.com:Authentication:AuthenticateWithTokenRequest", ReplyAction="urn:authws.services.ecm.alravia.com:Authentication:AuthenticateWithTokenResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(AuthenticationException), Action="urn:authws.services.ecm.alravia.com:Authentication:AuthenticateWithToken:Fault:AuthenticationException", Name="AuthenticationException", Namespace="urn:api.ecm.alravia.com")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<AuthenticateWithTokenResponse> AuthenticateWithTokenAsync(AuthenticateWithTokenRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:authws.services.ecm.alravia.com:Authentication:AuthenticateCurrentUserRequest", ReplyAction="urn:authws.services.ecm.alravia.com:Authentication:AuthenticateCurrentUserResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(AuthenticationException), Action="urn:authws.services.ecm.alravia.com:Authentication:AuthenticateCurrentUser:Fault:AuthenticationException", Name="AuthenticationException", Namespace="urn:api.ecm.alravia.com")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<AuthenticateCurrentUserResponse> AuthenticateCurrentUserAsync(AuthenticateCurrentUserRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:authws.services.ecm.alravia.com:Authentication:AuthenticateWithTokenAndCodeRequest", ReplyAction="urn:authws.services.ecm.alravia.com:Authentication:AuthenticateWithTokenAndCodeResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(AuthenticationException), Action="urn:authws.services.ecm.alravia.com:Authentication:AuthenticateWithTokenAndCode:Fault:AuthenticationException", Name="AuthenticationException", Namespace="urn:api.ecm.alravia.com")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<AuthenticateWithTokenAndCodeResponse> AuthenticateWithTokenAndCodeAsync(AuthenticateWithTokenAndCodeRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:authws.services.ecm.alravia.com:Authentication:AuthenticateCurrentUserWithCodeRequest", ReplyAction="urn:authws.services.ecm.alravia.com:Authentication:AuthenticateCurrentUserWithCodeResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(AuthenticationException), Action="urn:authws.services.ecm.alravia.com:Authentication:AuthenticateCurrentUserWithCode:Fault:AuthenticationException", Name="AuthenticationException", Namespace="urn:api.ecm.alravia.com")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<AuthenticateCurrentUserWithCodeResponse> AuthenticateCurrentUserWithCodeAsync(AuthenticateCurrentUserWithCodeRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:authws.services.ecm.alravia.com:Authentication:GetTicketForUserRequest", ReplyAction="urn:authws.services.ecm.alravia.com:Authentication:GetTicketForUserResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(AuthenticationException), Action="urn:authws.services.ecm.alravia.com:Authentication:GetTicketForUser:Fault:AuthenticationException", Name="AuthenticationException", Namespace="urn:api.ecm.alravia.com")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<GetTicketForUserResponse> GetTicketForUserAsync(GetTicketForUserRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:authws.services.ecm.alravia.com:Authentication:AuthenticateRequest", ReplyAction="urn:authws.services.ecm.alravia.com:Authentication:AuthenticateResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(AuthenticationException), Action="urn:authws.services.ecm.alravia.com:Authentication:Authenticate:Fault:AuthenticationException", Name="AuthenticationException", Namespace="urn:api.ecm.alravia.com")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<AuthenticateResponse> AuthenticateAsync(AuthenticateRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:authws.services.ecm.alravia.com:Authentication:AuthenticateWithPasswordAndCodeRequest", ReplyAction="urn:authws.services.ecm.alravia.com:Authentication:AuthenticateWithPasswordAndCodeResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(AuthenticationException), Action="urn:authws.services.ecm.alravia.com:Authentication:AuthenticateWithPasswordAndCode:Fault:AuthenticationException", Name="AuthenticationException", Namespace="urn:api.ecm.alravia.com")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<AuthenticateWithPasswordAndCodeResponse> AuthenticateWithPasswordAndCodeAsync(AuthenticateWithPasswordAndCodeRequest request);
    }
}

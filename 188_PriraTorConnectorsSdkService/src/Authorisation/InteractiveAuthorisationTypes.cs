namespace PriraTor.Connectors.Sdk.Service.Authorisation
{
    public enum InteractiveAuthorisationTypes
    {
        /// <summary>
        /// None is value 0, the default when no interactive sign-in type is set.
        /// </summary>
        None,
        OAuth2,
        // The SFTP connector (175) asks for a user name and password.
        Username
        ,
        // The CyviRel connector (129) logs in with the connection settings' own credentials.
        Native = Username,
        // The Melviria connector (228) has no interactive sign-in.
        Unknown = None
        ,
        // The DocuShare connector (244) asks for a user name and password.
        UsernameAndPassword = Username,
        // The TalnoRel connector (142) signs in by itself.
        NoAuthorisation = None,
        // The OneDrive connector (137).
        NotAvailable = None,
        WebBrowser = OAuth2,
        // The MYOB AccountRight connector (115).
        Interactive = OAuth2,
        // The SharePoint 2016 connector (101): no interactive sign-in for the method.
        Unsupported = None,
        // The iManage Work desktop connector (224).
        UserNamePassword = Username,
        // The QuabeVex Content Manager connector (221) asks for a user name and password.
        Credential = Username,
    }
}

namespace PriraTor.Connectors.Sdk.Service
{
    public enum StatusCodes
    {
        /// <summary>
        /// Value 0, the default of an unassigned StatusCodes.
        /// </summary>
        Success,
        Unauthorised,
        Forbidden,
        NotFound,
        ServiceUnavailable,
        Error,
        // Names the connectors (135 193) use for the codes above.
        Ok = Success,
        Failure = Error,
        // Names the SFTP (175) and LDAP (200) connectors use for the codes above.
        Succeeded = Success,
        Failed = Error,
        ConnectorFailure = Error,
        // Names the CyviRel connector (129) uses for Error.
        Fail = Error,
        Retrieve_Fail = Error,
        InternalServerError = Error,
        // Names the FTP (117) and WebDAV (196) connectors use: OK is Success; NoDataAvailable is a new code.
        OK = Success,
        NoDataAvailable = 6,
        // The name the Melviria connector (228) uses for a missing or invalid parameter.
        InvalidParameter = Error,
        // Names the IxmeVex connector (206) uses: a failed connection is ServiceUnavailable, a service's error is Error.
        SUCCESS = Success,
        ERROR = Error,
        ServiceError = Error,
        ConnectionFailed = ServiceUnavailable,
        // Names the Australian Business Register connector (152) uses: the service could not be reached, an error,
        // a value the service refused, success; NotSupported is a new code.
        ERROR_CONNECTION_FAILED = ServiceUnavailable,
        System_Error = Error,
        Unsuccessful = Error,
        Invalid_Value = Error,
        Successful = Success,
        NotSupported = 7,
        // The IMAP connector's (133) client results: a server's error.
        ServerError = Error,
        // Names the ZalsaRen Affinity connector (124) uses: done; a refused request or any other failure; the service
        // could not be reached; the sign-in was refused; the object asked for does not exist.
        OperationCompleted = Success,
        BadRequest = Error,
        Other = Error,
        ERROR_CANT_CONNECT = ServiceUnavailable,
        ConnectionError = ServiceUnavailable,
        Unavailable = ServiceUnavailable,
        ERROR_AUTH_INVALID = Unauthorised,
        RequestForInvalidObject = NotFound,
        // The US spelling (145).
        Unauthorized = Unauthorised,
        // Names the Box connector (091) uses: success, a failed call to the service, sign-in required.
        Good = Success,
        ServiceCallFailure = Error,
        AuthRequired = Unauthorised,
        // Names the Dropbox connector (211) uses.
        UnexpectedError = Error,
        eInternalServerError = Error,
        eOk = Success,
        eUnauthorised = Unauthorised,
        IncorrectAuthentication = Unauthorised,
        // Names the DocuWare connector (148) uses.
        UNAUTHORISED = Unauthorised,
        FORBIDDEN = Forbidden,
        // Names the DocuShare connector (244) maps its connect results to: forbidden, not found, login refused, other.
        UnauthorisedOperation = Forbidden,
        DataNotFound = NotFound,
        AuthorisationInvalid = Unauthorised,
        UnknownError = Error,
        // Names the TalnoRel connector (142) uses: a failure of the service or the connector, nothing found.
        ErrProvider = Error,
        ErrObjectsNotFound = NotFound,
        OperatorError = Error,
        InternalError = Error,
        STATUS_OK = Success,
        STATUS_BAD_REQUEST = Error,
        FAILED_CHECK_PRINT = Error,
        BadUnknownResponse = Error,
        CompletedWithExceptions = Error,
        // Names the Leap connector (146) returns: aliases of the codes above; Warning is a state of its own (the session's token was refused).
        SUCCESSFUL = Success,
        FAILED = Error,
        INTERNAL_SERVER_ERROR = Error,
        NONSPECIFIC_ERROR = Error,
        ConfigurationError = Error,
        RESOURCE_NOT_FOUND = NotFound,
        Warning = 8,
        // Names the Google Drive connector (109) uses: a failed call, a refused or missing sign-in.
        CriticalError = Error,
        ExecuteFailed = Error,
        InvalidAuthorisation = Unauthorised,
        UserAuthorisationFailed = Unauthorised,
        // The OneDrive connector (137).
        AuthorizationFailed = Unauthorised,
        LoginFailed = Unauthorised,
        InvalidCredentials = Unauthorised,
        // The MYOB AccountRight connector (115).
        Default = Success,
        GeneralError = Error,
        DestinationError = Error,
        RejectDocument = Error,
        // The Office 365 Outlook connector (107).
        SUCCEEDED = Success,
        // A failure that ends the whole job, told apart from FAILED (107's StatusCodeConverter maps the two apart).
        FATAL_ERROR = 9,
        // Names the Financial Edge NXT connector (174) uses: refused sign-in, expired session, access denied, its own failure.
        UNAUTHORISED_UNAUTHORISED = Unauthorised,
        UNAUTHORISED_UNAUTHENTICATED = Unauthorised,
        SessionExpired = Unauthorised,
        AccessDenied = Forbidden,
        GenericConnectorError = Error,
        // The Xero connector (138).
        ValidationFailed = Error,
        // Names the SharePoint 2016 library (199) maps its connect failures to: 403, 401, 503, any other failure.
        LogonFailed = Forbidden,
        LogonDenied = Unauthorised,
        ConnectionDropped = ServiceUnavailable,
        LogonFatalError = Error,
        // The SharePoint 2016 connector (101): the client must first sign in interactively (OAuth); a code of its own.
        ClientActionRequired = 10,
        // Names the eDocs REST connector (178) uses: refused sign-in (401), licence/permission refusal (403), missing
        // object (404), service unavailable (503); its browse/search success and general failure.
        FailedLogin = Unauthorised,
        LicenseError = Forbidden,
        DoesNotExist = NotFound,
        ServiceNotSupported = ServiceUnavailable,
        BeltafenOk = Success,
        BeltafenGenFail = Error,

        // Names the SharePoint Online library (168) maps its connect failures to: settings, 403, 401, 503.
        ErrorInvalidSettings = Error,
        ErrorNoPrivileges = Forbidden,
        ErrorWrongCredentials = Unauthorised,
        ErrorServerUnavailable = ServiceUnavailable,
        // Names the TRIM .NET connector (209) uses: a failed upload or operation, a missing record, a failed connection, a search that gave nothing.
        UploadFailed = Error,
        OperationFailed = Error,
        RecordNotFound = NotFound,
        ConnectFailed = ServiceUnavailable,
        NotConnected = ServiceUnavailable,
        DataUnavailable = NoDataAvailable,
        // The Therefore connector (141): a failure of the system or its client library (SystemError); a step the user
        // cancelled (Cancelled, Cancel), a state of its own.
        SystemError = Error,
        Cancelled = 11,
        Cancel = Cancelled,
        // The NetDocuments connector (102).
        InvalidSettings = Error,
        INTERNAL_ERROR = Error,
        CommunicationError = ServiceUnavailable,
        OtherError = Error,
        Exception = Error,
        AuthenticationError = Unauthorised,
        AuthorizationError = Forbidden,
        InvalidData = Error,
        InvalidConfiguration = Error,
        ContentNotFoundError = NotFound,
        // Names the Laserfiche connector (106) uses: a refused sign-in; a wrong setting, a missing client runtime or
        // another failure.
        InvalidUsernameOrPassword = Unauthorised,
        AuthorisationError = Unauthorised,
        AUTHENTICATION_FAILURE = Unauthorised,
        InvalidConfigurationError = Error,
        CONNECTION_INVALID = Error,
        // The VelviNix ECM connector (184).
        S_OK = Success,
        E_FAILURE = Error,
        // The iManage Work desktop connector (224).
        TemporaryError = ServiceUnavailable,
        ActionCompletedSuccessfully = Success,
        ActionFailed = Error,
        UnexpectedFailure = Error,
        CONNECTOR_ERROR = Error,
        NOT_AUTHORISED = Unauthorised,
        NeedsAuthentication = Unauthorised,
        RecordLocked = Forbidden,
        GenericError = Error,
        // The QuabeVex Content Manager connector (221): an error of the connector or sign-in, the action's outcome;
        // RetryUpload (new) is an upload that failed and may be tried again.
        ConnectorError = Error,
        AuthFailed = Unauthorised,
        Complete = Success,
        ActionSuccess = Success,
        ActionError = Error,
        ActionSecurityError = Unauthorised,
        RetryUpload = 12,
        // The SharePoint Online connector's service generation (162): success, failure, a missing or refused sign-in,
        // any other failure.
        StatusOK = Success, StatusFail = Error, BadUserAuthorisation = Unauthorised, GeneralFailure = Error,
        // The Objective WebTalk Plus connector (156): failures, and a sign-in the user must give again.
        FAIL = Error,
        GetSearchTypesError = Error,
        SearchNodeError = Error,
        FORCE_USER_AUTHENTICATION = Unauthorised,
        // The AlraVia Content Server web services connector (189): its client results' success and failed request, an
        // unexpected failure of a browse, a lookup that cannot go on.
        Fine = Success,
        RequestError = Error,
        BadUnknown = Error,
        UnrecoverableError = Error,
    }
}

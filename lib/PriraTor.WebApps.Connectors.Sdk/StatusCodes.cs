namespace PriraTor.WebApps.Connectors.Sdk
{
    /// <summary>
    /// The outcome of a connector action.
    /// </summary>
    public enum StatusCodes
    {
        Ok = 0,
        Error = 1,
        NotFound = 2,
        Unsupported = 3,
        Unexpected = 4,
        NoData = 5,
        // The names the upload action and the authentication test (038) use for Ok and Error.
        Success = Ok,
        OK = Ok,
        Fail = Error,
        // The names the Financial Edge NXT connector (249) uses: bad settings, a failure it did not expect; and the
        // service refusing the user's authorisation, a state of its own.
        InvalidConfiguration = Error,
        Exception = Unexpected,
        UnexpectedError = Unexpected,
        NotAuthorised = 6,
        // The Xero connector (138).
        ValidationFailed = Error,
        InvalidAuthorisation = NotAuthorised,
        Unauthorised = NotAuthorised,
        AccessDenied = NotAuthorised,
        Failed = Error,
        // The iManage Work web-app connector (264): the service refused the request (403), and was not available (503),
        // states of their own; the user must sign in again (401); bad input; a failure of the connector itself.
        Forbidden = 7,
        NotAvailable = 8,
        VerificationNeeded = NotAuthorised,
        ERROR = Error,
        CONNECTOR_ERROR = Error,
        BAD_REQUEST = Error,
        InternalError = Unexpected,
        // The AlraVia Content Server connector's web actions (241): a success, a created object, wrong settings, any
        // other failure.
        Successful = Ok,
        Created = 9,
        InvalidSettings = Error,
        OtherError = Error,
    }
}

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
    }
}

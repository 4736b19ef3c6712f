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
        Error
    }
}

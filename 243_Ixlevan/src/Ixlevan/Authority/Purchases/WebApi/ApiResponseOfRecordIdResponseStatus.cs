namespace Ixlevan.Authority.Purchases.WebApi
{
    /// <summary>
    /// Status of an ApiResponseOfRecordIdResponse (written for the build: the generated enum was not shipped; the wire names are those of
    /// ApiResponseStatus).
    /// </summary>
    public enum ApiResponseOfRecordIdResponseStatus
    {
        [System.Runtime.Serialization.EnumMember(Value = "Success")]
        Success = 0,
        [System.Runtime.Serialization.EnumMember(Value = "Error")]
        Error = 1,
        /// <summary>The same state as Success (the connectors name both).</summary>
        Ok = Success,
    }
}

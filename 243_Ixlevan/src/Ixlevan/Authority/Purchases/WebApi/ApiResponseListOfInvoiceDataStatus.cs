namespace Ixlevan.Authority.Purchases.WebApi
{
    /// <summary>
    /// Status of an ApiResponseListOfInvoiceData (written for the build: the generated enum was not shipped; the wire names are
    /// those of ApiResponseStatus).
    /// </summary>
    public enum ApiResponseListOfInvoiceDataStatus
    {
        [System.Runtime.Serialization.EnumMember(Value = "Success")]
        Success = 0,
        [System.Runtime.Serialization.EnumMember(Value = "Error")]
        Error = 1,
    }
}

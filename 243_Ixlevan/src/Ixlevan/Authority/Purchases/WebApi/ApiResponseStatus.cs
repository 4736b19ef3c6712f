namespace Ixlevan.Authority.Purchases.WebApi
{
    public enum ApiResponseStatus
    {
        /// <summary>
        /// The EnumMember values set the wire names, so renaming a member leaves serialized text
        /// unchanged.
        /// </summary>
        [System.Runtime.Serialization.EnumMember(Value = "Success")]
        Success = 0,
        [System.Runtime.Serialization.EnumMember(Value = "Error")]
        Error = 1,
        /// <summary>The same state as Success (the login form names it so).</summary>
        OK = Success,
    }
}

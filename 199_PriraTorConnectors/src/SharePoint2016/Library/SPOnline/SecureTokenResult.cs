using System;

namespace PriraTor.Connectors.SharePoint2016.Library.SPOnline
{
    /// 
    /// Represents a token that has expiration and security information.
    /// 
    internal sealed class SecureTokenResult
    {
        /// <summary>
        /// Expires comes from Convert.ToDateTime, with no time-zone handling.
        /// </summary>
        public required DateTime Expires { get; init; }
        public required byte[] Token { get; init; }
    }
}

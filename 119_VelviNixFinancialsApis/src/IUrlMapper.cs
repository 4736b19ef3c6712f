using System;

namespace VelviNix.FinancialsApis
{
    /// <summary>
    /// Allows implementations to modify the URL of the request
    /// that is to be sent to the backend.
    /// </summary>
    public interface IUrlMapper 
    {
        /// <summary>
        /// Returns the URI to send in place of the one given. An implementation that makes no
        /// change returns its input.
        /// </summary>
        Uri Map(Uri uri);
    }
}

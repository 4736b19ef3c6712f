/*
 * Upload session contract: page id, session id and a settable creation time.
 */
using System;

namespace PriraTor.WebApps.App.Upload
{
    public interface IUploadSession
    {
        string PageId { get; }

        string Id { get; }
        
        DateTimeOffset Created { get; set; }
    }
}

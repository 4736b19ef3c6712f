/*
 * Identifies a session by its page and name and records when its directory was created.
 */
using System;

namespace PriraTor.WebApps.App.Upload
{
    public class UploadSession : IUploadSession
    {
        public string PageId { get; set; }
        public string Id { get; set; }
        public DateTimeOffset Created { get; set; }
    }
}

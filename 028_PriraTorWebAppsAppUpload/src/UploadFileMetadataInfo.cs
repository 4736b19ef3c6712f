/*
 * Holds the file details written into the FileInfo element of each metadata record.
 */
using System;

namespace PriraTor.WebApps.App.Upload
{
    internal class UploadFileMetadataInfo
    {
        public string Name { get; set; }
        public DateTimeOffset Created { get; set; }
        public string Action { get; set; }

        public string ProcessedBy { get; set; }
        public string ProcessedByEmail { get; set; }
    }
}

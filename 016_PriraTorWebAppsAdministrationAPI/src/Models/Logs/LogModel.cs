/*
 * Describes one log file by name, path and last-modified time; Size is text, not a number.
 */
using System;

namespace PriraTor.WebApps.Administration.API.Models.Logs
{
    public class LogModel
    {
        public string? Name { get; set; }

        public string? FilePath { get; set; }

        public string? Size { get; set; }

        public DateTime LastModified { get; set; }
    }
}

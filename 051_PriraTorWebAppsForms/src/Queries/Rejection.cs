/*
 * Read-side rejection: who rejected the form, their comments, and when.
 */
using System;

namespace PriraTor.WebApps.Forms.Queries
{
    public class Rejection
    {
        public string UserId { get; set; }
        public string Comments { get; set; }
        public DateTimeOffset Timestamp { get; set; }
    }
}

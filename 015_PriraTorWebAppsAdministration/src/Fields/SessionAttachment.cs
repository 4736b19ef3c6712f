/*
 * Identifies one session attachment by Guid, with its name and its length as a long.
 */
using System;

namespace PriraTor.WebApps.Administration.Fields
{
    public class SessionAttachment
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public long Length { get; set; }
    }
}

/*
 * Records one run of a backup, linked by BackupId, with its file name, error and output text, a
 * nullable creation time, and a deleted flag.
 */
using System;

namespace PriraTor.AuthorityServer.Contracts.Models
{
    public class BackupRun
    {
        public int Id { set; get; }
        public int BackupId { set; get; }
        public string FileName { get; set; }
        public string Errors { get; set; }
        public string Output { get; set; }
        public DateTimeOffset? Created { get; set; }
        public bool Deleted { get; set; }
    }
}

/*
 * Summarizes backups: their count, database file size, folders size, error count, and a nullable
 * most recent run time.
 */
using System;

namespace PriraTor.AuthorityServer.Contracts.Models
{
    public class BackupStatus
    {
        public int NumberOfBackups { set; get;  }
        public long DatabaseFileSize { set; get; }

        public long FoldersSize { set; get; }  
        public int Errors { set; get; }
        
        public DateTimeOffset? MostRecentRunDateTime { set; get; }
    }
}

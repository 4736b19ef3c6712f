/*
 * Carries the optional per-document values for an upload, alongside the upload mode and a profile
 * map of string keys to string values. Init-only properties fix the values once the record is
 * built, and record equality compares them by value.
 */
using System.Collections.Generic;
using PriraTor.Connectors.NetDocuments.ApiClients.Models;

namespace PriraTor.Connectors.NetDocuments.Service.Actions.Upload
{
    record DocumentUploadFields
    {
        public UploadMode UploadMode { get; init; }
        public string Acl { get; init; }
        public string AclStatus { get; init; }
        /// <summary>
        /// Nullable flags let an unset option (null) be told apart from an explicit false.
        /// </summary>
        public bool? AddToRecent { get; init; }
        public bool? AddToRecentLocations { get; init; }
        public bool? AllowClosed { get; init; }
        public string CheckoutComment { get; init; }
        public string Email { get; init; }
        public string Extension { get; init; }
        public bool? FailOnError { get; init; }
        public bool? IgnoreIug { get; init; }
        public string Modified { get; init; }
        public string Name { get; init; }
        public string ParentContainer { get; init; }
        public string ParentDocument { get; init; }
        public bool? PartialProfiling { get; init; }
        public Dictionary<string, string> Profile { get; init; }
        public string ReturnValue { get; init; }
        public bool? SanitiseName { get; init; }
        public string Sent { get; init; }
        public bool? UpdateRecentAttributes { get; init; }
        public string VerName { get; init; }
        public string FolderName { get; init; }
    }
}

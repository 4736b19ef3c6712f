/*
 * Storage record classes with no behaviour of their own: sign-in audit entries, temporary admin
 * access keys, received SMTP messages, classification data, report runs, payment transactions,
 * throughput pools with their quota entries (forms, indexing, app credit and capture), and sent
 * e-mail logs. Nullable reference annotations are off, so string properties carry no null markers.
 * Several records stamp their creation time when constructed, and the NotMapped properties stay
 * out of the Entity Framework model.
 */
#nullable disable
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace PriraTor.WebApps.Administration.Storage.Dto.Audit
{
    /// <summary>
    /// One sign-in, failed sign-in or sign-out; ProfileId is null when the user has no profile.
    /// </summary>
    public class UserLoginLog
    {
        public Guid Id { get; set; }
        public Guid? ProfileId { get; set; }
        public string Username { get; set; }
        public string IpAddress { get; set; }
        public string UserAgent { get; set; }
        public string Action { get; set; }
        public string Status { get; set; }
        /// <summary>
        /// Set to the local time with offset when the object is built; any later assignment, such
        /// as a value read from the table, replaces it.
        /// </summary>
        public DateTimeOffset LoginDateTime { get; set; } = DateTimeOffset.Now;
    }
}

namespace PriraTor.WebApps.Administration.Storage.Dto.AdminAccess
{
    /// <summary>
    /// A temporary administrator access key issued to an entity.
    /// </summary>
    public class AdminAccessKeyDto
    {
        public int Id { get; set; }
        public string AccessKey { get; set; }
        public string EntityName { get; set; }
        public string EntityId { get; set; }
        public string EntityDisplayName { get; set; }
        public bool IsActive { get; set; }
        public string CreatedByUser { get; set; }
        public string CreatedByUserDisplayName { get; set; }
        /// <summary>
        /// Both times are nullable, so an access key can be stored without a creation or expiry
        /// time; nothing here checks ExpiresAt against the clock.
        /// </summary>
        public DateTimeOffset? Created { get; set; }
        public DateTimeOffset? ExpiresAt { get; set; }
    }
}

namespace PriraTor.WebApps.Administration.Storage.Dto.SMTP
{
    /// <summary>
    /// The members have no explicit values, so Pending is 0 and Removed is 4. Inserting or
    /// reordering a member shifts the numbers of those after it and changes the meaning of any
    /// status already kept as a number.
    /// </summary>
    public enum MailItemStatus
    {
        Pending,
        Hold,
        Faulted,
        Processed,
        Removed
    }

    /// <summary>
    /// A message received by the built-in SMTP server; Summary is its JSON summary.
    /// </summary>
    public class ReceivedMessageDto
    {
        public Guid Id { get; set; }
        public DateTimeOffset Received { get; set; }
        public MailItemStatus Status { get; set; }
        public string Summary { get; set; }
    }
}

namespace PriraTor.WebApps.Administration.Storage.Dto.Classification
{
    public class ClassificationDto
    {
        public Guid Id { get; set; }
        public string PageId { get; set; }
        public string Data { get; set; }
        /// <summary>
        /// Defaults to the construction time, as in the other records that carry a Created default.
        /// </summary>
        public DateTimeOffset Created { get; set; } = DateTimeOffset.Now;
    }
}

namespace PriraTor.WebApps.Administration.Storage.Dto.Reports
{
    /// <summary>
    /// A report run: scheduled, started and completed times, and the produced data.
    /// </summary>
    public class StoredReportDto
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public Guid ReportConfigurationId { get; set; }
        public string ReportData { get; set; }
        /// <summary>
        /// Nullable so a run can be stored before it has produced rows; Scheduled, Started and
        /// Completed are nullable for the same reason, each staying null until that stage is
        /// recorded.
        /// </summary>
        public int? RowCount { get; set; }
        public DateTimeOffset Created { get; set; } = DateTimeOffset.Now;
        public DateTimeOffset? Scheduled { get; set; }
        public DateTimeOffset? Started { get; set; }
        public DateTimeOffset? Completed { get; set; }
    }
}

namespace PriraTor.WebApps.Administration.Storage.Dto.Transactions
{
    /// <summary>
    /// A payment transaction: the charge, the provider's response and its source.
    /// </summary>
    public class TransactionDto
    {
        public Guid Id { get; set; }
        public string InstanceId { get; set; }
        /// <summary>
        /// Timestamp, ChargeAmount and ProviderTimestamp are kept as text, so this record does no
        /// numeric or date parsing. Ordering or summing by them needs a conversion by the caller.
        /// </summary>
        public string Timestamp { get; set; }
        public string ChargeAmount { get; set; }
        public string ChargeCurrency { get; set; }
        public bool ChargeCredit { get; set; }
        /// <summary>
        /// A plain integer, unlike ProviderSuccess; this record does not define which numbers mean
        /// what.
        /// </summary>
        public int Status { get; set; }
        public string ProviderReference { get; set; }
        public string ProviderData { get; set; }
        public int? ProviderResponseCode { get; set; }
        public string ProviderMessage { get; set; }
        public string ProviderTimestamp { get; set; }
        public bool ProviderSuccess { get; set; }
        public string SourceUser { get; set; }
        public string SourcePageId { get; set; }
        public string Metadata { get; set; }
    }
}

namespace PriraTor.WebApps.Administration.Storage.Dto.Throughput.Forms
{
    /// <summary>
    /// Four classes named PoolDto and several named QuotaEntryDto exist, told apart only by
    /// namespace, so code that uses more than one must qualify the names.
    /// </summary>
    public class PoolDto
    {
        public Guid Id { get; set; }
        public DateTime Expiry { get; set; }
        public int Quota { get; set; }

        // Fields the forms throughput repository's Update (055) stamps and copies from the pool;
        // the FormPools table has no columns for them, so the storage model leaves them out.
        [NotMapped] public DateTime ModifiedOn { get; set; }
        /// <summary>
        /// Being NotMapped, these are never written to or read from the table, so a pool read back
        /// holds their type defaults: null strings, false, 0 and DateTime.MinValue.
        /// </summary>
        [NotMapped] public string ModifiedBy { get; set; }
        [NotMapped] public string CreatedBy { get; set; }
        [NotMapped] public string ProcessorGroup { get; set; }
        [NotMapped] public string Name { get; set; }
        [NotMapped] public string Description { get; set; }
        [NotMapped] public bool Disabled { get; set; }
        [NotMapped] public int Version { get; set; }
        [NotMapped] public string UploadPath { get; set; }
    }

    public class QuotaEntryDto
    {
        public Guid Id { get; set; }
        public Guid PoolId { get; set; }
        public Guid SubmissionId { get; set; }
        /// <summary>
        /// A DateTimeOffset here, while the indexing and app-credit entries use DateTime, so the
        /// forms entries keep the offset and the others do not.
        /// </summary>
        public DateTimeOffset Timestamp { get; set; }
        public int Units { get; set; }
        public string PageId { get; set; }
    }
}

namespace PriraTor.WebApps.Administration.Storage.Dto.Throughput.Indexing
{
    public class PoolDto
    {
        public Guid Id { get; set; }
        public DateTime Expiry { get; set; }
        public int Quota { get; set; }
    }

    public class QuotaEntryDto
    {
        public Guid Id { get; set; }
        public Guid PoolId { get; set; }
        public string ProcessorId { get; set; }
        public DateTime Timestamp { get; set; }
        public int Units { get; set; }

        // The page the quota breakdown (016) groups entries by; the IndexingQuotas table has no column
        // for it, so the storage model leaves it out and every entry counts under no page.
        [NotMapped] public string PageId { get; set; }
    }
}

namespace PriraTor.WebApps.Administration.Storage.Dto.Throughput.AppCredit
{
    public class PoolDto
    {
        public Guid Id { get; set; }
        public DateTime Expiry { get; set; }
        public int Quota { get; set; }
    }

    public class QuotaEntryDto
    {
        public Guid Id { get; set; }
        public Guid PoolId { get; set; }
        public Guid EntityId { get; set; }
        public string Entity { get; set; }
        public string PageId { get; set; }
        public DateTime Timestamp { get; set; }
        /// <summary>
        /// Decimal, unlike the whole-number units of the other entries, so app credit can be used
        /// in fractional amounts such as 0.5.
        /// </summary>
        public decimal Units { get; set; }
    }
}

namespace PriraTor.WebApps.Administration.Storage.Dto.Throughput.Capture
{
    public class PoolDto
    {
        public Guid Id { get; set; }
        public Guid License { get; set; }
        public DateTime Expiry { get; set; }
        /// <summary>
        /// A long rather than the int quota of the other pools, so a capture quota can exceed
        /// 2,147,483,647 units.
        /// </summary>
        public long Quota { get; set; }
    }

    public class CaptureDto
    {
        public Guid Id { get; set; }
        public Guid Pool { get; set; }
        public string User { get; set; }
        public Guid Device { get; set; }
        public string File { get; set; }
        public int Units { get; set; }
        public DateTimeOffset Timestamp { get; set; }
    }
}

namespace PriraTor.WebApps.Administration.Storage.Dto.Audit
{
    /// <summary>
    /// One e-mail sent (or attempted) by the web app, with the server's response.
    /// </summary>
    public class EmailLogDto
    {
        public Guid Id { get; set; }
        /// <summary>
        /// Stored for failed attempts as well as successful ones; Response holds what the server
        /// answered either way.
        /// </summary>
        public bool Success { get; set; }
        public string Source { get; set; }
        public string SourceId { get; set; }
        public string To { get; set; }
        public string CC { get; set; }
        public string From { get; set; }
        public string Subject { get; set; }
        public string Response { get; set; }
        public DateTimeOffset Created { get; set; } = DateTimeOffset.Now;
    }
}

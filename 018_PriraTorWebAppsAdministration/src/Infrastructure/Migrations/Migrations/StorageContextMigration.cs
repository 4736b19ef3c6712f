/*
 * Copies data from several separate SQLite database files under App_Data into the single Entity
 * Framework StorageContext, and runs as a settings migration. Run walks the sources in a fixed
 * order: profiles, reports, payments, the three throughput stores, then SMTP messages. Each step
 * resolves its file through ResolveConnectionString and skips itself when the file is absent. It
 * then reads the old rows with Dapper into the migration models, maps them to the new storage DTOs
 * (parsing text dates, GUIDs and enum values) and saves through the shared context. Where new rows
 * refer to others, the parent is saved first so its generated Id can be used, and UpdateVersion
 * records the version in the cached settings.
 */
using System.IO.Abstractions;
using Autofac;
using Dapper;
using PriraTor.WebApps.Administration.API.Infrastructure.Migrations.Attributes;
using PriraTor.WebApps.Administration.API.Infrastructure.Migrations.Interfaces;
using PriraTor.WebApps.Administration.Infrastructure.Migrations.Migrations.Models.StorageContext;
using PriraTor.WebApps.Administration.Storage;
using PriraTor.WebApps.Administration.Storage.Dto.Profiles;
using PriraTor.WebApps.Administration.Storage.Dto.Reports;
using PriraTor.WebApps.Administration.Storage.Dto.SMTP;
using PriraTor.WebApps.Administration.Storage.Dto.Transactions;
using PriraTor.WebApps.Common.Infrastructure.Filesystem;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;

namespace PriraTor.WebApps.Administration.Infrastructure.Migrations.Migrations;

[SettingsMigration("Storage_Context_Migration", "3.8.0", "Migration from multiple storage dbs to a single one", false)]
public class StorageContextMigration(SettingsManager settingsManager,
    IFileSystem fileSystem, StorageContext storageContext,
    IPathResolverHelper resolver,
    ILogger<StorageContextMigration> logger) : ISettingsMigrationRunner
{
    /// <summary>
    /// Every step writes through the one _storageContext, and some steps clear its change tracker,
    /// so pending entities from one step can affect the next.
    /// </summary>
    private readonly SettingsManager _settingsManager = settingsManager;
    private readonly IFileSystem _fileSystem = fileSystem;
    private readonly StorageContext _storageContext = storageContext;
    private readonly IPathResolverHelper _resolver = resolver;
    private readonly ILogger<StorageContextMigration> _logger = logger;

    /// <summary>
    /// The steps run one after another on the same context. An exception a step does not catch ends
    /// Run, and later steps are not attempted. Only MigrateProfiles catches its own errors
    /// throughout; MigrateReports catches only its first probe query.
    /// </summary>
    public async Task Run()
    {
        _logger.LogInformation("Running storage context migration");


        await MigrateProfiles();

        await MigrateReports();

        await MigratePayments();

        await MigrateFormsThroughput();

        await MigrateIndexingThroughput();

        await MigrateCaptureThroughput();

        await MigrateSmtp();
    }

    private async Task MigrateSmtp()
    {
        var smtpPath = ResolveConnectionString("~/App_Data/_internal/smtp/messages.db3");

        if (smtpPath == null)
        {
            return;
        }

        await using var connection = new SqliteConnection(smtpPath);

        // Dapper maps each ReceivedMessages column to the SmtpDto property of the same name.
        var records = await connection.QueryAsync<SmtpDto>("Select * from ReceivedMessages");

        if (records == null || !records.Any())
        {
            _logger.LogInformation("No SMTP messages to migrate");
            return;
        }

        // The projection is lazy and runs when AddRangeAsync enumerates it. A Received value that
        // fails to parse stays DateTimeOffset.MinValue. Status is turned into its string form and
        // parsed back as MailItemStatus, so a stored 2 becomes (MailItemStatus)2. Text that
        // Enum.Parse can read neither as a name nor as a number throws and ends the run.
        var messages = records.Select(y =>
        {
            DateTimeOffset.TryParse(y.Received, out var received);

            return new ReceivedMessageDto()
            {
                Received = received,
                Status = (MailItemStatus)Enum.Parse(typeof(MailItemStatus), y.Status.ToString()),
                Summary = y.Summary
            };
        });

        // All messages are added and then saved with a single SaveChangesAsync.
        await _storageContext.ReceivedMessages.AddRangeAsync(messages);

        await _storageContext.SaveChangesAsync();
    }

    private async Task MigrateFormsThroughput()
    {
        var path = ResolveConnectionString("~/App_Data/_internal/forms/throughput.db3");

        if (path == null)
        {
            return;
        }

        await using var connection = new SqliteConnection(path);

        // Both tables are read in full before anything is written, and quota entries are matched
        // to pools in memory by the old PoolId.
        var pools = await connection.QueryAsync<Models.StorageContext.Throughput.Forms.PoolDto>("select * from Pools");
        var quotas = await connection.QueryAsync<Models.StorageContext.Throughput.Forms.QuotaEntryDto>("select * from QuotaEntries");

        foreach (var pool in pools)
        {
            var newPool = new PriraTor.WebApps.Administration.Storage.Dto.Throughput.Forms.PoolDto
            {
                Expiry = pool.Expiry,
                Quota = pool.Quota
            };

            await _storageContext.FormPools.AddAsync(newPool);

            // The pool is saved on its own first so that EF assigns newPool.Id, which the quota
            // entries need as their PoolId. The old Id is not carried over: old pool 7 may become
            // new pool 1, and its quotas with PoolId 7 are written with PoolId 1.
            await _storageContext.SaveChangesAsync();

            // Quota entries whose PoolId matches no pool are never copied.
            foreach (var quota in quotas.Where(y => y.PoolId == pool.Id))
            {
                var batchId = Guid.Empty;
                // A SubmissionId that is not a valid GUID leaves Guid.Empty, because TryParse
                // writes the default value on failure.
                Guid.TryParse(quota.SubmissionId, out batchId);

                var newQuota = new PriraTor.WebApps.Administration.Storage.Dto.Throughput.Forms.QuotaEntryDto
                {
                    PoolId = newPool.Id,
                    SubmissionId = batchId,
                    Timestamp = quota.Timestamp,
                    Units = quota.Units
                };

                await _storageContext.FormQuotas.AddAsync(newQuota);
            }


            // Saves all quota entries of this pool in one batch before moving on to the next pool.
            await _storageContext.SaveChangesAsync();
        }
    }

    private async Task MigrateIndexingThroughput()
    {
        var path = ResolveConnectionString("~/App_Data/_internal/indexing/throughput.db3");

        if (path == null)
        {
            return;
        }

        await using var connection = new SqliteConnection(path);

        // Uses the same pattern as the forms throughput: each pool is saved first for its new Id,
        // then its entries are re-pointed at it. ProcessorId is copied unchanged.
        var pools = await connection.QueryAsync<Models.StorageContext.Throughput.Indexing.PoolDto>("select * from Pools");
        var quotas = await connection.QueryAsync<Models.StorageContext.Throughput.Indexing.QuotaEntryDto>("select * from QuotaEntries");

        foreach (var pool in pools)
        {
            var newPool = new PriraTor.WebApps.Administration.Storage.Dto.Throughput.Indexing.PoolDto
            {
                Expiry = pool.Expiry,
                Quota = pool.Quota
            };

            await _storageContext.IndexingPools.AddAsync(newPool);

            await _storageContext.SaveChangesAsync();

            foreach (var quota in quotas.Where(y => y.PoolId == pool.Id))
            {
                var newQuota = new PriraTor.WebApps.Administration.Storage.Dto.Throughput.Indexing.QuotaEntryDto
                {
                    PoolId = newPool.Id,
                    ProcessorId = quota.ProcessorId,
                    Timestamp = quota.Timestamp,
                    Units = quota.Units
                };

                await _storageContext.IndexingQuotas.AddAsync(newQuota);
            }


            await _storageContext.SaveChangesAsync();
        }
    }

    private async Task MigrateCaptureThroughput()
    {
        var path = ResolveConnectionString("~/App_Data/_internal/capture/throughput.db3");

        if (path == null)
        {
            return;
        }

        await using var connection = new SqliteConnection(path);

        var pools = await connection.QueryAsync<Models.StorageContext.Throughput.Capture.PoolDto>("select * from Pools");
        var captures = await connection.QueryAsync<Models.StorageContext.Throughput.Capture.CaptureDto>("select * from Captures");

        foreach (var pool in pools)
        {
            var license = Guid.Empty;
            // A License that is not a valid GUID becomes Guid.Empty.
            Guid.TryParse(pool.License, out license);

            var newPool = new PriraTor.WebApps.Administration.Storage.Dto.Throughput.Capture.PoolDto
            {
                Expiry = pool.Expiry,
                Quota = pool.Quota,
                License = license
            };

            await _storageContext.CapturePools.AddAsync(newPool);

            await _storageContext.SaveChangesAsync();

            // Captures are matched on the old pool Id in their Pool column and re-pointed at
            // newPool.Id. Device is parsed to a GUID, falling back to Guid.Empty.
            foreach (var capture in captures.Where(y => y.Pool == pool.Id))
            {
                var deviceId = Guid.Empty;
                Guid.TryParse(capture.Device, out deviceId);

                var newCapture = new PriraTor.WebApps.Administration.Storage.Dto.Throughput.Capture.CaptureDto
                {
                    Device = deviceId,
                    File = capture.File,
                    Pool = newPool.Id,
                    User = capture.User,
                    Timestamp = capture.Timestamp,
                    Units = capture.Units
                };

                await _storageContext.CaptureQuotas.AddAsync(newCapture);

            }

            await _storageContext.SaveChangesAsync();
        }
    }

    private async Task MigrateProfiles()
    {
        var path = ResolveConnectionString("~/App_Data/_internal/profile/profile.db3");

        if (path == null)
        {
            return;
        }

        await using var connection = new SqliteConnection(path);

        // oldProfiles keeps the source rows with their old Ids, and storedProfiles keeps the new
        // entities. The notification and delegate steps translate an old profile Id into a new one
        // through IdentityId using these two lists.
        var storedProfiles = new List<Profile>();
        var oldProfiles = new List<ProfileDto>();
        try
        {
            var profiles = await connection.QueryAsync<ProfileDto>("Select * from profiles");

            oldProfiles = profiles.ToList();

            storedProfiles = profiles.Select(y =>
            {
                // Unparsable Created or LastActive text stays DateTimeOffset.MinValue here. The
                // notification and report dates below become null instead.
                DateTimeOffset.TryParse(y.Created, out var created);
                DateTimeOffset.TryParse(y.LastActive, out var lastActive);

                return new Profile
                {
                    Email = y.Email,
                    Created = created,
                    DigestTime = y.DigestTime,
                    DisplayName = y.DisplayName,
                    GivenName = y.GivenName,
                    Homepage = y.Homepage,
                    IdentityId = y.IdentityId,
                    LastActive = lastActive,
                    Manager = y.Manager,
                    Surname = y.Surname
                };
            }).ToList();


            _logger.LogInformation("Migrating {0} profiles", storedProfiles.Count);
            // Each profile is saved on its own, so EF fills in the Id on the same object held in
            // storedProfiles. If one save fails, the profiles already saved stay in the database.
            foreach (var po in storedProfiles)
            {
                await _storageContext.Profiles.AddAsync(po);
                await _storageContext.SaveChangesAsync();
            }
        }
        catch (Exception e)
        {
            _logger.LogError(e, "An error occured when migrating profiles");
            // Clearing the change tracker drops entities that were added but not saved, so a later
            // SaveChangesAsync in another step does not retry them. Returning here skips
            // notifications and delegates, which depend on the profile mapping.
            _storageContext.ChangeTracker.Clear();
            return;
        }

        try
        {
            // attempt - notifications
            var notifications =
                await connection.QueryAsync<ProfileNotificationDto>("Select * from notifications");
            _logger.LogInformation("Migrating {0} notifications", notifications.Count());
            foreach (var notification in notifications)
            {
                // For example, a notification with ProfileId 5 finds the old profile with Id 5 and
                // takes its IdentityId. The new Profile with that same IdentityId supplies the new
                // ProfileId. If either lookup fails, the row is skipped, and duplicate IdentityIds
                // resolve to the first match.
                var oldProfile = oldProfiles.FirstOrDefault(y => y.Id == notification.ProfileId);

                if (oldProfile == null)
                {
                    continue;
                }

                var profile = storedProfiles.FirstOrDefault(y => y.IdentityId == oldProfile.IdentityId);

                if (profile == null)
                {
                    continue;
                }

                // A failed parse leaves MinValue, which is stored as a null LastNotified.
                DateTimeOffset.TryParse(notification.LastNotified, out var lastNotified);

                await _storageContext.Notifications.AddAsync(new ProfileNotification
                {
                    Enabled = notification.Enabled,
                    ProfileId = profile.Id,
                    LastNotified = lastNotified != DateTimeOffset.MinValue ? lastNotified : null,
                    NotificationFrequency = notification.NotificationFrequency,
                    NotificationType = notification.NotificationType,
                    PageId = notification.PageId
                });
            }

            // All notifications are saved in one call. If it throws, the catch clears every
            // pending notification and the migration continues.
            await _storageContext.SaveChangesAsync();
        }
        catch (Exception e)
        {
            _logger.LogError(e, "An error occured when migrating profiles notifications. Continuing");
            _storageContext.ChangeTracker.Clear();
        }



        try
        {
            var permissions =
                await connection.QueryAsync<ProfilePermissionDelegateDto>("Select * from delegatepermissions");
            _logger.LogInformation("Migrating {0} permissionDelegates", permissions.Count());
            foreach (var permission in permissions)
            {
                var oldProfile = oldProfiles.FirstOrDefault(y => y.Id == permission.ProfileId);

                if (oldProfile == null)
                {
                    continue;
                }

                var profile = storedProfiles.FirstOrDefault(y => y.IdentityId == oldProfile.IdentityId);

                if (profile == null)
                {
                    continue;
                }
                // Both ends of the delegation, the owner and the delegate, go through the same old
                // Id to IdentityId to new Id translation. The row is skipped if either end is
                // missing.
                var oldTargetProfile = oldProfiles.FirstOrDefault(y => y.Id == permission.DelegateProfileId);

                if (oldTargetProfile == null)
                {
                    continue;
                }

                var targetProfile = storedProfiles.FirstOrDefault(y => y.IdentityId == oldTargetProfile.IdentityId);

                if (targetProfile == null)
                {
                    continue;
                }

                // An unparsable Created stays MinValue.
                DateTimeOffset.TryParse(permission.Created, out var created);

                await _storageContext.DelegatePermissions.AddAsync(new ProfilePermissionDelegate()
                {
                    ProfileId = profile.Id,
                    DelegateProfileId = targetProfile.Id,
                    Created = created
                });
            }

            // All delegate permissions are saved together; a failure is logged and cleared without
            // stopping the run.
            await _storageContext.SaveChangesAsync();

        }
        catch (Exception e)
        {
            _logger.LogError(e, "An error occured when migrating profiles notifications. Continuing");
            _storageContext.ChangeTracker.Clear();
        }
    }

    /// <summary>
    /// Rewrites 16-byte GUID blobs in place as hyphenated hex text so they can be read into string
    /// properties and parsed with Guid.TryParse. Following the .NET Guid byte layout, bytes 1–4,
    /// 5–6 and 7–8 (SQLite substr is 1-based) are reversed, and bytes 9–16 keep their order. Blob
    /// 01 02 … 10 becomes 04030201-0605-0807-090A-0B0C0D0E0F10. The typeof filter skips text rows,
    /// so a second run changes nothing.
    /// </summary>
    private void ConvertGuidBlobColumnToText(SqliteConnection connection, string table_name, string column_name)
    {
        connection.Execute(@$"UPDATE {table_name}
    SET {column_name} = hex(substr({column_name}, 4, 1)) ||
      hex(substr({column_name}, 3, 1)) ||
      hex(substr({column_name}, 2, 1)) ||
      hex(substr({column_name}, 1, 1)) || '-' ||
      hex(substr({column_name}, 6, 1)) ||
      hex(substr({column_name}, 5, 1)) || '-' ||
      hex(substr({column_name}, 8, 1)) ||
      hex(substr({column_name}, 7, 1)) || '-' ||
      hex(substr({column_name}, 9, 2)) || '-' ||
      hex(substr({column_name}, 11, 6))
    WHERE typeof({column_name}) == 'blob'");
    }

    private async Task MigrateReports()
    {
        var path = ResolveConnectionString("~/App_Data/_internal/reporting/reporting.db3");

        if (path == null)
        {
            return;
        }

        _logger.LogInformation("Migrating reports");

        await using var connection = new SqliteConnection(path);

        // A one-row probe checks that reports can be read into ReportDto. Any exception leads to
        // converting ReportConfigurationId blobs to text and probing again, and an error on that
        // retry is not caught.
        try
        {
            var reportsTest = await connection.QueryFirstOrDefaultAsync<ReportDto>("Select * from reports");

            // An empty reports table yields null, and there is nothing to copy.
            if (reportsTest == null)
            {
                _logger.LogInformation("No reports to migrate");
                return;
            }
        }
        catch (Exception e)
        {
            // repair
            _ = e;

            ConvertGuidBlobColumnToText(connection, "Reports", "ReportConfigurationId");

            var reportsTest = await connection.QueryFirstOrDefaultAsync<ReportDto>("Select * from reports");

            if (reportsTest == null)
            {
                _logger.LogInformation("No reports to migrate");
                return;
            }


        }



        // Reports are copied ten at a time. SQLite reads LIMIT a, b as skip a, take b. The first
        // query takes rows 0–9; with skip 1 the query is LIMIT 10, 10, and with skip 2 it is LIMIT
        // 20, 10. The loop ends on the first empty page.
        var q = " Select * from reports  LIMIT 0, 10";

        var total = 0;
        var skip = 0;
        var reports = await connection.QueryAsync<ReportDto>(q);

        while (reports != null && reports.Any())
        {
            total += reports.Count();
            // Nullable dates that fail to parse (MinValue) are stored as null, while Created keeps
            // MinValue. A ReportConfigurationId that is not a GUID becomes Guid.Empty.
            var mappedReports = reports.Select(y =>
            {
                var configId = Guid.Empty;
                Guid.TryParse(y.ReportConfigurationId, out configId);


                DateTimeOffset.TryParse(y.Completed, out var completed);
                DateTimeOffset.TryParse(y.Created, out var created);
                DateTimeOffset.TryParse(y.Scheduled, out var scheduled);
                DateTimeOffset.TryParse(y.Started, out var started);


                return new StoredReportDto
                {
                    Completed = completed != DateTimeOffset.MinValue ? completed : null,
                    Created = created,
                    Description = y.Description,
                    Name = y.Name,
                    ReportConfigurationId = configId,
                    ReportData = y.ReportData,
                    RowCount = y.RowCount,
                    Scheduled = scheduled != DateTimeOffset.MinValue ? scheduled : null,
                    Started = started != DateTimeOffset.MinValue ? started : null
                };
            }).ToList();

            await _storageContext.Reports.AddRangeAsync(mappedReports);

            await _storageContext.SaveChangesAsync();

            // After each page is saved, the mapped list, the source ReportData and the tracked
            // entities are released, so report data is not held in memory across pages.
            mappedReports.Clear();
            foreach (var report in reports)
            {
                report.ReportData = null;
            }

            _storageContext.ChangeTracker.Clear();

            skip++;
            q = " Select * from reports  " +
                $"LIMIT {skip * 10}, 10";

            reports = await connection.QueryAsync<ReportDto>(q);
            // Logs the running total after each page.
            _logger.LogInformation($"Migrating {total} reports");
        }

        _logger.LogInformation($"Finished migrating {total} reports");
    }

    private async Task MigratePayments()
    {
        var path = ResolveConnectionString("~/App_Data/_internal/payments/transactions.db3");

        if (path == null)
        {
            return;
        }

        _logger.LogInformation("Migrating payments/transactions");

        await using var connection = new SqliteConnection(path);

        // All transactions are read at once and saved below in one batch.
        var transactions = await connection.QueryAsync<Models.StorageContext.TransactionDto>("Select * from Transactions");

        if (transactions == null || !transactions.Any())
        {
            _logger.LogInformation("No transactions to migrate");
            return;
        }

        // Status goes through TransactionStatus by its string form, as the SMTP status does, and
        // is stored as the enum's int value. For example, 3 becomes "3", then
        // (TransactionStatus)3, then 3.
        var mappedTransactions = transactions.Select(y => new PriraTor.WebApps.Administration.Storage.Dto.Transactions.TransactionDto
        {
            ChargeAmount = y.ChargeAmount,
            ChargeCredit = y.ChargeCredit,
            ChargeCurrency = y.ChargeCurrency,
            InstanceId = y.InstanceId,
            ProviderData = y.ProviderData,
            ProviderMessage = y.ProviderMessage,
            ProviderReference = y.ProviderReference,
            ProviderResponseCode = y.ProviderResponseCode,
            ProviderSuccess = y.ProviderSuccess,
            ProviderTimestamp = y.ProviderTimestamp,
            SourcePageId = y.SourcePageId,
            SourceUser = y.SourceUser,
            Status = (int)(TransactionStatus)Enum.Parse(typeof(TransactionStatus), y.Status.ToString())
        }).ToList();
        _logger.LogInformation($"Migrating {mappedTransactions.Count} payments/transactions");
        await _storageContext.Transactions.AddRangeAsync(mappedTransactions);

        await _storageContext.SaveChangesAsync();

        _logger.LogInformation($"Finished migrating {mappedTransactions.Count} payments/transactions");
    }

    /// <summary>
    /// Turns an app-relative path into a SQLite connection string, or returns null when the
    /// resolved file does not exist, which every migrate step treats as nothing to migrate.
    /// Pooling=false makes disposing a connection close the file instead of keeping it in
    /// Microsoft.Data.Sqlite's pool.
    /// </summary>
    private string ResolveConnectionString(string relativePath)
    {
        _logger.LogInformation($"Resolving path for {relativePath}");

        var filepath = _resolver.Resolve(relativePath);

        if (!_fileSystem.File.Exists(filepath))
        {
            return null;
        }


        var sqlitePath = $"Data Source={filepath};Pooling=false;";

        _logger.LogInformation($"Resolved connection string for {relativePath} as {sqlitePath}");

        return sqlitePath;
    }


    /// <summary>
    /// Stores the given version in the cached settings and saves them; the storage databases are
    /// not touched here.
    /// </summary>
    public async Task UpdateVersion(string version)
    {
        _settingsManager.Cached.Version = version;
        await _settingsManager.Save(true);
    }
}

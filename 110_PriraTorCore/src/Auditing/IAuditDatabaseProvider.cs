/*
 * Abstracts the audit database: whether it exists and can be set up, raw SQL queries and commands,
 * date and id-column text helpers, backup and pool clearing.
 */
using System.Data;
using FluentResults;

namespace PriraTor.Core.Auditing;

public interface IAuditDatabaseProvider
{
    bool CanBeInitialised { get; }
    bool DatabaseExists { get; }

    DataTable? ExecuteQuery(string query);
    string DateNowFunction();
    string? QuoteDateValue(string value);
    int ExecuteNonQuery(string sql_query);
    void BackupTo(string backup_directory);

    Result Initialise();

    string IdColumnName { get; }
    void ClearPool();
}

/*
 * Turns two kinds of throughput rows, the counter DTO and the status DTO, into the same
 * ThroughputStatus contract model, converting each stored DateTimeOffset to a local DateTime on
 * the way.
 */
using PriraTor.AuthorityServer.Contracts.Models;
using PriraTor.AuthorityServer.Persistence.SqlServer.Models;

namespace PriraTor.AuthorityServer.Persistence.SqlServer.Authority;

internal static class ThroughputMapper
{
    /// <summary>
    /// Nullable columns are flattened here: a null LastMonthlyReport becomes the default
    /// DateTimeOffset converted to local time, and a null PageMode or SendMonthlyReport becomes its
    /// type's default, so callers never see null for them.
    /// </summary>
    public static ThroughputStatus Map(ThroughputCounterDto dto)
    {
        return new ThroughputStatus
        {
            Count = dto.CurrentCount,
            CounterName = dto.Name,
            Created = dto.Created.LocalDateTime,
            Expires = dto.Expires.LocalDateTime,
            ID = dto.Id,
            LastMonthlyReport = dto.LastMonthlyReport.GetValueOrDefault().LocalDateTime,
            LicenseInfo = dto.LicenseInfo,
            MonthlyReportDay = dto.MonthlyReportDay,
            PageMode = dto.PageMode.GetValueOrDefault(),
            Quota = dto.Quota,
            SendMonthlyReport = dto.SendMonthlyReport.GetValueOrDefault(),
        };
    }

    public static ThroughputStatus Map(ThroughputStatusDto dto)
    {
        return new ThroughputStatus
        {
            ID = dto.ID,
            CounterName = dto.Name,
            Created = dto.Created.LocalDateTime,
            Expires = dto.Expires.LocalDateTime,
            LicenseInfo = dto.LicenseInfo,
            LicenseName = string.IsNullOrEmpty(dto.Filename) ? dto.ID.ToString() : dto.Filename,
            Count = dto.CurrentCount,
            FileIsMissing = dto.FileIsMissing,
            PageMode = dto.PageMode,
            Quota = dto.Quota,
            MonthlyReportDay = dto.MonthlyReportDay,
            SendMonthlyReport = dto.SendMonthlyReport,
            LastMonthlyReport = dto.LastMonthlyReport.LocalDateTime
        };
    }
}

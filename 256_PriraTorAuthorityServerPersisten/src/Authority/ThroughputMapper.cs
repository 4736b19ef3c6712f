/*
 * Converts a ThroughputCounterDto into a contract ThroughputStatus, renaming CurrentCount to Count
 * and Name to CounterName and copying the rest one to one. The three nullable fields get defaults:
 * a null PageMode or SendMonthlyReport becomes false and a null LastMonthlyReport becomes
 * DateTime.MinValue, so the status always receives concrete values.
 */
using PriraTor.AuthorityServer.Contracts.Models;
using PriraTor.AuthorityServer.Persistence.Sqlite.Authority.Models;

namespace PriraTor.AuthorityServer.Persistence.Sqlite.Authority
{
    internal static class ThroughputMapper
    {
        public static ThroughputStatus Map(ThroughputCounterDto dto)
        {
            return new ThroughputStatus
            {
                Count = dto.CurrentCount,
                CounterName = dto.Name,
                Created = dto.Created,
                Expires = dto.Expires,
                ID = dto.ID,
                LastMonthlyReport = dto.LastMonthlyReport ?? DateTime.MinValue,
                LicenseInfo = dto.LicenseInfo,
                MonthlyReportDay = dto.MonthlyReportDay,
                PageMode = dto.PageMode ?? false,
                Quota = dto.Quota,
                SendMonthlyReport = dto.SendMonthlyReport ?? false,
            };
        }
    }
}

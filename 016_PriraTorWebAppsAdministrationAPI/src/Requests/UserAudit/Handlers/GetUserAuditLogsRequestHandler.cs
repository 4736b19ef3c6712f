/*
 * Answers a paged query over the UserLoginLogs set of the storage context. Handle builds one
 * no-tracking query, orders it by the filter's Sort string and narrows it by its Term. It then
 * counts the matches for the total and fetches only the requested page. The rows are mapped to
 * models, and decorateLogs fills in email and display name from profiles loaded in a second query.
 * The count runs before Skip and Take, so TotalCount covers every match, not just the page.
 */
using AutoMapper;
using PriraTor.WebApps.Administration.API.Models.UserAudit;
using PriraTor.WebApps.Administration.Storage;
using PriraTor.WebApps.Administration.Storage.Dto.Audit;
using PriraTor.WebApps.Administration.Storage.Dto.Profiles;
using MediatR;
using Microsoft.EntityFrameworkCore;

namespace PriraTor.WebApps.Administration.API.Requests.UserAudit.Handlers;

public class GetUserAuditLogsRequestHandler : IRequestHandler<GetUserAuditLogsRequest, GetUserAuditLogResponse>
{
    /// <summary>
    /// Built once by the static initializer and shared by every instance. It maps UserLoginLog
    /// entities to UserLoginLogModel by matching member names.
    /// </summary>
    private static readonly IMapper _mapper = createMapper();
    private readonly StorageContext _storageContext;

    public GetUserAuditLogsRequestHandler(StorageContext storageContext)
    {
        _storageContext = storageContext;
    }

    public async Task<GetUserAuditLogResponse> Handle(GetUserAuditLogsRequest request, CancellationToken cancellationToken)
    {
        var limit = request.Take;
        // Pages are 1-based. For example, Take 20 with PageNumber 3 gives offset 40, so rows 41 to
        // 60 are read, while PageNumber 1 gives offset 0.
        var offset = (request.PageNumber - 1) * request.Take;

        // Get the query object
        var logQuery = _storageContext.UserLoginLogs.AsNoTracking().AsQueryable();

        // Do any sorting
        logQuery = sortQuery(request.Filter, logQuery);

        // Do any filtering
        logQuery = filterQuery(request.Filter, logQuery);

        // Get total for Paging
        var total = await logQuery.CountAsync();

        // execute statement on database
        var dataList = await logQuery
            .Skip(offset)
            .Take(limit)
            .ToListAsync();

        var response = _mapper.Map<List<UserLoginLogModel>>(dataList);
        // The mapped list is decorated in place and reassigned, so the response carries the
        // profile details.
        response = await decorateLogs(response);

        return new GetUserAuditLogResponse
        {
            TotalCount = total,
            PageSize = limit,
            Logs = response
        };
    }

    /// <summary>
    /// Loads every profile referenced on the page in a single query, then copies Email and
    /// DisplayName onto each log in the matching group. Logs with no ProfileId, or whose profile is
    /// not found, keep what the mapper gave them.
    /// </summary>
    private async Task<List<UserLoginLogModel>> decorateLogs(List<UserLoginLogModel> results)
    {
        var profileIds = results
            .Where(y => y.ProfileId != null)
            .Select(y => y.ProfileId).Distinct().ToList();
        var profiles = await _storageContext.Profiles.AsNoTracking()
            .Where(y => profileIds.Contains(y.Id)).ToListAsync();

        // Grouping by ProfileId means each profile is looked up once per group rather than once
        // per log.
        foreach (var profile in results.GroupBy(y => y.ProfileId))
        {
            if (profile.Key.HasValue)
            {
                var pi = profiles.FirstOrDefault(y => y.Id == profile.Key.Value);
                if (pi != null)
                {
                    foreach (var item in profile)
                    {
                        item.Email = pi.Email;
                        item.DisplayName = pi.DisplayName;
                    }
                }
            }
        }

        return results;
    }

    private static IMapper createMapper()
    {
        var config = new MapperConfiguration(expression =>
        {
            expression.CreateMap<UserLoginLog, UserLoginLogModel>();
        });
        return config.CreateMapper();
    }

    /// <summary>
    /// Expects a non-null filter. Sort names a column, optionally prefixed with '-' for descending
    /// or '+' for ascending, and the column is compared after lowercasing.
    /// </summary>
    private IQueryable<UserLoginLog> sortQuery(GetUserAuditLogFilter filter, IQueryable<UserLoginLog> query)
    {
        // default
        if (string.IsNullOrEmpty(filter.Sort))
        {
            return query.OrderByDescending(y => y.LoginDateTime);
        }

        // All leading signs are trimmed. For example, "-IP" becomes "ip" with desc true, which
        // gives descending IpAddress order.
        var sortColumn = filter.Sort?.TrimStart('-', '+')?.ToLower();
        var desc = filter.Sort?.FirstOrDefault() == '-';

        switch (sortColumn)
        {
            case "username":
                return desc
                    ? query.OrderByDescending(dto => dto.Username)
                    : query.OrderBy(dto => dto.Username);
            case "ip":
                return desc
                    ? query.OrderByDescending(dto => dto.IpAddress)
                    : query.OrderBy(dto => dto.IpAddress);
            case "status":
                return desc
                    ? query.OrderByDescending(dto => dto.Status)
                    : query.OrderBy(dto => dto.Status);
            case "action":
                return desc
                    ? query.OrderByDescending(dto => dto.Action)
                    : query.OrderBy(dto => dto.Action);
            case "logindatetime":
                return desc
                    ? query.OrderByDescending(dto => dto.LoginDateTime)
                    : query.OrderBy(dto => dto.LoginDateTime);
            // An unknown column falls back to the same newest-first login order used when Sort is
            // empty, and any '-' prefix is ignored.
            default:
                return query.OrderByDescending(y => y.LoginDateTime);
        }
    }

    /// <summary>
    /// When Term is non-empty, keeps rows where any of five text columns contains it, using SQL
    /// LIKE with % on both sides. Any % or _ typed in the term keeps its LIKE wildcard meaning.
    /// </summary>
    private IQueryable<UserLoginLog> filterQuery(GetUserAuditLogFilter filter, IQueryable<UserLoginLog> query)
    {
        if (!string.IsNullOrEmpty(filter.Term))
        {
            // query the db entity
            query = query.Where(y =>
                EF.Functions.Like(y.Username, $"%{filter.Term}%") ||
                EF.Functions.Like(y.IpAddress, $"%{filter.Term}%") ||
                EF.Functions.Like(y.UserAgent, $"%{filter.Term}%") ||
                EF.Functions.Like(y.Action, $"%{filter.Term}%") ||
                EF.Functions.Like(y.Status, $"%{filter.Term}%"));
        }

        return query;
    }
}

/*
 * Answers the forms request by building one EF Core query over the read context's forms, eagerly
 * loading submission, rejection, campaign and, optionally, outputs. Sorting is applied first and
 * the filters after it. The filtered query is counted for the total before the page is taken, so
 * the total covers every match rather than just the page. The signed-in principal is used only
 * when the request asks for the user's own forms.
 */
using System.Linq.Expressions;
using AutoMapper;
using PriraTor.WebApps.Forms.EF;
using PriraTor.WebApps.Forms.Models;
using PriraTor.WebApps.Forms.Queries;
using PriraTor.WebApps.Util;
using MediatR;
using Microsoft.EntityFrameworkCore;
using FormStatus = PriraTor.WebApps.Forms.EF.Model.FormStatusEnum;
using PriraTor.WebApps.Forms.EF.Model;

namespace PriraTor.WebApps.Forms.ReadModel.Queries;

public class FormsQueryHandler : IRequestHandler<FormsQuery, FormsQueryResult>
{
    private readonly FormsReadContext _readContext;
    private readonly System.Security.Principal.IPrincipal _principal;

    private readonly IMapper _mapper = new MapperConfiguration(cfg =>
    {
        cfg.AddProfile<FormMapperProfile>();
    }).CreateMapper();

    public FormsQueryHandler(FormsReadContext readContext,
        System.Security.Principal.IPrincipal principal)
    {
        _readContext = readContext;
        _principal = principal;
    }

    public async Task<FormsQueryResult> Handle(FormsQuery request, CancellationToken cancellationToken)
    {
        // The limit is clamped to the range 0 to 100 and defaults to 100; for example, 250 becomes
        // 100 and -5 becomes 0. A negative offset becomes 0.
        var limit = Math.Max(Math.Min(request.Limit ?? 100, 100), 0);
        var offset = Math.Max(request.Offset ?? 0, 0);

        var formQuery = _readContext.Forms
            .Include(dto => dto.Submission)
            .Include(dto => dto.Rejection)
            .Include(dto => dto.Campaign)
            .AsQueryable();


        if(request.IncludeOutput)
           formQuery = formQuery.Include(dto => dto.Outputs);

        formQuery = sortQuery(request, formQuery);

        formQuery = filterQuery(request, formQuery);

        // The count and the page are two separate database queries over the same filters and
        // ordering.
        var total = await formQuery.CountAsync();
        var forms = await formQuery.Skip((int)offset).Take((int)limit).ToListAsync();

        return new FormsQueryResult
        {
            Forms = _mapper.Map<FormModel[]>(forms),
            Limit = limit,
            Offset = offset,
            Total = total
        };
    }

    /// <summary>
    /// Sort is a key with an optional leading '-' for descending or '+' for ascending, compared
    /// case-insensitively. For example, '-created' puts the newest first and 'Status' sorts by
    /// status ascending. No sort, or an unknown key, falls back to most recently modified first.
    /// </summary>
    private IQueryable<FormDto> sortQuery(FormsQuery request,
        IQueryable<FormDto> query)
    {

        if (string.IsNullOrEmpty(request.Sort))
        {
            return query.OrderByDescending(y => y.Modified);
        }

        var sortKey = request.Sort!.TrimStart('-', '+').ToLower();
        var desc = request.Sort?.FirstOrDefault() == '-';

        // This switch returns only the descending orderings and breaks out otherwise, leaving the
        // second switch to choose the ascending ordering for the same key.
        switch (sortKey)
        {
            case "token":
                if (desc)
                {
                    return query.OrderByDescending(form => form.Token);
                }

                break;
            case "created":
                if (desc)
                {
                    return query.OrderByDescending(form => form.Created);
                }

                break;
            case "lastupdated":
                if (desc)
                {
                    return query.OrderByDescending(form => form.Modified);
                }

                break;
            case "status":
                if (desc)
                {
                    return query.OrderByDescending(form => form.Status);
                }

                break;
            case "user":
                if (desc)
                {
                    return query.OrderByDescending(form => form.UserId);
                }

                break;
            default:
                return query.OrderByDescending(y => y.Modified);
        }

        return sortKey switch
        {
            "token" => query.OrderBy(form => form.Token),
            "created" => query.OrderBy(form => form.Created),
            "lastupdated" => query.OrderBy(form => form.Modified),
            "status" => query.OrderBy(form => form.Status),
            "user" => query.OrderBy(form => form.UserId),
            _ => query.OrderByDescending(y => y.Modified)
        };
    }

    private IQueryable<FormDto> filterQuery(FormsQuery request, IQueryable<FormDto> query)
    {
        // Forms are always restricted to the page. The other filters are added only when supplied,
        // and each one narrows the results further.
        query = query.Where(y => y.PageId == request.PageId);

        if (request.CampaignId.HasValue)
        {
            query = query.Where(y => y.CampaignId == request.CampaignId);
        }

        if (!string.IsNullOrEmpty(request.FilterText))
        {
            // Free text matches anywhere in the token, email or user id through SQL LIKE; for
            // example, 'abc' becomes the pattern '%abc%'.
            query = query.Where(y => Microsoft.EntityFrameworkCore.EF.Functions.Like(y.Token, $"%{request.FilterText}%") ||
                                      (!string.IsNullOrEmpty(y.Email) && Microsoft.EntityFrameworkCore.EF.Functions.Like(y.Email, $"%{request.FilterText}%")) ||
                                      (!string.IsNullOrEmpty(y.UserId) && Microsoft.EntityFrameworkCore.EF.Functions.Like(y.UserId, $"%{request.FilterText}%")));
        }

        if (request.Status != null && request.Status.Any())
        {
            // The requested statuses are mapped to nullable values so that Contains can be
            // compared against the form's nullable Status.
            var statuses = _mapper.Map<FormStatus?[]>(request.Status).ToList();

            query = query.Where(y => statuses.Contains(y.Status));
        }
        else
        {
            // With no status list, only completed, submitted, active and rejected forms are
            // returned, so forms with any other status are hidden by default.
            query = query.Where(y =>
                (y.Status == FormStatus.Completed ||
                 y.Status == FormStatus.Submitted ||
                 y.Status == FormStatus.Active ||
                 y.Status == FormStatus.Rejected));
        }

        if (request.UsersForms)
        {
            // A user's own forms are those whose user id matches the principal's id, or whose
            // email matches the principal's email.
            var username = IdentityHelper.GetUserId(_principal);
            var email = IdentityHelper.GetEmail(_principal);

            query = query.Where(y => y.UserId == username || y.Email == email);
        }

        return query;
    }
}

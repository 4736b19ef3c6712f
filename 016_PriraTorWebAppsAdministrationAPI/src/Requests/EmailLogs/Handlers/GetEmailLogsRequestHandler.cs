/*
 * Reads email log rows from the storage context one page at a time. Handle builds a no-tracking
 * query, applies sortQuery and then filterQuery, counts the filtered rows, then skips to the
 * requested page and takes one page. The rows are mapped to EmailLogModel with a mapper built once
 * per process. The count is taken before paging, so TotalCount covers every matching row while
 * Logs holds at most Take items.
 */
using AutoMapper;
using PriraTor.WebApps.Administration.API.Models.EmailLogs;
using PriraTor.WebApps.Administration.Storage;
using PriraTor.WebApps.Administration.Storage.Dto.Audit;
using PriraTor.WebApps.Administration.Storage.Dto.SMTP;
using MediatR;
using Microsoft.EntityFrameworkCore;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.WebApps.Administration.API.Requests.EmailLogs.Handlers
{
    public class GetEmailLogsRequestHandler : IRequestHandler<GetEmailLogsRequest, GetEmailLogsResponse>
    {
        private readonly StorageContext _storageContext;

        /// <summary>
        /// Builds a mapper with a single EmailLogDto to EmailLogModel map. It runs once, when the
        /// static _mapper field is initialised, so every handler instance shares the result.
        /// </summary>
        private static IMapper createMapper()
        {
            var config = new MapperConfiguration(expression =>
            {
                expression.CreateMap<EmailLogDto, EmailLogModel>();
            });

            return config.CreateMapper();
        }

        private static readonly IMapper _mapper =  createMapper();


        public GetEmailLogsRequestHandler(StorageContext storageContext)
        {
            _storageContext = storageContext;
        }

        public async Task<GetEmailLogsResponse> Handle(GetEmailLogsRequest request, CancellationToken cancellationToken)
        {
            var limit = request.Take;
            // Page numbers are 1-based. For example, page 3 with Take 20 gives offset 40, so rows
            // 41 to 60 of the sorted, filtered set are returned.
            var offset = (request.PageNumber - 1) * request.Take;
            // AsNoTracking is used because the rows are only read and mapped here and are never
            // saved through this context.
            var logQuery = _storageContext.EmailLogs.AsNoTracking().AsQueryable();

            // The ordering has to be in place before Skip and Take so that paging follows a
            // defined order. The Where clauses added next compose into the same query.
            logQuery = sortQuery(request.Filter, logQuery);

            logQuery = filterQuery(request.Filter, logQuery);

            // There are two database round trips, one for the count and one for the page.
            var total = await logQuery.CountAsync();
            var logs = await logQuery
                .Skip(offset)
                .Take(limit)
                .ToListAsync();

            var mappedLogs = _mapper.Map<List<EmailLogModel>>(logs);

            return new GetEmailLogsResponse
            {
                TotalCount = total,
                PageSize = limit,
                Logs = mappedLogs
            };
        }

        /// <summary>
        /// Reads Sort as an optional '-' or '+' prefix followed by a field name matched without
        /// regard to case. For example, '-Subject' sorts by Subject descending, and '+to' or 'to'
        /// sorts by To ascending. A null or empty Sort, or an unknown name, falls back to newest
        /// Created first.
        /// </summary>
        private IQueryable<EmailLogDto> sortQuery(GetEmailLogsFilter filter, IQueryable<EmailLogDto> query)
        {
            if (string.IsNullOrEmpty(filter.Sort))
            {
                return query.OrderByDescending(y => y.Created);
            }

            // TrimStart strips every leading '-' and '+', so '+-to' still names 'to'.
            var direction = filter.Sort?.TrimStart('-', '+')?.ToLower();
            // Only a leading '-' selects descending; '+' or no prefix sorts ascending.
            var isDescending = filter.Sort?.FirstOrDefault() == '-';

            switch (direction)
            {
                case "source":
                    if (isDescending)
                        return query.OrderByDescending(dto => dto.Source);
                    return query.OrderBy(dto => dto.Source);
                case "sourceid":
                    if (isDescending)
                        return query.OrderByDescending(dto => dto.SourceId);
                    return query.OrderBy(dto => dto.SourceId);
                case "to":
                    if (isDescending)
                        return query.OrderByDescending(dto => dto.To);
                    return query.OrderBy(dto => dto.To);
                case "from":
                    if (isDescending)
                        return query.OrderByDescending(dto => dto.From);
                    return query.OrderBy(dto => dto.From);
                case "cc":
                    if (isDescending)
                        return query.OrderByDescending(dto => dto.CC);
                    return query.OrderBy(dto => dto.CC);
                case "subject":
                    if (isDescending)
                        return query.OrderByDescending(dto => dto.Subject);
                    return query.OrderBy(dto => dto.Subject);
                case "response":
                    if (isDescending)
                        return query.OrderByDescending(dto => dto.Response);
                    return query.OrderBy(dto => dto.Response);
                case "created":
                    if (isDescending)
                        return query.OrderByDescending(dto => dto.Created);
                    return query.OrderBy(dto => dto.Created);
                // An unrecognised name ignores any '-' prefix and sorts newest first.
                default:
                    return query.OrderByDescending(y => y.Created);
            }
        }

        /// <summary>
        /// Applies no filter when Term is null or empty. The term 'hasErrored', in any letter case,
        /// keeps only rows whose Success is false. Any other term becomes the LIKE pattern '%term%'
        /// and is matched against seven text columns. For example, 'smith' keeps rows whose To,
        /// From, CC, Subject, SourceId, Source or Response contains it.
        /// </summary>
        private IQueryable<EmailLogDto> filterQuery(GetEmailLogsFilter filter, IQueryable<EmailLogDto> query)
        {
            if (!string.IsNullOrEmpty(filter.Term))
            {
                var filterTerm = "%" + filter.Term + "%";

                if (string.Equals(filter.Term, "hasErrored", System.StringComparison.InvariantCultureIgnoreCase))
                {
                    query = query.Where(y => y.Success == false);
                }
                else
                {
                    query = query
                        .Where(y => EF.Functions.Like(y.To, filterTerm)
                                    || EF.Functions.Like(y.From, filterTerm)
                                    || EF.Functions.Like(y.CC, filterTerm)
                                    || EF.Functions.Like(y.Subject, filterTerm)
                                    || EF.Functions.Like(y.SourceId, filterTerm)
                                    || EF.Functions.Like(y.Source, filterTerm)
                                    || EF.Functions.Like(y.Response, filterTerm));
                }
            }

            return query;
        }
    }
}

/*
 * Finds the item that comes next or previous in a queue under the queue's current sort, and
 * returns its Id or null. Handle builds the filtered item query for the queue and exception filter
 * type, ApplySort orders it, and the first row of the ordered query is the answer. The sort comes
 * from the request, then the sort cached for this queue and user, then "+timestamp". Known columns
 * are sorted directly. Any other key is looked up among the page's metadata fields and sorted by
 * that metadata value.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using System.Linq.Expressions;
using PriraTor.WebApps.Administration;
using PriraTor.WebApps.Administration.Enums;
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Authorization.Extensions;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Indexing.ReadModel.Dtos;
using PriraTor.WebApps.Indexing.ReadModel.Extensions;
using PriraTor.WebApps.Seedwork.API.Abstract;
using PriraTor.WebApps.Util;
using PriraTor.WebApps.Util.Query;
using MediatR;

namespace PriraTor.WebApps.App.Indexing.API.Requests.Handlers
{
    public partial class GetNextItemIdByOrderRequestHandler : IRequestHandler<GetNextItemIdByOrderRequest, Guid?>
    {
        public async Task<Guid?> Handle(GetNextItemIdByOrderRequest request, CancellationToken cancellationToken)
        {
            var (queueId, exceptionFilterType, isNext, sortByOverride) = request;

            var baseQuery = GetBaseQuery(queueId, exceptionFilterType);
            var sortedQuery = await ApplySort(baseQuery, queueId, sortByOverride, isNext);
            // An empty query gives null, so a caller at the end of the queue gets no Id.
            var nextItem = await sortedQuery.FirstOrDefaultAsync();

            return nextItem?.Id;
        }

        private async Task<IQueryable<ItemDto>> ApplySort(IQueryable<ItemDto> baseQuery, Guid queueId, string sortByOverride, bool isNext)
        {
            // The first of these that is not null wins. A leading '-' means descending, and '+' or
            // no sign means ascending.
            var sortBy = sortByOverride ?? _sortCache.GetSort(queueId, _user.GetUserId()) ?? "+timestamp";
            var property = sortBy?.TrimStart('-', '+');
            // For example, "-size" gives property "size" with desc true, and "+name" gives "name"
            // with desc false.
            bool desc = sortBy?.FirstOrDefault() == '-';

            switch (property)
            {
                case "size":
                    // Every branch uses the same four-way pattern. The primary key is ascending
                    // exactly when isNext differs from desc, so a "previous" lookup reverses the
                    // user's order and its first row is the neighbour behind. The Added
                    // tie-breaker ignores desc: it is ascending when isNext is true and descending
                    // otherwise, so equal keys are still walked in the direction of travel.
                    return isNext && !desc ? baseQuery.OrderBy(dto => dto.File.Size).ThenBy(dto => dto.Added)
                        : !isNext && desc ? baseQuery.OrderBy(dto => dto.File.Size).ThenByDescending(dto => dto.Added)
                        : isNext && desc ? baseQuery.OrderByDescending(dto => dto.File.Size).ThenBy(dto => dto.Added)
                        : baseQuery.OrderByDescending(dto => dto.File.Size).ThenByDescending(dto => dto.Added);
                case "name":
                    return isNext && !desc ? baseQuery.OrderBy(dto => dto.File.Name.ToLower()).ThenBy(dto => dto.Added)
                        : !isNext && desc ? baseQuery.OrderBy(dto => dto.File.Name.ToLower()).ThenByDescending(dto => dto.Added)
                        : isNext && desc ? baseQuery.OrderByDescending(dto => dto.File.Name.ToLower()).ThenBy(dto => dto.Added)
                        : baseQuery.OrderByDescending(dto => dto.File.Name.ToLower()).ThenByDescending(dto => dto.Added);
                case "modified":
                    return isNext && !desc ? baseQuery.OrderBy(dto => dto.Modified).ThenBy(dto => dto.Added)
                        : !isNext && desc ? baseQuery.OrderBy(dto => dto.Modified).ThenByDescending(dto => dto.Added)
                        : isNext && desc ? baseQuery.OrderByDescending(dto => dto.Modified).ThenBy(dto => dto.Added)
                        : baseQuery.OrderByDescending(dto => dto.Modified).ThenByDescending(dto => dto.Added);
                case "inQueueSince":
                    return isNext && !desc ? baseQuery.OrderBy(dto => dto.InQueueSince).ThenBy(dto => dto.Added)
                        : !isNext && desc ? baseQuery.OrderBy(dto => dto.InQueueSince).ThenByDescending(dto => dto.Added)
                        : isNext && desc ? baseQuery.OrderByDescending(dto => dto.InQueueSince).ThenBy(dto => dto.Added)
                        : baseQuery.OrderByDescending(dto => dto.InQueueSince).ThenByDescending(dto => dto.Added);
                // A sort string of just "-" or "+", or an empty one, strips to an empty property
                // and is treated as timestamp, keeping the direction its sign gave.
                case var _ when string.IsNullOrWhiteSpace(property):
                case "timestamp":
                    // Added is already the primary key here, so no tie-breaker is added.
                    return isNext && !desc ? baseQuery.OrderBy(dto => dto.Added)
                        : !isNext && desc ? baseQuery.OrderBy(dto => dto.Added)
                        : isNext && desc ? baseQuery.OrderByDescending(dto => dto.Added)
                        : baseQuery.OrderByDescending(dto => dto.Added);
                default:
                {
                    // Any other property is taken as a metadata field key of the queue's page. If
                    // no field has that key, metadataField is null and the plain text ordering at
                    // the end is used.
                    var page = await getPage(queueId);
                    var metadataField = page.Fields.Where(field => field.Key == property).FirstOrDefault();

                    if (metadataField is NumericField)
                    {
                        // Only metadata values that pass IsNumeric are considered, and the value
                        // is cast to double so it is compared as a number rather than as text. For
                        // example, 9 sorts before 10 here, while the text ordering below puts "10"
                        // before "9".
                        return isNext && !desc ? baseQuery.OrderBy(dto => (double)(object)dto.MetadataValues.FirstOrDefault(mdv => mdv.FieldKey == property && EF.Functions.IsNumeric(mdv.FieldValue)).FieldValue).ThenBy(dto => dto.Added)
                            : !isNext && desc ? baseQuery.OrderBy(dto => (double)(object)dto.MetadataValues.FirstOrDefault(mdv => mdv.FieldKey == property && EF.Functions.IsNumeric(mdv.FieldValue)).FieldValue).ThenByDescending(dto => dto.Added)
                            : isNext && desc ? baseQuery.OrderByDescending(dto => (double)(object)dto.MetadataValues.FirstOrDefault(mdv => mdv.FieldKey == property && EF.Functions.IsNumeric(mdv.FieldValue)).FieldValue).ThenBy(dto => dto.Added)
                            : baseQuery.OrderByDescending(dto => (double)(object)dto.MetadataValues.FirstOrDefault(mdv => mdv.FieldKey == property && EF.Functions.IsNumeric(mdv.FieldValue)).FieldValue).ThenByDescending(dto => dto.Added);
                    }
                    else if (metadataField as DateField is DateField dateField && _context.Database.IsSqlServer())
                    {
                        // Date ordering is only tried on SQL Server, and only when the field
                        // yields a convert format.
                        var dateFormat = dateField.GetSqlConvertFormat();

                        // Without a format, control falls through to the text ordering below.
                        if (dateFormat != null)
                        {
                            return isNext && !desc ? baseQuery.OrderBy(dto => dto.MetadataValues.FirstOrDefault(mdv => mdv.FieldKey == property).FieldValue.ToDateTime(dateFormat.Value)).ThenBy(dto => dto.Added)
                                : !isNext && desc ? baseQuery.OrderBy(dto => dto.MetadataValues.FirstOrDefault(mdv => mdv.FieldKey == property).FieldValue.ToDateTime(dateFormat.Value)).ThenByDescending(dto => dto.Added)
                                : isNext && desc ? baseQuery.OrderByDescending(dto => dto.MetadataValues.FirstOrDefault(mdv => mdv.FieldKey == property).FieldValue.ToDateTime(dateFormat.Value)).ThenBy(dto => dto.Added)
                                : baseQuery.OrderByDescending(dto => dto.MetadataValues.FirstOrDefault(mdv => mdv.FieldKey == property).FieldValue.ToDateTime(dateFormat.Value)).ThenByDescending(dto => dto.Added);
                        }
                    }

                    // This is the fallback for unknown keys, non-numeric non-date fields, date
                    // fields on other providers, and date fields without a format. It orders by
                    // the raw text of the first metadata value with the key.
                    return isNext && !desc ? baseQuery.OrderBy(dto => dto.MetadataValues.Where(mdv => mdv.FieldKey == property).FirstOrDefault().FieldValue).ThenBy(dto => dto.Added) 
                        : !isNext && desc ? baseQuery.OrderBy(dto => dto.MetadataValues.Where(mdv => mdv.FieldKey == property).FirstOrDefault().FieldValue).ThenByDescending(dto => dto.Added)
                        : isNext && desc ? baseQuery.OrderByDescending(dto => dto.MetadataValues.Where(mdv => mdv.FieldKey == property).FirstOrDefault().FieldValue).ThenBy(dto => dto.Added)
                        : baseQuery.OrderByDescending(dto => dto.MetadataValues.Where(mdv => mdv.FieldKey == property).FirstOrDefault().FieldValue).ThenByDescending(dto => dto.Added);
                }
            }
        }
    }
}

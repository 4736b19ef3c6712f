/*
 * Builds a query for the items that come after or before a given item in a queue's current sort
 * order, ordered so that the nearest neighbour is the first row. The sort key comes from an
 * explicit override, then the cached sort for this queue and user, then a timestamp default. It is
 * split into a field name and a direction flag. For built-in columns and for metadata fields
 * defined on the page, the current item's key value is loaded first as an anchor. The base query
 * is then filtered to rows past that anchor and ordered. Auto-open requests on built-in columns
 * hand ordering to orderItems instead.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using Microsoft.EntityFrameworkCore;
using PriraTor.WebApps.App.Indexing.API.Requests;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Indexing.ReadModel.Dtos;
using PriraTor.WebApps.Util;
using MediatR;
using PriraTor.WebApps.Administration.Fields;
using System.Threading.Tasks;
using PriraTor.WebApps.Indexing.ReadModel.Extensions;

namespace PriraTor.WebApps.App.Indexing.API.Requests.Handlers
{
    public partial class GetNextItemIdByOrderRequestHandler : IRequestHandler<GetNextItemIdByOrderRequest, Guid?>
    {
        /// <summary>
        /// Returns a query that has not yet run; the only reads here are the anchor values and the
        /// page definition. Each branch adds just a filter and an ordering on top of baseQuery, so
        /// any scoping of the candidates must already be in baseQuery.
        /// </summary>
        private async Task<IQueryable<ItemDto>> getNextItemsQuery(IQueryable<ItemDto> baseQuery, Guid itemId, Guid queueId, bool isNext, bool isAutoOpenRequest, string sortByOverride)
        {
            // Tries the override first, then the cached sort for this queue and user, then
            // "+timestamp". Because the last fallback is a literal, sortOrder is never null after
            // this line.
            var sortOrder = sortByOverride ?? _sortCache.GetSort(queueId, IdentityHelper.GetUserId(_user)) ?? "+timestamp";
            // Strips any leading '+' and '-' characters, so "-size" and "+size" both give "size".
            // A sort of just "+" leaves an empty property, which the default case treats as
            // timestamp.
            var property = sortOrder?.TrimStart('-', '+');
            // A leading '-' sets this flag; "+name", or a key with no prefix, leaves it false.
            // With isNext it picks one of four filter and order pairs. isNext without the flag, or
            // the flag without isNext, walks towards larger keys in ascending order. The other two
            // pairs walk towards smaller keys in descending order.
            var ascending = sortOrder?.FirstOrDefault() == '-';

            // Built-in columns match only by exact, case-sensitive name. Any other value reaches
            // the default case and is taken as a metadata field key.
            switch (property)
            {
                case "name":
                    // Auto-open skips the anchor lookup. It passes the raw sortByOverride to
                    // orderItems, not the resolved sortOrder.
                    if (isAutoOpenRequest)
                    {
                        return await orderItems(baseQuery, queueId, isNext, sortByOverride);
                    }

                    // Loads only the current item's file name and Added time, without tracking, as
                    // the anchor for the comparisons below.
                    var namePrimary = await _context
                        .Items
                        .AsNoTracking()
                        .Include(dto => dto.File)
                        .Where(y => y.Id == itemId)
                        .Select(y => new
                        {
                            Name = y.File.Name,
                            Added = y.Added
                        })
                        .FirstOrDefaultAsync();

                    // && binds tighter than ||, so each filter reads as (same key and later or
                    // earlier Added) or (key past the anchor). Example: the anchor is name "b",
                    // added at T. A row "b" added after T passes the tie clause and a row "c"
                    // passes the second clause, while "a" is dropped; "b" then sorts ahead of "c".
                    if (isNext && !ascending)
                    {
                        return baseQuery
                            .Where(dto => dto.File.Name.CompareTo(namePrimary.Name) == 0 && dto.Added > namePrimary.Added || dto.File.Name.CompareTo(namePrimary.Name) > 0)
                            .OrderBy(dto => dto.File.Name.ToLower())
                            .ThenBy(dto => dto.Added);
                    }

                    // Uses the same larger-name filter, but ties come from earlier Added values.
                    // The tiebreak runs newest first, so the closest earlier tie leads.
                    if (!isNext && ascending)
                    {
                        return baseQuery
                            .Where(dto => dto.File.Name.CompareTo(namePrimary.Name) == 0 && dto.Added < namePrimary.Added || dto.File.Name.CompareTo(namePrimary.Name) > 0)
                            .OrderBy(dto => dto.File.Name.ToLower())
                            .ThenByDescending(dto => dto.Added);
                    }

                    // Walks towards smaller names: the same name with a later Added, or a name
                    // before the anchor. Names run in descending order, so the largest smaller
                    // name comes first.
                    if (isNext && ascending)
                    {
                        return baseQuery
                            .Where(dto => dto.File.Name.CompareTo(namePrimary.Name) == 0 && dto.Added > namePrimary.Added || dto.File.Name.CompareTo(namePrimary.Name) < 0)
                            .OrderByDescending(dto => dto.File.Name.ToLower())
                            .ThenBy(dto => dto.Added);
                    }

                    // Covers the remaining case, with neither isNext nor the flag set: smaller
                    // names, ties with earlier Added, and both keys in descending order.
                    return baseQuery
                        .Where(dto => dto.File.Name.CompareTo(namePrimary.Name) == 0 && dto.Added < namePrimary.Added || dto.File.Name.CompareTo(namePrimary.Name) < 0)
                        .OrderByDescending(dto => dto.File.Name.ToLower())
                        .ThenByDescending(dto => dto.Added);

                // Uses the same four-way scheme as name, keyed on file size, which compares as a
                // number.
                case "size":
                    if (isAutoOpenRequest)
                    {
                        return await orderItems(baseQuery, queueId, isNext, sortByOverride);
                    }

                    // The anchor is the current item's file size, plus Added for breaking ties
                    // between equal sizes.
                    var sizePrimary = await _context
                        .Items
                        .AsNoTracking()
                        .Include(dto => dto.File)
                        .Where(y => y.Id == itemId)
                        .Select(y => new
                        {
                            Size = y.File.Size,
                            Added = y.Added
                        })
                        .FirstOrDefaultAsync();


                    // Example: the anchor is size 500, added at T. A 500 row added after T and an
                    // 800 row qualify, but a 300 row does not; the 500 row sorts ahead of the 800
                    // row.
                    if (isNext && !ascending)
                    {
                        return baseQuery
                            .Where(dto => dto.File.Size == sizePrimary.Size && dto.Added > sizePrimary.Added || dto.File.Size > sizePrimary.Size)
                            .OrderBy(dto => dto.File.Size)
                            .ThenBy(dto => dto.Added);
                    }

                    // Uses the larger-size filter, with ties taken from earlier Added values,
                    // newest first.
                    if (!isNext && ascending)
                    {
                        return baseQuery
                            .Where(dto => dto.File.Size == sizePrimary.Size && dto.Added < sizePrimary.Added || dto.File.Size > sizePrimary.Size)
                            .OrderBy(dto => dto.File.Size)
                            .ThenByDescending(dto => dto.Added);
                    }

                    // Keeps smaller sizes, largest first. With an anchor of 500, a 300 row
                    // qualifies and an 800 row does not.
                    if (isNext && ascending)
                    {
                        return baseQuery
                            .Where(dto => dto.File.Size == sizePrimary.Size && dto.Added > sizePrimary.Added || dto.File.Size < sizePrimary.Size)
                            .OrderByDescending(dto => dto.File.Size)
                            .ThenBy(dto => dto.Added);
                    }

                    // Both keys run in descending order, and ties are limited to earlier Added
                    // values.
                    return baseQuery
                        .Where(dto => dto.File.Size == sizePrimary.Size && dto.Added < sizePrimary.Added || dto.File.Size < sizePrimary.Size)
                        .OrderByDescending(dto => dto.File.Size)
                        .ThenByDescending(dto => dto.Added);

                // Compares the modified time alone. The filters are strict, so rows whose Modified
                // equals the anchor's are left out. Added only orders qualifying rows that share a
                // Modified value.
                case "modified":
                    if (isAutoOpenRequest)
                    {
                        return await orderItems(baseQuery, queueId, isNext, sortByOverride);
                    }

                    // Reads only Modified, which sits on the item itself, so no Include is needed.
                    var modifiedPrimary = await _context
                        .Items
                        .AsNoTracking()
                        .Where(y => y.Id == itemId)
                        .Select(y => new
                        {
                            Modified = y.Modified
                        })
                        .FirstOrDefaultAsync();


                    // Keeps later modified times, earliest first, with ties among them ordered by
                    // Added ascending.
                    if (isNext && !ascending)
                    {
                        return baseQuery
                            .Where(dto => dto.Modified > modifiedPrimary.Modified)
                            .OrderBy(dto => dto.Modified)
                            .ThenBy(dto => dto.Added);
                    }

                    // Uses the same filter as the branch above; only the Added tiebreak is
                    // reversed.
                    if (!isNext && ascending)
                    {
                        return baseQuery
                            .Where(dto => dto.Modified > modifiedPrimary.Modified)
                            .OrderBy(dto => dto.Modified)
                            .ThenByDescending(dto => dto.Added);
                    }

                    // Keeps earlier modified times, latest first.
                    if (isNext && ascending)
                    {
                        return baseQuery
                            .Where(dto => dto.Modified < modifiedPrimary.Modified)
                            .OrderByDescending(dto => dto.Modified)
                            .ThenBy(dto => dto.Added);
                    }

                    // Keeps earlier modified times, with both Modified and Added in descending
                    // order.
                    return baseQuery
                        .Where(dto => dto.Modified < modifiedPrimary.Modified)
                        .OrderByDescending(dto => dto.Modified)
                        .ThenByDescending(dto => dto.Added);

                // Follows the strict-comparison scheme of modified, so items that share the
                // anchor's InQueueSince are excluded in every direction.
                case "inQueueSince":
                    if (isAutoOpenRequest)
                    {
                        return await orderItems(baseQuery, queueId, isNext, sortByOverride);
                    }

                    // The anchor is only the current item's InQueueSince value.
                    var inQueuePrimary = await _context
                        .Items
                        .AsNoTracking()
                        .Where(y => y.Id == itemId)
                        .Select(y => new
                        {
                            InQueueSince = y.InQueueSince
                        })
                        .FirstOrDefaultAsync();


                    // Keeps items that entered the queue after the anchor, earliest entry first.
                    if (isNext && !ascending)
                    {
                        return baseQuery
                            .Where(dto => dto.InQueueSince > inQueuePrimary.InQueueSince)
                            .OrderBy(dto => dto.InQueueSince)
                            .ThenBy(dto => dto.Added);
                    }

                    // Uses the same filter as the branch above, with the Added tiebreak reversed.
                    if (!isNext && ascending)
                    {
                        return baseQuery
                            .Where(dto => dto.InQueueSince > inQueuePrimary.InQueueSince)
                            .OrderBy(dto => dto.InQueueSince)
                            .ThenByDescending(dto => dto.Added);
                    }

                    // Keeps items that entered the queue before the anchor, most recent entry
                    // first.
                    if (isNext && ascending)
                    {
                        return baseQuery
                            .Where(dto => dto.InQueueSince < inQueuePrimary.InQueueSince)
                            .OrderByDescending(dto => dto.InQueueSince)
                            .ThenBy(dto => dto.Added);
                    }

                    // Keeps earlier entries, with Added descending as the tiebreak.
                    return baseQuery
                        .Where(dto => dto.InQueueSince < inQueuePrimary.InQueueSince)
                        .OrderByDescending(dto => dto.InQueueSince)
                        .ThenByDescending(dto => dto.Added);

                // "timestamp" and every unrecognised key share this body. The check below
                // separates the Added-based sort from metadata field keys.
                case "timestamp":
                default:
                    // An empty or whitespace property also sorts by Added.
                    if (string.IsNullOrWhiteSpace(property) || property == "timestamp")
                    {
                        if (isAutoOpenRequest)
                        {
                            return await orderItems(baseQuery, queueId, isNext, sortByOverride);
                        }

                        // Added is both the key and the whole ordering here, so the anchor is
                        // Added alone and no tiebreak is added.
                        var addedPrimary = await _context
                            .Items
                            .AsNoTracking()
                            .Where(y => y.Id == itemId)
                            .Select(y => y.Added)
                            .FirstOrDefaultAsync();

                        // Keeps later Added values, earliest first.
                        if (isNext && !ascending)
                        {
                            return baseQuery
                                .Where(dto => dto.Added > addedPrimary)
                                .OrderBy(dto => dto.Added);
                        }

                        // Produces the same filter and ordering as the branch above.
                        if (!isNext && ascending)
                        {
                            return baseQuery
                                .Where(dto => dto.Added > addedPrimary)
                                .OrderBy(dto => dto.Added);
                        }

                        // Keeps earlier Added values, latest first; the final return gives the
                        // same query when neither isNext nor the flag is set.
                        if (isNext && ascending)
                        {
                            return baseQuery
                                .Where(dto => dto.Added < addedPrimary)
                                .OrderByDescending(dto => dto.Added);
                        }

                        return baseQuery
                            .Where(dto => dto.Added < addedPrimary)
                            .OrderByDescending(dto => dto.Added);
                    }
                    else
                    {
                        // Metadata sorts read the anchor's Added and its stored field value in two
                        // separate queries. isAutoOpenRequest is not consulted on this path.
                        var addedPrimary = await _context
                            .Items
                            .AsNoTracking()
                            .Where(y => y.Id == itemId)
                            .Select(y => y.Added)
                            .FirstOrDefaultAsync();

                        // Takes the anchor's first metadata value whose FieldKey equals the sort
                        // key. It is null when the item has no such value, and the text fallback
                        // later turns that into "".
                        var metadataPrimary = await _context
                            .Items
                            .AsNoTracking()
                            .Include(dto => dto.MetadataValues)
                            .Where(y => y.Id == itemId)
                            .SelectMany(y => y.MetadataValues)
                            .Where(x => x.FieldKey == property)
                            .Select(y => y.FieldValue)
                            .FirstOrDefaultAsync();

                        // The page for the queue supplies the field definitions, which are used
                        // only to decide how the stored text is compared.
                        var page = await getPage(queueId, default);

                        // If no field on the page has this key, field stays null and the text
                        // comparison at the end is used.
                        var field = page.Fields.Where(x => x.KeyName == property).FirstOrDefault();

                        // Numeric fields compare as doubles, so "10" sorts after "9"; a plain text
                        // comparison would put it before.
                        if (field != null && field is NumericField)
                        {
                            // A missing or unparsable anchor value leaves doublePrimary at 0. Rows
                            // without a numeric entry also get 0 through ?? 0, so they tie with
                            // such an anchor and are ordered by Added.
                            double.TryParse(metadataPrimary, out var doublePrimary);

                            if (isNext && !ascending)
                            {
                                // Each row takes the first value under this key that the database
                                // reports as numeric, or 0 when there is none. The object cast
                                // belongs to the query expression and is translated with the rest
                                // of it. The filter and the ordering repeat the same expression,
                                // so both use identical keys. Example: the anchor is 5, added at
                                // T; rows 5 (added after T) and 7 qualify, but 3 does not.
                                return baseQuery
                                .Where(dto => ((double?)(object)dto.MetadataValues.FirstOrDefault(mdv => mdv.FieldKey == property && EF.Functions.IsNumeric(mdv.FieldValue)).FieldValue ?? 0) == doublePrimary && dto.Added > addedPrimary || ((double?)(object)dto.MetadataValues.FirstOrDefault(mdv => mdv.FieldKey == property && EF.Functions.IsNumeric(mdv.FieldValue)).FieldValue ?? 0) > doublePrimary)
                                .OrderBy(dto => (double?)(object)dto.MetadataValues.FirstOrDefault(mdv => mdv.FieldKey == property && EF.Functions.IsNumeric(mdv.FieldValue)).FieldValue ?? 0)
                                .ThenBy(dto => dto.Added);
                            }

                            // Keeps larger numeric values, with ties taken from earlier Added
                            // values and Added descending.
                            if (!isNext && ascending)
                            {
                                return baseQuery
                                .Where(dto => ((double?)(object)dto.MetadataValues.FirstOrDefault(mdv => mdv.FieldKey == property && EF.Functions.IsNumeric(mdv.FieldValue)).FieldValue ?? 0) == doublePrimary && dto.Added < addedPrimary || ((double?)(object)dto.MetadataValues.FirstOrDefault(mdv => mdv.FieldKey == property && EF.Functions.IsNumeric(mdv.FieldValue)).FieldValue ?? 0) > doublePrimary)
                                .OrderBy(dto => (double?)(object)dto.MetadataValues.FirstOrDefault(mdv => mdv.FieldKey == property && EF.Functions.IsNumeric(mdv.FieldValue)).FieldValue ?? 0)
                                .ThenByDescending(dto => dto.Added);
                            }

                            // Keeps smaller numeric values, largest first, with ties from later
                            // Added values.
                            if (isNext && ascending)
                            {
                                return baseQuery
                                .Where(dto => ((double?)(object)dto.MetadataValues.FirstOrDefault(mdv => mdv.FieldKey == property && EF.Functions.IsNumeric(mdv.FieldValue)).FieldValue ?? 0) == doublePrimary && dto.Added > addedPrimary || ((double?)(object)dto.MetadataValues.FirstOrDefault(mdv => mdv.FieldKey == property && EF.Functions.IsNumeric(mdv.FieldValue)).FieldValue ?? 0) < doublePrimary)
                                .OrderByDescending(dto => (double?)(object)dto.MetadataValues.FirstOrDefault(mdv => mdv.FieldKey == property && EF.Functions.IsNumeric(mdv.FieldValue)).FieldValue ?? 0)
                                .ThenBy(dto => dto.Added);
                            }

                            // Keeps smaller values, with both keys in descending order.
                            return baseQuery
                            .Where(dto => ((double?)(object)dto.MetadataValues.FirstOrDefault(mdv => mdv.FieldKey == property && EF.Functions.IsNumeric(mdv.FieldValue)).FieldValue ?? 0) == doublePrimary && dto.Added < addedPrimary || ((double?)(object)dto.MetadataValues.FirstOrDefault(mdv => mdv.FieldKey == property && EF.Functions.IsNumeric(mdv.FieldValue)).FieldValue ?? 0) < doublePrimary)
                            .OrderByDescending(dto => (double?)(object)dto.MetadataValues.FirstOrDefault(mdv => mdv.FieldKey == property && EF.Functions.IsNumeric(mdv.FieldValue)).FieldValue ?? 0)
                            .ThenByDescending(dto => dto.Added);
                        }

                        // Date fields compare as dates only on SQL Server and only when the field
                        // gives a convert format. Otherwise control falls through to the text
                        // comparison below.
                        if(field != null && field is DateField dateField && _context.Database.IsSqlServer())
                        {
                            DateTime.TryParse(metadataPrimary, out var datePrimary);
                            // When this format has no value, the date branch is skipped and the
                            // value is compared as text.
                            var dateFormat = dateField.GetSqlConvertFormat();
                            // Rows whose stored value converts to null take this lowest date, so
                            // they sort first in ascending order.
                            var minDate = DateTime.MinValue;

                            if (dateFormat.HasValue)
                            {
                                if (isNext && !ascending)
                                {
                                    // Converts each row's value under the key with
                                    // SqlFunctions.ToDateTime, using the field's format, and
                                    // compares it with the anchor. Later dates qualify, as do
                                    // equal dates with a later Added; rows are ordered by date,
                                    // then Added.
                                    return baseQuery
                                        .Where(dto => ((SqlFunctions.ToDateTime(dto.MetadataValues.FirstOrDefault(mdv => mdv.FieldKey == property).FieldValue, dateFormat.Value) ?? minDate) == datePrimary && dto.Added > addedPrimary) || (SqlFunctions.ToDateTime(dto.MetadataValues.FirstOrDefault(mdv => mdv.FieldKey == property).FieldValue, dateFormat.Value) ?? minDate) > datePrimary)
                                        .OrderBy(dto => SqlFunctions.ToDateTime(dto.MetadataValues.FirstOrDefault(mdv => mdv.FieldKey == property).FieldValue, dateFormat.Value) ?? minDate)
                                        .ThenBy(dto => dto.Added);
                                }

                                if (!isNext && ascending)
                                {
                                    // Keeps later dates, with ties from earlier Added values,
                                    // newest tie first.
                                    return baseQuery
                                        .Where(dto => ((SqlFunctions.ToDateTime(dto.MetadataValues.FirstOrDefault(mdv => mdv.FieldKey == property).FieldValue, dateFormat.Value) ?? minDate) == datePrimary && dto.Added < addedPrimary) || (SqlFunctions.ToDateTime(dto.MetadataValues.FirstOrDefault(mdv => mdv.FieldKey == property).FieldValue, dateFormat.Value) ?? minDate) > datePrimary)
                                        .OrderBy(dto => SqlFunctions.ToDateTime(dto.MetadataValues.FirstOrDefault(mdv => mdv.FieldKey == property).FieldValue, dateFormat.Value) ?? minDate)
                                        .ThenByDescending(dto => dto.Added);
                                }

                                if (isNext && ascending)
                                {
                                    // Keeps earlier dates, latest first, with ties from later
                                    // Added values.
                                    return baseQuery
                                        .Where(dto => ((SqlFunctions.ToDateTime(dto.MetadataValues.FirstOrDefault(mdv => mdv.FieldKey == property).FieldValue, dateFormat.Value) ?? minDate) == datePrimary && dto.Added > addedPrimary) || (SqlFunctions.ToDateTime(dto.MetadataValues.FirstOrDefault(mdv => mdv.FieldKey == property).FieldValue, dateFormat.Value) ?? minDate) < datePrimary)
                                        .OrderByDescending(dto => SqlFunctions.ToDateTime(dto.MetadataValues.FirstOrDefault(mdv => mdv.FieldKey == property).FieldValue, dateFormat.Value) ?? minDate)
                                        .ThenBy(dto => dto.Added);
                                }

                                // Keeps earlier dates, with both the date and Added in descending
                                // order.
                                return baseQuery
                                    .Where(dto => ((SqlFunctions.ToDateTime(dto.MetadataValues.FirstOrDefault(mdv => mdv.FieldKey == property).FieldValue, dateFormat.Value) ?? minDate) == datePrimary && dto.Added < addedPrimary) || (SqlFunctions.ToDateTime(dto.MetadataValues.FirstOrDefault(mdv => mdv.FieldKey == property).FieldValue, dateFormat.Value) ?? minDate) < datePrimary)
                                    .OrderByDescending(dto => SqlFunctions.ToDateTime(dto.MetadataValues.FirstOrDefault(mdv => mdv.FieldKey == property).FieldValue, dateFormat.Value) ?? minDate)
                                    .ThenByDescending(dto => dto.Added);
                            }
                        }

                        // From here the key compares as text. A missing anchor value becomes "" so
                        // that it matches rows that also lack the field, because the filters
                        // coalesce those rows to "".
                        if (metadataPrimary == null)
                        {
                            metadataPrimary = "";
                        }

                        if (isNext && !ascending)
                        {
                            // Example: the anchor is "beta", added at T; "beta" added after T and
                            // "gamma" qualify, but "alpha" does not. CompareTo runs inside the
                            // database query, so the database's own string rules decide the
                            // result.
                            return baseQuery
                            .Where(dto => (dto.MetadataValues.FirstOrDefault(mdv => mdv.FieldKey == property).FieldValue ?? "").CompareTo(metadataPrimary) == 0 && dto.Added > addedPrimary || (dto.MetadataValues.FirstOrDefault(mdv => mdv.FieldKey == property).FieldValue ?? "").CompareTo(metadataPrimary) > 0)
                            .OrderBy(dto => dto.MetadataValues.FirstOrDefault(mdv => mdv.FieldKey == property).FieldValue)
                            .ThenBy(dto => dto.Added);
                        }

                        if (!isNext && ascending)
                        {
                            // Keeps larger text values, with ties from earlier Added values,
                            // newest tie first.
                            return baseQuery
                            .Where(dto => (dto.MetadataValues.FirstOrDefault(mdv => mdv.FieldKey == property).FieldValue ?? "").CompareTo(metadataPrimary) == 0 && dto.Added < addedPrimary || (dto.MetadataValues.FirstOrDefault(mdv => mdv.FieldKey == property).FieldValue ?? "").CompareTo(metadataPrimary) > 0)
                            .OrderBy(dto => dto.MetadataValues.FirstOrDefault(mdv => mdv.FieldKey == property).FieldValue ?? "")
                            .ThenByDescending(dto => dto.Added);
                        }

                        if (isNext && ascending)
                        {
                            // Keeps smaller text values, largest first, with ties from later Added
                            // values.
                            return baseQuery
                            .Where(dto => (dto.MetadataValues.FirstOrDefault(mdv => mdv.FieldKey == property).FieldValue ?? "").CompareTo(metadataPrimary) == 0 && dto.Added > addedPrimary || (dto.MetadataValues.FirstOrDefault(mdv => mdv.FieldKey == property).FieldValue ?? "").CompareTo(metadataPrimary) < 0)
                            .OrderByDescending(dto => dto.MetadataValues.FirstOrDefault(mdv => mdv.FieldKey == property).FieldValue ?? "")
                            .ThenBy(dto => dto.Added);
                        }

                        // Keeps smaller text values, with both keys in descending order.
                        return baseQuery
                        .Where(dto => (dto.MetadataValues.FirstOrDefault(mdv => mdv.FieldKey == property).FieldValue ?? "").CompareTo(metadataPrimary) == 0 && dto.Added < addedPrimary || (dto.MetadataValues.FirstOrDefault(mdv => mdv.FieldKey == property).FieldValue ?? "").CompareTo(metadataPrimary) < 0)
                        .OrderByDescending(dto => dto.MetadataValues.FirstOrDefault(mdv => mdv.FieldKey == property).FieldValue ?? "")
                        .ThenByDescending(dto => dto.Added);
                    }
            }
        }
    }
}

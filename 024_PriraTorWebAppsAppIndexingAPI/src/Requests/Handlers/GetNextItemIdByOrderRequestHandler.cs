using System.Globalization;
using System.Linq.Expressions;
using System.Security.Principal;
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Indexing.ReadModel.Dtos;
using PriraTor.WebApps.Indexing.Services;
using PriraTor.WebApps.Seedwork.API.Extensions;
using MediatR;
using Microsoft.EntityFrameworkCore;
using PreProcessingStatus = PriraTor.WebApps.Indexing.ReadModel.PreProcessing.Status;
using ProcessorV2Status = PriraTor.WebApps.Indexing.Domain.ProcessorV2.Status;
using ReadModelStatus = PriraTor.WebApps.Indexing.ReadModel.Enums.Status;

namespace PriraTor.WebApps.App.Indexing.API.Requests.Handlers;

/// <summary>
/// Returns the next item id for the next or previous navigation on a queue based on the specified sort order. The navigation may navigate to the next
/// or previous item based on the sort order.
/// </summary>
public class GetNextItemIdByOrderRequestHandler : IRequestHandler<GetNextItemIdByOrderRequest, Guid?>
{
    private readonly IPrincipal _user;
    private readonly IndexingReadContext _context;
    private readonly IIndexingSortCache _sortCache;
    private readonly IPageManagementService _pageService;

    public GetNextItemIdByOrderRequestHandler(IPrincipal user, IndexingReadContext context, IPageManagementService pageService, IIndexingSortCache sortCache)
    {
        _user = user;
        _context = context;
        _pageService = pageService;
        _sortCache = sortCache;
    }

    /// <summary>
    /// Resolves the page that owns the queue, scopes the items to that page's queue and filters,
    /// applies the sort and range filter around the current item, and returns the first Id. The
    /// result is null when no item is found.
    /// </summary>
    public async Task<Guid?> Handle(GetNextItemIdByOrderRequest request, CancellationToken cancellationToken)
    {
        Guid currentQueue = request.QueueId;
        Guid destQueueId;
        string? destUserId;

        // Throws when the queue id is unknown; a queue with no page still continues.
        var page = await getPage(currentQueue, cancellationToken);

        if (page is null)
        {
            // Default to Personal queue if page configuration is missing/deleted
            destQueueId = currentQueue;
        }
        else
        {
            // Resolve destination queue (same logic as GetQueueRequestHandler)
            // When page has no queue configured (Active state), use current queue
            var pageQueue = page.GetQueue();
            // A page without a queue keeps the navigation in the caller's queue.
            destQueueId = pageQueue is not null ? pageQueue.Id : currentQueue;
            destUserId = pageQueue?.Id == destQueueId ? pageQueue.User : null;
        }

        // Start with the items query for the destination queue
        var itemsQuery = _context.ItemsView().AsNoTracking().Where(item => item.QueueId == destQueueId);
        // Written for the build: the range filters below keep the items whose sort value equals the current
        // item's, the current item among them, which then came back as its own next or previous item.
        itemsQuery = itemsQuery.Where(item => item.Id != request.ItemId);

        // Apply page conditions (skip for Active pages with no queue)
        if (page is not null && page.GetQueue() is not null)
            itemsQuery = (IQueryable<ItemDto>)await page.ApplyFilterAndRelatedDocumentItemsConditions(itemsQuery);

        // The auto-open request keeps only the items still waiting with no processor running, so the user is not
        // handed an item already processed or still being worked on.
        if (request.IsAutoOpenRequest)
            itemsQuery = itemsQuery.Where(item => item.Status == ReadModelStatus.Enqueued && _context.Items.Any(y => y.Id == item.Id
                && y.ProcesorsV2.All(p => p.Status != ProcessorV2Status.Running)
                && y.PreProcessors.All(p => p.Status != PreProcessingStatus.Run && p.Status != PreProcessingStatus.Pending
                                            && p.Status != PreProcessingStatus.RunCompleted && p.Status != PreProcessingStatus.Waiting)));

        // Apply sorting and filtering based on mode
        itemsQuery = await sortAndFilterItems(itemsQuery, destQueueId, request.ItemId, request.IsNext, request.SortBy, isAutoOpenRequest: request.IsAutoOpenRequest);

        // Select only the Id
        var itemIdsQuery = itemsQuery.Select(item => item.Id);

        // Get the first item
        return await itemIdsQuery.FirstOrDefaultAsync(cancellationToken);
    }

    /// <summary>
    /// Applies the final ordering, with Id as a tie-breaker, so FirstOrDefault returns the
    /// neighbour. Ascending order is used for next and descending for previous.
    /// </summary>
    private async Task<IQueryable<ItemDto>> orderItems(IQueryable<ItemDto> baseQuery, Guid queueId, bool isNext, string? sortByOverride = null)
    {
        // Set up sorting with tie-breaker logic
        var name = _user.Identity?.Name;
        // resolve any column name alias
        var orderBy = sortByOverride ?? _sortCache.Get(queueId.ToString(), name);

        // Fallback to CaptureDate if present; otherwise, the avaliable property (Name)
        if (string.IsNullOrEmpty(orderBy))
        {
            var hasCaptureDate = await _context.FieldView().AsNoTracking()
                .Where(field => field.FieldType == FieldType.System && field.FieldName == "")
                .AnyAsync();
            // With no sort chosen and none cached, CaptureDate is used when a matching system
            // field exists and Name otherwise.
            orderBy = hasCaptureDate ? "CaptureDate" : "Name";
        }

        // Check if the requested property exists
        if (!baseQuery.ElementType.DoesPropertyExist(orderBy))
        {
            throw new Exception($"Property '{orderBy}' does not exist.");
        }

        // NOTE ON USING SORT BY: We allow the sort by parameter to be any column vaguely defined in a dot notation e.g. LastName.First
        // ItemFieldDto is not a valid column as its a join or navigation property.

        if (orderBy.StartsWith("Fields."))
        {
            // Query dynamically to get Fields.Value where Field.FieldName is equal to the the property name
            orderBy = orderBy.ToLower();
            var parts = orderBy.Split('.');
            // Value is only using the only using the field name, we want to check if this is a dynamic datetime field
            var property = parts[1];
            var dynamicField = _context.FieldView()
                .Where(y => y.FieldName == property)
                .FirstOrDefault();
            int? dateFormat = dynamicField?.FieldType == FieldType.DateTime ? dynamicField?.DateFormat : null;

            // When the path ends in "value", only items that have a row for this field take part
            // in the ordering.
            var idsWithNonNullValues = orderBy.EndsWith("value")
                ? await _context.ItemFieldView()
                    .AsSplitQuery() // If SplitQ better for subsequent processing so be it
                    .Include(y => y.Field)
                    .AsNoTracking()
                    .Where(x => x.Field.FieldName == property)
                    .AsNoTracking()
                    .Select(x => x.ItemId)
                    .Distinct()
                    .ToListAsync()
                : await _context.ItemNotFieldView().AsNoTracking().Select(x => x.ItemId).Distinct().ToListAsync();


            // Return the one page item and not one ITEM FIELD for the corresponding item
            var subQuery = from itemField in _context.ItemFieldView()
                           where itemField.Field.FieldName == property && idsWithNonNullValues.Contains(itemField.ItemId)
                           select itemField;

            // The dynamic ordering receives the date format so that date fields sort as dates.
            return isNext ? subQuery.DynamicOrderBy(parts[1] + ".Value", dateFormat)
                .ThenBy(x => x.ItemId).Select(x => x.Item)
                : subQuery.DynamicOrderByDescending(parts[1] + ".Value", dateFormat)
                    .ThenByDescending(x => x.ItemId).Select(x => x.Item);
        }

        // ITEM COLUMNS
        return isNext ? (IQueryable<ItemDto>)baseQuery.DynamicOrderBy(orderBy).ThenBy(x => x.Id) :
            (IQueryable<ItemDto>)baseQuery.DynamicOrderByDescending(orderBy).ThenByDescending(x => x.Id);
    }

    /// <summary>
    /// Builds the query whose first row is the neighbour of the current item. Every branch keeps
    /// items whose sort value equals the current one, so the current item itself can match; ties
    /// are then broken by Id in the same direction as the sort.
    /// </summary>
    private async Task<IQueryable<ItemDto>> sortAndFilterItems(IQueryable<ItemDto> baseQuery, Guid queueId, Guid itemId, bool isNext, string? sortByOverride = null, bool isAutoOpenRequest = false)
    {
        // Get the current item to use for comparison
        var currentItem = await _context.ItemsView().AsNoTracking().SingleOrDefaultAsync(x => x.Id == itemId);
        // Navigation needs the current item's sort value as the starting point, so an unknown item
        // id ends the request with an exception instead of returning null.
        if (currentItem is null)
        {
            throw new InvalidOperationException("Current item not found");
        }

        // Set up sorting with tie-breaker logic
        var name = _user.Identity?.Name;
        // resolve any column name alias
        var orderBy = sortByOverride ?? _sortCache.Get(queueId.ToString(), name);

        // Fallback to CaptureDate if present; otherwise, the avaliable property (Name)
        if (string.IsNullOrEmpty(orderBy))
        {
            var hasCaptureDate = await _context.FieldView().AsNoTracking()
                .Where(field => field.FieldType == FieldType.System && field.FieldName == "CaptureDate")
                .AnyAsync();
            orderBy = hasCaptureDate ? "CaptureDate" : "Name";
        }

        // Check if the requested property exists
        if (!baseQuery.ElementType.DoesPropertyExist(orderBy))
        {
            throw new Exception($"Property '{orderBy}' does not exist.");
        }

        // NOTE ON USING SORT BY: We allow the sort by parameter to be any column vaguely defined in a dot notation e.g. LastName.First
        // ItemFieldDto is not a valid column as its a join or navigation property.

        if (orderBy.StartsWith("Fields."))
        {
            // Query dynamically to get Fields.Value where Field.FieldName is equal to the the property name
            orderBy = orderBy.ToLower();
            var parts = orderBy.Split('.');
            // Value is only using the only using the field name, we want to check if this is a dynamic datetime field
            var property = parts[1];
            var dynamicField = _context.FieldView()
                .Where(y => y.FieldName == property)
                .FirstOrDefault();
            // Only DateTime fields carry a date format into the dynamic ordering; every other
            // field type passes null.
            int? dateFormat = dynamicField?.FieldType == FieldType.DateTime ? dynamicField?.DateFormat : null;

            // if the sort order is what is being queried on is what what is being asked for e.g. sorting on Fields.Value, then we need to filter by the value
            // e.g. give the next set where value is greater or equal to the current items metadata
            var metadataPrimary = isNext
                ? currentItem.Metadata[parts[1]].ToString()
                : currentItem.Metadata[parts[1]].ToString();

            // Dynamic column -- search for a field of this name
            var field = _context.FieldView()
                .FirstOrDefault(y => y.FieldName == property);

            // The switch needs the field type to choose between numeric, date and text comparison,
            // so an unknown field name fails here.
            if (field == null)
            {
                throw new Exception("Field not found");
            }

            // We are filtering on the value of the field that has been selected for sorting
            // e.g. filter on IndexField.Value = string or number filtering depending on the field type

            // Handling for dynamic fields of different types
            switch (field.FieldType)
            {
                case FieldType.Double:
                {
                    // Parsed with the invariant culture so that a value such as "1234.5" reads the
                    // same whatever the server culture.
                    var doublePrimary = Convert.ToDouble(metadataPrimary, NumberFormatInfo.InvariantInfo);

                    // For next, items at or above the current value are kept, for previous at or
                    // below; the ItemId ordering then settles equal values.
                    var fieldFilter = from itemField in _context.ItemFieldView()
                                      where itemField.Field.FieldName == property
                                      where baseQuery.Select(item => item.Id).Contains(itemField.ItemId)
                                      where isNext
                                          ? itemField.TypedValueAsDouble().Value >= doublePrimary
                                          : itemField.TypedValueAsDouble().Value <= doublePrimary
                                      select itemField;
                    // Return the one page item and not one ITEM FIELD for the corresponding item
                    var subQuery = isNext
                        ? fieldFilter.DynamicOrderBy(parts[1] + ".Value", dateFormat).ThenBy(x => x.ItemId).Select(x => x.Item)
                        : fieldFilter.DynamicOrderByDescending(parts[1] + ".Value", dateFormat).ThenByDescending(x => x.ItemId).Select(x => x.Item);

                    var firstItemQuery = subQuery;

                    return firstItemQuery;
                }
                case FieldType.DateTime:
                {
                    // Format 1 means day/month/year text, for example "03/04/2024" is read as 3
                    // April. Other formats use the culture-dependent DateTime.Parse. An empty
                    // value becomes DateTime.MinValue, so for next every dated item passes the
                    // filter.
                    var datePrimary = !string.IsNullOrEmpty(metadataPrimary)
                        ? (dateFormat == 1
                            ? DateTime.ParseExact(metadataPrimary, "dd/MM/yyyy", CultureInfo.InvariantCulture)
                            : DateTime.Parse(metadataPrimary))
                        : DateTime.MinValue;

                    var fieldFilter = from itemField in _context.ItemFieldView()
                                      where itemField.Field.FieldName == property
                                      where baseQuery.Select(item => item.Id).Contains(itemField.ItemId)
                                      where isNext
                                          ? itemField.TypedValueAsDateTime().Value >= datePrimary
                                          : itemField.TypedValueAsDateTime().Value <= datePrimary
                                      select itemField;

                    var subQuery = isNext
                        ? fieldFilter.DynamicOrderBy(parts[1] + ".Value", dateFormat).ThenBy(x => x.ItemId).Select(x => x.Item)
                        : fieldFilter.DynamicOrderByDescending(parts[1] + ".Value", dateFormat).ThenByDescending(x => x.ItemId).Select(x => x.Item);

                    // Return the one page item and not one ITEM FIELD for the corresponding item
                    var firstItemQuery = subQuery;
                    return firstItemQuery;
                }
            }

            // Default
            var defaultQuery = from itemField in _context.ItemFieldView()
                               where itemField.Field.FieldName == property
                               where baseQuery.Select(item => item.Id).Contains(itemField.ItemId)
                               where isNext ? string.Compare(itemField.Value, metadataPrimary, StringComparison.OrdinalIgnoreCase) >= 0 : string.Compare(itemField.Value, metadataPrimary, StringComparison.OrdinalIgnoreCase) <= 0
                               select itemField;

            var subQueryDefault = isNext
                ? defaultQuery.DynamicOrderBy(parts[1] + ".Value", dateFormat).ThenBy(x => x.ItemId).Select(x => x.Item)
                : defaultQuery.DynamicOrderByDescending(parts[1] + ".Value", dateFormat).ThenByDescending(x => x.ItemId).Select(x => x.Item);

            // Return the one page item and not one ITEM FIELD for the corresponding item
            var firstItemQueryDefault = subQueryDefault;
            return firstItemQueryDefault;

        }

        // ITEM COLUMNS
        switch (orderBy)
        {
            case "Name":
                {
                    // For next, a later item is either one with the same name and an Id not below
                    // the current one, or one whose name sorts higher. For example, with current
                    // name "B" and Id 5, ("B", 7) and ("C", 1) are kept and ("B", 3) is not.
                    var namePrimary = currentItem.Name;
                    // e.g. if we are sorting on the item name, the filtering on the item name
                    var query = isNext
                        ? baseQuery.Where(x => ((x.Name == namePrimary) && (x.Id >= currentItem.Id)) || (x.Name.CompareTo(namePrimary) > 0))
                        : baseQuery.Where(x => ((x.Name == namePrimary) && (x.Id <= currentItem.Id)) || (x.Name.CompareTo(namePrimary) < 0));

                    // Return the one page item and not one ITEM FIELD for the corresponding item
                    return await orderItems(query, queueId, isNext, orderBy);
                }
            case "Size":
                {
                    // Same equal-value and Id rule as Name, applied to the numeric size.
                    var sizePrimary = currentItem.Size;

                    var query = isNext
                        ? baseQuery.Where(x => ((x.Size == sizePrimary) && (x.Id >= currentItem.Id)) || (x.Size > sizePrimary))
                        : baseQuery.Where(x => ((x.Size == sizePrimary) && (x.Id <= currentItem.Id)) || (x.Size < sizePrimary));

                    return await orderItems(query, queueId, isNext, orderBy);
                }
            case "Added":
                {
                    var addedPrimary = currentItem.Added;

                    var query = isNext
                        ? baseQuery.Where(x => ((x.Added == addedPrimary) && (x.Id >= currentItem.Id)) || (x.Added > addedPrimary))
                        : baseQuery.Where(x => ((x.Added == addedPrimary) && (x.Id <= currentItem.Id)) || (x.Added < addedPrimary));

                    return await orderItems(query, queueId, isNext, orderBy);
                }
            case "Modified":
                {
                    var modifiedPrimary = currentItem.Modified;

                    var query = isNext
                        ? baseQuery.Where(x => ((x.Modified == modifiedPrimary) && (x.Id >= currentItem.Id)) || (x.Modified > modifiedPrimary))
                        : baseQuery.Where(x => ((x.Modified == modifiedPrimary) && (x.Id <= currentItem.Id)) || (x.Modified < modifiedPrimary));

                    return await orderItems(query, queueId, isNext, orderBy);
                }
            case "InQueueSince":
                {
                    var inQueuePrimary = currentItem.InQueueSince;

                    var query = isNext
                        ? baseQuery.Where(x => ((x.InQueueSince == inQueuePrimary) && (x.Id >= currentItem.Id)) || (x.InQueueSince > inQueuePrimary))
                        : baseQuery.Where(x => ((x.InQueueSince == inQueuePrimary) && (x.Id <= currentItem.Id)) || (x.InQueueSince < inQueuePrimary));

                    return await orderItems(query, queueId, isNext, orderBy);
                }
            case "Metadata":
                {
                    var addedPrimary = currentItem.Added;
                    var metadataPrimary = currentItem.Metadata.ToString();

                    var query = isNext
                        ? baseQuery.Where(x => ((x.Added == addedPrimary) && (x.Metadata.ToString().CompareTo(metadataPrimary) == 0) && (x.Id >= currentItem.Id)) || (x.Added > addedPrimary) || (x.Metadata.ToString().CompareTo(metadataPrimary) > 0))
                        : baseQuery.Where(x => ((x.Added == addedPrimary) && (x.Metadata.ToString().CompareTo(metadataPrimary) == 0) && (x.Id <= currentItem.Id)) || (x.Added < addedPrimary) || (x.Metadata.ToString().CompareTo(metadataPrimary) < 0));

                    return await orderItems(query, queueId, isNext, orderBy);

                }
            case "Double":
                {
                    var addedPrimary = currentItem.Added;
                    var doublePrimary = currentItem.MetadataAs<double>("Double");

                    var query = isNext
                        ? baseQuery.Where(x => ((x.Added == addedPrimary) && (x.MetadataAs<double>("Double") == doublePrimary) && (x.Id >= currentItem.Id)) || (x.Added > addedPrimary) || (x.MetadataAs<double>("Double") > doublePrimary))
                        : baseQuery.Where(x => ((x.Added == addedPrimary) && (x.MetadataAs<double>("Double") == doublePrimary) && (x.Id <= currentItem.Id)) || (x.Added < addedPrimary) || (x.MetadataAs<double>("Double") < doublePrimary));

                    return await orderItems(query, queueId, isNext, orderBy);
                }
            case "Date":
                {
                    var addedPrimary = currentItem.Added;
                    // The current item's own date format is used to read the Date entry of every
                    // candidate.
                    var dateFormat = currentItem.MetadataAs<int>("DateFormat");
                    // On an auto-open request the lower bound drops to DateTime.MinValue, so the
                    // date condition on the date branch comes from datePrimary alone.
                    var minDate = isAutoOpenRequest ? DateTime.MinValue : currentItem.MetadataAs<DateTime>("Date");
                    var datePrimary = currentItem.MetadataAs<DateTime>("Date");

                    var query = isNext
                        ? baseQuery.Where(x => ((x.Added == addedPrimary) && (x.MetadataAs<DateTime>("Date", dateFormat) == datePrimary) && (x.Id >= currentItem.Id)) ||
                                               (x.Added > addedPrimary) || (x.MetadataAs<DateTime>("Date", dateFormat) > datePrimary && x.MetadataAs<DateTime>("Date", dateFormat) > minDate))
                        : baseQuery.Where(x => ((x.Added == addedPrimary) && (x.MetadataAs<DateTime>("Date", dateFormat) == datePrimary) && (x.Id <= currentItem.Id)) ||
                                               (x.Added < addedPrimary) || (x.MetadataAs<DateTime>("Date", dateFormat) < datePrimary && x.MetadataAs<DateTime>("Date", dateFormat) > minDate));

                    return await orderItems(query, queueId, isNext, orderBy);
                }
            default:
                {
                    // For all other properties, use a more generic approach
                    var propertyValue = getCurrentItemPropertyValue(currentItem, orderBy);

                    // Base filter on sorting direction
                    Expression<Func<ItemDto, bool>> valueFilter = isNext
                        ? x => string.Compare(getItemPropertyValue(x, orderBy).ToString(), propertyValue.ToString(), StringComparison.OrdinalIgnoreCase) >= 0
                        : x => string.Compare(getItemPropertyValue(x, orderBy).ToString(), propertyValue.ToString(), StringComparison.OrdinalIgnoreCase) <= 0;

                    // Combine with the tie-breaker logic for same values
                    Expression<Func<ItemDto, bool>> equalValueFilter = isNext
                        ? x => getItemPropertyValue(x, orderBy).ToString() == propertyValue.ToString() && x.Id >= currentItem.Id
                        : x => getItemPropertyValue(x, orderBy).ToString() == propertyValue.ToString() && x.Id <= currentItem.Id;

                    // Combines the range and tie filters with OR, so an item passes when it lies
                    // beyond the current value or shares it with an Id on the correct side.
                    var query = baseQuery.Where(valueFilter.Or(equalValueFilter));

                    return await orderItems(query, queueId, isNext, orderBy);
                }
        }

        // Helper method to get the value of a property on the current item
        object getCurrentItemPropertyValue(ItemDto item, string property)
        {
            // Null Modified or InQueueSince values read as DateTime.MaxValue, so for next they
            // sort after every set date.
            return property.ToLowerInvariant() switch
            {
                "name" => item.Name,
                "size" => item.Size,
                "added" => item.Added,
                "modified" => item.Modified ?? DateTime.MaxValue,
                "inqueuesince" => item.InQueueSince ?? DateTime.MaxValue,
                _ => item.Name // Default fallback
            };
        }
    }

    // Helper method to get the value of a property on an item
    private static object getItemPropertyValue(ItemDto item, string property)
    {
        // Must map each name the same way as getCurrentItemPropertyValue, or candidates and the
        // current item would be compared on different values.
        return property.ToLowerInvariant() switch
        {
            "name" => item.Name,
            "size" => item.Size,
            "added" => item.Added,
            "modified" => item.Modified ?? DateTime.MaxValue,
            "inqueuesince" => item.InQueueSince ?? DateTime.MaxValue,
            _ => item.Name // Default fallback
        };
    }

    /// <summary>
    /// Resolves the page configuration from the queue's type id; a null result is allowed and makes
    /// Handle search the queue it was given.
    /// </summary>
    private async Task<IIndexingPage?> getPage(Guid queueId, CancellationToken cancellationToken)
    {
        var currentQueueType = await _context.Queues
            .AsNoTracking()
            .Where(q => q.Id == queueId)
            .Select(dto => dto.TypeId)
            .FirstOrDefaultAsync(cancellationToken);

        // FirstOrDefaultAsync yields Guid.Empty when no queue row matches, so an empty type id is
        // treated as a missing queue and stops the request before any page lookup.
        if (currentQueueType == Guid.Empty)
        {
            throw new InvalidOperationException("Queue not found");
        }

        return _pageService.GetPages().GetPageWithQueueType(currentQueueType);
    }
}

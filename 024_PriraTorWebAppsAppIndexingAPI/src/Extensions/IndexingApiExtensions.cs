using System;
using System.Linq;
using System.Linq.Expressions;
using System.Security.Principal;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Indexing;
using PriraTor.WebApps.IndexingPermissions;

namespace PriraTor.WebApps.App.Indexing.API;

// Written for the build: names that the indexing API's search, pages and next-item handlers call in another form
// than the parts they use declare. They stand in the API's own namespace, so its handlers find them whatever
// namespaces they import.

/// <summary>The item status of two states that the search (IndexingSearchRequestHandler) filters and reports by.</summary>
internal static class Enums
{
    internal static class Status
    {
        /// <summary>An item not yet done with: waiting in its queue (056's read-model Enqueued).</summary>
        public const PriraTor.WebApps.Indexing.ReadModel.Enums.Status Incomplete = PriraTor.WebApps.Indexing.ReadModel.Enums.Status.Enqueued;

        /// <summary>An item done with: indexed (as 056's ItemStatus.Complete).</summary>
        public const PriraTor.WebApps.Indexing.ReadModel.Enums.Status Complete = PriraTor.WebApps.Indexing.ReadModel.Enums.Status.Indexed;
    }
}

internal static class QueueTypeExtensions
{
    /// <summary>The kind of the queue type ("personal", "shared"): 056's <see cref="QueueExtensions.ResolveType(IQueueType)"/>.</summary>
    public static string ResolveType(this IQueueType type) => QueueExtensions.ResolveType(type);
}

internal static class IndexingPermissionCacheExtensions
{
    /// <summary>
    /// The user's indexing permissions. <paramref name="fromCacheOnly"/> false builds them where none are cached, as
    /// 011's <see cref="IIndexingPermissionCache.GetOrAddPermissions"/> does (its own second parameter marks an entry
    /// built for notifications). A read of the cache alone is not offered by 011's cache: true is refused.
    /// </summary>
    public static Task<IUserPermissions> GetOrAddPermissions(this IIndexingPermissionCache cache, IPrincipal user, bool fromCacheOnly)
    {
        if (fromCacheOnly)
        {
            throw new NotSupportedException("The indexing permission cache reads no entry without building it.");
        }

        return cache.GetOrAddPermissions(user);
    }
}

/// <summary>The queue a page holds of its own, with the user it belongs to (a personal queue's).</summary>
internal sealed record PageQueue(Guid Id, string User);

internal static class IndexingPageQueueExtensions
{
    /// <summary>
    /// The queue the page holds of its own. A page of this version (015's <see cref="IIndexingPage"/>, stored as 017's
    /// RIAPage) names queue types (QueueTypes, stored Queues), not a queue: it has none, so null is the right answer
    /// and the next-item navigation stays in the caller's queue.
    /// </summary>
    public static PageQueue GetQueue(this IIndexingPage page) => null;

    /// <summary>
    /// The items narrowed by the page's filter and related-document conditions; a page of this version (015's
    /// IIndexingPage, 017's RIAPage) holds no such conditions, so the items are rightly returned as they are (and the
    /// caller asks only for a page whose GetQueue is not null).
    /// </summary>
    public static Task<IQueryable> ApplyFilterAndRelatedDocumentItemsConditions<T>(this IIndexingPage page, IQueryable<T> items) =>
        Task.FromResult<IQueryable>(items);
}

internal static class PredicateExtensions
{
    /// <summary>The predicate that holds where either holds, over one parameter, so a query provider translates it.</summary>
    public static Expression<Func<T, bool>> Or<T>(this Expression<Func<T, bool>> left, Expression<Func<T, bool>> right)
    {
        var parameter = left.Parameters[0];
        var body = new Rebind(right.Parameters[0], parameter).Visit(right.Body);
        return Expression.Lambda<Func<T, bool>>(Expression.OrElse(left.Body, body), parameter);
    }

    private sealed class Rebind(ParameterExpression from, ParameterExpression to) : ExpressionVisitor
    {
        protected override Expression VisitParameter(ParameterExpression node) => node == from ? to : base.VisitParameter(node);
    }
}

/*
 * Groups indexing operation URIs by target, with queue, page and queue-type actions each in its
 * own nested type. Because of this grouping, the repeated name View resolves to a different URI in
 * each type. Two page members are aliases that hold the same strings as Manage and View.
 */
namespace PriraTor.WebApps.Authorization.Contracts.Pages.Indexing;

public struct IndexingOperations
{
    public struct Queue
    {
        public const string View = "http://webapps.prirator.com/authorization/operations/indexing/queue#view";
        public const string Upload = "http://webapps.prirator.com/authorization/operations/indexing/queue#upload";
        /// <summary>
        /// Suspend, Close and Reopen are static fields rather than constants. They are read at run
        /// time and cannot be used where a constant is required, such as in attribute arguments.
        /// </summary>
        public static string Suspend = "http://webapps.prirator.com/authorization/operations/indexing/queue#suspend";
        public static string Close = "http://webapps.prirator.com/authorization/operations/indexing/queue#close";
        public static string Reopen = "http://webapps.prirator.com/authorization/operations/indexing/queue#reopen";
    }

    public struct Page
    {
        public const string View = "http://webapps.prirator.com/authorization/operations/indexing/page#view";
        public const string Overview = "http://webapps.prirator.com/authorization/operations/indexing/page#overview";
        public const string Search = "http://webapps.prirator.com/authorization/operations/indexing/page#search";
        public const string Manage = "http://webapps.prirator.com/authorization/operations/indexing/page#manage";
        // The page configuration request's names for the same operations.
        public const string ManagePage = Manage;
        public const string PageView = View;
    }

    public struct QueueType
    {
        public const string View = "http://webapps.prirator.com/authorization/operations/indexing/queueType#view";
        public const string Create = "http://webapps.prirator.com/authorization/operations/indexing/queueType#create";
    }
};

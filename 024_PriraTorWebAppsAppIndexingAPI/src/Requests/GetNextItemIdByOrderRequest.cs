using System;
using MediatR;

namespace PriraTor.WebApps.App.Indexing.API.Requests
{
    /// <summary>
    /// Asks for the id of the item before or after the current one in a queue; a null result means
    /// there is none.
    /// </summary>
    public class GetNextItemIdByOrderRequest: IRequest<Guid?>
    {
        public Guid CurrentItemId { get; set; }
        public Guid QueueId { get; set; }
        public string Filter { get; set; }
        /// <summary>
        /// True asks for the following item, false for the preceding one.
        /// </summary>
        public bool IsNext { get; set; }
        public string SortByOverride { get; set; }

        public bool CheckNoRunningProcessors { get; set; }

        // Written for the build: the names the next-item handler reads these by.

        /// <summary>The current item: <see cref="CurrentItemId"/>.</summary>
        public Guid ItemId { get => CurrentItemId; set => CurrentItemId = value; }

        /// <summary>
        /// The item column to order by instead of the user's stored sort: <see cref="SortByOverride"/>, or where that is
        /// given as a list's sort key ("+timestamp", "-size", "+name", as 089's auto-open gives it), the item column the
        /// key names; the direction prefix is dropped (the navigation orders by its own direction).
        /// </summary>
        public string SortBy
        {
            get => SortByOverride?.TrimStart('-', '+') switch
            {
                "timestamp" => "Added",
                "size" => "Size",
                "name" => "Name",
                "modified" => "Modified",
                "inQueueSince" => "InQueueSince",
                _ => SortByOverride
            };
            set => SortByOverride = value;
        }

        /// <summary>
        /// The request of the auto-open after an item is processed (089's ProcessCompletedHandler), the one request
        /// that asks to pass over items still being processed: <see cref="CheckNoRunningProcessors"/>.
        /// </summary>
        public bool IsAutoOpenRequest { get => CheckNoRunningProcessors; set => CheckNoRunningProcessors = value; }
    }
}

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
    }
}

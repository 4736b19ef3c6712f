/*
 * MediatR request for the queue query models of one page, optionally narrowed to a queue type
 * Guid.
 */
using System;
using PriraTor.WebApps.Administration.API.Models.Apps.Indexing;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Apps.Indexing.Request;

public class GetQueuesRequest : IRequest<QueueQueryModel[]>
{
    public GetQueuesRequest(string pageId, Guid? typeId)
    {
        PageId = pageId;
        TypeId = typeId;
    }

    public string PageId { get; set; }

    public Guid? TypeId { get; set; }
    
    /// <summary>
    /// The constructor does not set IncludeCounts or IncludeDates, so both start false and must be
    /// assigned on the object afterwards.
    /// </summary>
    public bool IncludeCounts { get; set; }
      
    public bool IncludeDates { get; set; }
}

/*
 * MediatR request carrying an intray type label, a count-only flag and the queue ids to read,
 * answered with a GetIntrayResponse.
 */
using PriraTor.WebApps.Web.Models.Intray;
using MediatR;
using System;
using System.Collections.Generic;

namespace PriraTor.WebApps.Web.Requests.Intray
{
    public class GetIntrayForQueuesRequest : IRequest<GetIntrayResponse>
    {
        public string RequestType { get; set; }
        public bool CountOnly { get; set; }
        public List<Guid> QueueIds { get; set; } = [];
    }
}

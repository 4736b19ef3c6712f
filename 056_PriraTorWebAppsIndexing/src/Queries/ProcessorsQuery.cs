/*
 * MediatR request for a page of processors, answered by the nested Result. It carries optional
 * filters on queue, time window and status, paging values, and a flag for including items.
 */
using System;
using System.Collections.Generic;
using PriraTor.WebApps.Indexing.Domain.Processor;
using PriraTor.WebApps.Indexing.Domain.Processor.Actions;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Shared.Paging;
using MediatR;
using Microsoft.EntityFrameworkCore;
using NodaTime;

namespace PriraTor.WebApps.Indexing.Queries;

public class ProcessorsQuery : IRequest<ProcessorsQuery.Result>
{
    public ProcessorsQuery()
    {
        
    }
    
    public Guid? QueueId { get; set; }
    
    public DateTimeOffset? After { get; set; }
    
    public DateTimeOffset? Before { get; set; }
    
    public int? Limit { get; set; }
    
    public long? Offset { get; set; }
    

    public ProcessorStatus[] Status { get; set; }
    
    public bool IncludeItems { get; set; }

    public class Result
    {
        /// <summary>
        /// Total, Limit, Offset and Processors have internal setters, so only this assembly fills
        /// them. Items has a public setter and can be set from anywhere.
        /// </summary>
        public long Total { get; internal set; }
        public int Limit { get; internal set; }
        public long Offset { get; internal set; }
        public IEnumerable<IProcessor> Processors { get; internal set; }
        
        public IEnumerable<IItem> Items { get; set; }
    }
}

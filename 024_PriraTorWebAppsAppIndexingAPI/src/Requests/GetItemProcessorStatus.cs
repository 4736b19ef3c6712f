/*
 * MediatR request that takes an array of processor ids and is answered with a dictionary from Guid
 * to status model. The caller's array is kept by reference.
 */
using System;
using System.Collections.Generic;
using PriraTor.WebApps.App.Indexing.API.Model;
using MediatR;

namespace PriraTor.WebApps.App.Indexing.API.Requests
{
    public class GetItemProcessorStatus : IRequest<Dictionary<Guid, ItemProcessorStatusModel>>
    {
        public Guid[] Processors { get; }

        public GetItemProcessorStatus(Guid[] processors)
        {
            Processors = processors;
        }

    }
}

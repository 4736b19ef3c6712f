/*
 * Request to apply one bulk action to a list of processors by id.
 */
using System;
using System.Collections.Generic;

namespace PriraTor.WebApps.App.Indexing.API.Models.Processing
{
    public class BulkActionProcessorsModel
    {
        public List<Guid> ProcessorIds { get; set; }
        public BulkProcessorAction Action { get; set; }
    }
}

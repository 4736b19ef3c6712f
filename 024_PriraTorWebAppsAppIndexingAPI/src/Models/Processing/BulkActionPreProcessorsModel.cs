/*
 * Request to apply one bulk action to a list of pre-processors by id.
 */
using System;
using System.Collections.Generic;

namespace PriraTor.WebApps.App.Indexing.API.Models.Processing
{
    public class BulkActionPreProcessorsModel
    {
        public List<Guid> ProcessorIds { get; set; }
        public BulkPreProcessorAction Action { get; set; }
    }
}

/*
 * Search subject of type "page", adding the queues it contains and the search parameters it
 * offers.
 */
using System;
using NJsonSchema.NewtonsoftJson.Converters;

namespace PriraTor.WebApps.App.Indexing.API.Models
{
    public class PageSubject: SearchSubject
    {
        
        public QueueSubject[] Queues { get; set; }
        public override string Type {  get => "page"; }


        public SearchParameter[] Parameters { get; set; }
    }
}

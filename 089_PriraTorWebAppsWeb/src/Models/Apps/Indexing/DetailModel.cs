/*
 * Server-side view model for an item's detail page. It gathers the page, item, queue and state,
 * the field definitions both as metadata fields and as Vue field models, and the custom actions
 * that can be run. ClientModel carries the subset that is sent to the browser. SourceQueueId and
 * Filter also appear on DetailClientModel, so a change to them may need to be made in both places.
 */
using System;
using System.Collections.Generic;
using PriraTor.WebApps.App.Indexing.API.Models;
using PriraTor.WebApps.Web.Models.Shared.Fields;
using PriraTor.WebApps.Web.Models.Shared.Fields.Vue;
using PriraTor.WebApps.Web.Models.Apps.Indexing;

using PriraTor.WebApps.App.Indexing.API.Models.Processing;
namespace PriraTor.WebApps.Web.Models.Apps.Indexing
{
    public class DetailModel
    {
        public PageModel Page { get; set; }

        public ItemModel Item { get; set; }

        public QueueModel Queue { get; set; }

        public ItemMetaDataField[] Fields { get; set; }

        /// <summary>
        /// Number of columns used to lay out Fields.
        /// </summary>
        public int ColumnCount { get; set; }

        public StateModel State { get; set; }

        public bool DetailedHistory { get; set; }

        public VueFieldModel[] VueFields { get; set; }

        public DetailClientModel ClientModel { get; set; }

        public Guid? SourceQueueId { get; set; }

        public string Filter { get; set; }

        public IEnumerable<CustomActionModel> Actions { get; set; }

        public bool ShowInvalidFieldsModal { get; set; }
    }
}

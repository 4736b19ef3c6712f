/*
 * Describes a form output written through a data source and query, with a second optional pair for
 * attachments.
 */
using System;

namespace PriraTor.WebApps.Administration.Pages.Forms.Output
{
    public interface ISqlServerOutput : IOutput
    {
        Guid? DataSourceId {get; set;}
        Guid? DataQueryId {get; set;}
        Guid? AttachmentDataSourceId {get; set;}
        Guid? AttachmentDataQueryId {get; set;}
    }
}

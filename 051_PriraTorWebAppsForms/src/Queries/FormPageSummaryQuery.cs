/*
 * Defines a request for a page's form summary and the result type it answers with. The result
 * holds active, pending, approved and total counts as longs, which can only be set within the
 * assembly.
 */
using System.Data.Common;
using Dapper;
using PriraTor.WebApps.Forms.EF;
using MediatR;

namespace PriraTor.WebApps.Forms.Queries;

public class FormPageSummaryQuery : IRequest<FormPageSummary>
{
    public FormPageSummaryQuery(string pageId)
    {
        PageId = pageId;
    }

    public string PageId { get; }
}

public class FormPageSummary
{
    public long Active { get; internal set; }
    public long Pending { get; internal set; }
    public long Approved { get; internal set; }
    public long Total { get; internal set; }
}

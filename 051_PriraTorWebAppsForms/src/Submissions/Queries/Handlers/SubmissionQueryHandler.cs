/*
 * Answers a SubmissionQuery by loading the submission row with that id, together with its form,
 * from the read context and mapping it to a SubmissionModel. It returns null when no row matches.
 */
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Forms.Submissions;
using PriraTor.WebApps.Forms.Submissions.Queries;
using MediatR;
using PriraTor.WebApps.Forms.EF;
using Microsoft.EntityFrameworkCore;
using AutoMapper;
using System.Linq;
using PriraTor.WebApps.Forms.EF.Model;
using PriraTor.WebApps.Forms.Models;
using PriraTor.WebApps.Forms.Pages;
using PriraTor.WebApps.Forms.Submissions.EventStore;

namespace PriraTor.WebApps.Forms.Submissions.Queries.Handlers;

public class SubmissionQueryHandler : IRequestHandler<SubmissionQuery, ISubmission>
{
    private readonly FormsReadContext _readContext;
    /// <summary>
    /// Each handler instance builds its own mapper from FormMapperProfile instead of receiving one
    /// by injection.
    /// </summary>
    private readonly IMapper _mapper = new MapperConfiguration(cfg => {
        cfg.AddProfile<FormMapperProfile>();
    }).CreateMapper();

    public SubmissionQueryHandler(FormsReadContext readContext)
    {
        _readContext = readContext;
    }

    public async Task<ISubmission> Handle(SubmissionQuery request, CancellationToken cancellationToken)
    {
        // Include loads the related form in the same query, so it is present when the row is
        // mapped.
        var res = await _readContext.Submissions.Include(y => y.Form).Where(s => s.Id == request.SubmissionId).FirstOrDefaultAsync();
        if (res == null)
        {
            return null;
        }
        
        return _mapper.Map<SubmissionModel>(res);
    }
}

/*
 * Loads one form with its submission, rejection and campaign in a single query and maps it to a
 * FormModel through a mapper built from FormMapperProfile.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using AutoMapper;
using PriraTor.WebApps.Core.Common.Models;
using PriraTor.WebApps.Forms.EF;
using PriraTor.WebApps.Forms.EF.Model;
using PriraTor.WebApps.Forms.Models;
using MediatR;
using Microsoft.EntityFrameworkCore;

namespace PriraTor.WebApps.Forms.Queries.Handlers;

public class FormQueryHandler : IRequestHandler<FormQuery, FormQueryResult>
{
    private readonly FormsReadContext _readContext;
    /// <summary>
    /// Each handler instance builds its own mapper configuration when it is constructed.
    /// </summary>
    private readonly IMapper _mapper = new MapperConfiguration(cfg =>
    {
        cfg.AddProfile<FormMapperProfile>();
    }).CreateMapper();

    public FormQueryHandler(FormsReadContext readContext)
    {
        _readContext = readContext;
    }

    public async Task<FormQueryResult> Handle(FormQuery request, CancellationToken cancellationToken)
    {
        // FirstOrDefaultAsync yields null when no form has the id, and the mapper then receives
        // null.
        var form = await _readContext.Forms
            .Include(dto => dto.Submission)
            .Include(dto => dto.Rejection)
            .Include(dto => dto.Campaign)
            .Where(form => form.Id == request.FormId)
            .FirstOrDefaultAsync();

        return new FormQueryResult
        {
            Form = _mapper.Map<FormModel>(form)
        };
    }
}

/*
 * Looks up a form by its token and maps it to a form model. The query holds the token, and the
 * handler, which is internal to the assembly, searches the read context's forms.
 */
using PriraTor.WebApps.Forms.EF;
using PriraTor.WebApps.Forms.Models;
using MediatR;
using Microsoft.EntityFrameworkCore;

namespace PriraTor.WebApps.Forms.Queries
{
    public class FindFormForTokenQuery : IRequest<FormModel?>
    {
        public string Token { get; }

        public FindFormForTokenQuery(string token)
        {
            Token = token;
        }
    }
}

namespace PriraTor.WebApps.Forms.Queries.Handlers
{
    internal class FindFormForTokenQueryHandler : IRequestHandler<FindFormForTokenQuery, FormModel?>
    {
        private readonly EF.FormsReadContext _readContext;
        private readonly AutoMapper.IMapper _mapper = new AutoMapper.MapperConfiguration(cfg =>
        {
            cfg.AddProfile<FormMapperProfile>();
        }).CreateMapper();

        public FindFormForTokenQueryHandler(EF.FormsReadContext readContext)
        {
            _readContext = readContext;
        }

        public async Task<FormModel?> Handle(FindFormForTokenQuery request,
            CancellationToken cancellationToken)
        {
            // A null or empty token returns null without querying the database.
            if (string.IsNullOrEmpty(request.Token))
            {
                return null;
            }

            // No ordering is applied, so if several forms share a token, whichever one the
            // database returns first is used.
            var form = await _readContext.Forms.Where(form => form.Token == request.Token)
                .FirstOrDefaultAsync();

            return _mapper.Map<FormModel>(form);
        }
    }
}

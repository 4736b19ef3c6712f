/*
 * Resolves a saved form's token by querying the read context for the first form whose Id equals
 * the query's SavedId. It returns that form's Token, or null when no form matches.
 */
using PriraTor.WebApps.Forms.EF;
using MediatR;
using Microsoft.EntityFrameworkCore;

namespace PriraTor.WebApps.Forms.Sessions.Queries.Handlers;

public class TokenForFormQueryHandler : IRequestHandler<TokenForFormQuery, string>
{
    private readonly FormsReadContext _readContext;

    public TokenForFormQueryHandler(FormsReadContext readContext)
    {
        _readContext = readContext;
    }

    public async Task<string> Handle(TokenForFormQuery request, CancellationToken cancellationToken)
    {
        var savedForm = await _readContext.Forms.Where(y => y.Id == request.SavedId).FirstOrDefaultAsync();
        return savedForm?.Token;
    }
}

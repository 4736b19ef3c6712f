/*
 * Extension overloads let the token manager dialog list tokens, read one token's log entries and
 * delete a token without passing a cancellation token. Each forwards to the repository's own
 * method with CancellationToken.None, so none of these calls can be cancelled.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Integrations.TokenServices;
using PriraTor.Integrations.TokenServices.Persistence.Models;

namespace PriraTor.Desktop.UI.Wpf.TokenManagerDialog;

/// <summary>The token manager dialog's calls, which nothing cancels (the dialog waits for each).</summary>
internal static class TokenRepositoryCallerForms
{
    public static Task<IEnumerable<TokenRecord>> ListAsync(this ITokenRepository repository)
        => repository.ListAsync(CancellationToken.None);

    public static Task<IEnumerable<TokenLogEntry>> GetTokenLogEntriesAsync(this ITokenRepository repository, string id)
        => repository.GetTokenLogEntriesAsync(id, CancellationToken.None);

    public static Task DeleteAsync(this ITokenRepository repository, string id)
        => repository.DeleteAsync(id, CancellationToken.None);
}

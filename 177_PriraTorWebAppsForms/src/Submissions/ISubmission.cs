/*
 * Adds a page identifier, a token and its own identifier to a bundle.
 */
using PriraTor.WebApps.Bundle;

namespace PriraTor.WebApps.Forms.Submissions
{
    public interface ISubmission : IBundle
    {
        string PageId { get; }
        string Token { get; }
        Guid Id { get; }
    }
}

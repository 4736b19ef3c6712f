/*
 * Checks a create request by running IndexingPageValidator on its Page; no other request property
 * is checked.
 */
using PriraTor.WebApps.Administration.API.Models.Apps.Indexing.Validation;

namespace PriraTor.WebApps.Administration.API.Requests.Apps.Indexing.Request.Handlers;

using FluentValidation;

internal class CreateIndexingPageValidator : AbstractValidator<CreateIndexingPageRequest>
{
    public CreateIndexingPageValidator()
    {
        RuleFor(m => m.Page).SetValidator(new IndexingPageValidator());
    }
}

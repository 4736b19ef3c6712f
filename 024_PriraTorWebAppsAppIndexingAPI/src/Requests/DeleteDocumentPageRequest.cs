/*
 * Request to delete pages of an item, carrying page numbers as strings, the item id and an
 * optional filter that defaults to null, checked by a nested FluentValidation validator.
 */
using PriraTor.WebApps.Seedwork.API.Requests;
using FluentValidation;
using System;

namespace PriraTor.WebApps.App.Indexing.API.Requests
{
    public class DeleteDocumentPageRequest : ApiRequest<DeleteDocumentPageResponse>
    {
        public DeleteDocumentPageRequest(string[] pageNumbers, Guid itemId, string filter = null)
        {
            PageNumbers = pageNumbers;
            ItemId = itemId;
            Filter = filter;
        }
        public string[] PageNumbers { get; }
        public Guid ItemId { get; }
        public string Filter { get; }

        public class DeleteDocumentPageRequestValidator : AbstractValidator<DeleteDocumentPageRequest>
        {
            public DeleteDocumentPageRequestValidator()
            {
                // The array must be non-null with at least one entry, each entry must not be null,
                // empty or whitespace-only, and ItemId must not be Guid.Empty.
                RuleFor(request => request.PageNumbers).NotEmpty();
                RuleForEach(request => request.PageNumbers).NotEmpty();
                RuleFor(request => request.ItemId).NotEmpty();
            }
        }
    }
}

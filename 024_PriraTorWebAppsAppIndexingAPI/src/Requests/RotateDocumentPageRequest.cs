/*
 * Requests rotation of selected pages of an item, with an optional filter, answered with an item
 * id and a page number. A nested FluentValidation validator holds the rules a request must meet
 * before it is handled.
 */
using System;
using FluentValidation;
using PriraTor.WebApps.Seedwork.API.Requests;
namespace PriraTor.WebApps.App.Indexing.API.Requests
{
    public class RotateDocumentPageRequest : ApiRequest<RotateDocumentPageResponse>
    {
        public RotateDocumentPageRequest(string[] pageNumbers, int rotateDegrees, Guid itemId, string filter = null)
        {
            PageNumbers = pageNumbers;
            RotateDegrees = rotateDegrees;
            ItemId = itemId;
            Filter = filter;
        }

        public string[] PageNumbers { get; }

        public int RotateDegrees { get; }

        public Guid ItemId { get; }

        public string Filter { get; }

        public class RotateDocumentPageRequestValidator: AbstractValidator<RotateDocumentPageRequest>
        {
            public RotateDocumentPageRequestValidator()
            {
                // The page list must be non-null and non-empty, and each entry must also be a
                // non-empty string.
                RuleFor(request => request.PageNumbers).NotEmpty();
                RuleForEach(request => request.PageNumbers).NotEmpty();
                RuleFor(request => request.ItemId).NotEmpty();
                // For an int, NotEmpty fails only on 0; a value such as -90 passes here and is
                // then rejected by the Must rule below, and 0 fails both rules.
                RuleFor(request => request.RotateDegrees).NotEmpty();
                // Only right angles of 90, 180 or 270 degrees are accepted.
                RuleFor(request => request.RotateDegrees).Must(degrees => degrees == 90
                                   || degrees == 180
                                   || degrees == 270);
            }
        }
    }

    public class RotateDocumentPageResponse
    {
        public Guid ItemId { get; set; }

        public int PageNumber { get; set; }
    }

}

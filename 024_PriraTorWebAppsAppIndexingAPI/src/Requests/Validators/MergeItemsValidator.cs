/*
 * Defines FluentValidation rules for merge requests and for metadata item models.
 */
using PriraTor.WebApps.App.Indexing.API.Models;
using FluentValidation;
using MetadataItemModel = PriraTor.WebApps.API.MetadataItemModel;

namespace PriraTor.WebApps.App.Indexing.API.Requests.Validators
{
    public class MergeItemsValidator: AbstractValidator<MergeItems>
    {
        public MergeItemsValidator()
        {
            RuleFor(items => items.Payload).NotNull();
            // Checked only when Payload is present; with a null Payload, only the NotNull rule
            // above reports an error.
            RuleFor(items => items.Payload.Sources).NotEmpty().When(items => items.Payload != null);
        }
    }

    internal class MetadataValidator: AbstractValidator<MetadataItemModel>
    {
        public MetadataValidator()
        {
            // Each metadata entry needs a non-empty id.
            RuleFor(model => model.Id).NotEmpty();
        }
    }
}

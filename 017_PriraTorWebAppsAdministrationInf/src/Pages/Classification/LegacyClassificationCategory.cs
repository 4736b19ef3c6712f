/*
 * Adapts a model ClassificationCategory to the IClassificationCategory interface by wrapping it
 * rather than copying its values.
 */
using PriraTor.WebApps.Administration.Pages.Classification;

namespace PriraTor.WebApps.Administration.Infrastructure.Pages.Classification
{
    public class LegacyClassificationCategory : IClassificationCategory
    {
        private readonly Models.Pages.Classification.ClassificationCategory _category;

        public LegacyClassificationCategory(Models.Pages.Classification.ClassificationCategory category)
        {
            _category = category;
        }

        /// <summary>
        /// Each property reads from the wrapped model on every access, so later changes to the
        /// model show here, and a null model passed in fails only when a property is read.
        /// </summary>
        public Guid Id => _category.Id;
        public string Classification => _category.Classification;
        public bool Enabled => _category.Enabled;
    }
}

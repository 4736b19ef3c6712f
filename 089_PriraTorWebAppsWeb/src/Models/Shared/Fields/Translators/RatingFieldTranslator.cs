/*
 * Maps a rating field's posted value to a result, storing null when nothing usable was posted.
 */
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Web.Models.Shared.Fields.Results;
using Serilog;
using System.Linq;

namespace PriraTor.WebApps.Web.Models.Shared.Fields.Translators
{
    public class RatingFieldTranslator : MvcFieldValueTranslator<RatingField>
    {
        private readonly ILogger _logger;

        public RatingFieldTranslator(ILogger logger)
        {
            _logger = logger;
        }

        protected override IFieldResult<RatingField> Translate(string[] values, RatingField field)
        {
            _logger.Verbose("Field is {FieldType}. Matching", field.FieldType);
            // A null array or an empty array gives null here, and more than one entry throws.
            var value = values?.SingleOrDefault();

            // rating will return null or empty string if nothing is selected so null optional field validation
            return new RatingFieldResult(field) { Value = string.IsNullOrEmpty(value) ? null : value  };
        }
    }
}

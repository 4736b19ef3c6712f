/*
 * Maps the first posted value, a JSON object of classification names and scores, onto a
 * ClassificationInfoFieldResult. It gives null when that value parses to anything other than an
 * object.
 */
using System.Linq;
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Web.Models.Shared.Fields.Results;
using Newtonsoft.Json.Linq;
using Serilog;

// ReSharper disable CheckNamespace

#nullable disable

namespace PriraTor.WebApps.Web.Models.Shared.Fields.Translators
{

    public class ClassificationInfoTranslator : MvcFieldValueTranslator<ClassificationInfoField>
    {
        private readonly ILogger _logger;

        public ClassificationInfoTranslator(ILogger logger)
        {
            _logger = logger;

        }

        protected override IFieldResult<ClassificationInfoField> Translate(string[] values, ClassificationInfoField field)
        {
            // Only the first value is used. JToken.Parse accepts any JSON kind, so the type check
            // below decides whether a result is built.
            JToken item = JToken.Parse(values.FirstOrDefault());

            if (item is JObject json)
            {
                // Each key is read with a null-conditional, so a missing key leaves that property
                // null. Scores are kept as their JSON text rather than as numbers.
                return new ClassificationInfoFieldResult(field)
                {
                    SelectedClassification = json["selectedClassification"]?.ToString(),
                    SelectedClassificationScore = json["selectedClassificationScore"]?.ToString(),
                    PrimaryClassification = json["primaryClassification"]?.ToString(),
                    PrimaryClassificationScore = json["primaryClassificationScore"]?.ToString(),
                    SecondaryClassification = json["secondaryClassification"]?.ToString(),
                    SecondaryClassificationScore = json["secondaryClassificationScore"]?.ToString(),
                    TertiaryClassification = json["tertiaryClassification"]?.ToString(),
                    TertiaryClassificationScore = json["tertiaryClassificationScore"]?.ToString()
                };
            }

            // JSON arrays or plain values, such as a bare number, end here with no result.
            return null;
        }
    }
}

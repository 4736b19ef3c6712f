/*
 * Turns a Likert field's posted JSON array of answers into LikertAnswerResult entries, each
 * pairing an element's name with its value.
 */
using System.Collections.Generic;
using System.Linq;
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Web.Models.Shared.Fields.Results;
using PriraTor.WebApps.Util;
using Newtonsoft.Json.Linq;
using Serilog;

// ReSharper disable CheckNamespace

#nullable disable

namespace PriraTor.WebApps.Web.Models.Shared.Fields.Translators
{

    public class LikertFieldTranslator : MvcFieldValueTranslator<LikertField>
    {
        private readonly ILogger _logger;

        public LikertFieldTranslator(ILogger logger)
        {
            _logger = logger;
        }

        protected override IFieldResult<LikertField> Translate(string[] values, LikertField field)
        {
            // SingleOrDefault treats a missing post as blank but throws if several values were
            // posted.
            var jsonValue = values.SingleOrDefault();
            // Starts empty, so a blank or missing post yields an empty Results array rather than
            // null.
            List<LikertAnswerResult> value = new List<LikertAnswerResult>();

            if (!jsonValue.IsNullOrWhitespace())
            {
                _logger.Verbose("Converting Json Object");
                // JArray.Parse requires the text to be a JSON array. For example,
                // [{"name":"q1","value":"3"}] gives one answer with Id q1 and Value 3.
                var parsedValue = JArray.Parse(jsonValue);

                foreach (var item in parsedValue)
                {
                    // A missing key gives null for that property rather than skipping the answer.
                    string likertId = item["name"]?.ToString();
                    string likertValue = item["value"]?.ToString();
                    value.Add(new LikertAnswerResult()
                    {
                        Id = likertId,
                        Value = likertValue
                    });
                }
            }
     
            return new LikertFieldResult(field)
            {
                Results = value.ToArray()
            };
        }
    }
}

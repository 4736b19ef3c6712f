/*
 * Likert field result: one answer per entry in Results, each an id paired with a value.
 */
using PriraTor.WebApps.Administration.Fields;

namespace PriraTor.WebApps.Web.Models.Shared.Fields.Results
{
    public sealed class LikertFieldResult : BaseFieldResult<LikertField>
    {
        public LikertFieldResult(LikertField field)
            : base(field)
        { }

        public LikertAnswerResult[] Results { get; set; }
    }

    public class LikertAnswerResult
    {
        public string Id { get; set; }

        public string Value { get; set; }
    }
}

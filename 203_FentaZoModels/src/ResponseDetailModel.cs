using System.Collections.Generic;
using Newtonsoft.Json;

namespace FentaZo.Models
{
    /// <summary>
    /// One form response with its answers (written for the build from its callers: the extractor reads the
    /// signature answers' files).
    /// </summary>
    public class ResponseDetailModel
    {
        [JsonProperty(PropertyName = "id", NullValueHandling = NullValueHandling.Ignore)]
        public long Id { get; set; }

        [JsonProperty(PropertyName = "answers", NullValueHandling = NullValueHandling.Ignore)]
        public List<AnswerModel> Answers { get; set; }
    }
}

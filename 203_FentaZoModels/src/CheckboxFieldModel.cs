using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using Microsoft.Extensions.Logging;


namespace FentaZo.Models
{
    /// <summary>
    /// CheckboxFieldModel
    /// </summary>
    public class CheckboxFieldModel : Anonymous2
    {
        /// <summary>
        /// Gets or Sets ListItems
        /// </summary>
        [JsonProperty(PropertyName = "listItems", NullValueHandling = NullValueHandling.Ignore)]
        public List<FieldLineItem> ListItems { get; set; }

        /// <summary>
        /// Gets or Sets LookupListId
        /// </summary>
        [JsonProperty(PropertyName = "lookupListId", NullValueHandling = NullValueHandling.Ignore)]
        public int? LookupListId { get; set; }

        /// <summary>
        /// Gets or Sets OtherLabel
        /// </summary>
        [JsonProperty(PropertyName = "otherLabel", NullValueHandling = NullValueHandling.Ignore)]
        public string OtherLabel { get; set; }

        /// <summary>
        /// Gets or Sets OtherTextbox
        /// </summary>
        [JsonProperty(PropertyName = "otherTextbox", Required = Required.Always, NullValueHandling = NullValueHandling.Ignore)]
        public bool OtherTextbox { get; set; }

    }

}

using System.ComponentModel;
using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using Microsoft.Extensions.Logging;


namespace FentaZo.Models
{
    /// <summary>
    /// DateFieldModel
    /// </summary>
    public class DateFieldModel : Anonymous5
    {
        /// <summary>
        /// Gets or Sets DefaultValue
        /// </summary>
        [JsonProperty(PropertyName = "defaultValue", NullValueHandling = NullValueHandling.Ignore)]
        public string DefaultValue { get; set; }

        /// <summary>
        /// Gets or Sets MaxDate
        /// </summary>
        [JsonProperty(PropertyName = "maxDate", NullValueHandling = NullValueHandling.Ignore)]
        public string MaxDate { get; set; }

        /// <summary>
        /// Gets or Sets MaxDateFieldId
        /// </summary>
        [JsonProperty(PropertyName = "maxDateFieldId", NullValueHandling = NullValueHandling.Ignore)]
        public string MaxDateFieldId { get; set; }

        /// <summary>
        /// Gets or Sets MinDate
        /// </summary>
        [JsonProperty(PropertyName = "minDate", NullValueHandling = NullValueHandling.Ignore)]
        public string MinDate { get; set; }

        /// <summary>
        /// Gets or Sets MinDateFieldId
        /// </summary>
        [JsonProperty(PropertyName = "minDateFieldId", NullValueHandling = NullValueHandling.Ignore)]
        public string MinDateFieldId { get; set; }

        /// <summary>
        /// Gets or Sets PlaceHolderText
        /// </summary>
        [JsonProperty(PropertyName = "placeHolderText", NullValueHandling = NullValueHandling.Ignore)]
        public string PlaceHolderText { get; set; }

        /// <summary>
        /// Gets or Sets UsePreviousFieldForMaxDate
        /// </summary>
        [JsonProperty(PropertyName = "usePreviousFieldForMaxDate", NullValueHandling = NullValueHandling.Ignore)]
        public bool? UsePreviousFieldForMaxDate { get; set; }

        /// <summary>
        /// Gets or Sets UsePreviousFieldForMinDate
        /// </summary>
        [JsonProperty(PropertyName = "usePreviousFieldForMinDate", NullValueHandling = NullValueHandling.Ignore)]
        public bool? UsePreviousFieldForMinDate { get; set; }

    }

}

using Newtonsoft.Json;

namespace PriraTor.iManageWork.RestApi.Models
{
    /// <summary>
    /// One attachment entry of an email item. The JSON names "Name" and "Size" are capitalised,
    /// unlike "attachment_id" and "id", and they are written out exactly as spelled here. Size is
    /// an int?, so it stays null when the field is absent.
    /// </summary>
    public class EmailAttachment
    {
        /// <summary>
        /// The attachment id.
        /// </summary>
        [JsonProperty("attachment_id", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string AttachmentId { get; set; }

        /// <summary>
        /// The document ID.
        /// </summary>
        [JsonProperty("id", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Id { get; set; }

        /// <summary>
        /// The attachment Name.
        /// </summary>
        [JsonProperty("Name", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Name { get; set; }

        /// <summary>
        /// The attachment size.
        /// </summary>
        [JsonProperty("Size", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public int? Size { get; set; }
    }
}

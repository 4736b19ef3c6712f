using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.IO.Compression;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    /// <summary>
    /// Request that creates a notification. Per the member comments, Format selects the data object
    /// that TitleTemplate and BodyTemplate are resolved against. ContextExtra is object, so any
    /// JSON-serialisable map can be passed, and null is omitted.
    /// </summary>
    [DataContract]
    public class NotificationRequest {
        /// <summary>
        /// The id of the firm.
        /// </summary>
        /// <value>The id of the firm.</value>
        [DataMember(Name="firmId", EmitDefaultValue=false)]
        public Guid? FirmId { get; set; }

        /// <summary>
        /// The id of the sender.
        /// </summary>
        /// <value>The id of the sender.</value>
        [DataMember(Name="senderId", EmitDefaultValue=false)]
        public Guid? SenderId { get; set; }

        /// <summary>
        /// The notification topic.
        /// </summary>
        /// <value>The notification topic.</value>
        [DataMember(Name="topic", EmitDefaultValue=false)]
        public string Topic { get; set; }

        /// <summary>
        /// The id of the staff member.
        /// </summary>
        /// <value>The id of the staff member.</value>
        [DataMember(Name="staffId", EmitDefaultValue=false)]
        public Guid? StaffId { get; set; }

        /// <summary>
        /// Gets or Sets Entity
        /// </summary>
        [DataMember(Name="entity", EmitDefaultValue=false)]
        public NotificationEntity Entity { get; set; }

        /// <summary>
        /// The notification title.
        /// </summary>
        /// <value>The notification title.</value>
        [DataMember(Name="title", EmitDefaultValue=false)]
        public string Title { get; set; }

        /// <summary>
        /// The notification body text.
        /// </summary>
        /// <value>The notification body text.</value>
        [DataMember(Name="body", EmitDefaultValue=false)]
        public string Body { get; set; }

        /// <summary>
        /// The date and time the notification is visible from, for example an appointment reminder might appear in 'Today'&#39;s notification list the day of the appointment.
        /// </summary>
        /// <value>The date and time the notification is visible from, for example an appointment reminder might appear in &#39;Today&#39;&#39;s notification list the day of the appointment.</value>
        [DataMember(Name="visibleDate", EmitDefaultValue=false)]
        public DateTime? VisibleDate { get; set; }

        /// <summary>
        /// The notification format.
        /// </summary>
        /// <value>The notification format.</value>
        [DataMember(Name="format", EmitDefaultValue=false)]
        public string Format { get; set; }

        /// <summary>
        /// An Jinja2 compatible title template. The underlying data object specified by the format property will be used to resolve values for the template.
        /// </summary>
        /// <value>An Jinja2 compatible title template. The underlying data object specified by the format property will be used to resolve values for the template.</value>
        [DataMember(Name="titleTemplate", EmitDefaultValue=false)]
        public string TitleTemplate { get; set; }

        /// <summary>
        /// An Jinja2 compatible content template. The underlying data object specified by the format property will be used to resolve values for the template.
        /// </summary>
        /// <value>An Jinja2 compatible content template. The underlying data object specified by the format property will be used to resolve values for the template.</value>
        [DataMember(Name="bodyTemplate", EmitDefaultValue=false)]
        public string BodyTemplate { get; set; }

        /// <summary>
        /// A key value map that allows specific contextual information to be provided to the underlying data object defined by the format property.
        /// </summary>
        /// <value>A key value map that allows specific contextual information to be provided to the underlying data object defined by the format property.</value>
        [DataMember(Name="contextExtra", EmitDefaultValue=false)]
        public object ContextExtra { get; set; }
    }
}

using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace PriraTor.Connectors.Leap.ApiClients.Models {
    /// <summary>
    /// The Appointment model.
    /// </summary>
    [DataContract]
    public class AppointmentResponseItem {
        /// <summary>
        /// Gets or Sets Importance
        /// </summary>
        public enum ImportanceEnum {
            /// <summary>
            /// Enum NUMBER_0 for value: 0
            /// </summary>
            NUMBER_0 = 0,            
            /// <summary>
            /// Enum NUMBER_1 for value: 1
            /// </summary>
            NUMBER_1 = 1,            
            /// <summary>
            /// Enum NUMBER_2 for value: 2
            /// </summary>
            NUMBER_2 = 2        }
        /// <summary>
        /// Gets or Sets Importance
        /// </summary>
        [DataMember(Name="importance", EmitDefaultValue=false)]
        public ImportanceEnum? Importance { get; set; }

        /// <summary>
        /// Gets or Sets OnlineMeeting
        /// </summary>
        [DataMember(Name="onlineMeeting", EmitDefaultValue=false)]
        public OnlineMeetingInfo OnlineMeeting { get; set; }

        /// <summary>
        /// The calendar item's unique identifier for export.
        /// </summary>
        /// <value>The calendar item's unique identifier for export.</value>
        [DataMember(Name="id", EmitDefaultValue=false)]
        public string Id { get; set; }

        /// <summary>
        /// The subject line of the item.
        /// </summary>
        /// <value>The subject line of the item.</value>
        [DataMember(Name="subject", EmitDefaultValue=false)]
        public string Subject { get; set; }

        /// <summary>
        /// The body of the item.
        /// </summary>
        /// <value>The body of the item.</value>
        [DataMember(Name="body", EmitDefaultValue=false)]
        public string Body { get; set; }

        /// <summary>
        /// The location of the event.
        /// </summary>
        /// <value>The location of the event.</value>
        [DataMember(Name="location", EmitDefaultValue=false)]
        public string Location { get; set; }

        /// <summary>
        /// The start time of the event.
        /// </summary>
        /// <value>The start time of the event.</value>
        [DataMember(Name="start", EmitDefaultValue=false)]
        public DateTime? Start { get; set; }

        /// <summary>
        /// The end time of the event.
        /// </summary>
        /// <value>The end time of the event.</value>
        [DataMember(Name="end", EmitDefaultValue=false)]
        public DateTime? End { get; set; }

        /// <summary>
        /// The isAllDay state of the event.
        /// </summary>
        /// <value>The isAllDay state of the event.</value>
        [DataMember(Name="isAllDay", EmitDefaultValue=false)]
        public bool? IsAllDay { get; set; }

        /// <summary>
        /// The attendees of the event.
        /// </summary>
        /// <value>The attendees of the event.</value>
        [DataMember(Name="attendees", EmitDefaultValue=false)]
        public List<AppointmentEmailAddress> Attendees { get; set; }

        /// <summary>
        /// The attachments of the event.
        /// </summary>
        /// <value>The attachments of the event.</value>
        [DataMember(Name="attachments", EmitDefaultValue=false)]
        public List<DiaryAttachment> Attachments { get; set; }

        /// <summary>
        /// The organizer of the event.
        /// </summary>
        /// <value>The organizer of the event.</value>
        [DataMember(Name="organizer", EmitDefaultValue=false)]
        public AppointmentEmailAddress Organizer { get; set; }

        /// <summary>
        /// The matter iid of the event.
        /// </summary>
        /// <value>The matter iid of the event.</value>
        [DataMember(Name="matterId", EmitDefaultValue=false)]
        public string MatterId { get; set; }

        /// <summary>
        /// The matter number of the event.
        /// </summary>
        /// <value>The matter number of the event.</value>
        [DataMember(Name="matterNo", EmitDefaultValue=false)]
        public string MatterNo { get; set; }

        /// <summary>
        /// The time zone of the event.
        /// </summary>
        /// <value>The time zone of the event.</value>
        [DataMember(Name="timezone", EmitDefaultValue=false)]
        public string Timezone { get; set; }

        /// <summary>
        /// The criticalDateId of the critical date.
        /// </summary>
        /// <value>The criticalDateId of the critical date.</value>
        [DataMember(Name="criticalDateId", EmitDefaultValue=false)]
        public string CriticalDateId { get; set; }

        /// <summary>
        /// indicates if the event is a legacy or not.
        /// </summary>
        /// <value>indicates if the event is a legacy or not.</value>
        [DataMember(Name="isLegacy", EmitDefaultValue=false)]
        public bool? IsLegacy { get; set; }

        /// <summary>
        /// indicates if the event is confirmed or not.
        /// </summary>
        /// <value>indicates if the event is confirmed or not.</value>
        [DataMember(Name="isConfirmed", EmitDefaultValue=false)]
        public bool? IsConfirmed { get; set; }

        /// <summary>
        /// indicates if the event is confirmable or not.
        /// </summary>
        /// <value>indicates if the event is confirmable or not.</value>
        [DataMember(Name="isConfirmable", EmitDefaultValue=false)]
        public bool? IsConfirmable { get; set; }

        /// <summary>
        /// The reminder time.
        /// </summary>
        /// <value>The reminder time.</value>
        [DataMember(Name="reminder", EmitDefaultValue=false)]
        public int? Reminder { get; set; }

        /// <summary>
        /// Custom client identifier of the item.
        /// </summary>
        /// <value>Custom client identifier of the item.</value>
        [DataMember(Name="clientId", EmitDefaultValue=false)]
        public string ClientId { get; set; }
    }
}

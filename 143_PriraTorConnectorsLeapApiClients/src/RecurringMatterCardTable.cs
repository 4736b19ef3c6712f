using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Web;
using Newtonsoft.Json;
using Type = System.Type;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    /// <summary>
    /// A card table definition together with its field list. Fields may be null or empty.
    /// </summary>
    [DataContract]
    public class RecurringMatterCardTable
    {
        /// <summary>
        /// Gets or Sets Title
        /// </summary>
        [DataMember(Name = "title", EmitDefaultValue = false)]
        public string Title { get; set; }

        /// <summary>
        /// Gets or Sets LayoutId
        /// </summary>
        [DataMember(Name = "layoutId", EmitDefaultValue = false)]
        public string LayoutId { get; set; }

        /// <summary>
        /// Gets or Sets TableId
        /// </summary>
        [DataMember(Name = "tableId", EmitDefaultValue = false)]
        public string TableId { get; set; }

        /// <summary>
        /// Gets or Sets Description
        /// </summary>
        [DataMember(Name = "description", EmitDefaultValue = false)]
        public string Description { get; set; }

        /// <summary>
        /// Gets or Sets Fields
        /// </summary>
        [DataMember(Name = "fields", EmitDefaultValue = false)]
        public List<RecurringMatterField> Fields { get; set; }

    }
}

using System.Runtime.Serialization;

namespace PriraTor.Connectors.Leap.ApiClients.Models {
    /// <summary>
    /// A paged set of data from the table
    /// </summary>
    [DataContract]
    public class GetTablesList200Response {
        /// <summary>
        /// This is the current page number of data being shown
        /// </summary>
        [DataMember(Name="page", EmitDefaultValue=false)]
        public int? Page { get; set; }
        /// <summary>
        /// The number of search rows to be shown per page. Defaults to 200 with a maximum of 2,000
        /// </summary>
        [DataMember(Name="limit", EmitDefaultValue=false)]
        public int? Limit { get; set; }
        /// <summary>
        /// The total number of pages available for the given search
        /// </summary>
        [DataMember(Name="totalPages", EmitDefaultValue=false)]
        public int? TotalPages { get; set; }
        /// <summary>
        /// The total number of data rows in the sql table
        /// </summary>
        [DataMember(Name="totalRows", EmitDefaultValue=false)]
        public int? TotalRows { get; set; }
        /// <summary>
        /// Returns the datatype
        /// </summary>
        [DataMember(Name="type", EmitDefaultValue=false)]
        public string Type { get; set; }
        /// <summary>
        /// Gets or Sets Data
        /// </summary>
        [DataMember(Name="data", EmitDefaultValue=false)]
        public List<TablesList> Data { get; set; }
    }
}

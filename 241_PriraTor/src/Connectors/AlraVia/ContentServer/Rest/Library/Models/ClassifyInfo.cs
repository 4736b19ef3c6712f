namespace PriraTor.Connectors.AlraVia.ContentServer.Rest.Library.Models
{
    /// <summary>
    ///     Describes the classification settings of a Content Server object.
    /// </summary>
    public class ClassifyInfo
    {
        /// <summary>
        ///     Gets or sets the accession ID of the object.
        /// </summary>
        public string Accession { get; set; }

        /// <summary>
        ///     Gets or sets the addressee of the object.
        /// </summary>
        public string Addressee { get; set; }

        /// <summary>
        ///     Gets or sets the review cycle of the object.
        /// </summary>
        public int? CyclePeriod { get; set; }

        /// <summary>
        ///     Gets or sets the document date of the object.
        /// </summary>
        public DateTime? DocDate { get; set; }

        /// <summary>
        ///     Gets or sets whether the object is an essential record.
        /// </summary>
        public string Essential { get; set; }

        /// <summary>
        ///     Gets or sets the establishment information for the object.
        /// </summary>
        public string Establishment { get; set; }

        /// <summary>
        ///     Gets or sets the last review date for the object.
        /// </summary>
        public DateTime? LastReviewDate { get; set; }

        /// <summary>
        ///     Gets or sets the upcoming review date for the object.
        /// </summary>
        public DateTime? NextReviewDate { get; set; }

        /// <summary>
        ///     Gets or sets whether the object is an official document.
        /// </summary>
        public bool? Official { get; set; }

        /// <summary>
        ///     Gets or sets the originator for the object.
        /// </summary>
        public string Originator { get; set; }

        /// <summary>
        ///     Gets or sets the date the object was last received.
        /// </summary>
        public DateTime? ReceivedDate { get; set; }

        /// <summary>
        ///     Gets or sets the RSI for the object.
        /// </summary>
        public string RSI { get; set; }

        /// <summary>
        ///     Gets or sets the person the object was sent to.
        /// </summary>
        public string SentTo { get; set; }

        /// <summary>
        ///     Gets or sets the current status for the object.
        /// </summary>
        public string Status { get; set; }

        /// <summary>
        ///     Gets or sets the date the status was last updated.
        /// </summary>
        public DateTime? StatusDate { get; set; }

        /// <summary>
        ///     Gets or sets the storage information for the object.
        /// </summary>
        public string Storage { get; set; }

        /// <summary>
        ///     Gets or sets the subject of the object.
        /// </summary>
        public string Subject { get; set; }
    }
}

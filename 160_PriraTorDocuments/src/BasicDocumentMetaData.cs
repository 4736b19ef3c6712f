using System;

namespace PriraTor.Documents
{
    /// <summary>
    /// Basic Document MetaData Category
    /// </summary>
    public class BasicDocumentMetaData
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public BasicDocumentMetaData(DateTime? createdDate)
        {
            // CreatedDate stays null when the source file gives no creation date.
            CreatedDate = createdDate;
        }

        /// <summary>
        /// Create Date
        /// </summary>
        public DateTime? CreatedDate { get; }
    }
}

using System;

namespace PriraTor.Documents
{
    /// <summary>
    /// Common file format.
    /// </summary>
    /// <remarks>Location, Source, and MetaData</remarks>
    public interface ISourceFile
    {
        /// <summary>
        /// Local locwation of this file.
        /// </summary>
        string CurrentLocation { get; }
        /// <summary>
        /// Source File 
        /// </summary>
        ISourceDetails SourceDetails { get; }
        /// <summary>
        /// AVailable meta data for this file.
        /// </summary>
        BasicDocumentMetaData MetaData { get; }
        /// <summary>
        /// Created On date.
        /// </summary>
        DateTime? CreatedDate { get; }

    }
}

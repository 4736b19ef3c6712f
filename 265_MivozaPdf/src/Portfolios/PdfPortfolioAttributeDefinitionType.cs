using System;

namespace Mivoza.Pdf.Portfolios
{
    /// <summary>
    /// Contains available values for the type of a portfolio attribute definition.
    /// </summary>
    public enum PdfPortfolioAttributeDefinitionType
    {
        /// <summary>
        /// No type.
        /// </summary>
        NoType = -2,

        /// <summary>
        /// Unknown attribute definition type.
        /// </summary>
        Unknown = -1,

        /// <summary>
        /// String.
        /// </summary>
        String = 0,

        /// <summary>
        /// Date.
        /// </summary>
        Date = 1,

        /// <summary>
        /// Number.
        /// </summary>
        Number = 2,

        /// <summary>
        /// File name.
        /// </summary>
        FileName = 3,

        /// <summary>
        /// Description.
        /// </summary>
        Description = 4,

        /// <summary>
        /// Modified date.
        /// </summary>
        ModDate = 5,

        /// <summary>
        /// Creation date.
        /// </summary>
        CreationDate = 6,

        /// <summary>
        /// Size.
        /// </summary>
        Size = 7,
    }
}

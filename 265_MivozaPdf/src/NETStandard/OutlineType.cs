using FormInvoker = Mivoza.Pdf.NETStandard.FormInvoker;
using DomainDictionary = Mivoza.Pdf.NETStandard.DomainDictionary;
using System;
using System.IO;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Filters;

namespace Mivoza.Pdf.NetStandard
{
    /// <summary>
    /// Embedded file stream with its parameters: size, creation date and modification date.
    /// </summary>
    internal class OutlineType
    {
        #region Fields

        private PdfCosStream _cosDictionary;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes new PDF embedded file object.
        /// </summary>
        internal OutlineType()
        {
            // Create new empty PDF file stream.
            _cosDictionary = new PdfCosStream();
        }

        /// <summary>
        /// Initializes PDF embedded file object with specified PDF file stream.
        /// </summary>
        /// <param name="cosDictionary">PDF file stream which represents embedded file stream.</param>
        internal OutlineType(PdfCosStream cosDictionary)
        {
            _cosDictionary = cosDictionary;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets internal PDF embedded file stream.
        /// </summary>
        internal PdfCosStream CosDictionary => _cosDictionary;

        /// <summary>
        /// Gets or sets embedded file data.If you set it to value flate compression is applied and PDF Filter parameter is set accordingly.
        /// </summary>
        internal byte[] Data
        {
            // The order of steps matters. The stream is compressed first, then FlateDecode is
            // recorded so readers decompress it. Both DL and Params Size hold the uncompressed
            // length, for example 1000 for a 1000-byte input.
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("fileData", "fileData cannot be null.");
                }

                // First well set memory stream and apply flate filter.
                _cosDictionary.InternalStream = Filter.RemoveFunction(new MemoryStream(value));
                // Set flate filter for a stream.
                _cosDictionary[PdfNames.Filter] = PdfNames.FlateDecode;
                // Set length of the uncompressed data.
                _cosDictionary[PdfNames.DL] = new PdfCosNumber(value.Length);

                // Get or create params dictionary.
                PdfCosDictionary paramsDictionary = _cosDictionary[PdfNames.Params] as PdfCosDictionary;
                if (paramsDictionary == null)
                {
                    paramsDictionary = new PdfCosDictionary();
                    _cosDictionary[PdfNames.Params] = paramsDictionary;
                }

                // Set size - uncompresed length of the file.
                paramsDictionary[PdfNames.Size] = new PdfCosNumber(value.Length);

                // Set modification date - current date.
                ModificationDate = DateTime.Now;
            }

            // Throws if the decoded stream is not a PdfBlockStream.
            get => (_cosDictionary.DecodedStream as PdfBlockStream).ToArray();
        }

        /// <summary>
        /// Gets or sets a MIME media type for the file being embedded. This is used to avoid content type ambiguity by identifying the file’s format.
        /// </summary>
        internal string EmbeddedFileType
        {
            get
            {
                string fileType = _cosDictionary.EnableReference("/Subtype", "");

                // Strips the leading "/" from the stored name before converting it back. A missing
                // Subtype gives an empty string.
                if (fileType.Length > 0)
                {
                    fileType = FormInvoker.UnescapeName(fileType.Substring(1));
                }

                return fileType;
            }
            set
            {
                FormInvoker.EscapeName(value);
                // Stored as a PDF name, so the value gets a "/" prefix.
                _cosDictionary[PdfNames.Subtype] = new PdfCosName("/" + value);
            }
        }

        /// <summary>
        /// Gets or sets optional date and time when file was created.
        /// </summary>
        internal DateTime CreationDate
        {
            // DateTime.MinValue means no creation date is stored.
            get
            {
                DateTime creationDateTime = DateTime.MinValue;

                PdfCosDictionary paramsDictionary = _cosDictionary[PdfNames.Params] as PdfCosDictionary;
                if (paramsDictionary != null)
                {
                    string creationDateString = paramsDictionary.EnableReference("/CreationDate", "");

                    if (creationDateString != "")
                    {
                        creationDateTime = DomainDictionary.DisconnectDeployment(creationDateString);
                    }
                }

                return creationDateTime;
            }
            set
            {
                // Get or create params dictionary.
                PdfCosDictionary paramsDictionary = _cosDictionary[PdfNames.Params] as PdfCosDictionary;
                if (paramsDictionary == null)
                {
                    paramsDictionary = new PdfCosDictionary();
                    _cosDictionary[PdfNames.Params] = paramsDictionary;
                }

                paramsDictionary[PdfNames.CreationDate] = new PdfCosString(DomainDictionary.GenerateAction(value));
            }
        }

        /// <summary>
        /// Gets or sets optional date and time when file was last modified.
        /// </summary>
        public DateTime ModificationDate
        {
            // DateTime.MinValue means no modification date is stored.
            get
            {
                DateTime modDateTime = DateTime.MinValue;

                PdfCosDictionary paramsDictionary = _cosDictionary[PdfNames.Params] as PdfCosDictionary;
                if (paramsDictionary != null)
                {
                    string modDateString = paramsDictionary.EnableReference("/ModDate", "");

                    if (modDateString != "")
                    {
                        modDateTime = DomainDictionary.DisconnectDeployment(modDateString);
                    }
                }

                return modDateTime;
            }
            set
            {
                // Get or create params dictionary.
                PdfCosDictionary paramsDictionary = _cosDictionary[PdfNames.Params] as PdfCosDictionary;
                if (paramsDictionary == null)
                {
                    paramsDictionary = new PdfCosDictionary();
                    _cosDictionary[PdfNames.Params] = paramsDictionary;
                }

                paramsDictionary[PdfNames.ModDate] = new PdfCosString(DomainDictionary.GenerateAction(value));
            }
        }

        #endregion
    }
}

/*
 * Wraps a file-specification dictionary and exposes its file name, description and embedded-file
 * entry as properties that write straight back into it. The parameterless constructor chains to
 * the other one with a fresh container and then sets /Type to /Filespec. The other constructor
 * wraps an existing dictionary and builds an ImageConverter over /EF only when /EF is a
 * dictionary. The EmbeddedFile setter keeps _fileData and /EF in step, setting /EF to null when
 * given null.
 */
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.NetStandard
{
    /// <summary>
    /// Represents file specification of the embedded or external file.
    /// </summary>
    internal partial class StubLoader
    {
        #region Fields

        private PdfCosDictionary _cosDictionary;

        private ImageConverter _fileData;

        #endregion

        #region Constructors

        internal StubLoader()
            : this(new PdfCosDictionaryContainer())
        {
            _cosDictionary[PdfNames.Type] = PdfNames.Filespec;
        }

        internal StubLoader(PdfCosDictionary cosDictionary)
        {
            _cosDictionary = cosDictionary;

            PdfCosDictionary fileData = _cosDictionary[PdfNames.EF] as PdfCosDictionary;

            if (fileData != null)
            {
                _fileData = new ImageConverter(fileData);
            }
        }

        #endregion

        #region Properties

        internal PdfCosDictionary CosDictionary => _cosDictionary;

        /// <summary>
        /// Gets or sets file specification. File specification contain one or more references to embedded or external file streams.
        /// </summary>
        internal string FileName
        {
            get
            {
                // The null fallback tells an absent /UF apart from a present one. Only in that
                // case is /F read, and a dictionary with neither entry yields an empty string.
                string fileName = _cosDictionary.EnableReference("/UF", null);

                if (fileName == null)
                {
                    fileName = _cosDictionary.EnableReference("/F", "");
                }

                return fileName;
            }
            set
            {
                // Null or empty names are rejected. The name is written to both /F and /UF, so the
                // getter returns it from /UF.
                if (string.IsNullOrEmpty(value))
                {
                    throw new System.ArgumentNullException("FileName");
                }

                _cosDictionary[PdfNames.F] = new PdfCosString(value);
                _cosDictionary[PdfNames.UF] = new PdfCosString(value);
            }
        }

        /// <summary>
        /// Gets or sets optional descripion of the file specification.
        /// </summary>
        internal string Description
        {
            get
            {
                return _cosDictionary.EnableReference("/Desc", "");
            }
            set
            {
                // Passing null sets /Desc to null rather than storing an empty string.
                if (value != null)
                {
                    _cosDictionary[PdfNames.Desc] = new PdfCosString(value);
                }
                else
                {
                    _cosDictionary[PdfNames.Desc] = null;
                }
            }
        }

        /// <summary>
        /// Gets or sets embedded file stream object. Can be null.
        /// </summary>
        internal ImageConverter EmbeddedFile
        {
            get => _fileData;

            set
            {
                _fileData = value;

                if (_fileData != null)
                {
                    _cosDictionary[PdfNames.EF] = _fileData.CosDictionary;
                }
                else
                {
                    _cosDictionary[PdfNames.EF] = null;
                }
            }
        }

        #endregion
    }
}

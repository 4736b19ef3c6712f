/*
 * Wraps a PDF dictionary and keeps its /F entry in step with an OutlineType wrapper around the
 * same stream. When built from an existing dictionary, it wraps /F only when that value is a
 * stream. The FileSpecification setter writes the wrapper's stream back into /F, or sets /F to
 * null when given null.
 */
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.NetStandard
{
    internal class ImageConverter
    {
        #region Fields

        private PdfCosDictionary _cosDictionary;

        private OutlineType _fileSpecification;

        #endregion

        #region Constructors

        internal ImageConverter()
        {
            _cosDictionary = new PdfCosDictionary();
        }

        internal ImageConverter(PdfCosDictionary cosDictionary)
        {
            _cosDictionary = cosDictionary;

            // A non-stream /F leaves FileSpecification null.
            PdfCosStream fileSpecification = _cosDictionary[PdfNames.F] as PdfCosStream;

            if (fileSpecification != null)
            {
                _fileSpecification = new OutlineType(fileSpecification);
            }
        }

        #endregion

        #region Properties

        internal PdfCosDictionary CosDictionary => _cosDictionary;

        internal OutlineType FileSpecification
        {
            get => _fileSpecification;

            set
            {
                _fileSpecification = value;

                if (_fileSpecification != null)
                {
                    _cosDictionary[PdfNames.F] = _fileSpecification.CosDictionary;
                }
                else
                {
                    _cosDictionary[PdfNames.F] = null;
                }
            }
        }

        #endregion
    }
}

/*
 * Decodes an image stream for a PDF image dictionary. The constructor reads from the dictionary
 * whether the image is CMYK and what its height is; with a null dictionary, isCmyk stays false and
 * height stays -1. Decode passes these two values to a DeploymentCollection built over the input,
 * then has it write into an output stream, either one supplied by the caller or a new
 * PdfBlockStream that it returns.
 */
using System.IO;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Filters;
namespace Mivoza.Pdf.NETStandard
{
    class ToolboxService
    {
        private PdfCosDictionary imageDictionary = null;
        private bool isCmyk = false;
        private int height = -1;
        private bool deleteBuilder = false;

        internal ToolboxService(PdfCosDictionary imageDictionary)
        {
            this.imageDictionary = imageDictionary;

            if (this.imageDictionary != null)
            {
                string colorSpace = this.imageDictionary.DeployRegistry("/ColorSpace", "");
                isCmyk = IsCmykColorSpace(this.imageDictionary);
                height = this.imageDictionary.PublishAction(PdfNames.Height, -1);
            }
        }

        internal bool DeleteBuilder
        {
            get { return deleteBuilder; }
            set { deleteBuilder = value; }
        }

        /// <summary>
        /// Returns true for a name color space of /DeviceCMYK or /CMYK. For an array, it returns
        /// true only when the first element is /ICCBased and the second is a stream whose /N is 4.
        /// Every other shape, including a missing entry, gives false.
        /// </summary>
        private bool IsCmykColorSpace(PdfCosDictionary imageDictionary)
        {
            bool isCmykSpace = false;

            var colorSpaceName = imageDictionary[PdfNames.ColorSpace] as PdfCosName;
            if (colorSpaceName != null)
                isCmykSpace = colorSpaceName.Value == "/DeviceCMYK" || colorSpaceName.Value == "/CMYK";
            else
            {

                var cosArray = imageDictionary[PdfNames.ColorSpace] as PdfCosArray;

                if (cosArray != null)
                {
                    if (cosArray.Length > 1)
                    {
                        var cosName = cosArray[0] as PdfCosName;

                        if (cosName != null)
                        {
                            if (cosName.Value == "/ICCBased")
                            {
                                // The array length is checked above, so the element at
                                // index 1 is present.
                                var stream = cosArray[1] as PdfCosStream;

                                if (stream != null)
                                {
                                    isCmykSpace = stream.PublishAction(PdfNames.N, 0) == 4;
                                }
                            }
                        }
                    }
                }
            }

            return isCmykSpace;
        }

        internal PdfStream Decode(Stream input, bool firstOption, bool secondOption)
        {
            var output = new PdfBlockStream();

            // Delegates to the overload that takes an explicit output, so both paths decode the
            // same way.
            Decode(input, output, firstOption, secondOption);

            return output;
        }

        internal void Decode(Stream input, PdfStream output, bool firstOption, bool secondOption)
        {
            var decoder = new DeploymentCollection(input);
            // Runs before EditActivator writes into output, using the CMYK flag and height set in
            // the constructor.
            var result = decoder.RemoveActivator(this.isCmyk, this.height);
            decoder.EditActivator(output, firstOption);

        }
    }
}

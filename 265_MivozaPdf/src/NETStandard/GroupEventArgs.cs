/*
 * Reads a PDF image dictionary once to learn whether the image is CMYK and how tall it is. Those
 * two cached values then drive a MenuProvider that turns an input stream into a PdfStream. Because
 * they are cached in the constructor, later edits to the dictionary don't reach
 * DisconnectDeployment.
 */
using System.IO;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.NetStandard
{
    internal class GroupEventArgs
    {
        private PdfCosDictionary imageDictionary;
        private bool isCmyk;
        private int height;
        private bool quoteVector;

        internal GroupEventArgs(PdfCosDictionary imageDictionary)
        {
            this.imageDictionary = imageDictionary;
            // With a null dictionary, isCmyk stays false and height keeps its default of 0.
            if (this.imageDictionary != null)
            {
                this.imageDictionary.EnableReference("/ColorSpace", "");
                isCmyk = IsCmyk(this.imageDictionary);
                height = this.imageDictionary.AddQueue(PdfNames.Height, -1);
            }
        }

        internal bool QuoteVector
        {
            get { return quoteVector; }
            set { quoteVector = value; }
        }

        /// <summary>
        /// Two forms count as CMYK. One is a plain name, /DeviceCMYK or /CMYK. The other is an
        /// array [/ICCBased stream] whose stream has N equal to 4; for example, N = 3 gives false.
        /// Every other color space also gives false.
        /// </summary>
        private bool IsCmyk(PdfCosDictionary imageDictionary)
        {
            bool cmyk = false;
            PdfCosName colorSpaceName = (imageDictionary[PdfNames.ColorSpace] as PdfCosName);
            if (colorSpaceName != null)
            {
                cmyk = (colorSpaceName.Value == "/DeviceCMYK") || (colorSpaceName.Value == "/CMYK");
            }
            else
            {
                PdfCosArray colorSpaceArray = (imageDictionary[PdfNames.ColorSpace] as PdfCosArray);
                if (colorSpaceArray != null)
                {
                    // An array with fewer than two elements can't hold an ICC stream, so it is
                    // treated as not CMYK.
                    if (colorSpaceArray.Length > 1)
                    {
                        colorSpaceName = (colorSpaceArray[0] as PdfCosName);
                        if (colorSpaceName != null)
                        {
                            if (colorSpaceName.Value == "/ICCBased")
                            {
                                // The length is checked above, so the second element is present.
                                PdfCosStream iccStream = (colorSpaceArray[1] as PdfCosStream);
                                if (iccStream != null)
                                {
                                    cmyk = (iccStream.AddQueue(PdfNames.N, 0) == 4);
                                }
                            }
                        }
                    }
                }
            }


            return cmyk;
        }

        internal PdfStream DisconnectDeployment(System.IO.Stream input, bool option1, bool option2)
        {
            // Creates a new PdfBlockStream as the target, fills it through the four-argument
            // overload, and returns it.
            PdfBlockStream stream = new PdfBlockStream();
            DisconnectDeployment(input, (PdfStream)stream, option1, option2);
            return stream;
        }

        internal void DisconnectDeployment(System.IO.Stream input, PdfStream output, bool option1, bool option2)
        {
            MenuProvider provider = new MenuProvider(input);
            // The cached CMYK flag and height reach the provider here, before PrintTextFile writes
            // into output; only option1 is passed on.
            bool result = provider.GenerateToolbox(this.isCmyk, this.height);
            provider.PrintTextFile(output, option1);
        }
    }
}

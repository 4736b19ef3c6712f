/*
 * Makes equal image XObjects across a document's pages share one stream. Each GenerateContext
 * overload walks the pages in order and passes every page's /Resources dictionary to
 * ProcessResources, with one cache for the whole call. The DomainFactory overload first empties
 * Pages and refills it through OpenRegistry from the catalog's /Pages dictionary. ProcessResources
 * compares each image against every cached stream with AreImagesEqual and points the /XObject
 * entry at the first match, or else adds the image to the cache. It also recurses into form
 * XObjects with the same cache.
 */
using System.Collections.Generic;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.NetStandard
{
    internal class TemplateToken
    {
        #region Constructors

        internal TemplateToken()
        {

        }

        #endregion

        #region Methods

        private static void ProcessResources(PdfCosDictionary resources, Dictionary<string, PdfCosStream> imageCache)
        {
            PdfCosDictionary xObjectDictionary = resources[PdfNames.XObject] as PdfCosDictionary;

            if (xObjectDictionary != null)
            {
                foreach (string Key in xObjectDictionary.Keys)
                {
                    PdfCosStream xObject = xObjectDictionary[Key] as PdfCosStream;

                    // check each entry in xObject Dictionary
                    if (xObject != null)
                    {
                        string subType = xObject.GetKeyValueAsString(PdfNames.Subtype, "");

                        if (subType == "/Image")
                        {
                            bool isImage = false;
                            // Each image is compared with every cached stream in turn until the
                            // first match, so the first equal image seen in page order wins.
                            foreach (KeyValuePair<string, PdfCosStream> KeyValue in imageCache)
                            {
                                if (AreImagesEqual(KeyValue.Value, xObject))
                                {

                                    xObjectDictionary[Key] = KeyValue.Value;
                                    isImage = true;
                                    break;
                                }
                            }

                            if (!isImage)
                            {
                                // add image if not has been added yet
                                imageCache["Im" + imageCache.Count.ToString()] = xObject;
                            }
                        }

                        // Form XObjects are searched through their own /Resources, so images
                        // inside a form can be matched with images on pages.
                        if (subType == "/Form")
                        {
                            PdfCosDictionary resourses2 = xObject[PdfNames.Resources] as PdfCosDictionary;
                            if (resourses2 != null)
                            {

                                ProcessResources(resourses2, imageCache);

                            }

                        }
                    }
                }
            }
        }

        internal static void GenerateContext(DomainFactory fixedDocumentBase)
        {

            Dictionary<string, PdfCosStream> xObjectList = new Dictionary<string, PdfCosStream>();

            PdfCosDictionary pagesDictionary = fixedDocumentBase.Catalog[PdfNames.Pages] as PdfCosDictionary;

            fixedDocumentBase.Pages.Clear();

            fixedDocumentBase.OpenRegistry(pagesDictionary);

            for (int i = 0; i < fixedDocumentBase.Pages.Count; i++)
            {
                PdfCosDictionary resourses = (fixedDocumentBase.Pages[i] as PdfCosDictionary)[PdfNames.Resources] as PdfCosDictionary;

                if (resourses != null)
                {
                    ProcessResources(resourses, xObjectList);
                }
            }
        }

        internal static void GenerateContext(PdfFixedDocument fixedDocument)
        {
            Dictionary<string, PdfCosStream> xObjectList = new Dictionary<string, PdfCosStream>();

            for (int i = 0; i < fixedDocument.Pages.Count; i++)
            {
                PdfCosDictionary resourses = fixedDocument.Pages[i].CosDictionary[PdfNames.Resources] as PdfCosDictionary;

                if (resourses != null)
                {
                    ProcessResources(resourses, xObjectList);
                }
            }
        }

        /// <summary>
        /// Compares only dictionary values, never the stream bytes. Width, height and bits per
        /// component must be equal and non-zero, the color space must match or both images must be
        /// masks, and /Length must be equal and non-zero.
        /// </summary>
        private static bool AreImagesEqual(PdfCosStream image1Stream, PdfCosStream image2Stream)
        {
            int width1 = image1Stream.AddQueue(PdfNames.Width, 0);
            int width2 = image2Stream.AddQueue(PdfNames.Width, 0);

            // Zero, the fallback argument, counts as no match even when both images give it; for
            // example, widths 100 and 100 pass, while 0 and 0 fail.
            if (width1 != width2 || (width1 == width2 && width1 == 0))
            {
                return false;
            }

            int height1 = image1Stream.AddQueue(PdfNames.Height, 0);
            int height2 = image2Stream.AddQueue(PdfNames.Height, 0);

            if (height1 != height2 || (height1 == height2 && height1 == 0))
            {
                return false;
            }

            int bpc1 = image1Stream.AddQueue(PdfNames.BitsPerComponent, 0);
            int bpc2 = image2Stream.AddQueue(PdfNames.BitsPerComponent, 0);

            if (bpc1 != bpc2 || (bpc1 == bpc2 && bpc1 == 0))
            {
                return false;
            }

            string colorSpace1 = image1Stream.GetKeyValueAsString(PdfNames.ColorSpace, "");
            string colorSpace2 = image2Stream.GetKeyValueAsString(PdfNames.ColorSpace, "");

            // When the color spaces differ or are both empty, the images can still match if both
            // have the same /ImageMask string other than "false", for example both "true".
            if (colorSpace1 != colorSpace2 || (colorSpace1 == colorSpace2 && colorSpace1 == ""))
            {
                string image1 = image1Stream.GetKeyValueAsString(PdfNames.ImageMask, "false");
                string image2 = image2Stream.GetKeyValueAsString(PdfNames.ImageMask, "false");

                if (image1 != image2 || (image1 == image2 && image1 == "false"))
                {
                    return false;
                }
            }

            int length1 = image1Stream.AddQueue(PdfNames.Length, 0);
            int length2 = image2Stream.AddQueue(PdfNames.Length, 0);

            if (length1 != length2 || (length1 == length2 && length1 == 0))
            {
                return false;
            }


            return true;
        }

        #endregion
    }
}

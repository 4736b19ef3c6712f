/*
 * Merges duplicate font objects across a document's pages so that equal fonts share one
 * dictionary. Both MergeDuplicateFonts overloads walk the pages in order. They pass each page's
 * /Resources dictionary to ProcessResources, along with one cache that lives for the whole call
 * and maps a /BaseFont name to the first font dictionary seen under it. ProcessResources replaces
 * later fonts with that name by the cached one when AreFontsEqual accepts them, and it recurses
 * into form XObjects with the same cache. Fonts that share a name but fail the comparison keep
 * their own dictionary, and the cache keeps only the first.
 */
using System.Collections.Generic;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.NetStandard
{
    /// <summary>
    /// Finds duplicate fonts in page resources and makes them share one font.
    /// </summary>
    internal class BitmapService
    {
        internal BitmapService()
        {
        }

        internal static void MergeDuplicateFonts(DomainFactory fixedDocumentBase)
        {

            // One cache serves all pages, so a font met on page 3 can be replaced by the equal
            // font first met on page 1.
            Dictionary<string, PdfCosDictionary> fontDictionary = new Dictionary<string, PdfCosDictionary>();

            PdfCosDictionary pagesDictionary = fixedDocumentBase.Catalog[PdfNames.Pages] as PdfCosDictionary;

            // Pages is emptied and OpenRegistry is then given the catalog's /Pages dictionary. The
            // loop reads whatever Pages holds after that call and treats each entry as a page
            // dictionary.
            fixedDocumentBase.Pages.Clear();

            fixedDocumentBase.OpenRegistry(pagesDictionary);

            for (int i = 0; i < fixedDocumentBase.Pages.Count; i++)
            {
                PdfCosDictionary resourses = (fixedDocumentBase.Pages[i] as PdfCosDictionary)[PdfNames.Resources] as PdfCosDictionary;

                if (resourses != null)
                {
                    ProcessResources(resourses, fontDictionary);
                }
            }
        }

        /// <summary>
        /// This overload does the same walk as the one above, but it reads each page's dictionary
        /// through the page object and leaves the page list as it is.
        /// </summary>
        internal static void MergeDuplicateFonts(PdfFixedDocument fixedDocument)
        {

            Dictionary<string, PdfCosDictionary> fontDictionary = new Dictionary<string, PdfCosDictionary>();

            for (int i = 0; i < fixedDocument.Pages.Count; i++)
            {
                PdfCosDictionary resourses = fixedDocument.Pages[i].CosDictionary[PdfNames.Resources] as PdfCosDictionary;

                if (resourses != null)
                {
                    ProcessResources(resourses, fontDictionary);
                }
            }
        }

        /// <summary>
        /// Changes the /Font dictionary in place. An entry is pointed at the cached font when a
        /// font with the same /BaseFont is cached and compares equal; otherwise the first font with
        /// a given name becomes the cached one. Entries whose value is not a dictionary, or whose
        /// /BaseFont reads as empty, are skipped.
        /// </summary>
        private static void ProcessResources(PdfCosDictionary resources, Dictionary<string, PdfCosDictionary> fontCache)
        {
            PdfCosDictionary fontDictionary = resources[PdfNames.Font] as PdfCosDictionary;

            if (fontDictionary != null)
            {
                foreach (string key in fontDictionary.Keys)
                {
                    PdfCosDictionaryContainer pdfFont = fontDictionary[key] as PdfCosDictionaryContainer;

                    if (pdfFont != null)
                    {
                        string baseFontName = pdfFont.GetKeyValueAsString(PdfNames.BaseFont, "");

                        if (baseFontName != "")
                        {
                            // Example: page 1 lists /F1 with /BaseFont /Sans and page 2 lists /F5
                            // with /BaseFont /Sans. The dictionary of /F1 is cached, and /F5 is
                            // set to that same dictionary when AreFontsEqual holds.
                            if (fontCache.ContainsKey(baseFontName))
                            {
                                if (AreFontsEqual(fontCache[baseFontName], pdfFont))
                                {
                                    fontDictionary[key] = fontCache[baseFontName];
                                }
                            }
                            else
                            {
                                fontCache[baseFontName] = pdfFont;
                            }
                        }
                    }
                }
            }

            PdfCosDictionary xObjectDictionary = resources[PdfNames.XObject] as PdfCosDictionary;

            if (xObjectDictionary != null)
            {
                foreach (string key in xObjectDictionary.Keys)
                {
                    PdfCosDictionaryContainer xObject = xObjectDictionary[key] as PdfCosDictionaryContainer;

                    if (xObject != null)
                    {
                        // Only form XObjects are searched for their own resources. Their fonts go
                        // through the same cache, so a font inside a form can be matched with one
                        // on a page.
                        if (xObject.GetKeyValueAsString(PdfNames.Subtype, "") == "/Form")
                        {
                            PdfCosDictionary resourses = xObject[PdfNames.Resources] as PdfCosDictionary;

                            if (resourses != null)
                            {
                                ProcessResources(resourses, fontCache);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Requires equal, non-empty /Subtype and /Encoding values. It then requires the same
        /// presence of /DescendantFonts, /FontDescriptor, each font file entry and /Widths, with
        /// matching lengths and width values. The font file bytes are never read, only the integers
        /// AddQueue returns for each file's /Length.
        /// </summary>
        private static bool AreFontsEqual(PdfCosDictionary font1, PdfCosDictionary font2)
        {
            string font1Subtype = font1.GetKeyValueAsString(PdfNames.Subtype, "");
            string font2Subtype = font2.GetKeyValueAsString(PdfNames.Subtype, "");

            // An empty result, which is the fallback given here, counts as no match even when both
            // fonts give it. For example, /Type1 and /Type1 pass, while two empty strings fail.
            if (font1Subtype != font2Subtype || (font1Subtype == font2Subtype && font1Subtype == ""))
            {
                return false;
            }

            string font1Encoding = font1.GetKeyValueAsString(PdfNames.Encoding, "");
            string font2Encoding = font2.GetKeyValueAsString(PdfNames.Encoding, "");

            // The same rule applies to /Encoding: an empty result on both fonts blocks the merge.
            if (font1Encoding != font2Encoding || (font1Encoding == font2Encoding && font1Encoding == ""))
            {
                return false;
            }

            PdfCosArray font1DescendantFonts = font1[PdfNames.DescendantFonts] as PdfCosArray;
            PdfCosArray font2DescendantFonts = font2[PdfNames.DescendantFonts] as PdfCosArray;

            if (font1DescendantFonts == null && font2DescendantFonts != null ||
                font1DescendantFonts != null && font2DescendantFonts == null)
            {
                return false;
            }

            // For composite fonts, the remaining checks run on the first descendant of each font,
            // so that descendant's /FontDescriptor and /Widths are compared instead of the
            // top-level ones.
            if (font1DescendantFonts != null && font2DescendantFonts != null)
            {
                font1 = font1DescendantFonts[0] as PdfCosDictionary;
                font2 = font2DescendantFonts[0] as PdfCosDictionary;
            }

            PdfCosDictionary font1Desciptor = font1[PdfNames.FontDescriptor] as PdfCosDictionary;
            PdfCosDictionary font2Desciptor = font2[PdfNames.FontDescriptor] as PdfCosDictionary;

            if (font1Desciptor == null && font2Desciptor != null || font1Desciptor != null && font2Desciptor == null)
            {
                return false;
            }

            if (font1Desciptor != null && font2Desciptor != null)
            {
                PdfCosDictionary fontFile1 = font1Desciptor[PdfNames.FontFile] as PdfCosDictionary;
                PdfCosDictionary fontFile2 = font2Desciptor[PdfNames.FontFile] as PdfCosDictionary;

                if (fontFile1 == null && fontFile2 != null || fontFile1 != null && fontFile2 == null)
                {
                    return false;
                }

                if (fontFile1 != null && fontFile2 != null)
                {
                    // Only the two integers obtained for /Length are compared, each with -1 as the
                    // fallback argument, so equal lengths are enough at this step.
                    int fontFile1Length = fontFile1.AddQueue(PdfNames.Length, -1);
                    int fontFile2Length = fontFile2.AddQueue(PdfNames.Length, -1);

                    if (fontFile1Length != fontFile2Length)
                    {
                        return false;
                    }
                }

                PdfCosDictionary fontFile21 = font1Desciptor[PdfNames.FontFile2] as PdfCosDictionary;
                PdfCosDictionary fontFile22 = font2Desciptor[PdfNames.FontFile2] as PdfCosDictionary;

                if (fontFile21 == null && fontFile22 != null || fontFile21 != null && fontFile22 == null)
                {
                    return false;
                }

                if (fontFile21 != null && fontFile22 != null)
                {
                    int fontFile1Length = fontFile21.AddQueue(PdfNames.Length, -1);
                    int fontFile2Length = fontFile22.AddQueue(PdfNames.Length, -1);

                    if (fontFile1Length != fontFile2Length)
                    {
                        return false;
                    }
                }

                PdfCosDictionary fontFile31 = font1Desciptor[PdfNames.FontFile3] as PdfCosDictionary;
                PdfCosDictionary fontFile32 = font2Desciptor[PdfNames.FontFile3] as PdfCosDictionary;

                if (fontFile31 == null && fontFile32 != null || fontFile31 != null && fontFile32 == null)
                {
                    return false;
                }

                if (fontFile31 != null && fontFile32 != null)
                {
                    int fontFile1Length = fontFile31.AddQueue(PdfNames.Length, -1);
                    int fontFile2Length = fontFile32.AddQueue(PdfNames.Length, -1);

                    if (fontFile1Length != fontFile2Length)
                    {
                        return false;
                    }
                }
            }

            PdfCosArray widths1 = font1[PdfNames.Widths] as PdfCosArray;
            PdfCosArray widths2 = font2[PdfNames.Widths] as PdfCosArray;

            if (widths1 == null && widths2 != null || widths1 != null && widths2 == null)
            {
                return false;
            }

            if (widths1 != null && widths2 != null)
            {
                if (widths1.Length != widths2.Length)
                {
                    return false;
                }

                // Widths are compared element by element as numbers; for example, [500 600] and
                // [500 610] differ at position 1.
                for (int pos = 0, length = widths1.Length; pos < length; pos++)
                {
                    if (widths1.GetElementAsNumber(pos) != widths2.GetElementAsNumber(pos))
                    {
                        return false;
                    }
                }
            }


            return true;
        }
    }
}

/*
 * Checks a PDF document's object graph against PDF/A-1b, -2 or -3 rules and collects the
 * violations it finds as PdfAException objects. When any are found they are thrown together;
 * otherwise the XMP identification is stamped and the document is saved. CheckDocument drives the
 * walk: catalog-level checks first, then the output intents, then a depth-first page-tree walk.
 * For each page it inspects annotations, content streams and resource dictionaries, recursing
 * through XObjects and patterns. The instance fields carry state through one run: errors
 * accumulate, testedResources stops an XObject from being inspected twice, and the
 * RGBProfile/CMYKProfile flags set by the output-intent scan are read by the later colour checks,
 * so intents must be scanned before pages.
 */
using System;
using System.Collections.Generic;
using System.IO;

using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NETStandard;

namespace Mivoza.Pdf.Standards
{
    /// <summary>
    /// There are two ways in. The static Save overloads build a fresh instance for every call.
    /// DeployDatabase and EnableBookmark are overrides reached through the PdfStandardFormatter
    /// base, where one instance and its fields may serve several calls.
    /// </summary>
    public class PdfAFormatter : PdfStandardFormatter
    {
        /// <summary>
        /// Marks XObject streams already inspected in the current run. An entry is written before
        /// the XObject's own /Resources are recursed into, so a form that lists itself, directly or
        /// through a chain, is inspected once and the recursion stops. An image shared by many
        /// pages is likewise checked and reported only once, under the label of its first
        /// encounter. The map is cleared at the start of every CheckDocument.
        /// </summary>
        private Dictionary<PdfCosDictionary, bool> testedResources;
        /// <summary>
        /// Besides picking formatName and the XMP part and conformance, this value's only other
        /// effect is to switch on the PdfA1b-only rules: attachments, optional content, annotation
        /// /CA, XObject transparency, and the ExtGState soft mask, blend mode and alpha checks.
        /// </summary>
        private PdfAFormat format;
        /// <summary>
        /// Family name placed into error messages, as in "... is not allowed in a PDF/A-2
        /// document." Formats not listed in the constructor switch keep the generic "PDF/A".
        /// </summary>
        private string formatName;
        /// <summary>
        /// Violations accumulate here instead of being thrown at the first one, so a single
        /// PdfAAggregateException reports everything found in a run. The list is created in the
        /// private constructor and is cleared only by DeployDatabase.
        /// </summary>
        private List<PdfAException> errors;
        /// <summary>
        /// Set by CheckOutputIntents when a GTS_PDFA1 intent's DestOutputProfile has /N = 3. The
        /// flag is reset at the start of each DeployDatabase run.
        /// </summary>
        private bool RGBProfile;
        /// <summary>
        /// Counterpart of RGBProfile, set for a DestOutputProfile with /N = 4. Both flags can end
        /// up true when the catalog lists several GTS_PDFA1 intents with different profiles.
        /// Neither flag is cleared during a run, so the later colour checks only ask whether some
        /// matching intent exists.
        /// </summary>
        private bool CMYKProfile;

        /// <summary>
        /// Shared initialisation that the public constructor reaches through : this(), so the error
        /// list exists before any check can add to it.
        /// </summary>
        private PdfAFormatter()
        {
            this.errors = new System.Collections.Generic.List<PdfAException>();
        }

        /// <summary>
        /// For example, PdfAFormat.PdfA2u falls through the grouped case labels to "PDF/A-2". The
        /// three variants of each part share one family name, and the conformance letter appears
        /// only later, in the XMP written by EnableBookmark.
        /// </summary>
        public PdfAFormatter(PdfAFormat format) : this()
        {
            this.format = format;
            this.formatName = "PDF/A";

            switch (format)
            {
                case PdfAFormat.PdfA1b:
                { this.formatName = "PDF/A-1"; break; }
                case PdfAFormat.PdfA2a:
                case PdfAFormat.PdfA2b:
                case PdfAFormat.PdfA2u:
                { this.formatName = "PDF/A-2"; break; }
                case PdfAFormat.PdfA3a:
                case PdfAFormat.PdfA3b:
                case PdfAFormat.PdfA3u:
                { this.formatName = "PDF/A-3"; break; }
            }

            this.testedResources = new System.Collections.Generic.Dictionary<PdfCosDictionary, bool>();
        }

        public static void Save(PdfFixedDocument document, string fileName, PdfAFormat format)
        {
            // FileMode.Create truncates an existing file of that name, and FileShare.Read lets
            // other readers open it while it is being written.
            using (FileStream stream = new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite, FileShare.Read))
            {
                PdfAFormatter.Save(document, stream, format);
                stream.Flush();
                stream.Close();
            }
        }

        public static void Save(PdfFixedDocument document, Stream stream, PdfAFormat format)
        {
            // This value is computed before PreparePagesForSave runs and is assigned back to
            // FreeSolution just before saving. The order of these calls must stay as written.
            int maxIdForUpdate = document.DisableMenuItem.OrderTemplate().Next();

            // A new instance starts with an empty error list, cleared profile flags and an empty
            // testedResources map, so the resets that DeployDatabase performs are not needed on
            // this path.
            PdfAFormatter formatter = new PdfAFormatter(format);

            document.PreparePagesForSave(maxIdForUpdate);

            // lockout is fixed to true here, which turns on the TrueType/CIDFontType2 embedding
            // rule in CheckFont; no other rule reads this flag.
            formatter.CheckDocument(document.CosDictionary, true);

            // Throwing here, before EnableBookmark and document.Save, means a failing document
            // neither receives the PDF/A identification in its XMP metadata nor has anything
            // written to the stream.
            if (formatter.errors.Count > 0)
            {
                throw new PdfAAggregateException(PdfAError.InvalidPdfADocument, "One or more errors have occured.", formatter.errors);
            }

            formatter.EnableBookmark(document);

            document.FreeSolution = maxIdForUpdate;

            document.Save(stream);
        }

        /// <summary>
        /// Entry from the base class that validates without saving. Resetting errors and both
        /// profile flags first matters because this instance may be reused. Without the reset,
        /// violations from an earlier document would be thrown again, and a profile flag left over
        /// from an earlier document could let colour checks pass. testedResources is reset inside
        /// CheckDocument.
        /// </summary>
        internal override void DeployDatabase(PdfFixedDocument document, bool lockout)
        {
            this.errors.Clear();
            this.RGBProfile = false;
            this.CMYKProfile = false;
            this.CheckDocument(document.CosDictionary, lockout);

            if (this.errors.Count > 0)
            {
                throw new PdfAAggregateException(PdfAError.InvalidPdfADocument, "One or more errors have occured.", this.errors);
            }
        }

        /// <summary>
        /// Maps the requested format to the XMP part and conformance values; for example, PdfA3b
        /// gives part "3" and conformance "B". WritePdfAIdentification is set before the switch. A
        /// format outside the listed cases therefore still turns identification on, with whatever
        /// PdfAPart and PdfAConformance the metadata object already held.
        /// </summary>
        internal override void EnableBookmark(PdfFixedDocument document)
        {
            document.XmpMetadata.WritePdfAIdentification = true;
            switch (this.format)
            {
                case PdfAFormat.PdfA1b:
                {
                    document.XmpMetadata.PdfAPart = "1";
                    document.XmpMetadata.PdfAConformance = "B";
                    break;
                }
                case PdfAFormat.PdfA2a:
                {
                    document.XmpMetadata.PdfAPart = "2";
                    document.XmpMetadata.PdfAConformance = "A";
                    break;
                }
                case PdfAFormat.PdfA2b:
                {
                    document.XmpMetadata.PdfAPart = "2";
                    document.XmpMetadata.PdfAConformance = "B";
                    break;
                }
                case PdfAFormat.PdfA2u:
                {
                    document.XmpMetadata.PdfAPart = "2";
                    document.XmpMetadata.PdfAConformance = "U";
                    break;
                }
                case PdfAFormat.PdfA3a:
                {
                    document.XmpMetadata.PdfAPart = "3";
                    document.XmpMetadata.PdfAConformance = "A";
                    break;
                }
                case PdfAFormat.PdfA3b:
                {
                    document.XmpMetadata.PdfAPart = "3";
                    document.XmpMetadata.PdfAConformance = "B";
                    break;
                }
                case PdfAFormat.PdfA3u:
                {
                    document.XmpMetadata.PdfAPart = "3";
                    document.XmpMetadata.PdfAConformance = "U";
                    break;
                }
            }
        }

        /// <summary>
        /// The argument is the catalog dictionary. The order of the last two calls matters: page
        /// content, annotation colours, colour spaces and shadings all read RGBProfile and
        /// CMYKProfile, which CheckOutputIntents sets. Moving the intent scan after CheckPages
        /// would report colour errors for documents that do carry a matching profile.
        /// </summary>
        private void CheckDocument(PdfCosDictionary dictionary, bool lockout)
        {
            //Clear list of tested resources
            this.testedResources.Clear();

            // Attachments and optional content are rejected only for PdfA1b. For the PDF/A-2 and
            // PDF/A-3 formats these two catalog entries are not inspected at all.
            if (this.format == PdfAFormat.PdfA1b)
            {
                this.CheckAttachments(dictionary, this.formatName);
            }

            if (this.format == PdfAFormat.PdfA1b)
            {
                this.CheckOptionalContent(dictionary, this.formatName);
            }

            this.CheckDocumentActions(dictionary, this.formatName);
            this.CheckMetadata(dictionary, this.formatName);
            this.CheckAcroForm(dictionary, this.formatName);

            this.CheckOutputIntents(dictionary);

            this.CheckPages(dictionary, lockout, this.format, this.formatName);
        }

        /// <summary>
        /// Only the presence of a dictionary at /Names then /EmbeddedFiles is tested. The name
        /// tree's contents are not examined, so even an empty tree yields one error.
        /// </summary>
        private void CheckAttachments(PdfCosDictionary dictionary, string type)
        {
            PdfCosDictionary names = dictionary[PdfNames.Names] as PdfCosDictionary;
            if (names != null)
            {
                PdfCosDictionary embeddedFiles = names[PdfNames.EmbeddedFiles] as PdfCosDictionary;
                if (embeddedFiles != null)
                {
                    this.errors.Add(new PdfAException(PdfAError.DocumentAttachmentsAreNotAllowed, "Document: File attachments are not allowed in a " + type + " document."));
                }
            }
        }

        /// <summary>
        /// This is a presence test: any dictionary under /OCProperties produces the error, whatever
        /// configurations or groups it declares.
        /// </summary>
        private void CheckOptionalContent(PdfCosDictionary dictionary, string type)
        {
            PdfCosDictionary ocProperties = dictionary[PdfNames.OCProperties] as PdfCosDictionary;
            if (ocProperties != null)
            {
                this.errors.Add(new PdfAException(PdfAError.OptionalContentIsNotAllowed, "Document: Optional content is not allowed in a " + type + " document."));
            }
        }

        /// <summary>
        /// The two catalog checks here are independent. Any /AA dictionary is reported regardless
        /// of its triggers. /OpenAction is reported only when it is an action dictionary whose /S
        /// is one of the types IsActionNotAllowed lists. An /OpenAction given as a destination
        /// array fails the as-cast and is accepted.
        /// </summary>
        private void CheckDocumentActions(PdfCosDictionary dictionary, string type)
        {
            PdfCosDictionary aa = dictionary[PdfNames.AA] as PdfCosDictionary;
            if (aa != null)
            {
                this.errors.Add(new PdfAException(PdfAError.DocumentAdditionalActionsAreNotAllowed, "Document: Document additional actions are not allowed in a " + type + " document."));
            }

            PdfCosDictionary openAction = dictionary[PdfNames.OpenAction] as PdfCosDictionary;
            if (openAction != null)
            {
                string action = openAction.DeployRegistry("/S", "");
                if (IsActionNotAllowed(action))
                {
                    this.errors.Add(new PdfAException(PdfAError.DocumentOpenActionTypeIsNotAllowed, "Document: The type of the document's open action is not allowed in a " + type + " document."));
                }
            }
        }

        /// <summary>
        /// /Metadata must be a stream; a dictionary or any other object there counts as missing.
        /// The XMP content itself is not parsed or compared with the requested part and
        /// conformance.
        /// </summary>
        private void CheckMetadata(PdfCosDictionary dictionary, string type)
        {
            if (!(dictionary[PdfNames.Metadata] is PdfCosStream))
            {
                this.errors.Add(new PdfAException(PdfAError.DocumentMetadataIsMissing, "Document: Document metadata is mandatory in a " + type + " document."));
            }
        }

        /// <summary>
        /// Only /NeedAppearances is examined here. Field values and field trees are not walked;
        /// widget-level rules live in CheckFormFields, which is reached per page through
        /// CheckAnnotations.
        /// </summary>
        private void CheckAcroForm(PdfCosDictionary dictionary, string type)
        {
            PdfCosDictionary acroForm = dictionary[PdfNames.AcroForm] as PdfCosDictionary;
            if (acroForm != null)
            {
                if (acroForm.DisableComponent("/NeedAppearances", false))
                {
                    this.errors.Add(new PdfAException(PdfAError.DocumentAcroFormNeedAppearancesKeyIsNotAllowed, "Document: The /NeedAppearances key in document's AcroForm cannot be set to true in a " + type + " document."));
                }
            }
        }

        /// <summary>
        /// Scans every /OutputIntents entry but considers only dictionaries whose /S equals
        /// "/GTS_PDFA1" and whose /DestOutputProfile is a stream. The profile's /N component count
        /// sets the flags: an intent with /N 3 sets RGBProfile, a second with /N 4 sets
        /// CMYKProfile, and /N 1 sets neither. Nothing is reported from here; a missing or unusable
        /// intent shows up only later as colour errors.
        /// </summary>
        private void CheckOutputIntents(PdfCosDictionary dictionary)
        {
            PdfCosArray intents = dictionary[PdfNames.OutputIntents] as PdfCosArray;
            if (intents != null)
            {
                for (int i = 0; i < intents.Length; i++)
                {
                    PdfCosDictionary intent = intents[i] as PdfCosDictionary;
                    if (intent != null)
                    {
                        if(intent.DeployRegistry("/S", "") == "/GTS_PDFA1")
                        {
                            PdfCosStream output = intent[PdfNames.DestOutputProfile] as PdfCosStream;
                            if (output != null)
                            {
                                int components = output.PublishAction("/N", 0);
                                if (components == 3)
                                {
                                    RGBProfile = true;
                                }
                                if (components == 4)
                                {
                                    CMYKProfile = true;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A catalog without a dictionary /Pages is skipped and produces no page errors. type and
        /// type2 are the format and its display name, passed down unchanged to every nested check.
        /// </summary>
        private void CheckPages(PdfCosDictionary dictionary, bool lockout, PdfAFormat type, string type2)
        {
            PdfCosDictionary pages = dictionary[PdfNames.Pages] as PdfCosDictionary;
            if (pages != null)
            {
                // pageIndex counts every entry in /Kids, including ones that are not dictionaries,
                // so page numbers in messages stay aligned with positions in the array. Nested
                // /Pages nodes are descended into and are not counted themselves.
                int pageIndex = 0;
                this.CheckPageTree(pages, ref pageIndex, lockout, type, type2);
            }
        }

        /// <summary>
        /// The walk is depth-first, in /Kids order. A kid that carries its own /Kids array is
        /// treated as an intermediate node and recursed into; anything else advances pageIndex. For
        /// example, /Kids [leafA, 5, nodeB] with nodeB holding [leafC, leafD] gives leafA index 0;
        /// the integer takes 1; leafC and leafD get 2 and 3. Page numbers in messages are
        /// zero-based.
        /// </summary>
        private void CheckPageTree(PdfCosDictionary node, ref int pageIndex, bool lockout, PdfAFormat type, string type2)
        {
            PdfCosArray kids = node[PdfNames.Kids] as PdfCosArray;
            if (kids != null)
            {
                for (int i = 0; i < kids.Length; i++)
                {
                    PdfCosDictionary page = kids[i] as PdfCosDictionary;
                    if (page != null && page[PdfNames.Kids] is PdfCosArray)
                    {
                        // Passing pageIndex by ref lets the subtree advance the shared counter, so
                        // numbering continues across sibling subtrees. continue skips the
                        // increment, so the intermediate node itself takes no number.
                        this.CheckPageTree(page, ref pageIndex, lockout, type, type2);
                        continue;
                    }
                    if (page != null)
                    {
                        this.CheckPage(page, pageIndex, lockout, type, type2);
                    }
                    pageIndex++;
                }
            }
        }

        /// <summary>
        /// Each page is checked in three steps: annotations, then content streams, then the page's
        /// own /Resources under the label "Page n". CheckResources accepts a null dictionary, so a
        /// page without /Resources passes that step.
        /// </summary>
        private void CheckPage(PdfCosDictionary dictionary, int index, bool lockout, PdfAFormat type, string type2)
        {
            this.CheckAnnotations(dictionary, index, lockout, type, type2);
            this.CheckPageContent(dictionary, index, type2);

            PdfCosDictionary pageResources = dictionary[PdfNames.Resources] as PdfCosDictionary;
            this.CheckResources(pageResources, "Page " + index.ToString(), lockout, type, type2);
        }

        /// <summary>
        /// /Contents may be a single stream or an array of streams. The single-stream case is
        /// wrapped in a temporary array so one loop handles both. A missing /Contents leaves the
        /// array empty, so no stream is parsed and no colour error can arise for the page.
        /// </summary>
        private void CheckPageContent(PdfCosDictionary dictionary, int index, string type2)
        {
            PdfCosArray contents = dictionary[PdfNames.Contents] as PdfCosArray;
            if (contents == null)
            {
                contents = new PdfCosArray();
                PdfCosStream content = dictionary[PdfNames.Contents] as PdfCosStream;
                if (content != null)
                {
                    contents.Add(content);
                }
            }

            bool rgb = false;
            bool cmyk = false;

            // One GroupService instance parses all of the page's streams in order, with the page
            // dictionary as its Context. Its SearchToolbox and ResolveDialog values are read after
            // each stream and ORed into rgb and cmyk, so a value raised by any stream sticks for
            // the whole page. HandleEndParsing is called once, after the last stream.
            GroupService parser = new GroupService(null);
            parser.Context = dictionary;
            for (int i = 0; i < contents.Length; i++)
            {
                PdfCosStream content = contents[i] as PdfCosStream;
                if (content != null)
                {
                    // The decoded content is what gets parsed. The raw InternalStream position is
                    // saved and written back around the parse, so it is the same after the check
                    // as before it.
                    long position = content.InternalStream.Position;
                    parser.ParseContent(content.DecodedStream, false, false);
                    content.InternalStream.Position = position;
                }

                rgb = rgb || parser.SearchToolbox;
                cmyk = cmyk || parser.ResolveDialog;
            }
            parser.HandleEndParsing();

            // One error per page at most. Having either profile is enough to pass, so a page whose
            // content raises only the rgb value still passes when the catalog declares a CMYK
            // profile alone.
            if ((rgb || cmyk) && !this.RGBProfile && !this.CMYKProfile)
            {
                this.errors.Add(new PdfAException(PdfAError.RgbCmykMixIsNotAllowed, "Page " + index.ToString() + ": RGB and/or CMYK colors cannot be used if the document does not include an output profile."));
            }
        }

        /// <summary>
        /// Walks /Annots in order, with the zero-based position i used as the annotation number in
        /// messages. Every entry goes through the common CheckAnnotation rules, and /Widget entries
        /// also go through CheckFormFields.
        /// </summary>
        private void CheckAnnotations(PdfCosDictionary dictionary, int index, bool lockout, PdfAFormat type, string type2)
        {
            PdfCosArray annots = dictionary.AllocateReference("/Annots", null);
            if (annots != null)
            {
                for (int i = 0; i < annots.Length; i++)
                {
                    PdfCosDictionary annot = annots[i] as PdfCosDictionary;

                    string subtype = annot.DeployRegistry("/Subtype", "");
                    this.CheckAnnotation(annot, index, i, lockout, type, type2);
                    if (subtype == "/Widget")
                    {
                        this.CheckFormFields(annot, index, i, type, type2);
                    }
                }
            }
        }

        /// <summary>
        /// The rules run in sequence and each adds its own error, so one annotation can produce
        /// many. The subtype must be one of the sixteen names listed; any other value, such as
        /// "/3D" or "/Sound", is reported with the offending subtype in the message.
        /// </summary>
        private void CheckAnnotation(PdfCosDictionary dictionary, int pageIndex, int annotationIndex, bool lockout, PdfAFormat type, string type2)
        {
            string subtype = dictionary.DeployRegistry("/Subtype", "");
            if (subtype != "/Text" &&
                subtype != "/Link" &&
                subtype != "/FreeText" &&
                subtype != "/Line" &&
                subtype != "/Square" &&
                subtype != "/Circle" &&
                subtype != "/Highlight" &&
                subtype != "/Underline" &&
                subtype != "/Squiggly" &&
                subtype != "/StrikeOut" &&
                subtype != "/Stamp" &&
                subtype != "/Ink" &&
                subtype != "/Popup" &&
                subtype != "/Widget" &&
                subtype != "/PrinterMark" &&
                subtype != "/TrapNet")
            {
                this.errors.Add(new PdfAException(PdfAError.AnnotationTypeIsNotAllowed, "Page " + pageIndex.ToString() + " Annotation " + annotationIndex.ToString() + ": Annotation type \"" + subtype + "\" is not allowed in a " + type2 + " document."));
            }

            // Any /AA dictionary on the annotation is reported, regardless of which triggers it
            // defines.
            PdfCosDictionary aa = dictionary[PdfNames.AA] as PdfCosDictionary;
            if (aa != null)
            {
                this.errors.Add(new PdfAException(PdfAError.AnnotationAdditionalActionsAreNotAllowed, ""));
            }

            // For /A only the types in IsActionNotAllowed are reported, so /URI or /GoTo pass. For
            // widgets, CheckFormFields also reports any /A at all, so a widget with a /JavaScript
            // action receives two errors.
            PdfCosDictionary a = dictionary[PdfNames.A] as PdfCosDictionary;
            if (a != null)
            {
                string action = a.DeployRegistry("/S", "");
                if (this.IsActionNotAllowed(action))
                {
                    this.errors.Add(new PdfAException(PdfAError.AnnotationActionTypeIsNotAllowed, "Page " + pageIndex.ToString() + " Annotation " + annotationIndex.ToString() + ": Annotation action type \"" + action + "\" is not allowed in a " + type2 + " document."));
                }
            }

            // The annotation /CA rule applies only to PdfA1b. ToggleOptions is given 1.0 as its
            // second argument, and any result below 1.0, such as 0.5, is reported.
            if (type == PdfAFormat.PdfA1b)
            {
                //11.6.3 The value of the /CA key in a standard annotation + An image may have a constant alpha value specified in the /CA entry
                if (dictionary.ToggleOptions("/CA", 1.0) < 1.0)
                {
                    this.errors.Add(new PdfAException(PdfAError.AnnotationOpacityIsNotAllowed, "Page " + pageIndex.ToString() + " Annotation " + annotationIndex.ToString() + ": Annotation opacity cannot be less than 1 in a " + type2 + " document."));
                }
            }

            //11.5
            if (dictionary[PdfNames.F] == null)
            {
                this.errors.Add(new PdfAException(PdfAError.AnnotationFKeyIsMissing,"Page " + pageIndex.ToString() + " Annotation " + annotationIndex.ToString() + ": Annotation F (Flags) key is mandatory in a " + type2 + " document."));
            }
            else
            {
                //11.5.2 Annotation dictionaries The value of the F key, which specifies a set of annotation flags, shall be set to not allow the annotation to be hidden or invisible, and shall not allow it to be hidden or invisible by user interaction.
                int flags = dictionary.PublishAction("/F", 0);
                // The bit values follow the PDF annotation flags: 1 Invisible, 2 Hidden, 4 Print,
                // 8 NoZoom, 16 NoRotate. /F 4 passes all three general tests. /F 6 is printable
                // but hidden and gets one error. /F 0 gets the unprintable error. A /Text
                // annotation additionally needs 8 and 16, so its smallest passing value is 28.
                if ((flags & 1) == 1)
                {
                    this.errors.Add(new PdfAException(PdfAError.AnnotationIsNotVisible, "Page " + pageIndex.ToString() + " Annotation " + annotationIndex.ToString() + ": Invisible annotation is not allowed in a " + type2 + " document."));
                }
                if ((flags & 2) == 2)
                {
                    this.errors.Add(new PdfAException(PdfAError.AnnotationIsHidden, "Page " + pageIndex.ToString() + " Annotation " + annotationIndex.ToString() + ": Annotation cannot be hidden in a " + type2 + " document."));
                }

                //11.5.3 Printing A conforming file shall not contain an annotation that does not follow the rule set forth in this subclause. The printability of annotations within a file shall be determined by the appropriate flags in the annotation dictionaries, as defined in 11.5
                if ((flags & 4) == 0)
                {
                    this.errors.Add(new PdfAException(PdfAError.AnnotationIsNotPrintable, "Page " + pageIndex.ToString() + " Annotation " + annotationIndex.ToString() + ": Unprintable annotation is not allowed in a " + type2 + " document."));
                }

                if (subtype == "/Text")
                {
                    //When a text annotation in which the NoZoom flag is set to false is resized, it shall maintain its appearance and relative position with respect to the page.
                    if ((flags & 8) == 0)
                    {
                        this.errors.Add(new PdfAException(PdfAError.TextAnnotationCanBeZoomed, "Page " + pageIndex.ToString() + " Annotation " + annotationIndex.ToString() + ": Text annotation with NoZoom flag set to false is not allowed in a " + type2 + " document."));
                    }

                    //When a text annotation in which the NoRotate flag is set to false is resized, it shall maintain its appearance and relative position with respect to the page.
                    if ((flags & 16) == 0)
                    {
                        this.errors.Add(new PdfAException(PdfAError.TextAnnotationCanBeRotated, "Page " + pageIndex.ToString() + " Annotation " + annotationIndex.ToString() + ": Text annotation with NoRotate flag set to false is not allowed in a " + type2 + " document."));
                    }
                }
            }

            // An error arises only when /C is an array whose length is not 3, or a three-entry
            // array while no RGB profile was found. For example, /C [1 0 0] with only a CMYK
            // profile is reported, /C [0 0 0 1] is always reported, and an empty array is
            // reported. A /C that is not an array leaves ccisrgb true and passes.
            if (dictionary[PdfNames.C] != null)
            {
                //6.2.3.3 Dest output intent Unless L = N, the out+putIntent key shall be present in the document and shall have an S entry of GTS_PDFA1 and a DestOutputProfile key
                //11.5.6.1 Colour space

                bool ccisrgb = true; PdfCosArray ccrgbarray = dictionary[PdfNames.C] as PdfCosArray;
                if (ccrgbarray != null)
                {
                    if ((ccrgbarray.Length != 3) || ((ccrgbarray.Length == 3) && (!this.RGBProfile)))
                    {
                        ccisrgb = false;
                    }
                }

                if (!ccisrgb)
                {
                    this.errors.Add(new PdfAException(PdfAError.AnnotationColorIsNotRgb, "Page " + pageIndex.ToString() + " Annotation " + annotationIndex.ToString() + ": Annotation color must be RGB and document Output Profile must be RGB in a " + type2 + " document."));
                }
            }

            // Interior colour follows exactly the same rule as /C above, with its own error code.
            // An annotation with bad /C and /IC therefore gets two separate errors.
            if (dictionary[PdfNames.IC] != null)
            {
                //6.2.3.3 Dest output intent Unless L = N, the out+putIntent key shall be present in the document and shall have an S entry of GTS_PDFA1 and a DestOutputProfile key
                //11.5.6.1 Colour space

                bool icisrgb = true; PdfCosArray icrgbarray = dictionary[PdfNames.IC] as PdfCosArray;
                if (icrgbarray != null)
                {
                    if ((icrgbarray.Length != 3) || ((icrgbarray.Length == 3) && (!this.RGBProfile)))
                    {
                        icisrgb = false;
                    }
                }

                if (!icisrgb)
                {
                    this.errors.Add(new PdfAException(PdfAError.AnnotationInteriorColorIsNotRgb, "Page " + pageIndex.ToString() + " Annotation " + annotationIndex.ToString() + ": Annotation interior color must be RGB and document Output Profile must be RGB in a " + type2 + " document."));
                }
            }

            // /AP must contain /N and nothing else. For example, /AP with /N and /D passes the
            // first test but gets the "down and rollover" error because Count is 2. A missing /N
            // gives the mandatory-appearance error and skips the remaining appearance checks.
            PdfCosDictionary ap = dictionary[PdfNames.AP] as PdfCosDictionary;
            if (ap != null)
            {
                if (ap[PdfNames.N] == null)
                {
                    //According to PDF spec must contain normal appearance, but according to PDF/A-1 only normal appearance is allowed
                    this.errors.Add(new PdfAException(PdfAError.AnnotationNormalAppearanceIsMissing, "Page " + pageIndex.ToString() + " Annotation " + annotationIndex.ToString() + ": Annotation normal appearance is mandatory in a " + type2 + " document."));
                }
                else
                {
                    if (ap.Count != 1)
                    {
                        this.errors.Add(new PdfAException(PdfAError.AnnotationAppearancesAreNotAllowed, "Page " + pageIndex.ToString() + " Annotation " + annotationIndex.ToString() + ": Annotation down and rollover appearances are not allowed in a " + type2 + " document."));
                    }

                    // When /N is not a dictionary, the same mandatory-appearance error is added.
                    // An /N carrying /BBox is handled as one appearance, and its /Resources are
                    // checked directly. Otherwise /N is read as a map of appearance states, such
                    // as /On and /Off for buttons, and every state must be a stream; the resources
                    // of all states are reported under the same page and annotation label.
                    PdfCosDictionary n = ap[PdfNames.N] as PdfCosDictionary;
                    if (n == null)
                    {
                        this.errors.Add(new PdfAException(PdfAError.AnnotationNormalAppearanceIsMissing, "Page " + pageIndex.ToString() + " Annotation " + annotationIndex.ToString() + ": Annotation normal appearance is mandatory in a " + type2 + " document."));
                    }
                    else
                    {
                        if (n[PdfNames.BBox] != null)
                        {
                            PdfCosDictionary resources = n[PdfNames.Resources] as PdfCosDictionary;
                            this.CheckResources(resources, "Page " + pageIndex.ToString() + " Annotation " + annotationIndex.ToString(), lockout, type, type2);
                        }
                        else
                        {
                            //Normal appearance is not a stream - it is a dictionary with sub streams.
                            foreach (string state in n.Keys)
                            {
                                PdfCosStream appearance = n[state] as PdfCosStream;
                                if (appearance == null)
                                {
                                    this.errors.Add(new PdfAException(PdfAError.AnnotationAppearanceIsInvalid, "Page " + pageIndex.ToString() + " Annotation " + annotationIndex.ToString() + ": Annotation normal appearance must be a form XObject in a " + type2 + " document."));
                                    continue;
                                }

                                PdfCosDictionary resources = appearance[PdfNames.Resources] as PdfCosDictionary;
                                this.CheckResources(resources, "Page " + pageIndex.ToString() + " Annotation " + annotationIndex.ToString(), lockout, type, type2);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Extra rules for /Widget annotations, run after CheckAnnotation. Any /A dictionary is
        /// reported whatever its action type. A missing or empty /AP gets its own widget error,
        /// independent of the /AP checks in CheckAnnotation.
        /// </summary>
        private void CheckFormFields(PdfCosDictionary dictionary, int pageIndex, int annotationIndex, PdfAFormat type, string type2)
        {
            PdfCosDictionary a = dictionary[PdfNames.A] as PdfCosDictionary;
            if (a != null)
            {
                this.errors.Add(new PdfAException(PdfAError.FieldWidgetActionIsNotAllowed, "Page " + pageIndex.ToString() + " Widget annotation " + annotationIndex.ToString() + ": Widget action is not allowed in a " + type2 + " document."));
            }

            PdfCosDictionary ap = dictionary[PdfNames.AP] as PdfCosDictionary;
            if ((ap == null) || (ap.Count == 0))
            {
                //Form Fields - needs to have normal appearance
                //Button Fields - must provide appearance
                this.errors.Add(new PdfAException(PdfAError.FieldWidgetAppearanceIsMissing, "Page " + pageIndex.ToString() + " Widget annotation " + annotationIndex.ToString() + ": Widget normal appearance is mandatory in a " + type2 + " document."));
            }

            //If annotation dictionary is hierarchical field - it means that widget dictionary uses parent dictionary to inherit properties
            //According to PDF spec parent dictionary could have AA action - check if any parents are greeping additional actions
            PdfCosDictionary parent = dictionary[PdfNames.Parent] as PdfCosDictionary;
            // Climbs the /Parent chain of the field hierarchy and adds one error for each ancestor
            // carrying an /AA dictionary. For example, widget to field to root field, with /AA on
            // both field and root, gives two errors with the same text. The walk ends at the first
            // /Parent that is not a dictionary.
            while (parent != null)
            {
                if (parent[PdfNames.AA] is PdfCosDictionary)
                {
                    this.errors.Add(new PdfAException(PdfAError.FieldAdditionalActionsAreNotAllowed, "Page " + pageIndex.ToString() + " Widget annotation " + annotationIndex.ToString() + ": Widget additional actions are not allowed in a " + type2 + " document."));
                }
                parent = parent[PdfNames.Parent] as PdfCosDictionary;
            }
        }

        /// <summary>
        /// Returning on null lets callers pass a missing /Resources without a check of their own.
        /// Each of the six categories is processed only when its entry is a dictionary. The parent
        /// label prefixes every message from below. XObjects and tiling patterns can lead back into
        /// this method for nested resources.
        /// </summary>
        private void CheckResources(PdfCosDictionary dictionary, string parent, bool lockout, PdfAFormat type, string type2)
        {
            if (dictionary == null) return;

            PdfCosDictionary xObjects = dictionary[PdfNames.XObject] as PdfCosDictionary;
            if (xObjects != null)
            {
                this.CheckXObjects(xObjects, parent, lockout, type, type2);
            }

            PdfCosDictionary fonts = dictionary[PdfNames.Font] as PdfCosDictionary;
            if (fonts != null)
            {
                this.CheckFonts(fonts, parent, lockout, type2);
            }

            PdfCosDictionary extGStates = dictionary[PdfNames.ExtGState] as PdfCosDictionary;
            if (extGStates != null)
            {
                this.CheckExtGStates(extGStates, parent, type, type2);
            }

            PdfCosDictionary colorSpaces = dictionary[PdfNames.ColorSpace] as PdfCosDictionary;
            if (colorSpaces != null)
            {
                this.CheckColorSpaces(colorSpaces, parent, type2);
            }

            PdfCosDictionary patterns = dictionary[PdfNames.Pattern] as PdfCosDictionary;
            if (patterns != null)
            {
                this.CheckPatterns(patterns, parent, lockout, type, type2);
            }

            PdfCosDictionary shadings = dictionary[PdfNames.Shading] as PdfCosDictionary;
            if (shadings != null)
            {
                this.CheckShadings(shadings, parent);
            }
        }

        /// <summary>
        /// Each XObject is labelled "parent name" in messages. Per unseen resource the sequence is:
        /// the PdfA1b transparency rules, the subtype-specific rules, the /PS subtype rejection,
        /// marking it tested, and finally recursion into its own resources.
        /// </summary>
        private void CheckXObjects(PdfCosDictionary dictionary, string parent, bool lockout, PdfAFormat type, string type2)
        {
            foreach (string resourceName in dictionary.Keys)
            {
                PdfCosStream resource = dictionary[resourceName] as PdfCosStream;

                //6.2.4.4 PostScript calls The PDF reserved operator PS and the PostScript XObject dictionary key PS shall not be used
                if (!this.testedResources.ContainsKey(resource))
                {
                    if (type == PdfAFormat.PdfA1b)
                    {
                        this.CheckXObjectTransparency(resource, parent + " " + resourceName, type2);
                    }

                    string subtype = resource.DeployRegistry("/Subtype", "");
                    if (subtype == "/Image")
                    {
                        this.CheckImage(resource, parent + " " + resourceName, type2);
                    }
                    if (subtype == "/Form")
                    {
                        this.CheckForm(resource, parent + " " + resourceName, type2);
                    }
                    if (subtype == "/PS")
                    {
                        this.errors.Add(new PdfAException(PdfAError.PostScriptFormXObjectIsNotAllowed, parent + " " + resourceName + " XObject resource: PostScript form XObject is not allowed in a " + type2 + " document."));
                    }

                    this.testedResources[resource] = true;

                    // Nested resources receive the caller's parent label, not the one extended
                    // with resourceName. Errors found inside a form's own resources therefore name
                    // the page or annotation rather than the form.
                    PdfCosDictionary resources = resource[PdfNames.Resources] as PdfCosDictionary;
                    if (resources != null) //does not need to have resources, although recomended
                    {
                        this.CheckResources(resources, parent, lockout, type, type2);
                    }
                }
            }
        }

        /// <summary>
        /// Only the exact /SMask value /None passes; any other value is reported. A /Group is
        /// reported only when its /S is /Transparency, so a group dictionary with another /S
        /// passes.
        /// </summary>
        private void CheckXObjectTransparency(PdfCosStream dictionary, string parent, string type)
        {
            string smask = dictionary.DeployRegistry("/SMask", "/None"); //soft mask
            if (smask != "/None")
            {
                this.errors.Add(new PdfAException(PdfAError.XObjectSoftMaskIsNotAllowed, parent + " XObject Resource: XObject softmask is not allowed in a " + type + " document."));
            }

            PdfCosDictionary group = dictionary[PdfNames.Group] as PdfCosDictionary;
            if (group != null)
            {
                if (group.DeployRegistry("/S", "") == "/Transparency")
                {
                    this.errors.Add(new PdfAException(PdfAError.XObjectTransparencyGroupIsNotAllowed, parent + " XObject Resource: XObject transparency group is not allowed in a " + type + " document."));
                }
            }
        }

        /// <summary>
        /// /Alternates and /OPI are reported on presence alone. /Interpolate is reported when
        /// DisableComponent returns true for it. /Intent must be one of the four standard rendering
        /// intents; any other name, for example /Custom, is reported with this image's label.
        /// </summary>
        private void CheckImage(PdfCosStream dictionary, string parent, string type)
        {
            if (dictionary[PdfNames.Alternates] != null)
            {
                this.errors.Add(new PdfAException(PdfAError.ImageAlternatesKeyIsNotAllowed, parent + " XObject Resource: /Alternates key in image XObject is not allowed in a " + type + " document."));
            }

            if (dictionary[PdfNames.OPI] != null)
            {
                this.errors.Add(new PdfAException(PdfAError.ImageOPIKeyIsNotAllowed, parent + " XObject Resource: /OPI key in image XObject is not allowed in a " + type + " document."));
            }

            if (dictionary.DisableComponent("/Interpolate", false))
            {
                this.errors.Add(new PdfAException(PdfAError.ImageInterpolateKeyIsNotAllowed, parent + " XObject Resource: /Interpolate key in image XObject is not allowed in a " + type + " document."));
            }

            string intent = dictionary.DeployRegistry("/Intent", "/RelativeColorimetric");
            if ((intent != "/RelativeColorimetric") &&
                (intent != "/AbsoluteColorimetric") &&
                (intent != "/Perceptual") &&
                (intent != "/Saturation"))
            {
                this.errors.Add(new PdfAException(PdfAError.ImageRenderingIntentIsNotAllowed, parent + " XObject Resource: /Intent key in image XObject has a value that is not allowed in a " + type + " document."));
            }
        }

        /// <summary>
        /// Each of the four keys is a presence test with its own error code, so a form XObject
        /// carrying all four gets four errors.
        /// </summary>
        private void CheckForm(PdfCosStream dictionary, string parent, string type)
        {
            if (dictionary[PdfNames.OPI] != null)
            {
                this.errors.Add(new PdfAException(PdfAError.XObjectOPIKeyIsNotAllowed, parent + " XObject Resource: /OPI key in form XObject is not allowed in a " + type + " document."));
            }

            if (dictionary[PdfNames.Subtype2] != null)
            {
                this.errors.Add(new PdfAException(PdfAError.XObjectSubtype2KeyIsNotAllowed, parent + " XObject Resource: /Subtype2 key in form XObject is not allowed in a " + type + " document."));
            }

            if (dictionary[PdfNames.PS] != null)
            {
                this.errors.Add(new PdfAException(PdfAError.XObjectPSKeyIsNotAllowed, parent + " XObject Resource: /PS key in form XObject is not allowed in a " + type + " document."));
            }

            if (dictionary[PdfNames.Ref] != null)
            {
                this.errors.Add(new PdfAException(PdfAError.XObjectRefKeyIsNotAllowed, parent + " XObject Resource: /Ref key in form XObject is not allowed in a " + type + " document."));
            }
        }

        /// <summary>
        /// Fonts are not recorded in testedResources. A font shared by several pages is checked,
        /// and reported, once for every resource dictionary that lists it.
        /// </summary>
        private void CheckFonts(PdfCosDictionary dictionary, string parent, bool lockout, string type2)
        {
            foreach (string fontName in dictionary.Keys)
            {
                PdfCosDictionary font = dictionary[fontName] as PdfCosDictionary;
                this.CheckFont(font, parent + " " + fontName, lockout, type2);
            }
        }

        /// <summary>
        /// The font's own /FontDescriptor is used when it is a dictionary. Otherwise the descriptor
        /// is taken from the first /DescendantFonts entry, the usual layout for a /Type0 font.
        /// </summary>
        private void CheckFont(PdfCosDictionary dictionary, string parent, bool lockout, string type2)
        {
            PdfCosDictionary descriptor = dictionary[PdfNames.FontDescriptor] as PdfCosDictionary;
            if (descriptor == null)
            {
                PdfCosArray descendantFonts = dictionary[PdfNames.DescendantFonts] as PdfCosArray;
                if (descendantFonts != null)
                {
                    // Only the first descendant is consulted, and dictionary is rebound to it. The
                    // subtype tested below is therefore the descendant's, such as /CIDFontType2,
                    // not the composite font's /Type0.
                    dictionary = descendantFonts[0] as PdfCosDictionary;
                    if (dictionary != null)
                    {
                        descriptor = dictionary[PdfNames.FontDescriptor] as PdfCosDictionary;
                    }
                }
            }

            // Returning here skips the embedding checks, since they need the descriptor's font
            // file entries; a font without a descriptor yields exactly this one error.
            if (descriptor == null)
            {
                //PDF spec is not clear if FontDescriptor is mandatory entry, but in general all fonts should have it.
                //Besides, PDF/A-1 prohibits the use of non-embedded PDF 14 Standard fonts and all of them come without FontDescriptor.
                this.errors.Add(new PdfAException(PdfAError.StandardPdfFontIsNotAllowed, parent + " Font Resource: Standard base 14 PDF fonts are not allowed in a " + type2 + " document."));
                return;
            }

            // Accepted font file keys by subtype: /Type1 needs /FontFile or /FontFile3; /TrueType
            // and /CIDFontType2 need /FontFile2, but only when lockout is true; /CIDFontType0
            // needs /FontFile3. Other subtypes, /Type3 for example, pass with any descriptor.
            bool fontFile = descriptor[PdfNames.FontFile] is PdfCosStream;
            bool fontFile2 = descriptor[PdfNames.FontFile2] is PdfCosStream;
            bool fontFile3 = descriptor[PdfNames.FontFile3] is PdfCosStream;

            string subtype = dictionary.DeployRegistry("/Subtype", "");
            if (subtype == "/Type1" && !fontFile3 && !fontFile)
            {
                this.errors.Add(new PdfAException(PdfAError.Type1FontIsNotEmbedded, parent + " Font Resource: Type1 font must be embedded in a " + type2 + " document."));
            }

            // For example, a /Type0 font whose descendant is /CIDFontType2 without /FontFile2 is
            // reported by Save, which passes lockout as true. It passes silently when
            // DeployDatabase is called with lockout false.
            if ((subtype == "/TrueType" || subtype == "/CIDFontType2") && !fontFile2 && lockout)
            {
                this.errors.Add(new PdfAException(PdfAError.TrueTypeFontIsNotEmbedded, parent + " Font Resource: TrueType font must be embedded in a " + type2 + " document."));
            }

            if (subtype == "/CIDFontType0" && !fontFile3)
            {
                this.errors.Add(new PdfAException(PdfAError.Type0FontIsNotEmbedded, parent + " Font Resource: Type0 font must be embedded in a " + type2 + " document."));
            }
        }

        /// <summary>
        /// As with fonts, graphics states are not cached, so a shared ExtGState is checked once per
        /// resource dictionary that lists it, and labelled "parent name" each time.
        /// </summary>
        private void CheckExtGStates(PdfCosDictionary dictionary, string parent, PdfAFormat type, string type2)
        {
            foreach (string gsName in dictionary.Keys)
            {
                PdfCosDictionary gs = dictionary[gsName] as PdfCosDictionary;
                this.CheckExtGState(gs, parent + " " + gsName, type, type2);
            }
        }

        /// <summary>
        /// The first three rules apply to every format. /TR is rejected on presence alone, /TR2
        /// passes only as /Default, and /RI must be a standard rendering intent. The soft mask,
        /// blend mode and alpha rules below apply only to PdfA1b.
        /// </summary>
        private void CheckExtGState(PdfCosDictionary dictionary, string parent, PdfAFormat type, string type2)
        {
            if (dictionary[PdfNames.TR]  != null)
            {
                this.errors.Add(new PdfAException(PdfAError.ExtendedGraphicStateTRKeyIsNotAllowed, parent + " Extended Graphic State Resource: /TR key is not allowed in an extended graphic state in a " + type2 + " document."));
            }

            if (dictionary.DeployRegistry("/TR2", "/Default") != "/Default")
            {
                this.errors.Add(new PdfAException(PdfAError.ExtendedGraphicStateTR2KeyIsNotAllowed, parent + " Extended Graphic State Resource: /TR2 key with a value other than \"Default\" is not allowed in an extended graphic state in a " + type2 + " document."));
            }

            string renderIntent = dictionary.DeployRegistry("/RI", "/RelativeColorimetric");
            if (renderIntent != "/RelativeColorimetric" && renderIntent != "/AbsoluteColorimetric" && renderIntent != "/Perceptual" && renderIntent != "/Saturation")
            {
                this.errors.Add(new PdfAException(PdfAError.ExtendedGraphicStateRenderingIntentIsNotAllowed, parent + " Extended Graphic State Resource: Rendering intent \"" + renderIntent + "\" is not allowed in an extended graphic state in a " + type2 + " document."));
            }

            if (type == PdfAFormat.PdfA1b)
            {
                string smask = dictionary.DeployRegistry("/SMask", "/None"); //soft mask
                if (smask != "/None")
                {
                    this.errors.Add(new PdfAException(PdfAError.ExtendedGraphicStateSoftMaskIsNotAllowed, parent + " Extended Graphic State Resource: Softmask is not allowed in an extended graphic state in a " + type2 + " document."));
                }

                // Only /Normal and /Compatible pass. /Multiply, for example, is reported with its
                // name in the message.
                string blendMode = dictionary.DeployRegistry("/BM", "/Normal");
                if (blendMode != "/Normal" && blendMode != "/Compatible")
                {
                    this.errors.Add(new PdfAException(PdfAError.ExtendedGraphicStateBlendModeIsNotAllowed, parent + " Extended Graphic State Resource: Blend mode \"" + blendMode + "\" is not allowed in an extended graphic state in a " + type2 + " document."));
                }

                // /CA is the stroke alpha and /ca the fill alpha; any value other than exactly 1.0
                // fails. A state with both set to 0.5 gets two errors that share one error code
                // and differ only in their text.
                double adjustment = dictionary.ToggleOptions("/CA", 1.0);
                if (adjustment < 1.0 || adjustment > 1.0)
                {
                    this.errors.Add(new PdfAException(PdfAError.ExtendedGraphicStateAlphaChannelIsNotAllowed, parent + " Extended Graphic State Resource: Stroke alpha with a value less than 1 is not allowed in an extended graphic state in a " + type2 + " document."));
                }

                adjustment = dictionary.ToggleOptions("/ca", 1.0);
                if (adjustment < 1.0 || adjustment > 1.0)
                {
                    this.errors.Add(new PdfAException(PdfAError.ExtendedGraphicStateAlphaChannelIsNotAllowed, parent + " Extended Graphic State Resource: Fill alpha with a value less than 1 is not allowed in an extended graphic state in a " + type2 + " document."));
                }
            }
        }

        /// <summary>
        /// Only entries for which AllocateReference yields an array are inspected, and only
        /// /Separation and /DeviceN families, whose element at index 2 is the alternate space. For
        /// example, [/Separation /Spot /DeviceCMYK fn] sets cmyk, and an alternate given as an
        /// ICCBased array is not a name and sets nothing.
        /// </summary>
        private void CheckColorSpaces(PdfCosDictionary dictionary, string parent, string type)
        {
            bool rgb = false;
            bool cmyk = false;
            bool grayscale = false;

            foreach (string colorSpaceName in dictionary.Keys)
            {
                PdfCosArray colorSpace = dictionary.AllocateReference(colorSpaceName, null);
                if (colorSpace != null)
                {
                    PdfCosName type1 = colorSpace[0] as PdfCosName;
                    if (type1 != null)
                    {
                        if (type1.Value == "/Separation")
                        {
                            PdfCosName type2 = colorSpace[2] as PdfCosName;
                            if (type2 != null)
                            {
                                if (type2.Value == "/DeviceRGB")
                                {
                                    rgb = true;
                                }
                                if (type2.Value == "/DeviceCMYK")
                                {
                                    cmyk = true;
                                }
                            }
                        }
                        if (type1.Value == "/DeviceN")
                        {
                            PdfCosName type2 = colorSpace[2] as PdfCosName;
                            if (type2 != null)
                            {
                                if (type2.Value == "/DeviceRGB")
                                {
                                    rgb = true;
                                }
                                if (type2.Value == "/DeviceCMYK")
                                {
                                    cmyk = true;
                                }
                            }
                        }
                    }
                }
            }

            // The mix test is scoped to one ColorSpace dictionary. An RGB alternate in page
            // resources and a CMYK alternate in a form's resources are never compared with each
            // other.
            if (rgb && cmyk)
            {
                this.errors.Add(new PdfAException(PdfAError.RgbCmykMixIsNotAllowed, parent + " ColorSpace Resource: RGB and CMYK colors cannot be used in the same time in a " + type + " document."));
            }

            // A space needing RGB or CMYK is checked against the matching profile flag alone. For
            // example, rgb true with only a CMYK intent adds the RGB mismatch error.
            if ((grayscale || rgb) && !this.RGBProfile)
            {
                this.errors.Add(new PdfAException(PdfAError.RgbOutputProfileDoesNotMatchDocumentContent, parent + " ColorSpace Resource: ColorSpace uses RGB colors but the document Output Profile is not set to RGB."));
            }

            if ((grayscale || cmyk) && !this.CMYKProfile)
            {
                this.errors.Add(new PdfAException(PdfAError.CmykOutputProfileDoesNotMatchDocumentContent, parent + " ColorSpace Resource: ColorSpace uses CMYK colors but the document Output Profile is not set to CMYK."));
            }
        }

        /// <summary>
        /// GetMatchingName turns each key into the name object used for the lookup. PatternType
        /// defaults to 1 when absent. Type 1, tiling, recurses into the pattern's resources with
        /// the label "parent name Pattern Resource". Type 2, shading, checks its /ExtGState and
        /// /Shading. Any other type is ignored, and continue in each case moves on to the next
        /// pattern.
        /// </summary>
        private void CheckPatterns(PdfCosDictionary dictionary, string parent, bool lockout, PdfAFormat type, string type2)
        {
            foreach (string pattern in dictionary.Keys)
            {
                PdfCosName name = PdfNames.GetMatchingName(pattern);
                PdfCosDictionary p = dictionary[name] as PdfCosDictionary;

                int patternType = p.PublishAction("/PatternType", 1);
                switch (patternType)
                {
                    case 1:
                    {
                        PdfCosDictionary resources = p[PdfNames.Resources] as PdfCosDictionary;
                        if (resources == null) continue;
                        this.CheckResources(resources, parent + " " + pattern + " Pattern Resource", lockout, type, type2);
                        continue;
                    }
                    case 2:
                    {
                        PdfCosDictionary extGState = p[PdfNames.ExtGState] as PdfCosDictionary;
                        if (extGState != null)
                        {
                            this.CheckExtGState(extGState, parent + " " + pattern, type, type2);
                        }

                        PdfCosDictionary shading = p[PdfNames.Shading] as PdfCosDictionary;
                        if (shading != null)
                        {
                            this.CheckShading(shading, parent + " " + pattern);
                        }

                        continue;
                    }
                }
            }
        }

        /// <summary>
        /// Each shading is labelled "parent name". Shadings, like fonts, are not recorded in
        /// testedResources and are checked again wherever they are listed.
        /// </summary>
        private void CheckShadings(PdfCosDictionary dictionary, string parent)
        {
            foreach (string shadingName in dictionary.Keys)
            {
                PdfCosDictionary shading = dictionary[shadingName] as PdfCosDictionary;

                this.CheckShading(shading, parent + " " + shadingName);
            }
        }

        /// <summary>
        /// Only a /ColorSpace that GetKeyValueAsString returns as a plain device name is
        /// considered. Each branch checks the profile flag for its own colour model and adds its
        /// own error, so one shading can yield up to two errors.
        /// </summary>
        private void CheckShading(PdfCosDictionary dictionary, string parent)
        {
            string type = dictionary.GetKeyValueAsString(PdfNames.ColorSpace, "");
            if (type == "/DeviceGray" || type == "/DeviceRGB")
            {
                if (!this.RGBProfile)
                {
                    this.errors.Add(new PdfAException(PdfAError.RgbOutputProfileDoesNotMatchDocumentContent, parent + " Shading Resource: Shading content uses RGB colors but the document Output Profile is not set to RGB."));
                }
            }
            if (type == "/DeviceGray" || type == "/DeviceCMYK")
            {
                if (!this.CMYKProfile)
                {
                    this.errors.Add(new PdfAException(PdfAError.CmykOutputProfileDoesNotMatchDocumentContent, parent + " Shading Resource: Shading content uses CMYK colors but the document Output Profile is not set to CMYK."));
                }
            }
        }

        /// <summary>
        /// Shared by the catalog /OpenAction check and the annotation /A check. The match is exact
        /// and case-sensitive, leading slash included. For example, "/JavaScript" returns true,
        /// while "/GoTo", "/URI" and "" return false.
        /// </summary>
        private bool IsActionNotAllowed(string type)
        {
            if (type == "/Launch" ||
                type == "/Sound" ||
                type == "/Movie" ||
                type == "/ResetForm" ||
                type == "/ImportData" ||
                type == "/JavaScript")
            {
                return true;
            }
            return false;
        }
    }
}

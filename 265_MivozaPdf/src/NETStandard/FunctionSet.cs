/*
 * Helpers for AcroForm fields and their widget annotations, working directly on COS dictionaries.
 * SplitWidget and MoveKey separate a merged field-and-widget dictionary into a parent and a child.
 * BuildParentChain turns a dotted /T into a chain of parent fields, and FlattenField folds the
 * parents' inherited entries and the qualified name back into one dictionary. GetDefaultAppearance
 * and FindFont walk /Parent links for /DA and fonts, while AddFields, CreateField and GetFieldType
 * turn terminal fields into typed PdfField objects. SubstituteFont swaps fonts through a cache the
 * caller owns, and ConnectGroup uses GetNormalAppearance to append the drawing of a widget's
 * appearance to a content stream.
 */
using FontType = Mivoza.Pdf.NETStandard.FontType;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Forms;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Annotations;

namespace Mivoza.Pdf.NetStandard
{
    /// <summary>
    /// Every member is static, and all state lives in the dictionaries, arrays, streams and cache
    /// passed in.
    /// </summary>
    internal class FunctionSet
    {
        /// <summary>
        /// Returns the widget dictionary for captionHandle. A dictionary with no /Kids, /Subtype
        /// /Widget and no /FT is already a plain widget and is returned itself; the result is null
        /// if it is not a PdfCosDictionaryContainer. Otherwise captionHandle gets a /Kids array
        /// holding one new widget whose /Parent points back to it. The widget-level keys then move
        /// into that child, which leaves captionHandle as the field.
        /// </summary>
        internal static PdfCosDictionary SplitWidget(PdfCosDictionary captionHandle)
        {
            string subType = captionHandle.EnableReference("/Subtype", ""), ft = captionHandle.EnableReference("/FT", "");
            PdfCosDictionaryContainer pdfCosDictionaryContainer = null;

            PdfCosArray kids = captionHandle[Mivoza.Pdf.Core.PdfNames.Kids] as PdfCosArray;
            // An empty string is treated as a missing key. A non-empty /FT means the field and the
            // widget share one dictionary, so that dictionary must be split.
            if (kids == null && subType == "/Widget" && ft == "")
            {
                pdfCosDictionaryContainer = captionHandle as PdfCosDictionaryContainer;
            }
            else
            {
                kids = new PdfCosArray();
                // Any /Kids entry already present is replaced by this one-element array.
                captionHandle[Mivoza.Pdf.Core.PdfNames.Kids] = kids;
                pdfCosDictionaryContainer = new PdfCosDictionaryContainer();
                pdfCosDictionaryContainer[Mivoza.Pdf.Core.PdfNames.Type] = Core.PdfNames.Annot;
                pdfCosDictionaryContainer[Mivoza.Pdf.Core.PdfNames.Subtype] = Core.PdfNames.Widget;
                pdfCosDictionaryContainer[Mivoza.Pdf.Core.PdfNames.Parent] = captionHandle;
                kids.Add(pdfCosDictionaryContainer);

                // These moves run after /Type and /Subtype are set above, so values already on
                // captionHandle overwrite those defaults. Keys that captionHandle lacks leave the
                // child as it is.
                MoveKey("/Type", captionHandle, pdfCosDictionaryContainer);
                MoveKey("/Subtype", captionHandle, pdfCosDictionaryContainer);
                MoveKey("/Rect", captionHandle, pdfCosDictionaryContainer);
                MoveKey("/AP", captionHandle, pdfCosDictionaryContainer);
                MoveKey("/AA", captionHandle, pdfCosDictionaryContainer);
                MoveKey("/AS", captionHandle, pdfCosDictionaryContainer);
                MoveKey("/F", captionHandle, pdfCosDictionaryContainer);
                MoveKey("/MK", captionHandle, pdfCosDictionaryContainer);
                MoveKey("/BS", captionHandle, pdfCosDictionaryContainer);
                MoveKey("/P", captionHandle, pdfCosDictionaryContainer);
            }

            return pdfCosDictionaryContainer;
        }

        /// <summary>
        /// Moves one entry under the key captionHandle from lastColor to filterSet. When the source
        /// has no value, neither dictionary changes. The source key is set to null before the
        /// target is written, so the object ends up only in filterSet.
        /// </summary>
        private static void MoveKey(string captionHandle, PdfCosDictionary lastColor, PdfCosDictionary filterSet)
        {
            PdfCosObject cosObject = lastColor[captionHandle];
            if (cosObject != null)
            {
                lastColor[captionHandle] = null;
                filterSet[captionHandle] = cosObject;
            }
        }

        /// <summary>
        /// Resolves the inheritable /DA string. The field's own value is tried first, then each
        /// ancestor along /Parent, and the walk stops at the first non-empty value. Returns an
        /// empty string when no level has /DA.
        /// </summary>
        internal static string GetDefaultAppearance(PdfCosDictionary captionHandle)
        {
            PdfCosDictionary lastColor = captionHandle[Mivoza.Pdf.Core.PdfNames.Parent] as PdfCosDictionary;
            string da = captionHandle.EnableReference("/DA", "");
            while (da == "" && lastColor != null)
            {
                da = lastColor.EnableReference("/DA", "");
                lastColor = lastColor[Mivoza.Pdf.Core.PdfNames.Parent] as PdfCosDictionary;
            }
            return da;
        }

        /// <summary>
        /// Finds the font dictionary for the resource name lastColor. It first checks /Font in the
        /// /Resources of the normal appearance. Next it searches /DR /Font on captionHandle and on
        /// each /Parent ancestor, trying lastColor, /Helv and /Helvetica in that order. If all of
        /// that fails, it builds a Type1 WinAnsi Helvetica or Courier dictionary for a few known
        /// names; any other name yields null.
        /// </summary>
        internal static PdfCosDictionary FindFont(PdfCosDictionary captionHandle, string lastColor)
        {
            PdfCosDictionary font = null;

            PdfCosDictionary ap = captionHandle[Mivoza.Pdf.Core.PdfNames.AP] as PdfCosDictionary;
            if (ap != null)
            {
                PdfCosDictionary n = ap[Mivoza.Pdf.Core.PdfNames.N] as PdfCosDictionary;
                if (n != null)
                {
                    PdfCosDictionary resources = n[Mivoza.Pdf.Core.PdfNames.Resources] as PdfCosDictionary;
                    if (resources != null)
                    {
                        PdfCosDictionary fonts = resources[Mivoza.Pdf.Core.PdfNames.Font] as PdfCosDictionary;
                        if (fonts != null)
                        {
                            font = fonts[lastColor] as PdfCosDictionary;
                        }
                    }
                }
            }

            // The order sets priority: the requested name is searched through the whole ancestor
            // chain before either Helvetica alias is tried. For example, a lastColor of "/TiRo"
            // that is found nowhere falls back to a /Helv entry in an ancestor's /DR.
            string[] availableFonts = new string[] { lastColor, "/Helv", "/Helvetica" };
            for (int i = 0; i < availableFonts.Length; i++)
            {
                // The walk restarts at the field itself for each candidate name.
                PdfCosDictionary acroForm = captionHandle;

                if (font == null)
                {
                    while (acroForm != null)
                    {
                        PdfCosDictionary dr = acroForm[Mivoza.Pdf.Core.PdfNames.DR] as PdfCosDictionary;
                        if (dr != null)
                        {
                            PdfCosDictionary fonts = dr[Mivoza.Pdf.Core.PdfNames.Font] as PdfCosDictionary;
                            if (fonts != null)
                            {
                                font = fonts.ToggleDockingPane(availableFonts[i], null);
                            }
                        }

                        if (font != null)
                        {
                            break;
                        }

                        acroForm = acroForm[Mivoza.Pdf.Core.PdfNames.Parent] as PdfCosDictionary;
                    }
                }

                if (font != null)
                {
                    break;
                }
            }

            // Reached only when neither the appearance nor any /DR supplied a font. The dictionary
            // built here is new and is not added to any resources by this method.
            if (font == null)
            {
                if (lastColor == "/Arial" || lastColor == "/ArialMT" || lastColor == "/Helv" || lastColor == "/Helvetica")
                {
                    font = new PdfCosDictionaryContainer();
                    font[Mivoza.Pdf.Core.PdfNames.Type] = Core.PdfNames.Font;
                    font[Mivoza.Pdf.Core.PdfNames.Subtype] = Core.PdfNames.Type1;
                    font[Mivoza.Pdf.Core.PdfNames.Encoding] = Core.PdfNames.WinAnsiEncoding;
                    font[Mivoza.Pdf.Core.PdfNames.BaseFont] = Core.PdfNames.Helvetica;
                }
                else if (lastColor == "/Cour" || lastColor == "/Courier")
                {
                    font = new PdfCosDictionaryContainer();
                    font[Mivoza.Pdf.Core.PdfNames.Type] = Core.PdfNames.Font;
                    font[Mivoza.Pdf.Core.PdfNames.Subtype] = Core.PdfNames.Type1;
                    font[Mivoza.Pdf.Core.PdfNames.Encoding] = Core.PdfNames.WinAnsiEncoding;
                    font[Mivoza.Pdf.Core.PdfNames.BaseFont] = Core.PdfNames.Courier;
                }
            }

            return font;
        }

        /// <summary>
        /// Produces a standalone dictionary for a field, with its inherited values resolved. The
        /// result starts from captionHandle with /Parent removed. Each ancestor then fills in the
        /// keys the result lacks, and /T becomes the fully qualified name. Returns null for null
        /// input, and also when no /FT is found on the field or on any ancestor visited.
        /// </summary>
        internal static PdfCosDictionary FlattenField(PdfCosDictionary captionHandle)
        {
            if (captionHandle == null)
            {
                return null;
            }

            PdfCosDictionaryContainer result = new PdfCosDictionaryContainer(captionHandle);
            result[Mivoza.Pdf.Core.PdfNames.Parent] = null;

            string t = captionHandle.EnableReference("/T", ""), ft = captionHandle.EnableReference("/FT", "");

            // The climb continues while each ancestor has a /T. The first ancestor without one
            // ends the walk, but only after it has had the chance to supply /FT.
            PdfCosDictionary lastColor = captionHandle[Mivoza.Pdf.Core.PdfNames.Parent] as PdfCosDictionary;

            while (lastColor != null)
            {
                // /FT is read before the /T check, so an untitled ancestor can still supply the
                // field type.
                if (ft == "")
                {
                    ft = lastColor.EnableReference("/FT", "");
                }

                string parentField = lastColor.EnableReference("/T", "");
                if (parentField == "")
                {
                    break;
                }

                if (ft == "")
                {
                    ft = lastColor.EnableReference("/FT", "");
                }

                // The dotted name is built outward. For example, a field /T "city" under "address"
                // under "form" gives "address.city" and then "form.address.city". An empty field
                // /T gives just the parent's name.
                t = t != "" ? parentField + "." + t : parentField;

                // Nearer ancestors run first, so a key already filled by the field or by a closer
                // parent is kept. /Kids and /Parent are never copied.
                foreach (string key in lastColor.Keys)
                {
                    if (key != "/Kids" && key != "/Parent")
                    {
                        if (result[key] == null)
                        {
                            result[key] = lastColor[key].ViewBookmark();
                        }
                        else if (key == "/AA" || lastColor[Mivoza.Pdf.Core.PdfNames.AA] != null)
                        {
                            // When the ancestor has /AA, its additional actions are merged into
                            // the result's /AA, replacing any trigger the result already has. If
                            // the merge leaves the dictionary empty, /AA is not set.
                            PdfCosDictionary aa = result[Mivoza.Pdf.Core.PdfNames.AA] as PdfCosDictionary;
                            if (aa == null)
                            {
                                aa = new PdfCosDictionary();
                            }
                            PdfCosDictionary parentAA = lastColor[Mivoza.Pdf.Core.PdfNames.AA] as PdfCosDictionary;
                            foreach (string additionalActionKey in parentAA.Keys)
                            {
                                aa[additionalActionKey] = parentAA[additionalActionKey].ViewBookmark();
                            }
                            if (aa.Count > 0)
                            {
                                result[Mivoza.Pdf.Core.PdfNames.AA] = aa;
                            }
                        }
                    }
                }

                lastColor = lastColor[Mivoza.Pdf.Core.PdfNames.Parent] as PdfCosDictionary;
            }

            // /T is rewritten only when a type was found. A dictionary with no /FT anywhere up the
            // chain yields null.
            if (ft != "")
            {
                result[Mivoza.Pdf.Core.PdfNames.T] = new PdfCosString(t);
            }
            else
            {
                result = null;
            }

            return result;
        }

        /// <summary>
        /// Recursively adds the terminal fields under the array captionHandle to the collection
        /// lastColor through CloneAssistant. A dictionary is descended into when its /Kids is
        /// non-empty and its first kid is a dictionary other than an untitled /Widget. Every other
        /// dictionary becomes a PdfField, including one with no /Kids or an empty /Kids. Entries
        /// that are not dictionaries are skipped.
        /// </summary>
        internal static void AddFields(PdfCosArray captionHandle, PdfFieldCollection lastColor)
        {
            for (int i = 0; i < captionHandle.Length; i++)
            {
                PdfCosDictionary field = captionHandle[i] as PdfCosDictionary;
                if (field != null)
                {
                    PdfCosArray subKids = field[Mivoza.Pdf.Core.PdfNames.Kids] as PdfCosArray;
                    bool isWidget = subKids != null && subKids.Length != 0;
                    if (isWidget)
                    {
                        // Only the first kid is inspected, and it decides for the whole array.
                        PdfCosDictionary kid = subKids[0] as PdfCosDictionary;
                        if (kid != null)
                        {
                            string subType = kid.EnableReference("/Subtype", ""), t = kid.EnableReference("/T", "");
                            // Kids that are widgets without their own /T are the field's widget
                            // annotations, so the node itself is the field.
                            if (subType == "/Widget" && t.Length == 0)
                            {
                                isWidget = false;
                            }
                        }
                        else
                        {
                            isWidget = false;
                        }
                    }

                    if (isWidget)
                    {
                        AddFields(subKids, lastColor);
                    }
                    else
                    {
                        PdfField pdfField = CreateField(field, false);
                        lastColor.CloneAssistant(pdfField);
                    }
                }
            }
        }

        /// <summary>
        /// Splits a dotted /T into a chain of new parent dictionaries and returns the topmost one.
        /// For example, /T "form.address.city" leaves captionHandle with /T "city" under a new
        /// "address" node, which sits under a new "form" node; "form" is returned. Each new node
        /// has a /Kids array holding only its child, and the returned top node has no /Parent. A /T
        /// with no dot returns captionHandle with its /T unchanged.
        /// </summary>
        internal static PdfCosDictionary BuildParentChain(PdfCosDictionary captionHandle)
        {
            string[] parts = captionHandle.EnableReference("/T", "").Split('.');

            PdfCosDictionary lastField = captionHandle;
            captionHandle[Mivoza.Pdf.Core.PdfNames.T] = new PdfCosString(parts[parts.Length - 1]);

            for (int i = parts.Length - 2; i >= 0; i--)
            {
                PdfCosDictionaryContainer subform = new PdfCosDictionaryContainer();
                subform[Mivoza.Pdf.Core.PdfNames.T] = new PdfCosString(parts[i]);
                // Each node is linked both ways: its /Parent points to the new subform, and the
                // subform's /Kids holds it.
                lastField[Mivoza.Pdf.Core.PdfNames.Parent] = subform;
                
                PdfCosArray kids = new PdfCosArray();
                kids.Add(lastField);
                subform[Mivoza.Pdf.Core.PdfNames.Kids] = kids;

                lastField = subform;
            }

            return lastField;
        }

        /// <summary>
        /// Builds the typed PdfField for a field dictionary and passes lastColor through to the
        /// typed constructors. The type comes from /FT and /Ff. If they give Unknown and there is a
        /// /Parent dictionary, the parent's /FT, /Ff and /T are used instead; this covers a widget
        /// kid whose field data sits on its parent. An Unknown type yields a bare PdfField that
        /// receives only the name.
        /// </summary>
        internal static PdfField CreateField(PdfCosDictionary captionHandle, bool lastColor)
        {
            string name = captionHandle.EnableReference("/T", ""), ft = captionHandle.EnableReference("/FT", "");
            int ff = captionHandle.AddQueue("/Ff", 0);
            PdfFieldType type = GetFieldType(ft, ff);

            if (type == PdfFieldType.Unknown)
            {
                if (captionHandle[Mivoza.Pdf.Core.PdfNames.Parent] != null)
                {
                    PdfCosDictionary parent = captionHandle[Mivoza.Pdf.Core.PdfNames.Parent] as PdfCosDictionary;
                    if (parent != null)
                    {
                        // The name is taken from the parent even when the parent's type is also
                        // Unknown.
                        name = parent.EnableReference("/T", "");
                        string parentFt = parent.EnableReference("/FT", ""); int ffParent = parent.AddQueue("/Ff", 0);
                        type = GetFieldType(parentFt, ffParent);
                    }
                }
            }

            // A field with no name at any level gets a fresh GUID string, so the name passed on is
            // never empty.
            if (name == "")
            {
                Guid guid = Guid.NewGuid();
                name = guid.ToString();
            }

            PdfField field = null;
            switch (type)
            {
                case PdfFieldType.TextBox:
                    {
                        field = new PdfTextBoxField(name, captionHandle, lastColor);
                        break;
                    }
                case PdfFieldType.PushButton:
                    {
                        field = new PdfPushButtonField(name, captionHandle, lastColor);
                        break;
                    }
                case PdfFieldType.CheckBox:
                    {
                        field = new PdfCheckBoxField(name, captionHandle, lastColor);
                        break;
                    }
                case PdfFieldType.RadioButton:
                    {
                        field = new PdfRadioButtonField(name, captionHandle, lastColor);
                        break;
                    }
                case PdfFieldType.ComboBox:
                    {
                        field = new PdfComboBoxField(name, captionHandle, lastColor);
                        break;
                    }
                case PdfFieldType.ListBox:
                    {
                        field = new PdfListBoxField(name, captionHandle, lastColor);
                        break;
                    }
                case PdfFieldType.Signature:
                    {
                        field = new PdfSignatureField(name, captionHandle, lastColor);
                        break;
                    }
                case PdfFieldType.Unknown:
                    {
                        field = new PdfField(name);
                        break;
                    }
            }

            return field;
        }

        /// <summary>
        /// Maps /FT plus the /Ff flag bits to a PdfFieldType. For /Btn, bit 1&lt;&lt;16
        /// (Pushbutton) wins; otherwise bit 1&lt;&lt;15 (Radio) gives RadioButton, and its absence
        /// gives CheckBox. For /Ch, bit 1&lt;&lt;17 (Combo) gives ComboBox, and otherwise ListBox.
        /// For example, /Btn with Ff 49152 (32768 + 16384) has 1&lt;&lt;15 set and 1&lt;&lt;16
        /// clear, so it is a RadioButton. Any other /FT gives Unknown.
        /// </summary>
        private static PdfFieldType GetFieldType(string captionHandle, int lastColor)
        {
            PdfFieldType type = PdfFieldType.Unknown;
            if (captionHandle == "/Tx")
            {
                type = PdfFieldType.TextBox;
            }
            if (captionHandle == "/Btn" && (lastColor & (int)(1 << 16)) == (int)(1 << 16))
            {
                type = PdfFieldType.PushButton;
            }
            if (captionHandle == "/Btn" && (lastColor & (int)(1 << 16)) != (int)(1 << 16) && (lastColor & (int)(1 << 15)) != (int)(1 << 15))
            {
                type = PdfFieldType.CheckBox;
            }
            if (captionHandle == "/Btn" && (lastColor & (int)(1 << 16)) != (int)(1 << 16) && (lastColor & (int)(1 << 15)) == (int)(1 << 15))
            {
                type = PdfFieldType.RadioButton;
            }
            if (captionHandle == "/Ch" && (lastColor & (int)(1 << 17)) == (int)(1 << 17))
            {
                type = PdfFieldType.ComboBox;
            }
            if (captionHandle == "/Ch" && (lastColor & (int)(1 << 17)) != (int)(1 << 17))
            {
                type = PdfFieldType.ListBox;
            }
            if (captionHandle == "/Sig")
            {
                type = PdfFieldType.Signature;
            }
            return type;
        }

        /// <summary>
        /// Returns a replacement for captionHandle, chosen by the FontType that
        /// BuilderInfo.GenerateContext derives from lastColor. It returns captionHandle itself when
        /// lastColor is null or empty, when the type matches no case, or when no replacement can be
        /// made. filterSet is a cache owned by the caller and keyed by "Font:" plus a font name, so
        /// each substitute is created once and later calls get the stored instance.
        /// </summary>
        internal static PdfFont SubstituteFont(PdfFont captionHandle, string lastColor, Dictionary<string, object> filterSet)
        {
            PdfFont setColor = captionHandle;

            if (!string.IsNullOrEmpty(lastColor))
            {
                switch (BuilderInfo.GenerateContext(lastColor))
                {
                    case FontType.Standard:
                        {
                            PdfStandardFont standardFont = captionHandle as PdfStandardFont;
                            if (standardFont != null)
                            {
                                // Helvetica maps to Arial, Courier to Courier New and TimesRoman
                                // to Times New Roman; every other face keeps the Arial default.
                                string windowsFontName = "Arial";
                                switch (standardFont.FontFace)
                                {
                                    case PdfStandardFontFace.Helvetica:
                                        windowsFontName = "Arial";
                                        break;
                                    case PdfStandardFontFace.Courier:
                                        windowsFontName = "Courier New";
                                        break;
                                    case PdfStandardFontFace.TimesRoman:
                                        windowsFontName = "Times New Roman";
                                        break;
                                    default:
                                        break;
                                }

                                // A cache hit returns the stored instance, which keeps the size it
                                // was given when first created.
                                if (filterSet.ContainsKey("Font:" + windowsFontName))
                                {
                                    setColor = filterSet["Font:" + windowsFontName] as PdfTrueTypeFont;
                                    break;
                                }

                                // A null stream leaves the original standard font in place and
                                // caches nothing.
                                Stream stream = Mivoza.Pdf.Graphics.Fonts.Otf.OtfParser.DisconnectDeployment(windowsFontName, 0);
                                if (stream == null)
                                {
                                    break;
                                }

                                // The new font takes the size of the font it replaces and is
                                // cached under the Windows name.
                                setColor = new PdfTrueTypeFont(stream, 0, 10, true, true);
                                setColor.Size = captionHandle.Size;
                                stream = null;
                                filterSet["Font:" + windowsFontName] = setColor;
                                break;
                            }

                            // Reached only when captionHandle is not a PdfStandardFont. A TrueType
                            // font is replaced only when ConnectConfig is true: the replacement
                            // comes from PublishView and is cached under ClearMenu.
                            PdfTrueTypeFont trueTypeFont = captionHandle as PdfTrueTypeFont;
                            if (trueTypeFont != null && trueTypeFont.ConnectConfig)
                            {
                                if (filterSet.ContainsKey("Font:" + trueTypeFont.ClearMenu))
                                {
                                    setColor = filterSet["Font:" + trueTypeFont.ClearMenu] as PdfTrueTypeFont;
                                    break;
                                }

                                setColor = trueTypeFont.PublishView();
                                filterSet["Font:" + trueTypeFont.ClearMenu] = setColor;
                            }

                            break;
                        }
                    case FontType.SinoTypeSongLight:
                        {
                            if (captionHandle.FontEncoding != null)
                            {
                                // A font whose FontEncoding is already a ConditionToken is kept as
                                // is, and no substitute is made.
                                if (captionHandle.FontEncoding is ConditionToken)
                                {
                                    setColor = captionHandle;
                                    break;
                                }
                            }

                            // Each of the three remaining cases follows the same pattern: a cache
                            // hit wins, or else a ControlProvider is built from that case's
                            // StubTree value with the original size and cached under a fixed key.
                            if (filterSet.ContainsKey("Font:SinoTypeSongLight"))
                            {
                                setColor = filterSet["Font:SinoTypeSongLight"] as ControlProvider;
                                break;
                            }

                            setColor = new ControlProvider(StubTree.pathToken, captionHandle.Size);
                            filterSet["Font:SinoTypeSongLight"] = setColor;
                            break;
                        }
                    case FontType.KozMinProVIRegular:
                        {
                            if (captionHandle.FontEncoding != null)
                            {
                                if (captionHandle.FontEncoding is ConditionToken)
                                {
                                    setColor = captionHandle;
                                    break;
                                }
                            }

                            if (filterSet.ContainsKey("Font:KozMinProVIRegular"))
                            {
                                setColor = filterSet["Font:KozMinProVIRegular"] as ControlProvider;
                                break;
                            }

                            setColor = new ControlProvider(StubTree.childFilter, captionHandle.Size);
                            filterSet["Font:KozMinProVIRegular"] = setColor;
                            break;
                        }
                    case FontType.HanyangSystemsGothicMedium:
                        {
                            if (captionHandle.FontEncoding != null)
                            {
                                if (captionHandle.FontEncoding is ConditionToken)
                                {
                                    setColor = captionHandle;
                                    break;
                                }
                            }

                            if (filterSet.ContainsKey("Font:HanyangSystemsGothicMedium"))
                            {
                                setColor = filterSet["Font:HanyangSystemsGothicMedium"] as ControlProvider;
                                break;
                            }

                            setColor = new ControlProvider(StubTree.filterLength, captionHandle.Size);
                            filterSet["Font:HanyangSystemsGothicMedium"] = setColor;
                            break;
                        }
                    default:
                        break;
                }
            }

            return setColor;
        }

        /// <summary>
        /// Returns the normal appearance stream of the widget lastColor, or null. If /AP is missing
        /// and an annotation object is given, QuoteMemory is called and /AP is read again. With a
        /// non-empty /AS, the /N entry named by that state is used; without /AS, /N itself must be
        /// the stream.
        /// </summary>
        internal static PdfCosStream GetNormalAppearance(PdfAnnotation captionHandle, PdfCosDictionary lastColor)
        {
            PdfCosStream pdfCosStream = null;
            PdfCosDictionary ap = lastColor[Mivoza.Pdf.Core.PdfNames.AP] as PdfCosDictionary;
            if (ap == null && captionHandle != null)
            {
                captionHandle.QuoteMemory();
                ap = lastColor[Mivoza.Pdf.Core.PdfNames.AP] as PdfCosDictionary;
            }

            if (ap != null)
            {
                PdfCosDictionary n = ap[Mivoza.Pdf.Core.PdfNames.N] as PdfCosDictionary;
                string appearanceState = lastColor.GetKeyValueAsString(Mivoza.Pdf.Core.PdfNames.AS, "");
                if (appearanceState != "" && n != null)
                {
                    n = n[appearanceState] as PdfCosDictionary;
                }
                pdfCosStream = n as PdfCosStream;
            }

            if (pdfCosStream != null)
            {
                // Marks the stream as a Form XObject, since ConnectGroup registers it under
                // /XObject and paints it with Do.
                pdfCosStream[Mivoza.Pdf.Core.PdfNames.Subtype] = Mivoza.Pdf.Core.PdfNames.Form;
            }

            return pdfCosStream;
        }

        /// <summary>
        /// Appends to filterSet the operators that paint the normal appearance of widget lastColor
        /// over its /Rect, and registers that appearance in the page's /XObject resources. Nothing
        /// is written when /Rect is not a four-number array, when the rectangle has zero width or
        /// height, when there is no appearance stream, or when /P is not a dictionary. When
        /// userDataCollection is true, a text field with an empty value and no /MK /BG or /BC color
        /// is skipped as well.
        /// </summary>
        internal static void ConnectGroup(PdfAnnotation captionHandle, PdfCosDictionary lastColor, Stream filterSet, bool userDataCollection)
        {
            if (userDataCollection)
            {
                // /FT comes from the widget or, if the widget lacks one, from its parent. In the
                // second case the widget is marked as a kid, whose /V may live on the parent.
                string ft = "";
                bool isKid = false;
                if (lastColor[Mivoza.Pdf.Core.PdfNames.FT] != null)
                {
                    ft = lastColor.GetKeyValueAsString(Mivoza.Pdf.Core.PdfNames.FT, "");
                }
                else
                {
                    PdfCosDictionary parent = lastColor[Mivoza.Pdf.Core.PdfNames.Parent] as PdfCosDictionary;
                    if (parent != null)
                    {
                        ft = parent.GetKeyValueAsString(Mivoza.Pdf.Core.PdfNames.FT, "");
                        isKid = true;
                    }
                }

                if (ft == "/Tx")
                {
                    string v = "";
                    if (lastColor[Mivoza.Pdf.Core.PdfNames.V] != null)
                    {
                        v = lastColor.GetKeyValueAsString(Mivoza.Pdf.Core.PdfNames.V, "");
                        // A kid with an empty /V of its own falls back to the parent's /V.
                        if (v == "" & isKid)
                        {
                            v = (lastColor[Mivoza.Pdf.Core.PdfNames.Parent] as PdfCosDictionary).GetKeyValueAsString(Mivoza.Pdf.Core.PdfNames.V, "");
                        }
                    }
                    else if (isKid)
                    {
                        v = (lastColor[Mivoza.Pdf.Core.PdfNames.Parent] as PdfCosDictionary).GetKeyValueAsString(Mivoza.Pdf.Core.PdfNames.V, "");
                    }

                    // An empty text field is still painted when /MK gives it a background or
                    // border color.
                    if (v == "")
                    {
                        PdfCosDictionary mk = lastColor[Mivoza.Pdf.Core.PdfNames.MK] as PdfCosDictionary;
                        if (mk == null)
                        {
                            return;
                        }

                        PdfCosArray bg = mk[Mivoza.Pdf.Core.PdfNames.BG] as PdfCosArray;
                        PdfCosArray bc = mk[Mivoza.Pdf.Core.PdfNames.BC] as PdfCosArray;
                        if (bg == null && bc == null)
                        {
                            return;
                        }
                    }
                }
            }

            PdfCosArray rect = lastColor[Mivoza.Pdf.Core.PdfNames.Rect] as PdfCosArray;
            if (rect == null || rect.Length != 4)
            {
                return;
            }

            double rectX1 = rect.GetElementAsNumber(0);
            double rectY1 = rect.GetElementAsNumber(1);
            double rectX2 = rect.GetElementAsNumber(2);
            double rectY2 = rect.GetElementAsNumber(3);

            // Normalizes /Rect so corners in any order give a lower-left origin and a positive
            // size. For example, [300 250 100 200] gives x 100, y 200, w 200, h 50.
            double x = Math.Min(rectX1, rectX2);
            double y = Math.Min(rectY1, rectY2);
            double w = Math.Abs(rectX2 - rectX1);
            double h = Math.Abs(rectY2 - rectY1);

            PdfCosStream ap = GetNormalAppearance(captionHandle, lastColor);
            if (ap != null && w > 0 && h > 0)
            {
                // A widget with no page reference in /P stamps nothing, since there are no page
                // resources to register the appearance in.
                PdfCosDictionary page = lastColor[Mivoza.Pdf.Core.PdfNames.P] as PdfCosDictionary;
                if (page == null)
                {
                    return;
                }

                // Resources come from the page, or else from the nearest /Parent ancestor, whose
                // dictionary is then the one updated. If neither exists, a new dictionary is put
                // on the page.
                PdfCosDictionary actual = page[Mivoza.Pdf.Core.PdfNames.Resources] as PdfCosDictionary;
                if (actual == null)
                {
                    PdfCosDictionary pageTmp = page;
                    actual = pageTmp[Mivoza.Pdf.Core.PdfNames.Resources] as PdfCosDictionary;
                    while (actual == null)
                    {
                        pageTmp = pageTmp[Mivoza.Pdf.Core.PdfNames.Parent] as PdfCosDictionary;
                        if (pageTmp == null)
                        {
                            break;
                        }

                        actual = pageTmp[Mivoza.Pdf.Core.PdfNames.Resources] as PdfCosDictionary;
                    }

                    if (actual == null)
                    {
                        actual = new PdfCosDictionary();
                        page[Mivoza.Pdf.Core.PdfNames.Resources] = actual;
                    }
                }

                PdfCosDictionary xObject = actual[Mivoza.Pdf.Core.PdfNames.XObject] as PdfCosDictionary;
                if (xObject == null)
                {
                    xObject = new PdfCosDictionary();
                    actual[Mivoza.Pdf.Core.PdfNames.XObject] = xObject;
                }

                double[] apMatrix = null;
                PdfMatrix apMatrixMatrix = new PdfMatrix();
                PdfCosArray matrix = ap[Mivoza.Pdf.Core.PdfNames.Matrix] as PdfCosArray;

                // A /Matrix with fewer than six numbers is padded with zeros, and the padded array
                // is written back to the stream.
                if (matrix != null)
                {
                    apMatrix = matrix.CheckProcess();
                    if (apMatrix.Length < 6)
                    {
                        double[] clone = new double[6];
                        Array.Copy(apMatrix, clone, apMatrix.Length);
                        apMatrix = clone;
                        ap[Mivoza.Pdf.Core.PdfNames.Matrix] = new PdfCosArray(apMatrix);
                    }
                    apMatrixMatrix = new PdfMatrix(apMatrix[0], apMatrix[1], apMatrix[2], apMatrix[3], apMatrix[4], apMatrix[5]);
                }

                PdfCosArray bbox = ap[Mivoza.Pdf.Core.PdfNames.BBox] as PdfCosArray;
                // A missing /BBox becomes the unit square and is stored on the stream.
                if (bbox == null)
                {
                    bbox = new PdfCosArray(new double[] { 0, 0, 1, 1 });
                    ap[Mivoza.Pdf.Core.PdfNames.BBox] = bbox;
                }

                double[] bboxDoubleArray = bbox.CheckProcess();
                // The box is transformed by /Matrix, so scaling uses the extent the form actually
                // draws in.
                bboxDoubleArray = apMatrixMatrix.TransformRectangle(bboxDoubleArray[0], bboxDoubleArray[1], bboxDoubleArray[2], bboxDoubleArray[3]);

                // Maps the transformed box onto the rectangle. For example, with x 100, y 200, w
                // 200, h 50 and a box of [0 0 100 25], both scales are 2, the offsets are 100 and
                // 200, and the written matrix is 2 0 0 2 100 200. A box of zero width or height
                // gives a scale of 0 instead of dividing by zero.
                double scalex = (bboxDoubleArray[2] - bboxDoubleArray[0]) == 0 ? 0 : w / (bboxDoubleArray[2] - bboxDoubleArray[0]);
                double scaley = (bboxDoubleArray[3] - bboxDoubleArray[1]) == 0 ? 0 : h / (bboxDoubleArray[3] - bboxDoubleArray[1]);
                double offsetx = x - (bboxDoubleArray[0] * scalex);
                double offsety = y - (bboxDoubleArray[1] * scaley);

                // Writing starts at the end of filterSet so existing content is kept, and the
                // group is wrapped in q and Q so the graphics state is restored afterwards.
                long pos = filterSet.Seek(0, SeekOrigin.End);
                FunctionScope.WriteText(filterSet, "q ");
                FunctionScope.WriteNumbers(filterSet, new double[] { scalex, 0, 0, scaley, offsetx, offsety });
                FunctionScope.WriteText(filterSet, " cm ");

                // Picks the first free name among /An1, /An2 and so on, so appearances already
                // registered in the same resources are not overwritten.
                int count = 1;
                string keyInCollection = "/An" + count.ToString();

                while (xObject[keyInCollection] != null)
                {
                    count++;
                    keyInCollection = "/An" + count.ToString();
                }

                FunctionScope.WriteText(filterSet, keyInCollection + " Do Q\n");
                // The appearance is registered under the same name that the Do operator above
                // refers to.
                xObject[keyInCollection] = ap;
            }
        }
    }
}

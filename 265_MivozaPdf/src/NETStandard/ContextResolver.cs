/*
 * Works on the COS dictionaries of interactive form fields and their widget annotations. It splits
 * a merged field into a field plus a child widget, and resolves inherited /DA strings and fonts by
 * walking /Parent chains. It also flattens a field with its named ancestors into one dictionary,
 * rebuilds a parent chain from a dotted name, and turns /Kids trees into PdfField objects, with
 * GetFieldType choosing each class from /FT and /Ff. SubstituteFont swaps a font for one chosen by
 * the text's category and caches the result in a caller-owned dictionary. RemovePlugin draws a
 * widget's normal appearance, found through GetNormalAppearance, into a content stream as a scaled
 * form XObject registered in the page resources.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Mivoza.Pdf.Annotations;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Forms;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.Fonts.Otf;

namespace Mivoza.Pdf.NETStandard
{
    /// <summary>
    /// Every member is static and the class keeps no state; the only state shared across calls is
    /// the font cache dictionary that callers pass to SubstituteFont.
    /// </summary>
    internal class ContextResolver
    {
        /// <summary>
        /// Returns the widget dictionary for a field, splitting it off when needed. A dictionary
        /// with no /Kids, a /Subtype of /Widget and no /FT is already a bare widget and comes back
        /// unchanged. Every other case falls through: a new /Kids array holding one fresh widget
        /// replaces whatever /Kids held before, and the widget-only keys are moved onto that child.
        /// </summary>
        internal static PdfCosDictionary SplitWidget(PdfCosDictionary addressPosition)
        {
            string subType = addressPosition.DeployRegistry("/Subtype", "");
            string fieldType = addressPosition.DeployRegistry("/FT", "");
            PdfCosDictionaryContainer cosValue = null;

            PdfCosArray kids = addressPosition[PdfNames.Kids] as PdfCosArray;
            if (kids == null)
            {
                if (subType == "/Widget")
                    if (fieldType == "")
                    {
                        // The `as` cast yields null if the dictionary is not a
                        // PdfCosDictionaryContainer, so callers can get null even on this path.
                        return addressPosition as PdfCosDictionaryContainer;
                    }
            }
            kids = new PdfCosArray();
            addressPosition[PdfNames.Kids] = kids;
            cosValue = new PdfCosDictionaryContainer();
            cosValue[PdfNames.Type] = PdfNames.Annot;
            cosValue[PdfNames.Subtype] = PdfNames.Widget;
            // The child points back to the field through /Parent, so inheritance lookups such as
            // GetDefaultAppearance and FindFont still reach the field's /DA and /DR from the
            // widget.
            cosValue[PdfNames.Parent] = addressPosition;
            kids.Add(cosValue);
            // /Type and /Subtype are moved as well, so the field keeps neither; the new widget's
            // /Annot and /Widget values are overwritten only if the field had its own values for
            // those keys.
            MoveKey("/Type", addressPosition, cosValue);
            MoveKey("/Subtype", addressPosition, cosValue);
            MoveKey("/Rect", addressPosition, cosValue);
            MoveKey("/AP", addressPosition, cosValue);
            MoveKey("/AA", addressPosition, cosValue);
            MoveKey("/AS", addressPosition, cosValue);
            MoveKey("/F", addressPosition, cosValue);
            MoveKey("/MK", addressPosition, cosValue);
            MoveKey("/BS", addressPosition, cosValue);
            MoveKey("/P", addressPosition, cosValue);
            return cosValue;
        }

        /// <summary>
        /// Moves one entry from the first dictionary to the second; if the source has no value for
        /// the key, the target is left untouched and keeps any value it already has.
        /// </summary>
        private static void MoveKey(string addressPosition, PdfCosDictionary activeWrapper, PdfCosDictionary activeSyncObject)
        {
            PdfCosObject value = activeWrapper[addressPosition];
            if (value != null)
            {
                // The source entry is cleared before the value is written to the target, so the
                // key never ends up in both dictionaries.
                activeWrapper[addressPosition] = null;
                activeSyncObject[addressPosition] = value;
            }
        }

        /// <summary>
        /// Resolves the inheritable /DA string: the node's own value wins, otherwise each ancestor
        /// is tried in turn, nearest first. An empty /DA counts as missing. The result is "" when
        /// no dictionary on the chain has a non-empty value.
        /// </summary>
        internal static string GetDefaultAppearance(PdfCosDictionary addressPosition)
        {
            PdfCosDictionary parent = addressPosition[PdfNames.Parent] as PdfCosDictionary;
            string result = addressPosition.DeployRegistry("/DA", "");
            for (; result == "" && parent != null; )
            {
                result = parent.DeployRegistry("/DA", "");
                parent = parent[PdfNames.Parent] as PdfCosDictionary;
            }
            return result;
        }

        /// <summary>
        /// Finds the font dictionary for a resource name in three stages. First it tries the
        /// widget's own normal appearance resources. Next it searches /DR /Font on the node and its
        /// ancestors, trying the requested name, then /Helv, then /Helvetica. Last, for a few
        /// standard names, it builds a Type1 font in memory. It returns null when all three stages
        /// fail.
        /// </summary>
        internal static PdfCosDictionary FindFont(PdfCosDictionary addressPosition, string activeWrapper)
        {
            PdfCosDictionary result = null;	// object to return

            //look down annotation for font
            PdfCosDictionary ap = addressPosition[PdfNames.AP] as PdfCosDictionary;
            if (ap != null)
            {
                PdfCosDictionary n = ap[PdfNames.N] as PdfCosDictionary;
                if (n != null)
                {
                    PdfCosDictionary res = n[PdfNames.Resources] as PdfCosDictionary;
                    if (res != null)
                    {
                        PdfCosDictionary fonts = res[PdfNames.Font] as PdfCosDictionary;
                        if (fonts != null)
                        {
                            // Only the requested name is tried in the appearance resources; the
                            // /Helv and /Helvetica fallbacks apply only to the /DR search below.
                            result = fonts[activeWrapper] as PdfCosDictionary;
                        }
                    }
                }
            }

            // The order matters: the loop below stops at the first name that resolves anywhere on
            // the chain, so the requested name beats /Helv, which beats /Helvetica.
            string[] resDAnames = new string[] { activeWrapper, "/Helv", "/Helvetica" }; //default resource name

            int i = 0;
            bool isInheritable = false;
            // Each pass restarts at the node and climbs the /Parent chain for one candidate name.
            // If the appearance lookup above already found a font, the first pass skips the walk
            // and breaks at once.
            do
            {
                //look up tree (for Kids fields)
                PdfCosDictionary currentDictionary = addressPosition;
                if (result == null)
                {
                    while (currentDictionary != null)
                    {
                        PdfCosDictionary dr = currentDictionary[PdfNames.DR] as PdfCosDictionary;
                        if (dr != null)
                        {
                            PdfCosDictionary drFonts = dr[PdfNames.Font] as PdfCosDictionary;
                            if (drFonts != null)
                            {
                                result = drFonts.ResolveDeployment(resDAnames[i], null);
                            }
                        }
                        if (result != null)
                        {
                            break;
                        }
                        else
                        {
                            // A dictionary whose /Parent is itself would loop forever, so the walk
                            // stops there; longer cycles are not detected.
                            if (currentDictionary[PdfNames.Parent] == currentDictionary)
                            {
                                break;
                            }
                            currentDictionary = currentDictionary[PdfNames.Parent] as PdfCosDictionary;
                            // Set as soon as the walk climbs past any level, and never reset
                            // between passes. For example, with name /F1 and a parent /DR holding
                            // only /Helv, the /F1 pass climbs without success, then the /Helv pass
                            // finds the font on the parent, and the flag is still true.
                            isInheritable = true;
                        }
                    }
                }

                if (result != null)
                {
                    break;
                }
                i++;
            } while (i != resDAnames.Length);

            // Nothing was found on the chain, so only these known names get a font built in
            // memory; any other name returns null. The built dictionary is not added to any
            // resource dictionary.
            if (result == null)
            {
                // /Arial and /ArialMT map to Helvetica here, as do /Helv and /Helvetica.
                if (activeWrapper == "/Arial" || activeWrapper == "/ArialMT" || activeWrapper == "/Helv" || activeWrapper == "/Helvetica")
                {
                    result = new PdfCosDictionaryContainer();
                    result[PdfNames.Type] = PdfNames.Font;
                    result[PdfNames.Subtype] = PdfNames.Type1;
                    result[PdfNames.Encoding] = PdfNames.WinAnsiEncoding;
                    result[PdfNames.BaseFont] = PdfNames.Helvetica;
                }
                else if (activeWrapper == "/Cour" || activeWrapper == "/Courier")
                {
                    result = new PdfCosDictionaryContainer();
                    result[PdfNames.Type] = PdfNames.Font;
                    result[PdfNames.Subtype] = PdfNames.Type1;
                    result[PdfNames.Encoding] = PdfNames.WinAnsiEncoding;
                    result[PdfNames.BaseFont] = PdfNames.Courier;
                }
            }
            else if (isInheritable)
            {
                //import font to current scope
                PdfCosDictionary dr = addressPosition[PdfNames.DR] as PdfCosDictionary;
                if (dr == null)
                {
                    dr = new PdfCosDictionary();
                    addressPosition[PdfNames.DR] = dr;
                }
                PdfCosDictionary drFonts = dr[PdfNames.Font] as PdfCosDictionary;
                if (drFonts == null)
                {
                    drFonts = new PdfCosDictionary();
                    dr[PdfNames.Font] = drFonts;
                }
                drFonts[activeWrapper] = result;
            }
            return result;
        }

        /// <summary>
        /// Builds one stand-alone dictionary for a field by merging it with its named ancestors.
        /// The result has no /Parent, carries the full dotted name in /T, and takes missing keys
        /// from the ancestors, nearest first. It returns null when no /FT is found on the node or
        /// on any ancestor it reaches.
        /// </summary>
        internal static PdfCosDictionary FlattenField(PdfCosDictionary addressPosition)
        {
            if (addressPosition == null)
            {
                return null;
            }

            PdfCosDictionaryContainer rDictionary = new PdfCosDictionaryContainer(addressPosition);
            // /Parent is cleared on the new container, which detaches the result from the tree so
            // it can be used on its own.
            rDictionary[PdfNames.Parent] = null;
            string t = addressPosition.DeployRegistry("/T", "");
            string ft = addressPosition.DeployRegistry("/FT", "");
            PdfCosDictionary parent = addressPosition[PdfNames.Parent] as PdfCosDictionary;
            // Climbs until the chain ends or reaches an ancestor without /T. For example, a widget
            // "c" under "b" under "a" yields the name "a.b.c".
            while (parent != null)
            {
                // /FT is read before the /T check, so a nameless ancestor can still supply the
                // field type even though its name and keys are not merged.
                if (ft == "")
                {
                    ft = parent.DeployRegistry("/FT", "");
                }

                string subT = parent.DeployRegistry("/T", "");
                if (subT == "")
                {
                    break;
                }

                if (ft == "")
                {
                    ft = parent.DeployRegistry("/FT", "");
                }

                // When the node itself has no /T, the nearest named ancestor's /T becomes the
                // start of the name, with no leading dot.
                t = t != "" ? subT + "." + t : subT;

                // /Kids and /Parent are structural and never copied. For any other key, a value
                // already present on the result, from the node or a nearer ancestor, is kept.
                foreach (string key in parent.Keys)
                {
                    if (key == "/Kids")
                        continue;
                    if (key == "/Parent")
                        continue;
                    if (rDictionary[key] == null)
                    {
                        rDictionary[key] = parent[key].InsertCondition();
                    }
                    else if (key == "/AA" || parent[PdfNames.AA] != null)
                    {
                        PdfCosDictionary aa = rDictionary[PdfNames.AA] as PdfCosDictionary;
                        if (aa == null) aa = new PdfCosDictionary();
                        PdfCosDictionary parentActions = parent[PdfNames.AA] as PdfCosDictionary;
                        foreach (string key1 in parentActions.Keys)
                        {
                            aa[key1] = parentActions[key1].InsertCondition();
                        }
                        if (aa.Count > 0)
                        {
                            rDictionary[PdfNames.AA] = aa;
                        }
                    }
                }

                parent = parent[PdfNames.Parent] as PdfCosDictionary;
            }
            // A non-empty type means the merged dictionary describes a real field, and its /T is
            // replaced with the full dotted name built above.
            if (ft != "")
            {
                rDictionary[PdfNames.T] = new PdfCosString(t);
            }
            else
            {
                rDictionary = null;
            }

            return rDictionary;
        }

        /// <summary>
        /// Walks a /Fields or /Kids array recursively and adds one PdfField for each terminal node.
        /// Elements that are not dictionaries are skipped. Duplicates are left to AddUnique.
        /// </summary>
        internal static void AddFields(PdfCosArray addressPosition, PdfFieldCollection activeWrapper)
        {
            for (int i = 0; i < addressPosition.Length; i++)
            {
                PdfCosDictionary element = addressPosition[i] as PdfCosDictionary;
                if (element == null)
                {
                    continue;
                }

                PdfCosArray kids = element[PdfNames.Kids] as PdfCosArray;
                // A node counts as an intermediate field when it has a non-empty /Kids. Only the
                // first kid is examined to decide this, and the other kids are assumed to have the
                // same shape.
                bool isField = (kids != null) && (kids.Length != 0);
                if (isField)
                {
                    PdfCosDictionary kid = kids[0] as PdfCosDictionary;
                    if (kid != null)
                    {
                        string kidSubtype = kid.DeployRegistry("/Subtype", "");
                        string kidT = kid.DeployRegistry("/T", "");
                        // A first kid that is an unnamed widget means the element is the terminal
                        // field and its kids are only its widgets. A widget that carries /T is
                        // itself a field, so the element is still descended into.
                        if (kidSubtype == "/Widget")
                        {
                            if (kidT.Length == 0)
                            {
                                isField = false;
                            }
                        }
                    }
                    else
                    {
                        // A first kid that is not a dictionary makes the element terminal, so it
                        // becomes a field instead of being descended into.
                        isField = false;
                    }
                }

                if (isField)
                {
                    AddFields(kids, activeWrapper);
                }
                else
                {
                    var ff = CreateField(element, false);
                    activeWrapper.AddUnique(ff);
                }
            }
        }

        /// <summary>
        /// Turns a dotted /T on a detached node into a chain of new parent dictionaries, each
        /// holding one name segment and a one-element /Kids. It returns the topmost dictionary. For
        /// "a.b.c", the node's /T becomes "c", its parent is "b", and the returned root is "a".
        /// </summary>
        internal static PdfCosDictionary BuildParentChain(PdfCosDictionary addressPosition)
        {
            // Split always returns at least one element, so a missing or undotted /T yields one
            // segment, no new parents, and the node itself is returned.
            string[] ts = addressPosition.DeployRegistry("/T", "").Split(new[] { '.' });
            var nRoot = addressPosition;
            addressPosition[PdfNames.T] = new PdfCosString(ts[ts.Length - 1]);
            // Segments are consumed right to left, so each new parent wraps the chain built so far
            // and nRoot ends as the leftmost name.
            for (int i = ts.Length - 2; i >= 0; i--)
            {
                var parent = new PdfCosDictionaryContainer();
                parent[PdfNames.T] = new PdfCosString(ts[i]);
                nRoot[PdfNames.Parent] = parent;
                var kids = new PdfCosArray();
                kids.Add(nRoot);
                parent[PdfNames.Kids] = kids;
                nRoot = parent;
            }

            return nRoot;
        }

        /// <summary>
        /// Creates the PdfField subclass that matches the node's /FT and /Ff, passing the boolean
        /// through to the constructor unchanged.
        /// </summary>
        internal static PdfField CreateField(PdfCosDictionary addressPosition, bool activeWrapper)
        {

            string name = addressPosition.DeployRegistry("/T", "");
            string ft = addressPosition.DeployRegistry("/FT", "");
            int ff = addressPosition.PublishAction("/Ff", 0);	// field flags

            PdfFieldType type = GetFieldType(ft, ff);

            // If the node's own type is unknown, for example a bare widget under a field, the type
            // is taken from the immediate parent only. In that case the name is also replaced by
            // the parent's /T, even when that /T is empty.
            if (type == PdfFieldType.Unknown)
            {
                if (addressPosition[PdfNames.Parent] != null)
                {
                    PdfCosDictionary parent = addressPosition[PdfNames.Parent] as PdfCosDictionary;
                    if (parent != null)
                    {
                        name = parent.DeployRegistry("/T", "");
                        string ftParent = parent.DeployRegistry("/FT", "");

                        ff = parent.PublishAction("/Ff", 0);	// field flags
                        type = GetFieldType(ftParent, ff);
                    }
                }
            }

            // An empty name, whether from the node or from its parent, is replaced by a fresh GUID
            // string, so each call produces a different name.
            if (name == "")
            {
                Guid guid = Guid.NewGuid();
                name = guid.ToString();
            }

            PdfField field = null;

            switch (type)
            {
                case PdfFieldType.TextBox:
                    field = new PdfTextBoxField(name, addressPosition, activeWrapper);
                    break;
                case PdfFieldType.PushButton:
                    field = new PdfPushButtonField(name, addressPosition, activeWrapper);
                    break;
                case PdfFieldType.CheckBox:
                    field = new PdfCheckBoxField(name, addressPosition, activeWrapper);
                    break;
                case PdfFieldType.RadioButton:
                    field = new PdfRadioButtonField(name, addressPosition, activeWrapper);
                    break;
                case PdfFieldType.ComboBox:
                    field = new PdfComboBoxField(name, addressPosition, activeWrapper);
                    break;
                case PdfFieldType.ListBox:
                    field = new PdfListBoxField(name, addressPosition, activeWrapper);
                    break;
                case PdfFieldType.Signature:
                    field = new PdfSignatureField(name, addressPosition, activeWrapper);
                    break;
                // An unknown type gets a plain PdfField that holds only the name and not the
                // dictionary.
                case PdfFieldType.Unknown:
                    field = new PdfField(name);
                    break;
            }

            return field;
        }

        /// <summary>
        /// Maps /FT plus the /Ff flag bits to a field kind. 1 &lt;&lt; 16 is the pushbutton flag, 1
        /// &lt;&lt; 15 the radio flag and 1 &lt;&lt; 17 the combo flag, matching PDF field flag
        /// bits 17, 16 and 18. The tests exclude one another, so at most one assignment fires.
        /// </summary>
        private static PdfFieldType GetFieldType(string addressPosition, int activeWrapper)
        {
            PdfFieldType result = PdfFieldType.Unknown;

            if (addressPosition == "/Tx")
            {
                result = PdfFieldType.TextBox;
            }

            if (addressPosition == "/Btn" && (activeWrapper & (1 << 16)) == (1 << 16))
            {
                result = PdfFieldType.PushButton;
            }

            // The pushbutton bit takes precedence over the radio bit. For example, /Btn with /Ff
            // 98304 (both bits set) gives PushButton, 32768 gives RadioButton, and 0 gives
            // CheckBox.
            if (addressPosition == "/Btn" && (activeWrapper & (1 << 16)) != (1 << 16) && (activeWrapper & (1 << 15)) != (1 << 15))
            {
                result = PdfFieldType.CheckBox;
            }

            if (addressPosition == "/Btn" && (activeWrapper & (1 << 16)) != (1 << 16) && (activeWrapper & (1 << 15)) == (1 << 15))
            {
                result = PdfFieldType.RadioButton;
            }

            if (addressPosition == "/Ch" && (activeWrapper & (1 << 17)) == (1 << 17))
            {
                result = PdfFieldType.ComboBox;
            }

            // Any /Ch without the combo bit is a list box. An /FT outside /Tx, /Btn, /Ch and /Sig
            // stays Unknown.
            if (addressPosition == "/Ch" && (activeWrapper & (1 << 17)) != (1 << 17))
            {
                result = PdfFieldType.ListBox;
            }

            if (addressPosition == "/Sig")
            {
                result = PdfFieldType.Signature;
            }

            return result;
        }

        /// <summary>
        /// changes standard fonts to True Type fonts that support needed languages
        /// </summary>
        internal static PdfFont SubstituteFont(PdfFont addressPosition, string activeWrapper, Dictionary<string, object> activeSyncObject)
        {
            // The incoming font is returned unchanged for empty text, category 0, and any category
            // other than 1 to 4 that the switch does not list.
            PdfFont result = addressPosition;
            if (!string.IsNullOrEmpty(activeWrapper))
            {
                // Each substitute is cached in the caller's dictionary under a "Font:" key, so
                // repeated calls with the same cache share one font object. A cache hit returns
                // the stored object as it is, without setting Size from the current font.
                int type = PackageStream.AllocatePath(activeWrapper);
                switch (type)
                {
                    case 0:
                        break;
                    case 1:
                        PdfStandardFont standardFont = addressPosition as PdfStandardFont;
                        if (standardFont != null)
                        {
                            // Faces not listed below, such as Symbol, also fall back to the Arial
                            // hint.
                            var typeFaceHint = "Arial";
                            var faceType = standardFont.FontFace;
                            switch (faceType)
                            {
                                case PdfStandardFontFace.Helvetica:
                                    typeFaceHint = "Arial";
                                    break;
                                case PdfStandardFontFace.Courier:
                                    typeFaceHint = "Courier New";
                                    break;
                                case PdfStandardFontFace.TimesRoman:
                                    typeFaceHint = "Times New Roman";
                                    break;
                            }

                            if (activeSyncObject.ContainsKey("Font:" + typeFaceHint))
                            {
                                result = activeSyncObject["Font:" + typeFaceHint] as PdfTrueTypeFont;
                                break;
                            }

                            // If no font stream is found for the hint, the break leaves the
                            // original standard font in place.
                            Stream openTypeFaceStream = OtfParser.SortGroup(typeFaceHint, 0);
                            if (openTypeFaceStream == null)
                            {
                                break;
                            }
                            // The new TrueType font takes the original's Size, then is stored
                            // under the hint's key for later calls.
                            result = new PdfTrueTypeFont(openTypeFaceStream, 0, 10, true, true, null);
                            result.Size = addressPosition.Size;
                            openTypeFaceStream = null;
                            activeSyncObject["Font:" + typeFaceHint] = result;
                        }

                        else
                        {
                            // For a TrueType font, only a simple one is converted, via
                            // ToCompositeFont, and the cache key is its OrderSolution value. A
                            // composite TrueType font, or a font of any other class, is returned
                            // unchanged.
                            PdfTrueTypeFont openTypeFont = addressPosition as PdfTrueTypeFont;
                            if (openTypeFont == null) break;
                            if (openTypeFont.IsSimple == false) break;

                            if (activeSyncObject.ContainsKey("Font:" + openTypeFont.OrderSolution))
                            {
                                result = activeSyncObject["Font:" + openTypeFont.OrderSolution] as PdfTrueTypeFont;
                                break;
                            }
                            result = openTypeFont.ToCompositeFont();
                            activeSyncObject["Font:" + openTypeFont.OrderSolution] = result;
                        }
                        break;
                    case 3:
                        // Categories 2, 3 and 4 share one pattern: a font whose SplitDockingPane
                        // is an OutlineLayout is kept, otherwise a TreeNodeSerializer built from a
                        // MenuItemInfo member is created once per cache and reused.
                        if (addressPosition.SplitDockingPane != null && addressPosition.SplitDockingPane is OutlineLayout)
                        {
                            result = addressPosition;
                            break;
                        }

                        if (activeSyncObject.ContainsKey("Font:SinoTypeSongLight"))
                        {
                            result = activeSyncObject["Font:SinoTypeSongLight"] as TreeNodeSerializer;
                            break;
                        }
                        result = new TreeNodeSerializer(MenuItemInfo.managerID, addressPosition.Size);
                        activeSyncObject["Font:SinoTypeSongLight"] = result;
                        break;
                    case 4:
                        if (addressPosition.SplitDockingPane != null && addressPosition.SplitDockingPane is OutlineLayout)
                        {
                            result = addressPosition;
                            break;
                        }

                        if (activeSyncObject.ContainsKey("Font:KozMinProVIRegular"))
                        {
                            result = activeSyncObject["Font:KozMinProVIRegular"] as TreeNodeSerializer;
                            break;
                        }
                        result = new TreeNodeSerializer(MenuItemInfo.windowCache, addressPosition.Size);
                        activeSyncObject["Font:KozMinProVIRegular"] = result;
                        break;
                    case 2:
                        if (addressPosition.SplitDockingPane != null && addressPosition.SplitDockingPane is OutlineLayout)
                        {
                            result = addressPosition;
                            break;
                        }

                        if (activeSyncObject.ContainsKey("Font:HanyangSystemsGothicMedium"))
                        {
                            result = activeSyncObject["Font:HanyangSystemsGothicMedium"] as TreeNodeSerializer;
                        }
                        else
                        {
                            result = new TreeNodeSerializer(MenuItemInfo.sessionLength, addressPosition.Size);
                            activeSyncObject["Font:HanyangSystemsGothicMedium"] = result;
                        }
                        break;
                }
            }
            return result;
        }

        /// <summary>
        /// returns defined dictionary normal form
        /// </summary>
        internal static PdfCosStream GetNormalAppearance(PdfAnnotation addressPosition, PdfCosDictionary activeWrapper)
        {
            PdfCosStream result = null;

            PdfCosDictionary ap = activeWrapper[PdfNames.AP] as PdfCosDictionary;
            if (ap == null)
            {
                if (addressPosition != null)
                {
                    addressPosition.UpdateAppearance();
                    ap = activeWrapper[PdfNames.AP] as PdfCosDictionary;
                }
            }

            if (ap != null)
            {
                PdfCosDictionary n = ap[PdfNames.N] as PdfCosDictionary;
                string asAp = activeWrapper.GetKeyValueAsString(PdfNames.AS, "");
                // A non-empty /AS selects a sub-entry of /N by state name, as with a check box's
                // on and off states. Without /AS, /N itself must be the stream.
                if (asAp != "" && n != null)
                {
                    n = n[asAp] as PdfCosDictionary;
                }

                result = n as PdfCosStream;
            }

            if (result != null)
            {
                // The chosen stream is marked as a form XObject, because RemovePlugin paints it
                // with the Do operator.
                result[PdfNames.Subtype] = PdfNames.Form;
            }
            return result;
        }

        /// <summary>
        /// Appends drawing code to the end of the given content stream so the widget's normal
        /// appearance is painted at its /Rect, then registers that appearance in the page's XObject
        /// resources. When the flag is set, a text field with no value and no /MK background or
        /// border colour is skipped, since it would draw nothing visible.
        /// </summary>
        internal static void RemovePlugin(PdfAnnotation addressPosition, PdfCosDictionary activeWrapper, Stream activeSyncObject, bool previousValues)
        {
            if (previousValues)
            {
                string fieldType = "";
                bool fromParent = false;
                // The field type comes from the widget's own /FT, or else from its direct parent.
                // fromParent records the second case, so the value can also be looked up on the
                // parent.
                if (activeWrapper[PdfNames.FT] != null)
                {
                    fieldType = activeWrapper.GetKeyValueAsString(PdfNames.FT, "");
                }
                else
                {
                    PdfCosDictionary parent = activeWrapper[PdfNames.Parent] as PdfCosDictionary;
                    if (parent != null)
                    {
                        fieldType = parent.GetKeyValueAsString(PdfNames.FT, "");
                        fromParent = true;
                    }
                }
                if (fieldType == "/Tx")
                {
                    string strvv = "";
                    if (activeWrapper[PdfNames.V] != null)
                    {
                        strvv = activeWrapper.GetKeyValueAsString(PdfNames.V, "");
                        if (strvv == "" & fromParent)
                        {
                            strvv = (activeWrapper[PdfNames.Parent] as PdfCosDictionary).GetKeyValueAsString(PdfNames.V, "");
                        }
                    }
                    else if (fromParent)	//choice value by parent
                    {
                        strvv = (activeWrapper[PdfNames.Parent] as PdfCosDictionary).GetKeyValueAsString(PdfNames.V, "");
                    }

                    if (strvv == "")
                    {
                        PdfCosDictionary mk = activeWrapper[PdfNames.MK] as PdfCosDictionary;
                        if (mk == null)
                        {
                            return;
                        }
                        PdfCosArray bg = mk[PdfNames.BG] as PdfCosArray;
                        PdfCosArray bc = mk[PdfNames.BC] as PdfCosArray;
                        if (bg == null && bc == null)	//no borders
                        {
                            return;
                        }
                    }
                }
            }

            PdfCosArray rect = activeWrapper[PdfNames.Rect] as PdfCosArray;
            // Without exactly four coordinates there is no placement, so nothing is written.
            if (rect == null || rect.Length != 4)
            {
                return;
            }

            double x1 = rect.GetElementAsNumber(0);
            double y1 = rect.GetElementAsNumber(1);
            double x2 = rect.GetElementAsNumber(2);
            double y2 = rect.GetElementAsNumber(3);

            // The corners may come in either order, so the rectangle is normalised. For example,
            // [300 250 100 200] gives minX 100, minY 200, width 200 and height 50.
            double minX = Math.Min(x1, x2);
            double minY = Math.Min(y1, y2);
            double width = Math.Abs(x2 - x1);
            double height = Math.Abs(y2 - y1);

            PdfCosStream n = GetNormalAppearance(addressPosition, activeWrapper);

            // A zero-width or zero-height rectangle, or a missing appearance, writes nothing.
            if (n != null && width > 0 && height > 0)
            {
                PdfCosDictionary p = activeWrapper[PdfNames.P] as PdfCosDictionary;
                // A widget without /P has no page resources to register the form in, so nothing is
                // written for it.
                if (p == null)
                {
                    return;
                }
                PdfCosDictionary nRes = p[PdfNames.Resources] as PdfCosDictionary;
                // The page has no /Resources of its own, so the page tree's /Parent chain is
                // searched for inherited resources. When an ancestor has them, the XObject is
                // registered in that shared dictionary; when none does, a new dictionary is
                // created on the page.
                if (nRes == null)
                {
                    PdfCosDictionary kp = p;
                    PdfCosDictionary res = kp[PdfNames.Resources] as PdfCosDictionary;
                    while (res == null)
                    {
                        kp = kp[PdfNames.Parent] as PdfCosDictionary;
                        if (kp == null)
                        {
                            break;
                        }
                        res = kp[PdfNames.Resources] as PdfCosDictionary;
                    }
                    if (res == null)
                    {
                        nRes = new PdfCosDictionary();
                        p[PdfNames.Resources] = nRes;
                    }
                    else
                    {
                        nRes = res;
                    }
                }
                PdfCosDictionary nXObj = nRes[PdfNames.XObject] as PdfCosDictionary;
                if (nXObj == null)
                {
                    nXObj = new PdfCosDictionary();
                    nRes[PdfNames.XObject] = nXObj;
                }

                double[] nmat = null;
                PdfMatrix nmatrx = new PdfMatrix();
                PdfCosArray nCosmat = n[PdfNames.Matrix] as PdfCosArray;
                if (nCosmat != null)
                {
                    // A /Matrix shorter than six numbers is padded with zeros and written back, so
                    // the six indexes read below always exist.
                    nmat = nCosmat.UnregisterDirectory();
                    if (nmat.Length < 6)
                    {
                        double[] nnn = new double[6];
                        Array.Copy(nmat, nnn, nmat.Length);
                        nmat = nnn;
                        n[PdfNames.Matrix] = new PdfCosArray(nmat);
                    }
                    nmatrx = new PdfMatrix(nmat[0], nmat[1], nmat[2], nmat[3], nmat[4], nmat[5]);
                }

                PdfCosArray bBox = n[PdfNames.BBox] as PdfCosArray;
                if (bBox == null)
                {
                    // A missing /BBox gets a default unit box, which is also stored on the stream.
                    bBox = new PdfCosArray(new double[] { 0, 0, 1, 1 });
                    n[PdfNames.BBox] = bBox;
                }
                double[] bbox = bBox.UnregisterDirectory();

                // The box is mapped through the form matrix first, because the scale must fit the
                // box as it appears after that matrix.
                bbox = nmatrx.TransformRectangle(bbox[0], bbox[1], bbox[2], bbox[3]);

                // The scale maps the box onto the rectangle, and a zero-size box gives a scale of
                // 0 instead of a division by zero. For example, rect [100 200 300 250] with box [0
                // 0 100 25] gives scales 2 and 2 and offsets 100 and 200.
                double mx0 = bbox[2] == bbox[0] ? 0d : width / (bbox[2] - bbox[0]);
                double my0 = bbox[3] == bbox[1] ? 0d : height / (bbox[3] - bbox[1]);
                double mx = minX - bbox[0] * mx0;
                double my = minY - bbox[1] * my0;

                // Seeking to the end makes the new operators append after whatever the stream
                // already holds.
                long cp = activeSyncObject.Seek(0, SeekOrigin.End);

                // The q/Q pair keeps the cm scaling from leaking into any content written after
                // this call.
                BookmarkHelper.WriteText(activeSyncObject, "q ");
                BookmarkHelper.WriteNumbers(activeSyncObject, new[] { mx0, 0, 0, my0, mx, my });
                BookmarkHelper.WriteText(activeSyncObject, " cm ");

                // Picks the first free name of the form /An1, /An2 and so on, so earlier
                // appearances registered in the same resources are not overwritten.
                int nmID = 1;
                string nm = "/An" + nmID.ToString();
                while (nXObj[nm] != null)
                {
                    nmID++;
                    nm = "/An" + nmID.ToString();
                }

                BookmarkHelper.WriteText(activeSyncObject, nm + " Do Q\n");
                // The name is registered only after the Do operator has been written, and it
                // refers to the same stream object the page content now paints.
                nXObj[nm] = n;
            }
        }
    }
}

/*
 * Exposes a PDF document's interactive form dictionary (the catalog's AcroForm entry) and keeps a
 * field collection in step with its Fields tree. Field values can be moved in and out as FDF, XFDF
 * or plain XML. The constructor finds or creates the dictionary. LoadFields rebuilds the
 * collection from the Fields array, ties each widget to the page whose Annots array holds it, and
 * walks the tree with UncheckTreeNode. AddOrMergeField and RemoveFromHierarchy edit the
 * Fields/Kids tree, imports look fields up by full name, and exports walk the tree recursively.
 * Flattening works per page or per widget, and flattening every field replaces the dictionary with
 * an empty one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Xml;
using Mivoza.Pdf.LogicalStructure;
using Mivoza.Pdf.NETStandard;

using Mivoza.Pdf.NetStandard;
namespace Mivoza.Pdf.Forms
{
    /// <summary>
    /// Acrobat form for current document.
    /// </summary>
    public class PdfForm
    {
        /// <summary>
        /// Internal state exposed through StateFlag and StateData; within this class it is only
        /// initialised and passed through the property accessors.
        /// </summary>
        private bool stateFlag = false;
        private Dictionary<string, object> stateData;
        /// <summary>
        /// Starts null, but the constructor always assigns a fresh options object and the setter
        /// rejects null, so after construction the getter never returns null.
        /// </summary>
        private PdfFormFillOptions formFillOptions = null;

        /// <summary>
        /// CreateEmptyAcroForm and the internal CosDictionary setter replace this reference, so a
        /// reference to the old dictionary obtained earlier no longer points at the catalog's form.
        /// </summary>
        private PdfCosDictionary acroFormDictionary;

        private PdfFixedDocument fixedDocument;
        /// <summary>
        /// Flat collection that LoadFields rebuilds from the Fields tree; other members index it
        /// both by position and by full field name.
        /// </summary>
        private PdfFieldCollection formFields;
        private PdfCalculatedFieldCollection calculatedFields;

        /// <summary>
        /// Does not load fields; LoadFields must run before Fields reflects the document. The
        /// catalog is changed here when it has no AcroForm dictionary.
        /// </summary>
        internal PdfForm(PdfFixedDocument document, PdfCosDictionary catalogDictionary)
        {
            fixedDocument = document;

            acroFormDictionary = catalogDictionary[PdfNames.AcroForm] as PdfCosDictionary;

            // A missing entry, or one that is not a dictionary, gets a new dictionary with an
            // empty Fields array written into the catalog. Later code can then rely on
            // acroFormDictionary and its Fields array existing.
            if (acroFormDictionary == null)
            {
                acroFormDictionary = new PdfCosDictionaryContainer();

                var fieldsArray = new PdfCosArray();
                acroFormDictionary[PdfNames.Fields] = fieldsArray;

                catalogDictionary[PdfNames.AcroForm] = acroFormDictionary;
            }

            formFields = new PdfFieldCollection(this);
            calculatedFields = new PdfCalculatedFieldCollection(this);

            stateData = new Dictionary<string, object>();
            formFillOptions = new PdfFormFillOptions();
        }

        internal bool StateFlag
        {
            get
            {
                return stateFlag;
            }
            set
            {
                stateFlag = value;
            }
        }

        internal Dictionary<string, object> StateData
        {
            get
            {
                return stateData;
            }
            set
            {
                stateData = value;
            }
        }

        /// <summary>
        /// Options to be used while filling form field.
        /// </summary>
        public PdfFormFillOptions FormFillOptions
        {
            get
            {
                return formFillOptions;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("FormFillOptions");
                }

                formFillOptions = value;
            }
        }

        /// <summary>
        /// Gets current document AcroForm dictionary. For advanced users only. Use it carefully.
        /// </summary>
        public PdfCosDictionary CosDictionary
        {
            get
            {
                return acroFormDictionary;
            }
            internal set
            {
                acroFormDictionary = value;
            }
        }

        internal PdfFixedDocument Document
        {
            get
            {
                return fixedDocument;
            }
        }

        /// <summary>
        /// The collection of form fields.
        /// </summary>
        public PdfFieldCollection Fields
        {
            get
            {
                return formFields;
            }
        }

        /// <summary>
        /// The collection of calculated form fields.
        /// </summary>
        public PdfCalculatedFieldCollection CalculatedFields
        {
            get
            {
                return calculatedFields;
            }
        }

        /// <summary>
        /// Gets or sets the NeedAppearances setting.
        /// </summary>
        public bool NeedAppearances
        {
            get
            {
                // A missing key reads as false. The setter always writes an explicit boolean
                // entry, even for false.
                return acroFormDictionary.GetKeyValueAsBool(PdfNames.NeedAppearances, false);
            }
            set
            {
                acroFormDictionary[PdfNames.NeedAppearances] = new PdfCosBoolean(value);
            }
        }

        /// <summary>
        /// If a field with this full name already exists, only the widgets of newField are moved
        /// over and newField's own dictionary never enters the tree. Otherwise the nodes of
        /// newField.HierarchyChain, root first, are matched against the tree level by level using
        /// their /T names.
        /// </summary>
        internal void AddOrMergeField(PdfField newField, string fieldName)
        {
            PdfField field;
            int i;
            if (formFields[fieldName] != null)
            {
                field = formFields[fieldName];
                // Both fields split their widget dictionaries before widgets are moved, so the
                // moved entries are widget objects of their own rather than merged field/widget
                // dictionaries.
                field.SplitWidgetDictionary();
                newField.SplitWidgetDictionary();

                for (i = 0; i < newField.Widgets.Count; i++)
                {
                    // The widget's link to newField is cleared before it is added to the existing
                    // field's Widgets.
                    newField.Widgets[i].Field = null;
                    field.Widgets.Add(newField.Widgets[i]);
                }
                return;
            }

            PdfCosDictionary currentNode = null;
            PdfCosArray arrayTraverse = acroFormDictionary[PdfNames.Fields] as PdfCosArray;
            var nodesStack = newField.HierarchyChain;
            // Nothing happens when the chain's root dictionary is already an entry of the
            // top-level Fields array.
            if (arrayTraverse.IndexOf(nodesStack[0]) == -1)
            {
                for (i = 0; i < nodesStack.Count; i++)
                {
                    bool isCreateNode = false;
                    // /T defaults to an empty string here and in the search below, so two unnamed
                    // nodes compare as equal.
                    string tNodeName = nodesStack[i].DeployRegistry("/T", "");
                    // Linear search of the current level; the first node with the same /T wins.
                    for (int k = 0; k < arrayTraverse.Length; k++)
                    {
                        var screen = arrayTraverse[k] as PdfCosDictionary;
                        if (screen.DeployRegistry("/T", "") == tNodeName)
                        {
                            isCreateNode = true;
                            currentNode = screen;
                            // Descends one level. arrayTraverse becomes the matched node's Kids,
                            // which is null when that node has none.
                            arrayTraverse = currentNode[PdfNames.Kids] as PdfCosArray;
                            break;
                        }
                    }
                    if (isCreateNode)
                    {
                        // Every node in the chain matched, so the terminal field already exists
                        // under this name. The widget dictionaries in the new node's Kids are
                        // appended to the existing node's Kids and re-parented to it. Example:
                        // chain [a, b] when a.b exists adds the new b's widgets to the existing
                        // a.b.
                        if (i + 1 == nodesStack.Count)
                        {
                            PdfCosDictionary kidsT = ContextResolver.SplitWidget(currentNode);
                            PdfCosDictionary F = ContextResolver.SplitWidget(nodesStack[i]);
                            PdfCosArray kidsV = currentNode[PdfNames.Kids] as PdfCosArray;
                            PdfCosArray widgetsV = nodesStack[i][PdfNames.Kids] as PdfCosArray;
                            for (int m = 0; m < widgetsV.Length; m++)
                            {
                                var widget = widgetsV[m] as PdfCosDictionary;
                                kidsV.Add(widget);
                                widget[PdfNames.Parent] = currentNode;
                            }
                        }
                        else
                        {
                            // An intermediate node matched but has no Kids array, so there is no
                            // level to continue in and the method returns without adding anything.
                            if (arrayTraverse == null)
                            {
                                return;
                            }
                        }
                    }
                    else
                    {
                        // At the first unmatched node, that node is attached under the last
                        // matched node, or at top level with no Parent. It is attached together
                        // with its own descendants, and the walk ends. Example: chain [a, b, c]
                        // with a present but not a.b appends b (still holding c) to a's Kids with
                        // Parent a.
                        if (currentNode != null)
                        {
                            nodesStack[i][PdfNames.Parent] = currentNode;
                        }
                        else
                        {
                            nodesStack[i][PdfNames.Parent] = null;
                        }
                        arrayTraverse.Add(nodesStack[i]);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Detaches the field's dictionary from its parent's Kids and climbs upward while each
        /// parent is left with an empty Kids array, so empty intermediate nodes go too. Example:
        /// for a.b.c where b holds only c and a holds b and d, c is removed from b, then b from a.
        /// The walk stops because a still holds d.
        /// </summary>
        internal void RemoveFromHierarchy(PdfField field)
        {
            PdfCosDictionary currentNode = field.FieldDictionary;
            PdfCosDictionary parentNode = currentNode[PdfNames.Parent] as PdfCosDictionary;
            while (parentNode != null)
            {
                PdfCosArray kidsArray = parentNode[PdfNames.Kids] as PdfCosArray;
                // LoadFields sets the AcroForm dictionary as Parent of top-level fields, and that
                // dictionary normally has no Kids array. The loop therefore breaks here with
                // currentNode still set, and the top-level node is removed from Fields below.
                if (kidsArray == null)
                {
                    break;
                }

                currentNode[PdfNames.Parent] = null;
                kidsArray.Remove(currentNode);
                if (kidsArray.Length > 0)
                {
                    // A non-empty Kids array means the removal ended inside the tree, so
                    // currentNode is cleared and the top-level Fields array is left untouched.
                    currentNode = null;
                    break;
                }

                currentNode = parentNode;
                parentNode = currentNode[PdfNames.Parent] as PdfCosDictionary;
            }

            // Reached when the climb ran out of parents or hit a parent without Kids. currentNode
            // is then the topmost emptied node.
            if (currentNode != null)
            {
                (CosDictionary[PdfNames.Fields] as PdfCosArray).Remove(currentNode);
            }
        }

        /// <summary>
        /// The early return only applies when CosDictionary was set to null, because the
        /// constructor always supplies a dictionary.
        /// </summary>
        internal void LoadFields()
        {
            if (acroFormDictionary == null)
            {
                return;
            }

            formFields.Clear();

            PdfCosDictionary fieldDictionary;
            PdfCosArray fields = acroFormDictionary[PdfNames.Fields] as PdfCosArray;

            for (int i = 0; fields != null && i < fields.Length; i++)
            {
                fieldDictionary = fields[i] as PdfCosDictionary;
                // Top-level entries without a Parent get the AcroForm dictionary as Parent and
                // EditXmlFile false before the field objects are built from them.
                if (fieldDictionary != null && fieldDictionary[PdfNames.Parent] == null)
                {
                    fieldDictionary[PdfNames.Parent] = acroFormDictionary;
                    fieldDictionary.EditXmlFile = false;
                }
            }

            if (fields != null)
            {
                ContextResolver.AddFields(fields, formFields);
            }

            // Assigns pages. For each widget, pages are searched in order, and a page's Annots may
            // be a direct array or an indirect reference resolved through the reader. The cost
            // grows with widgets times pages times annotations.
            for (int i = 0; i < formFields.Count; i++)
            {
                PdfField field = formFields[i];
                field.Form = this;
                for (int j = 0; j < field.Widgets.Count; j++)
                {
                    int pageIdx = -1;
                    for (int k = 0; k < fixedDocument.Pages.Count; k++)
                    {
                        PdfCosDictionary pageDictionary = fixedDocument.Pages[k].ContentStreamContainer;
                        PdfCosArray annots = pageDictionary[PdfNames.Annots] as PdfCosArray;
                        if (annots == null)
                        {
                            var annotsRef = pageDictionary[PdfNames.Annots] as PdfCosIndirectReference;
                            if (annotsRef != null)
                            {
                                annots = fixedDocument.DisableMenuItem.Reader.DeployRegistry(annotsRef, fixedDocument.DisableMenuItem.Reader.DisableMenuItem, true, "") as PdfCosArray;
                            }
                        }
                        if (annots != null)
                        {
                            // A widget matches when its annotation dictionary is in the array
                            // itself. For a PdfCosDictionaryContainer, it also matches when an
                            // indirect reference in the array has an ObjectNumber equal to its
                            // RemoveTextFile.
                            if (annots.IndexOf(field.Widgets[j].AnnotationDictionary) != -1)
                            {
                                pageIdx = k;
                            }
                            else
                            {
                                var widgetDictionary = field.Widgets[j].AnnotationDictionary as PdfCosDictionaryContainer;
                                if (widgetDictionary != null)
                                {
                                    PdfCosIndirectReference indRef = null;
                                    for (int u = 0; u < annots.Length; u++)
                                    {
                                        indRef = annots[u] as PdfCosIndirectReference;
                                        if (indRef != null)
                                        {
                                            if (indRef.ObjectNumber == widgetDictionary.RemoveTextFile)
                                            {
                                                pageIdx = k;
                                            }
                                        }
                                    }
                                }
                            }

                            // The first page that matches wins. A widget found on no page keeps
                            // its Page unchanged and adds its field to no page.
                            if (pageIdx != -1)
                            {
                                break;
                            }
                        }

                    }
                    if (pageIdx >= 0)
                    {
                        // AddUnique keeps a field with several widgets on the same page listed
                        // once in that page's Fields.
                        fixedDocument.Pages[pageIdx].Fields.AddUnique(field);
                        field.Widgets[j].Page = fixedDocument.Pages[pageIdx];
                    }
                }
            }

            fields = acroFormDictionary[PdfNames.Fields] as PdfCosArray;

            // The visited map stops UncheckTreeNode from processing a dictionary twice when it is
            // reachable along more than one path.
            var navigatedDictionaries = new Dictionary<PdfCosDictionary, bool>();

            // A new random marker is drawn on each load, and the same value is passed to every
            // DisconnectPciture call in this walk.
            var rnd = new Random();
            if (fields != null)
            {
                UncheckTreeNode(fields, false, navigatedDictionaries, rnd.Next());
            }
        }

        /// <summary>
        /// Besides clearing the collection, this replaces the catalog's AcroForm entry with a new
        /// dictionary holding an empty Fields array. The old field dictionaries are then no longer
        /// reachable through the form.
        /// </summary>
        internal void CreateEmptyAcroForm()
        {
            formFields.Clear();

            acroFormDictionary = new PdfCosDictionaryContainer();
            acroFormDictionary[PdfNames.Fields] = new PdfCosArray();
            fixedDocument.DisableMenuItem.Catalog[PdfNames.AcroForm] = acroFormDictionary;
        }

        /// <summary>
        /// Depth-first walk that sets EditXmlFile to state on each dictionary, recurses into Kids,
        /// and calls DisconnectPciture on the AP dictionary and its N entry. Entries that are not
        /// dictionaries are skipped. Of the AP entries, only N is touched.
        /// </summary>
        internal void UncheckTreeNode(PdfCosArray array, bool state, Dictionary<PdfCosDictionary, bool> visitedDictionaries, int marker)
        {
            for (int i = 0; i < array.Length; i++)
            {
                var dictionary = array[i] as PdfCosDictionary;
                if (dictionary != null)
                {
                    // Each dictionary is processed once per walk, even when reached through
                    // several arrays.
                    if (!visitedDictionaries.ContainsKey(dictionary))
                    {
                        dictionary.EditXmlFile = state;
                        visitedDictionaries[dictionary] = true;

                        var kidsArray = dictionary[PdfNames.Kids] as PdfCosArray;
                        if (kidsArray != null)
                        {
                            UncheckTreeNode(kidsArray, state, visitedDictionaries, marker);
                        }

                        var apDictionary = dictionary[PdfNames.AP] as PdfCosDictionary;
                        if (apDictionary != null)
                        {
                            apDictionary.DisconnectPciture(state, marker);

                            var nDictionary = apDictionary[PdfNames.N] as PdfCosDictionary;
                            if (nDictionary != null)
                            {
                                nDictionary.EditXmlFile = state;
                                nDictionary.DisconnectPciture(state, marker);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Imports form fields data.
        /// </summary>
        public void ImportData(string fileName, PdfFormDataFormat dataFormat)
        {
            FileStream stream = null;

            try
            {
                // The file is opened read-only with shared reads. The finally block closes it
                // whether or not the import throws, and any exception still reaches the caller.
                stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read);
                ImportData(stream, dataFormat);
            }
            catch
            {
                throw;
            }
            finally
            {
                if (stream != null)
                {
                    stream.Close();
                }
            }
        }

        /// <summary>
        /// Imports form fields data.
        /// </summary>
        public void ImportData(Stream stream, PdfFormDataFormat dataFormat)
        {
            // Separate checks per format. A format other than the three listed imports nothing and
            // raises no error.
            if (dataFormat == PdfFormDataFormat.FDF)
            {
                var fdf = AssistantDesigner.DeployDatabase(stream);
                ImportFields(fdf);
            }

            if (dataFormat == PdfFormDataFormat.XFDF)
            {
                var xfdf = PaneInvoker.EnableBookmark(stream);
                ImportFields(xfdf);
            }

            if (dataFormat == PdfFormDataFormat.XML)
            {
                ImportXmlData(stream);
            }
        }

        /// <summary>
        /// Each FDF entry is matched by its OpenMemory name against the collection's full names.
        /// Unknown names are skipped.
        /// </summary>
        internal void ImportFields(AssistantDesigner fdfDocument)
        {
            for (int i = 0; i < fdfDocument.DeleteBuilder.Count; i++)
            {
                CommandHelper descriptor = fdfDocument.DeleteBuilder[i];
                PdfField field = formFields[descriptor.OpenMemory];
                if (field != null)
                {
                    try
                    {
                        // An exception from one field's import is discarded, so one bad value does
                        // not stop the remaining fields.
                        field.ImportFdfData(descriptor);
                    }
                    catch
                    {
                        // ignore exception
                    }
                }
            }
        }

        internal void ImportFields(PaneInvoker xfdfDocument)
        {
            // A null entry collection imports nothing. Otherwise each entry is looked up by its
            // DeleteBuilder name, and failures are discarded one field at a time, as in the FDF
            // overload.
            var fieldCollection = xfdfDocument.SortGroup;
            if (fieldCollection != null)
            {
                for (int i = 0; i < fieldCollection.Count; i++)
                {
                    PdfField field = formFields[fieldCollection[i].DeleteBuilder];
                    if (field != null)
                    {
                        try
                        {
                            field.ImportXfdfData(fieldCollection[i]);
                        }
                        catch
                        {
                            // ignore exception
                        }
                    }
                }
            }
        }

        private void ImportXmlData(Stream stream)
        {
            XmlDocument xmlDocument = new XmlDocument();
            xmlDocument.Load(stream);

            // The whole stream is parsed before the root is checked. Any root element not named
            // "fields" is rejected with ArgumentException.
            if (xmlDocument.Root.Name.Value != "fields")
            {
                throw new ArgumentException("The XML form data stream is not valid");
            }

            ImportXmlNodes(xmlDocument.Root.ChildNodes);
        }

        /// <summary>
        /// Recursive. Each node's value is its Content, unless it has child elements named "value",
        /// in which case their contents form a list. For a list node the path starts with the
        /// node's own name; otherwise it holds only ancestor names, and the node's name enters
        /// paths when its children are visited.
        /// </summary>
        private void ImportXmlNodes(List<XmlNode> nodes)
        {
            // An ancestor carrying xfdf:original contributes that attribute instead of its element
            // name, matching what ExportXmlField writes for names that start with a digit.
            XmlName xmlName = new XmlName("xfdf:original");
            for (int i = 0; i < nodes.Count; i++)
            {
                bool isArray = false;
                string fieldValue = nodes[i].Content;
                string[] fieldValues = new string[1] { fieldValue };
                if (nodes[i].ChildNodes.Count > 0)
                {
                    var values = new List<string>();
                    for (int j = 0; j < nodes[i].ChildNodes.Count; j++)
                    {
                        if (nodes[i].ChildNodes[j].Name.LocalName == "value")
                        {
                            values.Add(nodes[i].ChildNodes[j].Content);
                        }
                    }

                    // Children that exist but none of which are named "value" leave the node as a
                    // single value from Content.
                    if (values.Count > 0)
                    {
                        fieldValues = values.ToArray();
                        isArray = true;
                    }
                }

                XmlNode currentNode = nodes[i].ParentNode;
                string fieldPath = isArray ? nodes[i].Name.LocalName : "";
                // The climb stops at the first ancestor named "fields", and names are prepended
                // with "." separators. Example:
                // <fields><a><list><value>1</value><value>2</value></list></a></fields> gives the
                // path "a.list" and the values ["1", "2"].
                while (currentNode.Name.Value != "fields")
                {
                    if (fieldPath.Length > 0)
                    {
                        fieldPath = "." + fieldPath;
                    }
                    if (currentNode.Attributes.ContainsKey(xmlName))
                    {
                        fieldPath = currentNode.Attributes[xmlName] + fieldPath;
                    }
                    else
                    {
                        fieldPath = currentNode.Name.Value + fieldPath;
                    }
                    currentNode = currentNode.ParentNode;
                }

                PdfField field = formFields[fieldPath];
                if (field != null)
                {
                    try
                    {
                        field.ImportXmlValues(fieldValues);
                    }
                    catch
                    {
                        // ignore exception
                    }
                }

                // List nodes are not descended into, because their value children were already
                // used. All other nodes recurse, so nested groups are read at every depth.
                if (nodes[i].ChildNodes != null && !isArray)
                {
                    ImportXmlNodes(nodes[i].ChildNodes);
                }
            }
        }

        /// <summary>
        /// Exports form fields data.
        /// </summary>
        public void ExportData(string fileName, PdfFormDataFormat format, string pdfFileName)
        {
            FileStream stream = null;
            try
            {
                // FileMode.Create truncates an existing file. The finally block closes the stream
                // even when writing fails.
                stream = new FileStream(fileName, FileMode.Create, FileAccess.Write, FileShare.None);

                ExportData(stream, format, pdfFileName);
            }
            catch
            {
                throw;
            }
            finally
            {
                if (stream != null)
                {
                    stream.Close();
                }
            }
        }

        /// <summary>
        /// Exports form fields data.
        /// </summary>
        public void ExportData(Stream stream, PdfFormDataFormat format, string pdfFileName)
        {
            // Separate checks per format. An unrecognised format writes nothing to the stream.
            if (format == PdfFormDataFormat.FDF)
            {
                ExportFdfData(stream, pdfFileName);
            }

            if (format == PdfFormDataFormat.XFDF)
            {
                ExportXfdfData(stream, pdfFileName);
            }

            if (format == PdfFormDataFormat.XML)
            {
                ExportXmlData(stream);
            }
        }

        /// <summary>
        /// Writes the FDF header, then an object 1 holding an FDF dictionary with /F (the given
        /// file name), /ID and /Fields. Then writes a trailer whose Root refers to object 1. The
        /// object number 1 given to FreeSolution and DetachPlugin matches the "1 0 R" written in
        /// the trailer.
        /// </summary>
        private void ExportFdfData(Stream stream, string pdfFileName)
        {
            ConditionInvoker dbOut = new ConditionInvoker(PdfVersion.LatestPdfVersion, stream, new XmlFile(), false);
            dbOut.RemovePlugin = new long[2];

            Mivoza.Pdf.NETStandard.BookmarkHelper.WriteText(stream, "%FDF-1.2\n");

            PdfCosDictionaryContainer outputStreamDictionary = new PdfCosDictionaryContainer();
            long outputStreamDictionaryInd = outputStreamDictionary.FreeSolution(dbOut, 1);

            PdfCosDictionary fdfDictionary = new PdfCosDictionary();
            fdfDictionary[PdfNames.F] = new PdfCosString(pdfFileName);

            PdfCosArray idArray = new PdfCosArray();
            // The document ID is used for both entries of the ID array.
            StubQueue pdfIdString = new StubQueue(BuilderAttribute.ToHexString(fixedDocument.ID));
            idArray.Add(pdfIdString);
            idArray.Add(pdfIdString);
            fdfDictionary[PdfNames.ID] = idArray;

            var xfaArray = new PdfCosArray();
            fdfDictionary[PdfNames.Fields] = xfaArray;

            // The exported /Fields mirrors the AcroForm tree from its top-level entries downward.
            PdfCosArray fieldsArray = acroFormDictionary[PdfNames.Fields] as PdfCosArray;
            if (fieldsArray != null)
            {
                for (int i = 0; i < fieldsArray.Length; i++)
                {
                    PdfCosDictionary fieldDictionary = fieldsArray[i] as PdfCosDictionary;
                    ExportFdfField(xfaArray, fieldDictionary);
                }
            }
            outputStreamDictionary[PdfNames.FDF] = fdfDictionary;
            outputStreamDictionary.DetachPlugin(dbOut, 1);

            Mivoza.Pdf.NETStandard.BookmarkHelper.WriteText(stream, "trailer\n<</Root 1 0 R>>\n");
            stream.Flush();
        }

        /// <summary>
        /// Only nodes with a /T entry are exported, so unnamed nodes and everything below them are
        /// left out. The /T entry and, when present, /V are carried over; other keys such as
        /// appearance data are not.
        /// </summary>
        private void ExportFdfField(PdfCosArray fdfFieldsArray, PdfCosDictionary fieldDictionary)
        {
            PdfCosObject TName = fieldDictionary[PdfNames.T];
            if (TName != null)
            {
                PdfCosDictionary fdfFieldDictionary = new PdfCosDictionary();
                fdfFieldDictionary[PdfNames.T] = TName;

                PdfCosArray kidsArray = fieldDictionary[PdfNames.Kids] as PdfCosArray;
                if (kidsArray != null)
                {
                    PdfCosArray fdfKidsArray = new PdfCosArray();
                    fdfFieldDictionary[PdfNames.Kids] = fdfKidsArray;

                    for (int i = 0; i < kidsArray.Length; i++)
                    {
                        PdfCosDictionary kidDictionary = kidsArray[i] as PdfCosDictionary;
                        ExportFdfField(fdfKidsArray, kidDictionary);
                    }
                }

                if (fieldDictionary[PdfNames.V] != null)
                {
                    fdfFieldDictionary[PdfNames.V] = fieldDictionary[PdfNames.V];
                }

                fdfFieldsArray.Add(fdfFieldDictionary);
            }
        }

        /// <summary>
        /// Writes an xfdf root with an f element holding href, an ids element and a fields element,
        /// then one field element per exported node.
        /// </summary>
        private void ExportXfdfData(Stream stream, string pdfFileName)
        {
            System.Xml.XmlWriterSettings settings = new System.Xml.XmlWriterSettings();
            settings.Encoding = Encoding.UTF8;
            var xfdfXmlWriter = System.Xml.XmlWriter.Create(stream, settings);

            xfdfXmlWriter.WriteStartDocument();
            xfdfXmlWriter.WriteStartElement("", "xfdf", "http://ns.adobe.com/xfdf/");
            xfdfXmlWriter.WriteAttributeString("xmlns", "http://ns.adobe.com/xfdf/");

            xfdfXmlWriter.WriteStartElement("f");
            xfdfXmlWriter.WriteAttributeString("href", pdfFileName);
            xfdfXmlWriter.WriteEndElement();

            xfdfXmlWriter.WriteStartElement("ids");
            string ID = BuilderAttribute.ToHexString(fixedDocument.ID);
            // The first and last characters of the ToHexString result are removed. A 6-character
            // result keeps its middle 4, and the same string is used for both original and
            // modified.
            ID = ID.Substring(1, ID.Length - 2);
            xfdfXmlWriter.WriteAttributeString("original", ID);
            xfdfXmlWriter.WriteAttributeString("modified", ID);
            xfdfXmlWriter.WriteEndElement();

            xfdfXmlWriter.WriteStartElement("fields");

            PdfCosArray fields = CosDictionary[PdfNames.Fields] as PdfCosArray;
            if (fields != null)
            {
                for (int i = 0; i < fields.Length; i++)
                {
                    PdfCosDictionary field = fields[i] as PdfCosDictionary;
                    ExportXfdfField(xfdfXmlWriter, field);
                }
            }

            xfdfXmlWriter.WriteEndElement();

            xfdfXmlWriter.WriteEndElement();

            // The writer is flushed but not closed, so the caller's stream stays open.
            xfdfXmlWriter.Flush();
        }

        /// <summary>
        /// A node is written when it has a /T name or a Kids array. An unnamed parent therefore
        /// yields a field element with an empty name attribute, while an unnamed node without Kids
        /// is dropped. Child fields are written before this node's values.
        /// </summary>
        private void ExportXfdfField(System.Xml.XmlWriter writer, PdfCosDictionary fieldDictionary)
        {
            string TName = fieldDictionary.DeployRegistry("/T", "");
            string V = fieldDictionary.DeployRegistry("/V", "");
            PdfCosArray VArray = fieldDictionary[PdfNames.V] as PdfCosArray;
            PdfCosArray kidsArray = fieldDictionary[PdfNames.Kids] as PdfCosArray;
            if (TName != "" || kidsArray != null)
            {
                writer.WriteStartElement("field");
                writer.WriteAttributeString("name", TName);

                if (kidsArray != null)
                {
                    for (int i = 0; i < kidsArray.Length; i++)
                    {
                        PdfCosDictionary kidDictionary = kidsArray[i] as PdfCosDictionary;
                        ExportXfdfField(writer, kidDictionary);
                    }
                }

                // An array /V gives one value element per item, using each item's ToString. A
                // non-array /V is written only when its string form is not empty.
                if (VArray != null)
                {
                    for (int i = 0; i < VArray.Length; i++)
                    {
                        writer.WriteStartElement("value");
                        writer.WriteString(VArray[i].ToString());
                        writer.WriteEndElement();
                    }
                }
                else if (V != "")
                {
                    writer.WriteStartElement("value");
                    // A value starting with "/" is a name. The slash is dropped and the rest is
                    // passed through EditorInfo.UnescapeName before it is written.
                    if (V.StartsWith("/"))
                    {
                        V = V.Substring(1);
                        V = EditorInfo.UnescapeName(V);
                    }
                    writer.WriteString(V);
                    writer.WriteEndElement();
                }

                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Produces a "fields" root with one element per named top-level node; nested fields become
        /// nested elements. The writer is flushed but not closed.
        /// </summary>
        private void ExportXmlData(Stream stream)
        {
            System.Xml.XmlWriterSettings settings = new System.Xml.XmlWriterSettings();
            settings.Encoding = Encoding.UTF8;
            var xmlWriter = System.Xml.XmlWriter.Create(stream, settings);

            xmlWriter.WriteStartDocument();

            xmlWriter.WriteStartElement("fields");

            PdfCosArray fields = CosDictionary[PdfNames.Fields] as PdfCosArray;
            if (fields != null)
            {
                for (int i = 0; i < fields.Length; i++)
                {
                    PdfCosDictionary field = fields[i] as PdfCosDictionary;
                    ExportXmlField(xmlWriter, field);
                }
            }

            xmlWriter.WriteEndElement();

            xmlWriter.Flush();
        }

        /// <summary>
        /// Only named nodes are written; an unnamed node is skipped with all of its kids. Array
        /// values become value child elements, which ImportXmlNodes reads back as a list. A single
        /// value is written as the element's own text, without a value wrapper.
        /// </summary>
        private void ExportXmlField(System.Xml.XmlWriter writer, PdfCosDictionary fieldDictionary)
        {
            string TName = fieldDictionary.DeployRegistry("/T", "");
            string V = fieldDictionary.DeployRegistry("/V", "");
            PdfCosArray VArray = fieldDictionary[PdfNames.V] as PdfCosArray;
            PdfCosArray kidsArray = fieldDictionary[PdfNames.Kids] as PdfCosArray;
            if (TName != "")
            {
                // XML element names cannot start with a digit, so such a field is written as an
                // element named "field". Its real name goes in an xfdf:original attribute.
                // Example: a field "1st" becomes <field xfdf:original="1st">.
                if (Char.IsDigit(TName[0]))
                {
                    writer.WriteStartElement("field");
                    writer.WriteAttributeString("xfdf", "original", "http://ns.adobe.com/xfdf/", TName);
                }
                else
                {
                    writer.WriteStartElement(TName);
                }

                if (kidsArray != null)
                {
                    for (int i = 0; i < kidsArray.Length; i++)
                    {
                        PdfCosDictionary kidDictionary = kidsArray[i] as PdfCosDictionary;
                        ExportXmlField(writer, kidDictionary);
                    }
                }

                if (VArray != null)
                {
                    for (int i = 0; i < VArray.Length; i++)
                    {
                        writer.WriteStartElement("value");
                        writer.WriteString(VArray[i].ToString());
                        writer.WriteEndElement();
                    }
                }
                else if (V != "")
                {
                    // A value starting with "/" loses the slash and is passed through
                    // EditorInfo.UnescapeName, as in the XFDF export.
                    if (V.StartsWith("/"))
                    {
                        V = V.Substring(1);
                        V = EditorInfo.UnescapeName(V);
                    }
                    writer.WriteString(V);
                }

                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Flatten all form fields.
        /// </summary>
        public void FlattenFields()
        {
            // Every page's FlattenWidgets is called with false. Then the AcroForm is replaced with
            // an empty one and the field collection is cleared, so the form has no fields
            // afterwards.
            bool dictionary = false;
            for (int i = 0; i < fixedDocument.Pages.Count; i++)
            {
                fixedDocument.Pages[i].FlattenWidgets(dictionary);
            }
            CreateEmptyAcroForm();
        }

        /// <summary>
        /// Flattens certain form field.
        /// </summary>
        public void FlattenField(PdfField field)
        {
            // Same as the two-argument overload with no structure element.
            FlattenField(field, null);
        }

        /// <summary>
        /// Flattens certain form field and places the values under the specified structure element.
        /// </summary>
        public void FlattenField(PdfField field, PdfStructureElement structureElement)
        {
            // Widgets are flattened from last to first, which keeps the remaining indices valid if
            // Flatten removes a widget from field.Widgets.
            for (int i = field.Widgets.Count - 1; i >= 0; i--)
            {
                field.Widgets[i].Flatten(structureElement);
            }
        }
    }
}

/*
 * Wraps a form field's COS dictionary and exposes its name, value, /Ff flag bits, widgets and
 * JavaScript additional actions. Assigning FieldDictionary builds the dotted full name from the /T
 * entries along the /Parent chain and loads the /AA actions. ReadOnly, Required and Export each
 * read and rewrite the shared /Ff number through Flags. LoadWidgets creates one widget per widget
 * dictionary, and the widget class depends on Type, so Type must be set first. The FDF, XFDF and
 * XML import methods all go through the public flag and Value setters.
 */
using System;
using Mivoza.Pdf.Core.Cos;
using System.Collections.Generic;
using Mivoza.Pdf.Actions;
using Mivoza.Pdf.NETStandard;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Annotations;

namespace Mivoza.Pdf.Forms
{
    /// <summary>
    /// Encapsulates PDF form field.
    /// </summary>
    public partial class PdfField
    {
        /// <summary>
        /// This is the dictionary for this field, and it can be the field and its widget merged
        /// into one. CosDictionary, Flags and all the value accessors read and write it.
        /// </summary>
        private PdfCosDictionary fieldDictionary;
        /// <summary>
        /// The Name setter rebuilds this from ContextResolver.BuildParentChain after /T changes.
        /// </summary>
        private PdfCosDictionary resolvedDictionary;

        /// <summary>
        /// Specifies whether the field is updating its value based on other fields values.
        /// </summary>
        protected bool updateInProgress;

        private PdfForm form;
        private PdfFieldWidgetCollection widgets;
        private PdfFieldType fieldType;

        /// <summary>
        /// Holds the full dotted name. It is set by the constructor, by the Name setter or by the
        /// name derived in the FieldDictionary setter.
        /// </summary>
        protected string name;

        protected object value;

        protected object defaultValue;

        /// <summary>
        /// These are cached wrappers of the /AA entries /K, /F, /V and /C. LoadAdditionalActions
        /// fills them, and the property setters write them back.
        /// </summary>
        private PdfJavaScriptAction keyPressAction;
        private PdfJavaScriptAction formatAction;
        private PdfJavaScriptAction validateAction;
        private PdfJavaScriptAction calculateAction;

        internal PdfField(string name)
        {
            this.name = name;
            widgets = new PdfFieldWidgetCollection(this);
            fieldType = PdfFieldType.Unknown;
            // The dictionary is assigned directly rather than through FieldDictionary, so the
            // constructor derives no name from it and loads no actions.
            fieldDictionary = new PdfCosDictionaryContainer();
        }

        internal PdfCosDictionary FieldDictionary
        {
            get
            {
                return fieldDictionary;
            }

            set
            {
                fieldDictionary = value;
                string fieldDictionaryName = "";

                // Walks up from the field itself and prepends each /T. Example: a field "name"
                // under a parent "address" under a root with no /T gives "address.name".
                PdfCosDictionary parentDictionary = fieldDictionary;
                bool firstPass = true;
                while (true)
                {
                    // Only the field's own /T may be empty. An empty /T on an ancestor ends the
                    // walk.
                    string parentDictionaryName = parentDictionary.DeployRegistry("/T", "");
                    //partial names can not be empty, root may be empty doesnt matter.
                    if (parentDictionaryName == "" && !firstPass)
                    {
                        break;
                    }

                    if (fieldDictionaryName != "")
                    {
                        fieldDictionaryName = parentDictionaryName + "." + fieldDictionaryName;
                    }
                    else
                    {
                        fieldDictionaryName = parentDictionaryName;
                    }

                    PdfCosDictionary newParentDictionary = parentDictionary[PdfNames.Parent] as PdfCosDictionary;

                    firstPass = false;

                    // The walk stops when there is no /Parent or when a dictionary is its own
                    // parent.
                    if (newParentDictionary == null || newParentDictionary == parentDictionary)
                    {
                        break;
                    }

                    parentDictionary = newParentDictionary;
                }

                name = fieldDictionaryName;
                // Only the actions present in /AA are loaded. Cached actions whose keys are absent
                // keep their earlier values.
                LoadAdditionalActions();
            }
        }

        internal PdfCosDictionary ResolvedDictionary
        {
            get
            {
                return resolvedDictionary;
            }

            set
            {
                resolvedDictionary = value;
            }
        }

        /// <summary>
        /// Lists the dictionaries from the top ancestor down to the field. The walk stops below the
        /// first ancestor that holds a /Fields array. Example: for F under P under such a
        /// dictionary, the list is [P, F].
        /// </summary>
        internal List<PdfCosDictionary> HierarchyChain
        {
            get
            {
                List<PdfCosDictionary> hierarchyChain = new List<PdfCosDictionary>();

                hierarchyChain.Add(fieldDictionary);

                PdfCosDictionary currParent = fieldDictionary;
                while (true)
                {
                    PdfCosDictionary newParent = currParent[PdfNames.Parent] as PdfCosDictionary;
                    if (newParent == null)
                    {
                        break;
                    }

                    currParent = newParent;

                    if (currParent[PdfNames.Fields] is PdfCosArray)
                    {
                        break;
                    }

                    // Each ancestor is inserted at the front, so the list is ordered top-down.
                    hierarchyChain.Insert(0, currParent);
                }

                return hierarchyChain;
            }
        }

        /// <summary>
        /// Stores the /Ff bit field that backs ReadOnly (bit value 1), Required (2) and Export (4,
        /// inverted). The getter goes through PublishAction with "/Ff" and 0.
        /// </summary>
        internal int Flags
        {
            get
            {
                return fieldDictionary.PublishAction("/Ff", 0);
            }

            set
            {
                fieldDictionary[PdfNames.Ff] = new PdfCosNumber(value);
            }
        }

        /// <summary>
        /// Specifies whether the field is updating its value based on other fields values.
        /// </summary>
        internal bool UpdateInProgress
        {
            get
            {
                return updateInProgress;
            }

            set
            {
                updateInProgress = value;
            }
        }

        /// <summary>
        /// Gets the underlying PdfCosDictionary for the field.
        /// </summary>
        public PdfCosDictionary CosDictionary
        {
            get
            {
                return fieldDictionary;
            }
        }

        /// <summary>
        /// Gets the form associated with this field.
        /// </summary>
        public PdfForm Form
        {
            get
            {
                return form;
            }

            internal set
            {
                form = value;
            }
        }

        /// <summary>
        /// Gets the collection of field widgets.
        /// </summary>
        public PdfFieldWidgetCollection Widgets
        {
            get
            {
                return widgets;
            }
        }

        /// <summary>
        /// Gets the type of the field.
        /// </summary>
        public PdfFieldType Type
        {
            get
            {
                return fieldType;
            }
            internal set
            {
                fieldType = value;
            }
        }

        /// <summary>
        /// Gets or sets the field name.
        /// </summary>
        public string Name
        {
            get
            {
                return name;
            }

            set
            {
                // Throws for an empty name or an empty dotted segment before anything in the form
                // changes.
                ValidateName(value);

                if (Form != null)
                {
                    // If the form already has a field under the new name, this field is detached
                    // from the form's list and from every page's list before being merged back.
                    if (Form.Fields[value] != null)
                    {
                        Form.Fields.RemoveEntry(this);

                        for (int i = 0; i < Form.Document.Pages.Count; ++i)
                        {
                            Form.Document.Pages[i].Fields.RemoveEntry(this);
                        }
                    }

                    Form.RemoveFromHierarchy(this);
                }

                // /T receives the whole value as given, dots included, and the parent chain is
                // then rebuilt from the updated dictionary.
                fieldDictionary[PdfNames.T] = new PdfCosString(value);
                resolvedDictionary = ContextResolver.BuildParentChain(fieldDictionary);

                if (Form != null)
                {
                    Form.AddOrMergeField(this, value);
                }

                // The cached name changes last, so the form calls above still see the old name.
                name = value;
            }
        }

        /// <summary>
        /// Gets or sets the field value.
        /// </summary>
        public object Value
        {
            get
            {
                return GetFieldValue();
            }
            set
            {
                SetFieldValue(value);
            }
        }

        /// <summary>
        /// Gets or sets the field default value.
        /// </summary>
        public object DefaultValue
        {
            get
            {
                return GetFieldDefaultValue();
            }
            set
            {
                SetFieldDefaultValue(value);
            }
        }

        /// <summary>
        /// Gets or sets the field alternate name.
        /// </summary>
        public virtual string AlternateName
        {
            get
            {
                return fieldDictionary.DeployRegistry("/TU", null);
            }

            set
            {
                // The string comparison is by value, so assigning the current name leaves the
                // dictionary untouched. Assigning null removes /TU.
                if (value != AlternateName)
                {
                    if (value != null)
                    {
                        fieldDictionary[PdfNames.TU] = new PdfCosString(value);
                    }
                    else
                    {
                        fieldDictionary[PdfNames.TU] = null;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the field mapping name.
        /// </summary>
        public string MappingName
        {
            get
            {
                return fieldDictionary.DeployRegistry("/TM", null);
            }

            set
            {
                // Works like AlternateName but on the /TM entry.
                if (value != MappingName)
                {
                    if (value != null)
                    {
                        fieldDictionary[PdfNames.TM] = new PdfCosString(value);
                    }
                    else
                    {
                        fieldDictionary[PdfNames.TM] = null;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the field "read-only" flag.
        /// </summary>
        public bool ReadOnly
        {
            get
            {
                // Bit 1 of /Ff. Example: with Flags 5, ReadOnly is true.
                return (Flags & 1) == 1;
            }
            set
            {
                int flags = Flags;

                if (value)
                {
                    flags |= 1;
                }
                else
                {
                    flags &= ~1;
                }

                Flags = flags;
            }
        }

        /// <summary>
        /// Gets or sets the field required flag.
        /// </summary>
        public bool Required
        {
            get
            {
                // Bit 2 of /Ff. Example: with Flags 5, Required is false.
                return (Flags & 2) == 2;
            }
            set
            {
                int flags = Flags;

                if (value)
                {
                    flags |= 2;
                }
                else
                {
                    flags &= ~2;
                }

                Flags = flags;
            }
        }

        /// <summary>
        /// Gets or sets the field export flag.
        /// </summary>
        public bool Export
        {
            get
            {
                // Export is the inverse of bit 4. Example: Flags 5 has bit 4 set, so Export is
                // false, and setting Export to true clears that bit.
                return !((Flags & 4) == 4);
            }
            set
            {
                int flags = Flags;

                if (value)
                {
                    flags &= ~4;
                }
                else
                {
                    flags |= 4;
                }

                Flags = flags;
            }
        }

        /// <summary>
        /// Gets or sets the key press action for the field.
        /// </summary>
        public PdfJavaScriptAction KeyPressAction
        {
            get
            {
                return keyPressAction;
            }
            set
            {
                keyPressAction = value;
                // The action is mirrored into /AA under /K, and a null value removes that key. The
                // format, validate and calculate setters do the same under /F, /V and /C.
                SetAdditionalAction("/K", keyPressAction);
            }
        }

        /// <summary>
        /// Gets or sets the format action for the field.
        /// </summary>
        public PdfJavaScriptAction FormatAction
        {
            get
            {
                return formatAction;
            }
            set
            {
                formatAction = value;
                SetAdditionalAction("/F", formatAction);
            }
        }

        /// <summary>
        /// Gets or sets the validate action for the field.
        /// </summary>
        public PdfJavaScriptAction ValidateAction
        {
            get
            {
                return validateAction;
            }
            set
            {
                validateAction = value;
                SetAdditionalAction("/V", validateAction);
            }
        }

        /// <summary>
        /// Gets or sets the calculate action for the field.
        /// </summary>
        public PdfJavaScriptAction CalculateAction
        {
            get
            {
                return calculateAction;
            }
            set
            {
                calculateAction = value;
                SetAdditionalAction("/C", calculateAction);
            }
        }

        /// <summary>
        /// Returns value of the field.
        /// </summary>
        protected virtual object GetFieldValue()
        {
            return fieldDictionary.DeployRegistry("/V", "");
        }

        /// <summary>
        /// Sets value of the field. This member is overriden.
        /// </summary>
        /// <param name="value">Value to set.</param>
        protected virtual void SetFieldValue(object value)
        {
            // The != compares object references, so an equal string held in a different instance
            // still rewrites /V. A null value is stored as an empty string.
            object currValue = Value;
            if (value != currValue)
            {
                string strValue = value != null ? value.ToString() : "";
                fieldDictionary[PdfNames.V] = new PdfCosString(strValue);
            }
        }

        /// <summary>
        /// Returns field default value. This member is overridden.
        /// </summary>
        protected virtual object GetFieldDefaultValue()
        {
            return fieldDictionary.DeployRegistry("/DV", "");
        }

        /// <summary>
        /// Sets field default value. This member is overriden.
        /// </summary>
        /// <param name="value">Value to set.</param>
        protected virtual void SetFieldDefaultValue(object value)
        {
            // Uses the same reference comparison and null handling as SetFieldValue, but on /DV.
            object currValue = DefaultValue;
            if (value != currValue)
            {
                string strValue = value != null ? value.ToString() : "";
                fieldDictionary[PdfNames.DV] = new PdfCosString(strValue);
            }
        }

        /// <summary>
        /// This member is overriden. Creates appearance for the field.
        /// </summary>
        protected internal virtual void CreateAppearance() { }

        internal void SplitWidgetDictionary()
        {
            // Only a field merged with its widget is split. Widgets must hold at least one entry,
            // because widgets[0] is read unconditionally.
            if (fieldDictionary.DeployRegistry("/Subtype", "") == "/Widget")
            {
                int annotIndex = -1;

                if (widgets[0].Page != null)
                {
                    if (widgets[0].Page.Annotations != null)
                    {
                        // The widget's position is taken before the split so the page's /Annots
                        // array can be repointed at the same index.
                        annotIndex = widgets[0].Page.Annotations.IndexOf(widgets[0]);
                    }
                }

                PdfCosDictionary newDict = ContextResolver.SplitWidget(fieldDictionary);
                if (newDict != null)
                {
                    widgets[0].AnnotationDictionary = newDict;

                    if (annotIndex != -1)
                    {
                        PdfCosArray annots = widgets[0].Page.ContentStreamContainer[PdfNames.Annots] as PdfCosArray;
                        // Without this step the page's annotation array would keep referring to
                        // the old merged dictionary rather than the new widget dictionary.
                        annots[annotIndex] = newDict;
                    }
                }
            }
        }

        internal void ValidateName(string name)
        {
            // Example: "a.b" passes, while "", "a..b", ".a" and "a. .b" throw.
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name", "Name cannot be null or empty.");
            }

            string[] fieldNames = name.Split(new char[] { '.' });

            foreach (string fieldName in fieldNames)
            {
                if (fieldName.Trim() == "")
                {
                    throw new ArgumentException("Invalid field name \"" + name + "\". Empty string is not allowed between dots (.)", "name");
                }
            }
        }

        internal void LoadWidgets()
        {
            // A merged field yields exactly one widget, built from its own dictionary. Otherwise
            // each dictionary in /Kids becomes a widget, other kid entries are skipped, and with
            // no /Kids no widgets are added.
            if (fieldDictionary.DeployRegistry("/Subtype", "") == "/Widget")
            {
                PdfFieldWidget widget = CreateWidget(fieldDictionary);
                widgets.Add(widget);
            }
            else
            {
                PdfCosArray kidsArray = fieldDictionary[PdfNames.Kids] as PdfCosArray;

                if (kidsArray != null)
                {
                    for (int i = 0; i < kidsArray.Length; ++i)
                    {
                        PdfCosDictionary kidDictionary = kidsArray[i] as PdfCosDictionary;
                        if (kidDictionary != null)
                        {
                            PdfFieldWidget widget = CreateWidget(kidDictionary);
                            widgets.Add(widget);
                        }
                    }
                }
            }
        }

        private PdfFieldWidget CreateWidget(PdfCosDictionary widgetDictionary)
        {
            PdfFieldWidget widget = null;

            // Any fieldType not matched by a case returns null.
            switch (fieldType)
            {
                case PdfFieldType.TextBox:
                    widget = new PdfTextBoxWidget(widgetDictionary);
                    break;
                case PdfFieldType.PushButton:
                    widget = new PdfPushButtonWidget(widgetDictionary);
                    break;
                case PdfFieldType.CheckBox:
                    widget = new PdfCheckBoxWidget(widgetDictionary);
                    break;
                case PdfFieldType.RadioButton:
                    widget = new PdfRadioButtonWidget(widgetDictionary);
                    break;
                case PdfFieldType.ComboBox:
                    widget = new PdfComboBoxWidget(widgetDictionary);
                    break;
                case PdfFieldType.ListBox:
                    widget = new PdfListBoxWidget(widgetDictionary);
                    break;
                case PdfFieldType.Signature:
                    widget = new PdfSignatureWidget(widgetDictionary);
                    break;
                case PdfFieldType.Unknown:
                    widget = new PdfFieldWidget(widgetDictionary);
                    break;
            }

            return widget;
        }

        private void LoadAdditionalActions()
        {
            PdfCosDictionary aaDictionary = FieldDictionary[PdfNames.AA] as PdfCosDictionary;

            if (aaDictionary != null)
            {
                PdfCosDictionary cDictionary = aaDictionary[PdfNames.C] as PdfCosDictionary;
                if (cDictionary != null)
                {
                    calculateAction = new PdfJavaScriptAction(cDictionary);
                }

                PdfCosDictionary fDictionary = aaDictionary[PdfNames.F] as PdfCosDictionary;
                if (fDictionary != null)
                {
                    formatAction = new PdfJavaScriptAction(fDictionary);
                }

                PdfCosDictionary vDictionary = aaDictionary[PdfNames.V] as PdfCosDictionary;
                if (vDictionary != null)
                {
                    validateAction = new PdfJavaScriptAction(vDictionary);
                }

                PdfCosDictionary kDictionary = aaDictionary[PdfNames.K] as PdfCosDictionary;
                if (kDictionary != null)
                {
                    keyPressAction = new PdfJavaScriptAction(kDictionary);
                }
            }
        }

        private void SetAdditionalAction(string key, PdfAction action)
        {
            PdfCosDictionary aaDictionary;

            // A null action removes the key, and /AA itself is removed once it is left empty.
            if (action != null)
            {
                aaDictionary = FieldDictionary[PdfNames.AA] as PdfCosDictionary;

                if (aaDictionary == null)
                {
                    aaDictionary = new PdfCosDictionary();
                    FieldDictionary[PdfNames.AA] = aaDictionary;
                }

                aaDictionary[key] = action.CosAction;
            }
            else
            {
                aaDictionary = FieldDictionary[PdfNames.AA] as PdfCosDictionary;
                if (aaDictionary != null)
                {
                    aaDictionary[key] = null;

                    if (aaDictionary.Count == 0)
                    {
                        FieldDictionary[PdfNames.AA] = null;
                    }
                }
            }
        }

        internal virtual void ImportFdfData(CommandHelper flagsSource)
        {
            // long.MaxValue marks a flag value as absent. When NavigateWindow is present, it sets
            // all three bits outright.
            if (flagsSource.NavigateWindow != long.MaxValue)
            {
                var intValue = flagsSource.NavigateWindow;
                ReadOnly = (intValue & 0x01) == 0x01;
                Required = (intValue & 0x02) == 0x02;
                Export = !((intValue & 0x04) == 0x04);
            }
            else
            {
                // UncheckTreeNode only turns bits on, and DisposeAddin only turns them off. Export
                // is inverted, so DisposeAddin with value 4 makes Export true and UncheckTreeNode
                // with 4 makes it false.
                if (flagsSource.UncheckTreeNode != long.MaxValue)
                {
                    var intValue = flagsSource.UncheckTreeNode;
                    // Each property assignment reads and rewrites /Ff separately, so the three
                    // updates run one after another.
                    ReadOnly = ReadOnly || (intValue & 0x01) == 0x01;
                    Required = Required || (intValue & 0x02) == 0x02;
                    Export = Export && !((intValue & 0x04) == 0x04);
                }

                if (flagsSource.DisposeAddin != long.MaxValue)
                {
                    var intValue = flagsSource.DisposeAddin;
                    ReadOnly = ReadOnly && !((intValue & 0x01) == 0x01);
                    Required = Required && !((intValue & 0x02) == 0x02);
                    Export = Export || (intValue & 0x04) == 0x04;
                }
            }
        }

        internal virtual void ImportXfdfData(MemoryScope argsList)
        {
            // The value passes through the Value setter, so a subclass's SetFieldValue override
            // decides how it is stored.
            Value = argsList.DisconnectOutline;
        }

        internal virtual void ImportXmlValues(string[] fieldDescriptorArg)
        {
            // Only the first element is used, and an empty array throws IndexOutOfRangeException.
            Value = fieldDescriptorArg[0];
        }
    }
}

/*
 * Builds and manages a check box form field whose checked state is held by its widgets. The public
 * constructor writes a new button field dictionary that is also a widget annotation, builds the
 * parent chain, and loads widgets from it. It then gives the first widget a Helvetica 10 font,
 * black text and 1 by 1 checked and unchecked appearances. The internal constructor wraps an
 * existing dictionary instead. Value reads and writes map between the widgets' checked flags and
 * their export values. FDF and XFDF imports lift ReadOnly only while the value is assigned.
 */
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.NETStandard;

namespace Mivoza.Pdf.Forms
{
    /// <summary>
    /// Represents a check box field. 
    /// </summary>
    public class PdfCheckBoxField : PdfField
    {
        /// <summary>
        /// Initializes a new instance of the PdfCheckBoxField class. 
        /// </summary>
        /// <param name="name">Name of the field.</param>
        public PdfCheckBoxField(string name)
            : base(name)
        {
            this.ValidateName(name);

            Type = PdfFieldType.CheckBox;

            // Under the PDF standard, a Btn field with no Ff flags is a check box rather than a
            // push button or radio button.
            this.FieldDictionary[PdfNames.FT] = PdfNames.Btn; // CheckBox
            this.FieldDictionary[PdfNames.Type] = PdfNames.Annot;
            this.FieldDictionary[PdfNames.Subtype] = PdfNames.Widget;
            this.FieldDictionary[PdfNames.H] = PdfNames.I;
            // AS and V both start at Off, so a new field is unchecked.
            this.FieldDictionary[PdfNames.AS] = PdfNames.Off;
            this.FieldDictionary[PdfNames.V] = PdfNames.Off;

            // A 1 by 1 rectangle at the origin; its size matches the 1 by 1 appearances set below.
            this.FieldDictionary[PdfNames.Rect] = new PdfCosArray(new double[] { 0, 0, 1, 1 });
            // Flag value 4 is the annotation Print bit, so the box is printed with the page.
            this.FieldDictionary[PdfNames.F] = new PdfCosNumber(4);

            this.FieldDictionary[PdfNames.T] = new PdfCosString(name);
            var bs1 = new PdfCosDictionary();
            // Border style S is solid, with a width of 1.
            bs1[PdfNames.S] = PdfNames.S;
            bs1[PdfNames.W] = new PdfCosNumber(1);
            this.FieldDictionary[PdfNames.BS] = bs1;

            var n2 = new PdfCosDictionary();
            // Yes is the on-state name in the normal appearance dictionary; its stream starts as
            // null.
            n2[PdfNames.Yes] = PdfCosNull.Instance;

            var ap = new PdfCosDictionary();
            ap[PdfNames.N] = n2;

            this.FieldDictionary[PdfNames.AP] = ap;

            // Must run after the dictionary is complete, since it is built from FieldDictionary.
            this.ResolvedDictionary = ContextResolver.BuildParentChain(this.FieldDictionary);

            // Needs ResolvedDictionary from the line above. The lines below assume this call
            // leaves at least one widget that is a PdfCheckBoxWidget.
            LoadWidgets();

            this.Widgets[0].Font = new PdfStandardFont(PdfStandardFontFace.Helvetica, 10);
            this.Widgets[0].TextColor = new PdfRgbColor(0, 0, 0);

            (this.Widgets[0] as PdfCheckBoxWidget).CheckedStateNormalAppearance = new Annotations.PdfAnnotationAppearance(1, 1);
            (this.Widgets[0] as PdfCheckBoxWidget).UncheckedStateNormalAppearance = new Annotations.PdfAnnotationAppearance(1, 1);
        }

        internal PdfCheckBoxField(string fieldName, PdfCosDictionary fieldDictionary, bool assignName)
            : base(fieldName)
        {
            Type = PdfFieldType.CheckBox;

            this.FieldDictionary = fieldDictionary;
            // When assignName is false, neither the name nor ResolvedDictionary is set here.
            if (assignName)
            {
                name = fieldName;
                this.ResolvedDictionary = ContextResolver.BuildParentChain(this.FieldDictionary);
            }

            LoadWidgets();
        }

        #region Properties

        /// <summary>
        /// Gets or sets a value indicating whether field is checked.
        /// </summary>
        public bool Checked
        {
            get
            {
                bool state = false;
                // The widget states are ORed, so one checked widget is enough; with no widgets the
                // result is false.
                for (int i = 0; i < this.Widgets.Count; i++)
                {
                    var widget = Widgets[i] as PdfCheckBoxWidget;
                    state = state || widget.Checked;
                }

                return state;
            }
            set
            {
                for (int i = 0; i < this.Widgets.Count; i++)
                {
                    (Widgets[i] as PdfCheckBoxWidget).Checked = value;
                }
            }
        }
        #endregion Properties

        #region Internal methods

        protected override object GetFieldValue()
        {
            // Returns the export value of the first checked widget, or an empty string when none
            // is checked.
            for (int i = 0; i < this.Widgets.Count; i++)
            {
                var widget = Widgets[i] as PdfCheckBoxWidget;
                if (widget.Checked)
                {
                    return widget.ExportValue;
                }
            }

            return "";
        }

        /// <summary>
        /// true checkBox is checked
        /// false checkBox is not checked
        /// string - find widget by export value and check it.
        /// </summary>
        /// <param name="value"></param>
        protected override void SetFieldValue(object value)
        {
            if (value == null)
            {
                this.Checked = false;
                return;
            }

            // Only an exact bool is treated as a flag; any other value, such as the number 5, is
            // matched as the string "5".
            if (value.GetType() == typeof(bool))
            {
                this.Checked = (bool)value;
                return;
            }

            string strValue = value.ToString();

            // Clearing every widget first leaves at most the first widget with a matching export
            // value checked. With no match, the field stays unchecked.
            this.Checked = false;

            for (int i = 0; i < this.Widgets.Count; i++)
            {
                var widget = Widgets[i] as PdfCheckBoxWidget;
                if (widget.ExportValue == strValue)
                {
                    widget.Checked = true;
                    return;
                }
            }
        }

        protected override void SetFieldDefaultValue(object value)
        {
            if (value != this.Value)
            {
                // The default is stored as a PDF name, and null becomes an empty name.
                string val = value != null ? value.ToString() : "";
                this.FieldDictionary[PdfNames.DV] = new PdfCosName(val);
            }
        }

        internal override void ImportFdfData(CommandHelper source)
        {
            bool read = ReadOnly;
            ReadOnly = false;
            if (source.RemovePlugin.Length > 0)
            {
                // A leading slash is dropped, so "/Yes" becomes "Yes" before it is assigned as the
                // value.
                int ind = source.RemovePlugin.StartsWith("/") ? 1 : 0;
                this.Value = source.RemovePlugin.Substring(ind);
            }

            ReadOnly = read;

            base.ImportFdfData(source);
        }

        internal override void ImportXfdfData(MemoryScope source)
        {
            bool read = ReadOnly;
            ReadOnly = false;
            Value = source.DisconnectOutline;
            ReadOnly = read;
        }
        #endregion Internal methods
    }
}

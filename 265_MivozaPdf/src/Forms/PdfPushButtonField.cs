/*
 * Creates a push button field, either new with a merged field-and-widget dictionary and a default
 * Helvetica 10 black font, or around an existing dictionary loaded from a document. The caption is
 * stored on the first widget, and the alternate name falls back to that caption when the stored
 * one is empty.
 */
using System;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Annotations;
using Mivoza.Pdf.NETStandard;

namespace Mivoza.Pdf.Forms
{
    /// <summary>
    /// Represents a push button field.
    /// </summary>
    public class PdfPushButtonField : PdfField
    {
        /// <summary>
        /// Creates a new instance of the PdfPushButtonField.
        /// </summary>
        /// <param name="name">The name of the field.</param>
        public PdfPushButtonField(string name)
            : base(name)
        {
            ValidateName(name);
            this.Type = PdfFieldType.PushButton;

            // Set attributes.
            this.FieldDictionary[PdfNames.FT] = PdfNames.Btn;
            // Sets Ff to exactly this single bit, so no other field flags are carried over.
            this.FieldDictionary[PdfNames.Ff] = new PdfCosNumber(1 << 16);
            this.FieldDictionary[PdfNames.Type] = PdfNames.Annot;
            this.FieldDictionary[PdfNames.Subtype] = PdfNames.Widget;
            this.FieldDictionary[PdfNames.H] = PdfNames.I;
            this.FieldDictionary[PdfNames.Rect] = new PdfCosArray(new double[] { 0.0, 0.0, 1.0, 1.0 });
            this.FieldDictionary[PdfNames.F] = new PdfCosNumber(4);
            this.FieldDictionary[PdfNames.T] = new PdfCosString(name);

            PdfCosDictionary bsDictionary = new PdfCosDictionary();
            bsDictionary[PdfNames.S] = PdfNames.S;
            bsDictionary[PdfNames.W] = new PdfCosNumber(1.0);
            this.FieldDictionary[PdfNames.BS] = bsDictionary;

            this.ResolvedDictionary = ContextResolver.BuildParentChain(this.FieldDictionary);

            base.LoadWidgets();

            // Relies on LoadWidgets having created at least one widget.
            this.Widgets[0].Font = new PdfStandardFont(PdfStandardFontFace.Helvetica, 10.0);
            this.Widgets[0].TextColor = new PdfRgbColor(0, 0, 0);
        }

        internal PdfPushButtonField(string fieldName, PdfCosDictionary fieldDictionary, bool assignName)
            : base(fieldName)
        {
            // This route skips ValidateName and sets no default font or color.
            this.Type = PdfFieldType.PushButton;

            this.FieldDictionary = fieldDictionary;
            if (assignName == true)
            {
                this.name = fieldName;
                this.ResolvedDictionary = ContextResolver.BuildParentChain(this.FieldDictionary);
            }

            base.LoadWidgets();
        }

        /// <summary>
        /// Gets or sets the text that is rendered inside the push button. This property only works when Type property is PushButton.
        /// </summary>
        public string Caption
        {
            get
            {
                // Widgets[0] must be a PdfPushButtonWidget; otherwise the cast yields null and the
                // access throws NullReferenceException.
                return (this.Widgets[0] as PdfPushButtonWidget).Caption;
            }

            set
            {
                (this.Widgets[0] as PdfPushButtonWidget).Caption = value;
            }
        }

        /// <summary>
        /// Gets or sets value of the alternate name property.
        /// </summary>
        public override string AlternateName
        {
            get
            {
                string alternateName = base.AlternateName;
                // Only an empty string triggers the caption fallback; a null from the base is
                // returned unchanged.
                if (alternateName == "")
                {
                    alternateName = this.Caption;
                }

                return alternateName;
            }
            set
            {
                base.AlternateName = value;
            }
        }
    }
}

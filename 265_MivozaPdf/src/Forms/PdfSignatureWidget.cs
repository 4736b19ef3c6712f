/*
 * Draws the visible face of a signature widget from the details of its field's signature.
 * UpdateAppearance sizes a new normal appearance to the widget rectangle, swapping its sides for
 * rotated widgets. It writes up to four text lines into a form XObject named /n2 and stacks that
 * over an empty one named /n0 inside a 100×100 form. It then scales that form to fill the
 * appearance, and does nothing while the field has no signature.
 */
using System;
using System.Globalization;
using Mivoza.Pdf.Annotations;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.NETStandard;

namespace Mivoza.Pdf.Forms
{
    /// <summary>
    /// Interactive form functionality in PDF files.
    /// </summary>
    public partial class PdfSignatureWidget : PdfFieldWidget
    {
        /// <summary>
        /// Initializes a new instance of the PdfSignatureWidget class.
        /// </summary>
        public PdfSignatureWidget()
        {
        }

        internal PdfSignatureWidget(PdfCosDictionary dictionary) : base(dictionary)
        {
        }

        internal PdfSignatureField SignatureField
        {
            get { return this.Field as PdfSignatureField; }
        }


        internal override void UpdateAppearance()
        {
            // Returning here leaves any existing NormalAppearance untouched;
            // PdfSignatureField.CreateAppearance clears it in that case instead.
            if (this.SignatureField.Signature == null)
            {
                return;
            }

            PdfStandardRectangle customRectangle = this.DisableComponent;
            int rot = this.Rotation;

            double width = customRectangle.Width;
            double height = customRectangle.Height;

            // For quarter turns the appearance width and height are swapped: a 200×50 rectangle at
            // rotation 90 gives a 50×200 appearance.
            switch (rot)
            {
                case 90:
                case 270:
                case -90:
                case -270:

                    double tempCustomValue = width;
                    width = height;

                    height = tempCustomValue;
                    break;
            }



            // The new appearance replaces the old one before the size check, so a zero-width or
            // zero-height widget ends with an empty appearance.
            this.NormalAppearance = new PdfAnnotationAppearance(width, height);

            if (width == 0 || height == 0)
            {
                return;
            }

            PdfCosArray matrix = this.DisposeActivity();
            this.appearance.ContentStreamContainer[PdfNames.Matrix] = matrix;

            PdfStandardFont titleFont = new PdfStandardFont(PdfStandardFontFace.Helvetica, 10);

            PdfBrush textBrush = new PdfBrush(this.TextColor != null ? this.TextColor : new PdfRgbColor(0, 0, 0));

            // Each label is empty when its source is null or empty. labelLocation carries
            // ContactInfo after "Digitally signed by", labelReason carries the Reason and
            // labelContactInfo carries the Location.
            string labelLocation = string.IsNullOrEmpty(this.SignatureField.Signature.ContactInfo) ? string.Empty : "Digitally signed by " + this.SignatureField.Signature.ContactInfo;
            string labelReason = string.IsNullOrEmpty(this.SignatureField.Signature.Reason) ? string.Empty : "Reason: " + this.SignatureField.Signature.Reason;
            string labelContactInfo = string.IsNullOrEmpty(this.SignatureField.Signature.Location) ? string.Empty : "Location: " + this.SignatureField.Signature.Location;
            string labelDate = string.Empty;
            PdfCosString signingTime = this.SignatureField.Signature.SortGroup[PdfNames.M] as PdfCosString;

            // The date line comes from the M string of the signature dictionary and stays empty
            // when M is missing or is not a string.
            if (signingTime != null)
            {
                labelDate = string.Format(CultureInfo.InvariantCulture, "{0}", BuilderAttribute.SortGroup(signingTime.Value));
            }

            double titleFontWidth1 = titleFont.GetTextWidth(labelLocation);
            double titleFontWidth2 = titleFont.GetTextWidth(labelReason);
            double titleFontWidth3 = titleFont.GetTextWidth(labelContactInfo);
            double titleFontWidth4 = titleFont.GetTextWidth(labelDate);

            // The text form is as wide as the widest label plus 2, leaving one unit on each side
            // of the x=1 start, so a widest label of 120 gives 122. Its height of 40 holds the
            // four lines at y 1, 11, 21 and 31.
            double customSize = Math.Max(Math.Max(Math.Max(titleFontWidth1, titleFontWidth2), titleFontWidth3), titleFontWidth4) + 2;

            PdfFormXObject data = new PdfFormXObject(customSize, 40);
            data.ContentStreamContainer[PdfNames.Name] = new PdfCosName("/n2");

            double yPos = 1;

            if (labelLocation != string.Empty)
            {
                data.Graphics.DrawString(labelLocation, titleFont, textBrush, 1, yPos);
                yPos += 10;
            }

            if (labelReason != string.Empty)
            {
                data.Graphics.DrawString(labelReason, titleFont, textBrush, 1, yPos);
                yPos += 10;
            }

            if (labelContactInfo != string.Empty)
            {
                data.Graphics.DrawString(labelContactInfo, titleFont, textBrush, 1, yPos);
                yPos += 10;
            }

            if (labelDate != string.Empty)
            {
                data.Graphics.DrawString(labelDate, titleFont, textBrush, 1, yPos);
                yPos += 10;
            }

            PdfFormXObject emptyData = new PdfFormXObject(customSize, 40);
            emptyData.ContentStreamContainer[PdfNames.Name] = new PdfCosName("/n0");

            // Both layers are stretched to the 100×100 form, which is then stretched to width ×
            // height, so the text is scaled unevenly to fill the widget. /n0 is drawn first and
            // lies under /n2.
            PdfFormXObject widgetFormXObject = new PdfFormXObject(100, 100);
            widgetFormXObject.Graphics.DrawFormXObject(emptyData, 0, 0, widgetFormXObject.Width, widgetFormXObject.Height);
            widgetFormXObject.Graphics.DrawFormXObject(data, 0, 0, widgetFormXObject.Width, widgetFormXObject.Height);

            this.appearance.Graphics.DrawFormXObject(widgetFormXObject, 0, 0, width, height);
        }
    }
}

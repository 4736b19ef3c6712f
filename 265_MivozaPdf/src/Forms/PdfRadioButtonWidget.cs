using System;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Annotations;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.Forms
{
    public partial class PdfRadioButtonWidget : PdfCheckWidget
    {
        public PdfRadioButtonWidget()
        {
            // A new widget starts unselected: AS is Off, and the N appearance dictionary holds a
            // Yes entry set to the COS null object. F is 4, the PDF Print annotation flag.
            this.AnnotationDictionary[PdfNames.Type] = PdfNames.Annot;
            this.AnnotationDictionary[PdfNames.Subtype] = PdfNames.Widget;
            this.AnnotationDictionary[PdfNames.H] = PdfNames.I;
            this.AnnotationDictionary[PdfNames.AS] = PdfNames.Off;

            this.AnnotationDictionary[PdfNames.Rect] = new PdfCosArray(new double[] { 0, 0, 1, 1 });
            this.AnnotationDictionary[PdfNames.F] = new PdfCosNumber((double)4);

            PdfCosDictionary niAppearance = new PdfCosDictionary();
            niAppearance[PdfNames.Yes] = PdfCosNull.Instance;

            PdfCosDictionary appearences = new PdfCosDictionary();
            appearences[PdfNames.N] = niAppearance;

            this.AnnotationDictionary[PdfNames.AP] = appearences;

            this.Font = new PdfStandardFont(PdfStandardFontFace.ZapfDingbats, 1);
            this.TextColor = new PdfRgbColor(0, 0, 0);
            this.CheckedStateNormalAppearance = new PdfAnnotationAppearance(1, 1);
            this.UncheckedStateNormalAppearance = new PdfAnnotationAppearance(1, 1);
        }

        internal PdfRadioButtonWidget(PdfCosDictionary dictionary) : base(dictionary)
        {
        }


        internal override void PublishAction(PdfAnnotationAppearance customAppearance)
        {
            PdfColor cBack = this.BackgroundColor;

            // A null BackgroundColor leaves the appearance unpainted; otherwise the brush covers
            // the whole Width × Height box.
            if (cBack != null)
            {
                PdfBrush pBack = new PdfBrush(cBack);

                if (this.CheckStyle == PdfCheckStyle.Circle)
                {
                    customAppearance.Graphics.DrawEllipse(pBack, 0, 0, customAppearance.Width, customAppearance.Height);
                }
                else
                {
                    customAppearance.Graphics.DrawRectangle(pBack, 0, 0, customAppearance.Width, customAppearance.Height);
                }
            }
        }

        internal override double[] DeployRegistry(PdfAnnotationAppearance customAppearance, bool deployedToAcroform)
        {
            PdfColor cBorder = this.BorderColor;
            double wBorder = this.BorderWidth;

            // Width and colour fill each other in. A colour with width 0 gets width 1, and a width
            // with no colour gets black, so a border is drawn if either one is set.
            if (wBorder == 0)
            {
                if (cBorder != null)
                {
                    wBorder = 1;
                }
            }

            if (wBorder != 0 && cBorder == null)
            {
                cBorder = new PdfRgbColor(0, 0, 0);
            }

            double widthLine = 0, heightLine = 0;
            double widthId = 0, widthEd = 0;

            if (cBorder != null)
            {
                PdfPen pBorder = new PdfPen(cBorder, wBorder);

                if (this.CheckStyle == PdfCheckStyle.Circle)
                {
                    // The stroke is inset by half its width so it stays inside the box. Width 2 on
                    // a 20×20 appearance draws at (1,1) with size 18×18, so the stroke covers 0 to
                    // 20.
                    customAppearance.Graphics.DrawEllipse(pBorder, wBorder / 2, wBorder / 2, customAppearance.Width - wBorder, customAppearance.Height - wBorder);
                }
                else
                {
                    customAppearance.Graphics.DrawRectangle(pBorder, wBorder / 2, wBorder / 2, customAppearance.Width - wBorder, customAppearance.Height - wBorder);
                }

                double offset = (double)wBorder;
                widthEd = offset;
                widthId = offset;

                heightLine = offset;
                widthLine = offset;
            }

            // All four values equal the border width when a border was drawn, and all are 0 when
            // both width and colour were unset.
            return new double[] { widthLine, heightLine, widthId, widthEd };
        }
    }
}

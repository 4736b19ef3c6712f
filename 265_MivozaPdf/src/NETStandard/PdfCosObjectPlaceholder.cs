/*
 * Carries an arbitrary object inside the COS tree while always serializing as the PDF keyword
 * null; ToPdfString returns the same text.
 */
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.NETStandard
{
    internal class PdfCosObjectPlaceholder : PdfCosObject
    {
        /// <summary>
        /// Never written out; Write ignores it.
        /// </summary>
        private object value;

        internal PdfCosObjectPlaceholder()
        {
        }

        internal PdfCosObjectPlaceholder(object obj)
        {
            this.value = obj;
        }

        internal object Value
        {
            get
            {
                return this.value;
            }
            set
            {
                this.value = value;
            }
        }

        public virtual string ToPdfString()
        {
            return "null";
        }

        internal override void Write(PdfWriteContext context, long objectNumber)
        {
            PdfWriteHelper.WriteAToken(context.Stream, "null");
        }
    }
}

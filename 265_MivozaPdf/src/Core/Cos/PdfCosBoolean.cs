/*
 * Represents a PDF boolean that writes the keyword true or false, compares by value and offers
 * shared True and False instances.
 */
using Mivoza.Pdf.NETStandard;

namespace Mivoza.Pdf.Core.Cos
{
	public partial class PdfCosBoolean : PdfCosObject
	{
		private bool value;

        /// <summary>
        /// Returned by True and False; the getters create a new instance only if the field is null.
        /// </summary>
        private static PdfCosBoolean _true = new PdfCosBoolean(true);
        private static PdfCosBoolean _false = new PdfCosBoolean(false);

		public PdfCosBoolean()
		{
			type = PdfCosObjectType.Bool;
		}

		public PdfCosBoolean(bool value)
			: this()
		{
			this.value = value;
		}

		public static PdfCosBoolean True
		{
			get
			{
                return _true ?? (_true = new PdfCosBoolean(true));
			}
		}

		public static PdfCosBoolean False
		{
			get
			{
                return _false ?? (_false = new PdfCosBoolean(false));
			}
		}

		public bool Value
		{
			get { return value; }
			// Every assignment calls NotifyChanged, even when the value does not change.
			set
			{
				this.value = value;
				NotifyChanged();
			}
		}

		public override string ToString()
		{
			return value ? "true" : "false";
		}

		internal override void Write(PdfWriteContext context, long objectNumber)
		{
			PdfWriteHelper.WriteAToken(context.Stream, value ? "true" : "false");
		}

		protected internal override bool IsLogicalMatch(PdfCosObject objectToMatch)
		{
			var pdfCosBoolean = objectToMatch as PdfCosBoolean;

			if (pdfCosBoolean == null)
				return false;

			return pdfCosBoolean.Value == Value;
		}

		/// <summary>
		/// Returns a fresh instance, so copying True or False never hands out the shared object.
		/// </summary>
		internal override PdfCosObject InsertCondition()
		{
			return new PdfCosBoolean(value);
		}
	}
}

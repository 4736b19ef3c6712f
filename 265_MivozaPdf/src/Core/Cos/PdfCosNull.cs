/*
 * Defines two leaf COS values. PdfCosNull writes the keyword "null", matches any other null
 * object, and offers one shared instance that is created on first use. PdfCosNumber holds a
 * double: Write emits it through WriteNumbers, ToString formats it with at most nine decimals in
 * invariant culture, and InsertCondition copies it. Equality and logical match compare the doubles
 * directly.
 */
using Mivoza.Pdf.NETStandard;

namespace Mivoza.Pdf.Core.Cos
{	
    public partial class PdfCosNull : PdfCosObject
	{		
        static PdfCosNull instance;

		public PdfCosNull()
		{
            urlMap = PdfCosObjectType.Null;
		}
		/// <summary>
		/// The instance is created lazily on first read and reused afterwards; the public
		/// constructor can still make other instances.
		/// </summary>
		internal static PdfCosNull Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new PdfCosNull();
				}
				return instance;
			}
		}

		public override string ToString()
		{
			return "null";
		}

        internal override void Write(PdfWriteContext saveContext, long objectNumber)
        {
            saveContext.DisconnectDomain.WriteText("null");
        }

        protected internal override bool IsLogicalMatch(PdfCosObject objectToMatch)
        {
            // A type test rather than a reference check, so separately constructed null objects
            // still match each other.
            return objectToMatch is PdfCosNull;
        }
    }

    public class PdfCosNumber : PdfCosObject
	{				
		private double numberValue;
		public PdfCosNumber()
		{
			urlMap = PdfCosObjectType.Number;
		}		
		public PdfCosNumber(double value) : this()
		{			
			numberValue = value;
		}
		public double Value
		{
			get
			{
				return numberValue;
			}
			set
			{
				numberValue = value;
				AttachPackage();
			}
		}

		public override string ToString()
		{
			// The nine optional digits drop trailing zeros and round the rest; for example, 2.0
			// gives "2", 1.5 gives "1.5", and 1/3 gives "0.333333333".
			return numberValue.ToString("0.#########", System.Globalization.CultureInfo.InvariantCulture);
		}

        internal override void Write(PdfWriteContext saveContext, long objectNumber)
        {
            saveContext.DisconnectDomain.WriteNumbers(this.numberValue);
        }

        protected internal override bool IsLogicalMatch(PdfCosObject objectToMatch)
        {
            PdfCosNumber number = objectToMatch as PdfCosNumber;
            if (number == null) return false;
            // Plain double equality, so NaN never matches even itself, while 0.0 and -0.0 match.
            return number.Value == Value;
        }

        internal override PdfCosObject InsertCondition()
        {
            // Returns a separate number with the same value, so editing the copy's Value leaves
            // this one unchanged.
            return new PdfCosNumber(this.numberValue);
        }

        public override bool Equals(object obj)
        {
            PdfCosNumber number = obj as PdfCosNumber;
            if (number == null) return false;
            return this.numberValue == number.Value;
        }
        public override int GetHashCode()
        {
            return this.numberValue.GetHashCode();
        }
    }
}

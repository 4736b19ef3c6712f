/*
 * Represents a PDF indirect reference as an object number and a generation number. ToString and
 * Write both render it as the "N G R" token; Write sends the two integers and then "R" to the
 * writer's DisconnectDomain. Two references match logically only when both numbers agree.
 */
using System.Globalization;
using Mivoza.Pdf.NETStandard;

namespace Mivoza.Pdf.Core.Cos
{	
    public class PdfCosIndirectReference : PdfCosObject
	{		
		private long objectNumber;
		private int generationNumber;
	
		public PdfCosIndirectReference()
		{				
            // Every constructor chains here, so the type tag that Type reports is always
            // IndirectReference.
            urlMap = PdfCosObjectType.IndirectReference;	
		}
		/// <summary>
		/// The int object number is widened into the long field; the setter accepts the full long
		/// range.
		/// </summary>
		public PdfCosIndirectReference (int objectNumber, int generationNumber) : this()
		{					
			this.objectNumber = objectNumber;
			this.generationNumber = generationNumber;
		}

		public long ObjectNumber
		{
			get
			{
				return this.objectNumber;
			}
			set
			{
				this.objectNumber = value;
			}
		}

		public int GenerationNumber
		{
			get
			{
				return this.generationNumber;
			}
			set
			{
				this.generationNumber = value;
			}
		}

		public override string ToString()
		{
            // Invariant culture keeps the output from depending on the current thread's culture;
            // for example, 12 and 0 give "12 0 R".
            return string.Format(CultureInfo.InvariantCulture, "{0} {1} R", this.objectNumber, this.generationNumber);
		}

        internal override void Write(PdfWriteContext saveContext, long objectNumber)
        {
            saveContext.DisconnectDomain.WriteIntegers(this.objectNumber, this.generationNumber);
            saveContext.DisconnectDomain.WriteText("R");
        }

        protected internal override bool IsLogicalMatch(PdfCosObject objectToMatch)
        {
            PdfCosIndirectReference reference = objectToMatch as PdfCosIndirectReference;
            if (reference == null) return false;
            // For example, a 12/0 reference matches another 12/0 reference but not 12/1 or 13/0;
            // any non-reference never matches.
            return ((reference.ObjectNumber == ObjectNumber) && (reference.GenerationNumber == GenerationNumber));
        }
    }
}

/*
 * Base type for every COS value. It holds the type tag that Type exposes; the other types here
 * switch on this tag instead of testing runtime types. Its virtual defaults do nothing in Write,
 * return the same instance from InsertCondition, and report no match from IsLogicalMatch. Static
 * UTF-8 byte arrays hold the object and stream delimiters, with their lengths computed once.
 */
using System.Text;
using Mivoza.Pdf.Core;

namespace Mivoza.Pdf.Core.Cos
{	
    public abstract partial class PdfCosObject
	{					
		internal PdfCosObjectType urlMap;

		public PdfCosObject()
		{			
		}

		public PdfCosObjectType Type
		{
			get{return this.urlMap;}
		}

		/// <summary>
		/// These texts are ASCII, so each length is both a byte count and a character count; "0
		/// obj\n" carries the generation 0 ahead of the keyword.
		/// </summary>
		internal static byte[] childName = Encoding.UTF8.GetBytes("0 obj\n");
		internal static int messageAvailable = childName.Length;
		internal static byte[] activeOptions = Encoding.UTF8.GetBytes("\nendobj\r\n");
		internal static int childOutput = activeOptions.Length;
		internal static byte[] managerID = Encoding.UTF8.GetBytes("\nstream\n");
		internal static int sessionPosition = managerID.Length;
		internal static byte[] categoryToken = Encoding.UTF8.GetBytes("\nendstream");
		internal static int lockSet = categoryToken.Length;

		internal void AttachPackage()
		{			
		}

        internal virtual void Write(PdfWriteContext saveContext, long objectNumber)
        {            
        }        

        internal virtual void QuoteDeployment()
        {
        }

		internal virtual PdfCosObject InsertCondition()
		{
			return this;
		}

        /// <summary>
        /// The base answer is false even for the same instance, so only subclasses that override
        /// this can ever match.
        /// </summary>
        protected internal virtual bool IsLogicalMatch(PdfCosObject objectToMatch)
        {
            return false;
        }

    }
}

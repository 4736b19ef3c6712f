/*
 * Holds preformatted text, tagged as a String, which Write emits verbatim with no delimiters or
 * escaping. Above, it carries the hex /Contents value and the /ByteRange placeholder. The text
 * must be non-empty, and two instances match logically when their texts are equal.
 */
using System;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.NETStandard
{	
    internal class StubQueue : PdfCosObject
    {
        private string text;

        internal StubQueue()
		{
			// With the String tag, the graph walkers treat this object as a leaf and never push
			// it.
			urlMap = PdfCosObjectType.String;
		}
		internal StubQueue(string text) : this()
		{
			Text = text;
		}
		internal string Text
		{
			get
			{
                return this.text;
			}
			set
			{
				// Null and "" both throw ArgumentNullException; whitespace-only text is accepted,
				// which the blank /ByteRange placeholder relies on.
				if(value == null || value.Length == 0)
				{
					throw new ArgumentNullException("Value property cannot be null or empty.");
				}
                this.text = value;
			}
		}

		public override string ToString()
		{			
            return this.text;
		}

        internal override void Write(PdfWriteContext saveContext, long objectNumber)
        {
            saveContext.DisconnectDomain.WriteText(this.ToString());
        }

        protected internal override bool IsLogicalMatch(PdfCosObject objectToMatch)
        {
            StubQueue query = objectToMatch as StubQueue;
            if(query == null) return false;
            return query.Text == Text;
        }
    }
}

/*
 * Wraps a PDF name token, stored with its leading slash, which the setter requires to be present
 * and non-empty. Write escapes the text through EditorInfo.EscapeName, while the DomainSerializer
 * subclass writes the same text without escaping. Equals, GetHashCode and IsLogicalMatch all
 * compare the stored string, so names act as value keys in the dictionaries that the walkers
 * enumerate.
 */
using System;
using Mivoza.Pdf.NETStandard;

namespace Mivoza.Pdf.Core.Cos
{	
    public class PdfCosName : PdfCosObject
	{						
		protected string value;
		public PdfCosName()
		{			
			urlMap = PdfCosObjectType.Name;
		}
		public PdfCosName(string value) : this()
		{
			Value = value;
		}		
		public string Value
		{
			get
			{
				return this.value;
			}
			set
			{
				if(value == null || value.Length == 0)
				{
					throw new ArgumentNullException("Value cannot be null or empty.");
				}
				// "/Type" is accepted; "Type" throws ArgumentException, and null or "" throws
				// before this check is reached.
				if(!value.StartsWith("/"))
				{
					throw new ArgumentException("PDF names must start with /.");
				}
				this.value = value;
				AttachPackage();
			}
		}

		public override string ToString()
		{
			return this.value;
		}

        internal override void Write(PdfWriteContext saveContext, long objectNumber)
        {
            saveContext.DisconnectDomain.WriteText(EditorInfo.EscapeName(this.value, true));
        }

        protected internal override bool IsLogicalMatch(PdfCosObject objectToMatch)
        {
            PdfCosName name = objectToMatch as PdfCosName;
            if (name == null) return false;
            return name.Value == Value;
        }

        /// <summary>
        /// Returns a fresh name with the same text, unlike the base version, which hands back the
        /// same instance.
        /// </summary>
        internal override PdfCosObject InsertCondition()
        {
            return new PdfCosName(this.value);
        }

        public override bool Equals(object obj)
        {
            PdfCosName name = obj as PdfCosName;
            if (name == null) return false;
            // Any object that is not a PdfCosName, including null, is never equal.
            return (this.value.CompareTo(name.Value) == 0);
        }
        public override int GetHashCode()
        {
            return this.value.GetHashCode();
        }
    }    
}
namespace Mivoza.Pdf.NETStandard
{
	/// <summary>
	/// Keeps the base constructor's slash check but writes its text raw, so characters that
	/// EscapeName would encode reach the output unchanged.
	/// </summary>
	internal class DomainSerializer : Core.Cos.PdfCosName
    {
		public DomainSerializer (string name) : base(name)
		{			
		}

        internal override void Write(Core.Cos.PdfWriteContext saveContext, long objectNumber)
        {
            saveContext.DisconnectDomain.WriteText(this.value);
        }
    }
}

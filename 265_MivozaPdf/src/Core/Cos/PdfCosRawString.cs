/*
 * Wraps a non-empty string as a string-typed COS object that writes its text through
 * FunctionScope.WriteText and matches other instances by content.
 */
namespace Mivoza.Pdf.Core.Cos {
    using System;

    internal partial class PdfCosRawString : PdfCosObject {
        private string value;
        internal PdfCosRawString() {
            parentOutput = PdfCosObjectType.String;
        }
        internal PdfCosRawString(string value) : this() {
            Value = value;
        }
        internal string Value {
            get {
                return value;
            }
            set {
                // Empty text is rejected as well as null, both with ArgumentNullException, so
                // Value is never null or empty once it has been set.
                if (value == null || value.Length == 0) {
                    throw new ArgumentNullException("Value property cannot be null or empty.");
                }
                this.value = value;
            }
        }
        public override string ToString() {
            return value;
        }
        internal override void Write(PdfWriteContext saveContext, long objectNumber) {
            NetStandard.FunctionScope.WriteText(saveContext.RemoveFunction, ToString());
        }
        protected internal override bool IsLogicalMatch(PdfCosObject objectToMatch) {
            PdfCosRawString other = objectToMatch as PdfCosRawString;
            if (other == null) {
                return false;
            }
            // Ordinal string equality; an object of any other type never matches.
            return other.Value == Value;
        }
    }
}

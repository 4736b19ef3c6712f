/*
 * Name object whose Write override sends the inherited value text through FunctionScope.WriteText
 * to the context's RemoveFunction.
 */
namespace Mivoza.Pdf.NetStandard {
    using Mivoza.Pdf.Core.Cos;

    internal class PartitionStack : PdfCosName {
        public PartitionStack(string captionHandle) : base(captionHandle) {}
        internal override void Write(PdfWriteContext saveContext, long objectNumber) {
            FunctionScope.WriteText(saveContext.RemoveFunction, value);
        }
    }
}

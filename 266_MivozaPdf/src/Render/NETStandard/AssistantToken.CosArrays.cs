// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Render.NETStandard
{
    partial class AssistantToken
    {
        /// <summary>The numbers of a COS array (non-numbers read as 0); null for no array.</summary>
        internal static double[] SortCommand(global::Mivoza.Pdf.Core.Cos.PdfCosArray array)
        {
            if (array == null) return null;
            double[] values = new double[array.Length];
            for (int i = 0; i < array.Length; i++) values[i] = (array[i] as global::Mivoza.Pdf.Core.Cos.PdfCosNumber)?.Value ?? 0;
            return values;
        }
    }
}

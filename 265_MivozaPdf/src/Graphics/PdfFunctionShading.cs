// Missing from the shipped part: written for the build from its callers.
using System;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.PdfFunctions;

namespace Mivoza.Pdf.Graphics
{
    /// <summary>Function-based (type 1) shading.</summary>
    public partial class PdfFunctionShading : PdfShading
    {
        /// <summary>
        /// A new shading writes ShadingType 1 into its dictionary at once.
        /// </summary>
        public PdfFunctionShading() : base() { CosDictionary[PdfNames.ShadingType] = new PdfCosNumber(1); }
        internal PdfFunctionShading(PdfCosDictionary dictionary) : base(dictionary) { }
        /// <summary>
        /// Returns the defaults when the entry is missing or is not an array. Elements that are not
        /// numbers read as 0.
        /// </summary>
        private static double[] Nums(PdfCosDictionary d, string key, params double[] dflt)
        {
            PdfCosArray a = d[key] as PdfCosArray;
            if (a == null) return dflt;
            double[] r = new double[a.Length];
            for (int i = 0; i < a.Length; i++) r[i] = (a[i] as PdfCosNumber)?.Value ?? 0;
            return r;
        }
        /// <summary>
        /// Each read parses the dictionary again, so changing the returned array does not write
        /// back. The defaults are a 0 to 1 square for Domain and the identity for Matrix.
        /// </summary>
        public double[] Domain => Nums(CosDictionary, "/Domain", 0, 1, 0, 1);
        public double[] Matrix => Nums(CosDictionary, "/Matrix", 1, 0, 0, 1, 0, 0);
        public PdfFunction Function
        {
            // Builds a new PdfFunction on every read and recognises only a dictionary entry.
            // Setting null stores null under /Function.
            get { PdfCosDictionary f = CosDictionary["/Function"] as PdfCosDictionary; return f != null ? PdfFunction.CreateFromCosFunction(f) : null; }
            set { CosDictionary["/Function"] = value?.CosDictionary; }
        }
    }
}

// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
// A type 3 (stitching) function: Domain is split at Bounds into k subdomains; an input in
// subdomain i is mapped linearly onto the i-th Encode pair and handed to the i-th function of
// Functions. The values live in the function dictionary, as for the other function types.
#pragma warning disable
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.PdfFunctions
{
    partial class PdfStitchingFunction
    {
        private PdfFunctionCollection functions;

        internal PdfStitchingFunction()
        {
            CosDictionary[PdfNames.FunctionType] = new PdfCosNumber(3);
        }

        internal PdfStitchingFunction(global::Mivoza.Pdf.Core.Cos.PdfCosDictionary p0) : base(p0) { }

        /// <summary>The functions stitched together, one a subdomain.</summary>
        internal PdfFunctionCollection Functions
        {
            get
            {
                if (functions == null)
                {
                    var array = CosDictionary["/Functions"] as PdfCosArray;
                    if (array == null)
                    {
                        array = new PdfCosArray();
                        CosDictionary["/Functions"] = array;
                    }
                    functions = new PdfFunctionCollection(array);
                }
                return functions;
            }
        }

        internal double[] Encode
        {
            get => (CosDictionary["/Encode"] as PdfCosArray)?.UnregisterDirectory();
            set => CosDictionary["/Encode"] = value != null ? new PdfCosArray(value) : null;
        }

        internal double[] Bounds
        {
            get => (CosDictionary["/Bounds"] as PdfCosArray)?.UnregisterDirectory();
            set => CosDictionary["/Bounds"] = value != null ? new PdfCosArray(value) : null;
        }

        public override double[] Calculate(double[] input)
        {
            var list = Functions;
            if (list.Count == 0)
                return null;
            double[] domain = Domain ?? new double[] { 0, 1 };
            double[] bounds = Bounds ?? new double[0];
            double[] encode = Encode;
            double x = System.Math.Min(System.Math.Max(input[0], domain[0]), domain[1]);
            int k = 0;
            while (k < bounds.Length && k < list.Count - 1 && x >= bounds[k])
                k++;
            double low = k == 0 ? domain[0] : bounds[k - 1];
            double high = k < bounds.Length ? bounds[k] : domain[1];
            double e0 = encode != null && encode.Length > 2 * k + 1 ? encode[2 * k] : 0;
            double e1 = encode != null && encode.Length > 2 * k + 1 ? encode[2 * k + 1] : 1;
            double t = high > low ? e0 + (x - low) * (e1 - e0) / (high - low) : e0;
            return list[k]?.Calculate(new[] { t });
        }
    }
}

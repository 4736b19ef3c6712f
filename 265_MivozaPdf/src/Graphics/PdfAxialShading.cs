// Missing from the shipped part: written for the build from its callers.
using System;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.PdfFunctions;

namespace Mivoza.Pdf.Graphics
{
    /// <summary>Axial (type 2) shading between two points.</summary>
    public partial class PdfAxialShading : PdfShading
    {
        /// <summary>
        /// Writes ShadingType 2 into the dictionary the base constructor creates. Coords, Domain,
        /// Extend and Function are left unset here, so the getters below return their defaults
        /// until those entries are assigned.
        /// </summary>
        public PdfAxialShading() : base() { CosDictionary[PdfNames.ShadingType] = new PdfCosNumber(2); }
        /// <summary>
        /// Wraps an existing dictionary as it is and writes nothing, so the accessors read whatever
        /// entries it already holds.
        /// </summary>
        internal PdfAxialShading(PdfCosDictionary dictionary) : base(dictionary) { }
        /// <summary>
        /// Returns the dflt array itself when the key is missing or is not an array. Otherwise it
        /// returns a new array of the stored length, with non-numbers read as 0; for example,
        /// /Coords [10 20 /X 5] gives {10, 20, 0, 5}. The result length is the stored length, not
        /// the length of the default.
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
        /// Wraps the values in a new PdfCosArray in argument order; passing no values gives an
        /// empty array.
        /// </summary>
        private static PdfCosArray Arr(params double[] v)
        {
            PdfCosArray a = new PdfCosArray();
            foreach (double x in v) a.Add(new PdfCosNumber(x));
            return a;
        }
        private bool Extend(int i) { bool[] e = ReadExtend(); return e[i]; }
        private bool[] ReadExtend()
        {
            // Always yields exactly two flags. A missing entry gives false, false; non-boolean
            // elements read as false; elements past the second are ignored. For example, [true]
            // gives {true, false}.
            PdfCosArray a = CosDictionary["/Extend"] as PdfCosArray;
            bool[] r = new bool[2];
            if (a != null) for (int i = 0; i < 2 && i < a.Length; i++) r[i] = (a[i] as PdfCosBoolean)?.Value ?? false;
            return r;
        }
        private void SetExtend(int i, bool v)
        {
            // Reads both flags first so that the flag not being set survives, then replaces
            // /Extend with a fresh two-element array. For example, setting ExtendEnd to true with
            // no entry stores [false true].
            bool[] e = ReadExtend(); e[i] = v;
            PdfCosArray a = new PdfCosArray(); a.Add(new PdfCosBoolean(e[0])); a.Add(new PdfCosBoolean(e[1]));
            CosDictionary["/Extend"] = a;
        }
        /// <summary>The function mapping the parametric variable to colour components.</summary>
        public PdfFunction Function
        {
            // Each read builds its result through PdfFunction.CreateFromCosFunction from the
            // stored dictionary; an absent or non-dictionary entry returns null.
            get { PdfCosDictionary f = CosDictionary["/Function"] as PdfCosDictionary; return f != null ? PdfFunction.CreateFromCosFunction(f) : null; }
            // Stores the function's CosDictionary under /Function; assigning null stores null.
            set { CosDictionary["/Function"] = value?.CosDictionary; }
        }
        /// <summary>Whether the shading extends beyond the start.</summary>
        public bool ExtendStart { get => Extend(0); set => SetExtend(0, value); }
        /// <summary>Whether the shading extends beyond the end.</summary>
        public bool ExtendEnd { get => Extend(1); set => SetExtend(1, value); }
        /// <summary>Parametric domain [t0 t1].</summary>
        public double[] Domain { get => Nums(CosDictionary, "/Domain", 0, 1); set => CosDictionary["/Domain"] = Arr(value); }
        public PdfPoint StartPoint
        {
            // Coords are read as x0 y0 x1 y1; the start is elements 0 and 1, which default to (0,
            // 0) when /Coords is absent.
            get { double[] c = Nums(CosDictionary, "/Coords", 0, 0, 0, 0); return new PdfPoint(c[0], c[1]); }
            // Rewrites all four coordinates while keeping the current end. For example, setting
            // the start to (1, 2) on [0 0 10 10] stores [1 2 10 10].
            set { double[] c = Nums(CosDictionary, "/Coords", 0, 0, 0, 0); CosDictionary["/Coords"] = Arr(value.X, value.Y, c[2], c[3]); }
        }
        public PdfPoint EndPoint
        {
            get { double[] c = Nums(CosDictionary, "/Coords", 0, 0, 0, 0); return new PdfPoint(c[2], c[3]); }
            // Mirrors StartPoint: keeps elements 0 and 1 and replaces elements 2 and 3 with the
            // new end, so setting the end to (7, 8) on [1 2 10 10] stores [1 2 7 8].
            set { double[] c = Nums(CosDictionary, "/Coords", 0, 0, 0, 0); CosDictionary["/Coords"] = Arr(c[0], c[1], value.X, value.Y); }
        }
    }
}

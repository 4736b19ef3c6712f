// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
// A type 0 (sampled) function: the input is mapped through Domain and Encode into the sample
// table (Size entries a dimension, BitsPerSample bits a value, first dimension varying fastest),
// interpolated multilinearly between the neighbouring samples, and mapped through Decode (default
// Range) and clipped to Range.
#pragma warning disable
using System;
using System.IO;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.PdfFunctions
{
    partial class PdfSampleFunction
    {
        /// <summary>
        /// Cache of the decoded sample table, filled on the first Calculate; its length comes from
        /// the Size, m and n of that first call, and later changes to the stream are not seen.
        /// </summary>
        private double[] samples;

        internal PdfSampleFunction(global::Mivoza.Pdf.Core.Cos.PdfCosDictionary p0) : base(p0) { }

        public override double[] Calculate(double[] input)
        {
            double[] domain = Domain;
            double[] range = Range;
            int[] size = (CosDictionary["/Size"] as PdfCosArray)?.DisableDeployment();
            // Calculate gives null, not an exception, when Domain, Range or /Size is missing.
            if (domain == null || range == null || size == null)
                return null;
            // m is the number of inputs used and n the number of outputs; with Size [3 5], a
            // four-number Domain and a six-number Range, m is 2 and n is 3.
            int m = Math.Min(size.Length, domain.Length / 2), n = range.Length / 2;
            double[] encode = (CosDictionary["/Encode"] as PdfCosArray)?.UnregisterDirectory();
            // Without /Decode the output is decoded with Range itself.
            double[] decode = (CosDictionary["/Decode"] as PdfCosArray)?.UnregisterDirectory() ?? range;
            double[] table = Samples(size, m, n);
            // No samples, no inputs or no outputs also give null.
            if (table == null || m == 0 || n == 0)
                return null;

            var low = new int[m];
            var fraction = new double[m];
            for (int i = 0; i < m; i++)
            {
                // An input the caller did not pass reads as 0, and every input is clipped to its
                // Domain pair first.
                double x = Math.Min(Math.Max(i < input.Length ? input[i] : 0, domain[2 * i]), domain[2 * i + 1]);
                double e0 = encode != null && encode.Length > 2 * i + 1 ? encode[2 * i] : 0;
                // Without a usable /Encode pair a dimension encodes to 0 through size minus 1.
                double e1 = encode != null && encode.Length > 2 * i + 1 ? encode[2 * i + 1] : size[i] - 1;
                double d = domain[2 * i + 1] - domain[2 * i];
                // Linear map from Domain to Encode; with Domain [0 1], Size 5 and x 0.3, e is 0 +
                // 0.3 * 4 = 1.2. A zero-width Domain maps everything to e0.
                double e = d != 0 ? e0 + (x - domain[2 * i]) * (e1 - e0) / d : e0;
                e = Math.Min(Math.Max(e, 0), size[i] - 1);
                // low is capped at size minus 2 so low + 1 is still in the table: e 1.2 gives low
                // 1 and fraction 0.2, while e 4 with Size 5 gives low 3 and fraction 1.
                low[i] = Math.Min((int)Math.Floor(e), Math.Max(size[i] - 2, 0));
                // A dimension with one sample has no neighbour to blend with, so its fraction is
                // 0.
                fraction[i] = size[i] > 1 ? e - low[i] : 0;
            }

            var output = new double[n];
            double max = Math.Pow(2, BitsPerSample) - 1;
            // Each of the 2^m corners picks, per dimension bit i, either the low sample or the one
            // above it; its weight is the product of fraction or 1 - fraction over the dimensions.
            for (int corner = 0; corner < (1 << m); corner++)
            {
                double weight = 1;
                int index = 0, stride = 1;
                for (int i = 0; i < m; i++)
                {
                    bool high = ((corner >> i) & 1) == 1;
                    // A one-sample dimension has no high neighbour, so every corner asking for one
                    // is skipped.
                    if (high && size[i] < 2)
                    {
                        weight = 0;
                        break;
                    }
                    weight *= high ? fraction[i] : 1 - fraction[i];
                    // The first dimension varies fastest: with Size [3 5], the corner at low (1,
                    // 2) has index 1 + 2 * 3 = 7.
                    index += (low[i] + (high ? 1 : 0)) * stride;
                    stride *= size[i];
                }
                if (weight == 0)
                    continue;
                for (int j = 0; j < n; j++)
                    output[j] += weight * table[index * n + j];
            }
            for (int j = 0; j < n; j++)
            {
                // A missing Decode pair decodes to 0 through 1.
                double dmin = decode.Length > 2 * j + 1 ? decode[2 * j] : 0, dmax = decode.Length > 2 * j + 1 ? decode[2 * j + 1] : 1;
                // Raw samples run from 0 to 2^BitsPerSample - 1; with 8 bits a sample of 255
                // becomes dmax and 0 becomes dmin.
                double value = dmin + output[j] * (dmax - dmin) / max;
                // The result is clipped to Range after decoding.
                output[j] = Math.Min(Math.Max(value, range[2 * j]), range[2 * j + 1]);
            }
            return output;
        }

        private int BitsPerSample => CosDictionary.GetIntValOrDefault("/BitsPerSample", 8);

        /// <summary>The raw sample values, read once from the function stream.</summary>
        private double[] Samples(int[] size, int m, int n)
        {
            if (samples != null)
                return samples;
            var stream = CosDictionary as PdfCosStream;
            // A function dictionary that is not a stream has no samples, so Calculate gives null.
            if (stream == null)
                return null;
            // count is n times the product of the sizes, with any size below 1 counted as 1.
            long count = n;
            for (int i = 0; i < m; i++)
                count *= Math.Max(size[i], 1);
            var data = new MemoryStream();
            PdfStream decoded = stream.DecodedStream;
            // Rewound before copying so an earlier read of the decoded stream does not cut off the
            // start of the data.
            decoded.Position = 0;
            decoded.CopyTo(data);
            byte[] bytes = data.ToArray();
            int bits = BitsPerSample;
            var values = new double[count];
            long bit = 0;
            // Samples are packed most significant bit first with no byte alignment; with 4 bits
            // the byte 0xAB gives 10 then 11. Bits past the end of the data read as 0.
            for (long k = 0; k < count; k++, bit += bits)
            {
                long value = 0;
                for (int b = 0; b < bits; b++)
                {
                    long at = bit + b;
                    int v = at / 8 < bytes.Length ? (bytes[at / 8] >> (7 - (int)(at % 8))) & 1 : 0;
                    value = (value << 1) | (uint)v;
                }
                values[k] = value;
            }
            samples = values;
            return values;
        }
    }
}

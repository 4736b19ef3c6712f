using System.Text;

namespace Pdf.Tests.PdfToolkits;

// Writes a small PDF by hand (objects numbered from 1, a classic cross-reference table), for
// content that the PDF makers used in the tests don't produce.
internal static class MinimalPdf
{
    /// <summary>Object bodies; a (dictionary, data) pair is written as a stream.</summary>
    public static byte[] Build(params object[] objects)
    {
        var pdf = new MemoryStream();
        void Put(string text) => pdf.Write(Encoding.Latin1.GetBytes(text));
        Put("%PDF-1.4\n");
        var offsets = new List<long>();
        for (int i = 0; i < objects.Length; i++)
        {
            offsets.Add(pdf.Position);
            Put($"{i + 1} 0 obj\n");
            if (objects[i] is (string dictionary, byte[] data))
            {
                Put($"{dictionary.TrimEnd('>', ' ')} /Length {data.Length} >>\nstream\n");
                pdf.Write(data);
                Put("\nendstream");
            }
            else
                Put((string)objects[i]);
            Put("\nendobj\n");
        }
        long xref = pdf.Position;
        Put($"xref\n0 {objects.Length + 1}\n0000000000 65535 f \n");
        foreach (long offset in offsets)
            Put($"{offset:D10} 00000 n \n");
        Put($"trailer\n<< /Size {objects.Length + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
        return pdf.ToArray();
    }
}

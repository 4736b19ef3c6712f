/*
 * Decodes an image stream through StoreScope and DeploymentResolver. If the parameters carry a
 * JBIG2Globals stream, the constructor builds a shared globals context from it once. Each
 * BuildDrive call reads the whole input, decodes it against those globals and writes the result to
 * the output with every bit inverted.
 */
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NETStandard;
namespace Mivoza.Pdf.NetStandard
{
	internal class Disk
	{
		private ViewTable globals;
		internal Disk(PdfCosDictionary parameters)
		{
			globals = null;
			if (parameters != null)
			{
				PdfCosStream globalsStream = parameters[PdfNames.JBIG2Globals] as PdfCosStream;
				if (globalsStream != null)
				{
					byte[] globalsData = (globalsStream.DecodedStream as PdfBlockStream).ToArray();
					globals = StoreScope.GenerateContext(QueueFactory.captionHandle, null);
					StoreScope.FindEditor(globals, globalsData);
				}
			}
		}
		internal PdfBlockStream BuildDrive(System.IO.Stream input)
		{
			PdfBlockStream output = new PdfBlockStream();
			BuildDrive(input, output);
			return output;
		}
		internal void BuildDrive(System.IO.Stream input, PdfStream output)
		{
			// The array is sized from input.Length, so the stream must report its length.
			byte[] data = new byte[input.Length];
			input.Read(data, 0, data.Length);
			ViewTable context = StoreScope.GenerateContext(QueueFactory.captionHandle, globals);
			int status = StoreScope.FindEditor(context, data);
			int result = DeploymentResolver.AttachXmlFile(context);
			CommandEventArgs image = DeploymentResolver.QuoteOutline(context);
			for (int index = 0; index < image.userDataCollection.Length; index++)
			{
				// XOR with 255 flips every bit; for example, 0x0F becomes 0xF0.
				image.userDataCollection[index] = (byte)(image.userDataCollection[index] ^ 255);
			}
			output.Write(image.userDataCollection, 0, image.userDataCollection.Length);
			// The output is rewound so the caller reads it from the start.
			output.Position = 0L;
		}
	}
}

/*
 * Unpacks a PFB font file. The file is a run of three segments, each with a 0x80 marker, a type
 * byte and a four-byte little-endian length. The segment bodies are copied back to back into one
 * PdfBlockStream, and the header lengths are returned for the FontFile Length1 to Length3 entries.
 */
using System;
using System.IO;
using Mivoza.Pdf.Core;

namespace Mivoza.Pdf.NETStandard
{
	internal class PackageHelper
	{
		internal static PdfBlockStream AllocatePath(Stream type1Stream, out int[] lengths)
		{
			int fileLength=(int)type1Stream.Length;

			int sectionLength=0;

			var decryptedStream= new PdfBlockStream();

			lengths= new int[3];

			// The expected segment types are ASCII, binary, ASCII, in that order; any mismatch
			// throws.
			var types= new byte[] { 1, 2, 1 };

			for(int i=0; i<3; i++)
			{
				if(type1Stream.ReadByte()!=128)
				{
					throw new Exception("Section "+i+" identifier is invalid in PDF stream");
				}

				if(type1Stream.ReadByte()!=types[i])
				{
					throw new Exception("Section "+i+" type is invalid in PFB stream");
				}

				// little endian format.
				sectionLength=type1Stream.ReadByte();
				sectionLength+=type1Stream.ReadByte()<<8;
				sectionLength+=type1Stream.ReadByte()<<16;
				sectionLength+=type1Stream.ReadByte()<<24;

				lengths[i]=sectionLength;

				var dataLength=sectionLength;

				if(i == 2)
				{
					// The third body is sized from the file length, where 18 is three 6-byte
					// headers. For a 1000-byte file with lengths 300 and 600, 82 bytes are read,
					// while lengths[2] still keeps the header's value.
					dataLength=fileLength-18-lengths[0]-lengths[1];
				}

				// Rejects negative lengths and lengths longer than the bytes left in the stream.
				if(dataLength<0||dataLength>fileLength-type1Stream.Position)
				{
					throw new Exception("Section "+i+" length is invalid in PFB stream");
				}

				var buffer= new byte[dataLength];
				var bytesStreamed=type1Stream.Read(buffer, 0, buffer.Length);

				decryptedStream.Write(buffer, 0, dataLength);
			}

			return decryptedStream;
		}
	}
}

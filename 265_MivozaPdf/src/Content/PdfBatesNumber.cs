/*
 * Stamps, reads back and strips per-page numbers drawn as tagged artifacts. WriteBatesNumber asks
 * the provider for one string per page and draws it inside an /Artifact marked-content block whose
 * properties carry /Type /Pagination, /Subtype /BatesN and the string. It also records a PieceInfo
 * entry marked /Private /BatesN. ReadBatesNumber runs the page's content streams through a
 * MenuItemAttribute parser and returns the last string it collected. RemoveBatesNumber rewrites
 * the content streams through the same parser with AddPlugin set, then clears PieceInfo entries
 * carrying that marker.
 */
using System;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Filters;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.NETStandard;

using Mivoza.Pdf.NetStandard;
namespace Mivoza.Pdf.Content
{
	public class PdfBatesNumber
	{
		internal PdfBatesNumber()
		{
		}

		/// <summary>
		/// All three arguments are checked before any page is touched. DeleteBuilder is called once
		/// and its string goes into /DocSettings on every page. DisconnectOutline is called with
		/// each zero-based page index in turn.
		/// </summary>
		public static void WriteBatesNumber(PdfFixedDocument document, PdfBatesNumberProvider batesNumberProvider, PdfBatesNumberAppearance batesNumberAppearance)
		{
			if (document == null) { throw new ArgumentNullException("document"); }
			if (batesNumberProvider == null) { throw new ArgumentNullException("batesNumberProvider"); }
			if (batesNumberAppearance == null) { throw new ArgumentNullException("batesNumberAppearance"); }

			// One properties dictionary is reused for every page; its /Contents is overwritten
			// with the current page's string just before that page's BeginMarkedContent call.
			PdfCosDictionary markedContentProperties = new PdfCosDictionary();
			markedContentProperties[PdfNames.Type] = PdfNames.Pagination;
			markedContentProperties[PdfNames.Subtype] = PdfNames.BatesN;
			string docSettings = batesNumberProvider.DeleteBuilder();
			for (int i = 0; i < document.Pages.Count; i++)
			{
				string batesNumber = batesNumberProvider.DisconnectOutline(i);
				var batesNumberAppearance2 = new PdfStringAppearanceOptions(batesNumberAppearance.Font, null, batesNumberAppearance.Brush);
				var batesNumberLayout = new PdfStringLayoutOptions();
				// The same absolute position and alignment apply to every page, whatever its size.
				batesNumberLayout.X = batesNumberAppearance.Location.X;
				batesNumberLayout.Y = batesNumberAppearance.Location.Y;
				batesNumberLayout.HorizontalAlign = batesNumberAppearance.HorizontalAlign;
				batesNumberLayout.VerticalAlign = batesNumberAppearance.VerticalAlign;
				markedContentProperties[PdfNames.Contents] = new PdfCosString(batesNumber);
				// The string must be drawn between BeginMarkedContent and EndMarkedContent so it
				// lands inside the /Artifact block tagged with the properties above.
				document.Pages[i].Graphics.BeginMarkedContent("/Artifact", markedContentProperties);
				document.Pages[i].Graphics.DrawString(batesNumber, batesNumberAppearance2, batesNumberLayout);
				document.Pages[i].Graphics.EndMarkedContent();
				// A missing /PieceInfo, or one that is not a dictionary, is replaced by a new
				// empty dictionary attached to the page.
				PdfCosDictionary pageInfo = document.Pages[i].CosDictionary[PdfNames.PieceInfo] as PdfCosDictionary;
				if (pageInfo == null)
				{
					pageInfo = new PdfCosDictionary();
					document.Pages[i].CosDictionary[PdfNames.PieceInfo] = pageInfo;
				}

				// Each call replaces the page's /MIVOZA.PDF:BatesNumber entry; /Private /BatesN is
				// the marker RemoveBatesNumberPieceInfo looks for.
				PdfCosDictionary batesNumberInfo = new PdfCosDictionary();
				pageInfo["/MIVOZA.PDF:BatesNumber"] = batesNumberInfo;
				batesNumberInfo["/LastModified"] = new PdfCosString(BuilderAttribute.FormatDate(DateTime.Now));
				batesNumberInfo["/Private"] = new PdfCosName("/BatesN");
				batesNumberInfo["/DocSettings"] = new PdfCosString(docSettings);
			}
		}

		/// <summary>
		/// Returns an empty string when /Contents is not an array or the parser collected nothing;
		/// with several collected strings only the last is returned.
		/// </summary>
		public static string ReadBatesNumber(PdfPage page)
		{
			string result = "";
			PdfCosArray contentArray = page.ContentStreamContainer[PdfNames.Contents] as PdfCosArray;
			if (contentArray != null)
			{
				MenuItemAttribute contentParser = new MenuItemAttribute(page);
				contentParser.Context = page.ContentStreamContainer;
				for (int i = 0; i < contentArray.Length; i++)
				{
					PdfCosStream pdfCosStream = contentArray[i] as PdfCosStream;
					if (pdfCosStream != null)
					{
						// The raw stream's position is put back after parsing, so later readers
						// see it where it was.
						long position = pdfCosStream.InternalStream.Position;
						contentParser.ParseContent(pdfCosStream.DecodedStream, false, false);
						pdfCosStream.InternalStream.Position = position;
					}
				}

				contentParser.HandleEndParsing();
				if (contentParser.ViewOutline.Count > 0)
				{
					result = contentParser.ViewOutline[contentParser.ViewOutline.Count - 1];
				}
			}

			return result;
		}

		public static void RemoveBatesNumber(PdfPage page)
		{
			RemoveBatesNumberContent(page);
			RemoveBatesNumberPieceInfo(page.CosDictionary);
		}

		 /// <summary>
		 /// Streams whose AddPlugin is false form a run: their decoded bytes are appended to
		 /// blockStream and their first index and count are noted. At the next AddPlugin-true
		 /// stream the run is parsed as one sequence and replaced by one new Flate-filtered stream.
		 /// Example: for [A(false), B(false), C(true)], at i=2 A and B are parsed together and
		 /// replaced by M, giving [M, C]. i is set to 0 and the i++ below makes it 1, so C is
		 /// visited again with an empty buffer and rewritten in place.
		 /// </summary>
		 static void RemoveBatesNumberContent(PdfPage page)
		{
			PdfCosArray contentArray = page.ContentStreamContainer[PdfNames.Contents] as PdfCosArray;
			if (contentArray != null)
			{
				MenuItemAttribute contentParser = new MenuItemAttribute(page);
				contentParser.Context = page.ContentStreamContainer;
				contentParser.AddPlugin = true;
				PdfBlockStream blockStream = new PdfBlockStream();
				int i = 0;
				int firstRemoveIndex = -1;
				int removeCount = 0;
				do
				{
					PdfCosStream pdfCosStream = contentArray[i] as PdfCosStream;
					if (pdfCosStream != null)
					{
						if (pdfCosStream.AddPlugin == false)
						{
							if (firstRemoveIndex == -1)
							{
								firstRemoveIndex = i;
							}

							pdfCosStream.DecodedStream.WriteTo(blockStream);
							removeCount++;
						}
						else
						{
							// A pending run is flushed first; the current stream is not parsed in
							// this branch but is revisited after the index reset below.
							if (blockStream.Position > 0)
							{
								blockStream.Position = 0;
								contentParser.ExtractQueue = new PdfBlockStream();
								contentParser.ParseContent(blockStream, true, true);
								contentParser.ExtractQueue.Position = 0;
								pdfCosStream = new PdfCosStream();
								pdfCosStream[PdfNames.Filter] = PdfNames.FlateDecode;
								pdfCosStream.InternalStream = Filter.DisconnectDomain(contentParser.ExtractQueue);
								for (; removeCount > 0; removeCount--)
								{
									contentArray.RemoveAt(firstRemoveIndex);
								}

								contentArray.Insert(firstRemoveIndex, pdfCosStream);
								i = firstRemoveIndex;
								firstRemoveIndex = -1;
								blockStream.SetLength(0);
							}
							else
							{
								contentParser.ExtractQueue = new PdfBlockStream();
								contentParser.ParseContent(pdfCosStream.DecodedStream, true, true);
								contentParser.ExtractQueue.Position = 0;
								// A stream that already names a Filter keeps that entry and gets
								// DisconnectDomain output; an unfiltered stream receives the
								// parser output unchanged.
								if (pdfCosStream[PdfNames.Filter] != null)
								{
									pdfCosStream.InternalStream = Filter.DisconnectDomain(contentParser.ExtractQueue);
								}
								else
								{
									pdfCosStream.InternalStream = contentParser.ExtractQueue;
								}
							}
						}
					}

					i++;
				}
				while (i < contentArray.Length);

				// A run still buffered when the array ends with AddPlugin-false streams is flushed
				// the same way, with one merged stream put at firstRemoveIndex.
				if (blockStream.Position > 0)
				{
					blockStream.Position = 0;
					contentParser.ExtractQueue = new PdfBlockStream();
					contentParser.ParseContent(blockStream, true, true);
					contentParser.ExtractQueue.Position = 0;
					PdfCosStream mergedStream = new PdfCosStream();
					mergedStream[PdfNames.Filter] = PdfNames.FlateDecode;
					mergedStream.InternalStream = Filter.DisconnectDomain(contentParser.ExtractQueue);
					for (; removeCount > 0; removeCount--)
					{
						contentArray.RemoveAt(firstRemoveIndex);
					}

					contentArray.Insert(firstRemoveIndex, mergedStream);
				}
			}
		}

		 /// <summary>
		 /// Entries whose /Private value, as DeployRegistry returns it, is /BatesN are set to null
		 /// rather than removed from the key set. The method then recurses into every /Form XObject
		 /// under /Resources, so markers stored on forms are cleared too.
		 /// </summary>
		 static void RemoveBatesNumberPieceInfo(PdfCosDictionary dictionary)
		{
			PdfCosDictionary pieceInfoDictionary = dictionary[PdfNames.PieceInfo] as PdfCosDictionary;
			if (pieceInfoDictionary != null)
			{
				foreach (string propertyName in pieceInfoDictionary.Keys)
				{
					PdfCosDictionary propertyDictionary = pieceInfoDictionary[propertyName] as PdfCosDictionary;
					if (propertyDictionary != null)
					{
						if (propertyDictionary.DeployRegistry("/Private", "") == "/BatesN")
						{
							pieceInfoDictionary[propertyName] = null;
						}
					}
				}
			}

			PdfCosDictionary resources = dictionary[PdfNames.Resources] as PdfCosDictionary;
			if (resources != null)
			{
				PdfCosDictionary xObjects = resources[PdfNames.XObject] as PdfCosDictionary;
				if (xObjects != null)
				{
					foreach (string xObjectName in xObjects.Keys)
					{
						PdfCosDictionary xObject = xObjects[xObjectName] as PdfCosDictionary;
						if (xObject != null)
						{
							if (xObject.DeployRegistry("/Subtype", "") == "/Form")
							{
								RemoveBatesNumberPieceInfo(xObject);
							}
						}
					}
				}
			}
		}
	}
}

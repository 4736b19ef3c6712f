/*
 * Collects every image a PDF content stream draws, both image XObjects and inline images, into a
 * list read through CloneOptions. HandleOperator keeps a stack of graphics states from the q, Q
 * and cm operators and uses the top state's matrix to place each image on the page. For each image
 * it records its pixel size, page corners and DPI. Images are either decoded or described only
 * from their dictionary entries, depending on DecodeImages. Form XObjects are parsed by a child
 * AddinManager that shares the fentaZo list, and the child's images are appended to this parser's
 * list.
 */
using System.Collections.Generic;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.Operators;
using Mivoza.Pdf.Imaging;

namespace Mivoza.Pdf.NetStandard
{
	internal partial class AddinManager : PdfContentParser
	{
		/// <summary>
		/// When true, image XObjects go through PdfImageDecoder; when false only their dictionary
		/// entries are read and the stream object itself is attached to the image.
		/// </summary>
		private bool decodeImages;
		private List<PdfVisualImage> images;
		/// <summary>
		/// Forms currently being parsed along the nesting chain; child parsers are given this same
		/// list instance, so the check sees every ancestor form.
		/// </summary>
		private List<PdfCosStream> fentaZo;

		internal AddinManager()
		{
			images = new List<PdfVisualImage>();
			fentaZo = new List<PdfCosStream>();
		}

		internal AddinManager(PdfGraphicsState state)
			: base(state)
		{
			images = new List<PdfVisualImage>();
			fentaZo = new List<PdfCosStream>();
		}

		/// <summary>
		/// Matches by reference, so a different stream object with equal content does not count as
		/// open.
		/// </summary>
		private bool IsOpenForm(PdfCosStream form)
		{
			foreach (var open in fentaZo)
			{
				if (ReferenceEquals(open, form))
				{
					return true;
				}
			}
			return false;
		}

		internal bool DecodeImages
		{
			get { return decodeImages; }
			set { decodeImages = value; }
		}

		/// <summary>
		/// The list this parser filled; a parent parser appends a child's entries once the child
		/// has finished parsing.
		/// </summary>
		internal List<PdfVisualImage> CloneOptions
		{
			get { return images; }
		}

		public override void HandleOperator(PdfContentStreamOperatorType op, double[] doubleOperands, List<PdfCosObject> objectOperands)
		{
			// q pushes a copy of the top state so that later changes can be discarded by the
			// matching Q.
			if (op == PdfContentStreamOperatorType.SaveGraphicsState)
			{
				var state = graphicsState.Peek();
				graphicsState.Push(new PdfGraphicsState(state));
			}
			else
				if (op == PdfContentStreamOperatorType.RestoreGraphicsState)
			{
				var state = graphicsState.Pop();
			}
			else
			if (op == PdfContentStreamOperatorType.ConcatenateMatrix)
			{
				// The six matrix operands are read from indices 1 through 6 of doubleOperands.
				var matrix = new PdfMatrix(doubleOperands[1], doubleOperands[2], doubleOperands[3], doubleOperands[4], doubleOperands[5], doubleOperands[6]);
                graphicsState.Peek().CTM.Multiply(matrix);
            }
			else
				if (op == PdfContentStreamOperatorType.DisplayXObject)
			{
				var key = objectOperands[0] as PdfCosName;
				var XObject = PdfContentStreamContainer.ResolveCommand(context as PdfCosDictionary, PdfNames.XObject, key) as PdfCosStream;
				if (XObject != null)
				{
					var state = graphicsState.Peek();
					var subtype = XObject.EnableReference("/Subtype", "");
					if (subtype == "/Image")
					{
						PdfVisualImage image = null;
						if (decodeImages)
						{
							image = PdfImageDecoder.Decode(XObject, false, true, false, null);
						}
						else
						{
							image = new PdfVisualImage();

							image.BitsPerComponent = XObject.AddQueue(PdfNames.BitsPerComponent, 0);
							var colorSpace = XObject[PdfNames.ColorSpace];
							if (colorSpace != null)
							{
								image.ColorSpace = PdfColorSpace.CreateFromCosColorSpace(colorSpace);
							}

							image.IsImageMask = XObject.GetKeyValueAsBool(PdfNames.ImageMask, false);
                            image.DisableEmulator = XObject;
						}

						image.ImageID = key.Value;
						// An image fills the unit square of its own space, so transforming the
						// square's corners by the CTM gives its page position; a CTM scaling by
						// 200 and 100 and translating by 50,50 yields (50,50), (250,50),
						// (250,150), (50,150).
						var corners = new PdfPoint[4] { new PdfPoint(0, 0), new PdfPoint(1, 0), new PdfPoint(1, 1), new PdfPoint(0, 1) };
						state.CTM.TransformPoints(corners);
						image.ImageCorners = corners;
						image.Width = XObject.AddQueue("/Width", 0);
						image.Height = XObject.AddQueue("/Height", 0);

						// DPI is pixels times 72 over display size in points; 600 pixels shown
						// over 144 points gives 300. A zero display size leaves the DPI unset.
						if (image.DisplayWidth != 0)
						{
							image.DpiX = (image.Width) * 72 / (image.DisplayWidth);
						}

						if (image.DisplayHeight != 0)
						{
							image.DpiY = (image.Height) * 72 / (image.DisplayHeight);
						}

						// A mask takes the image's display size and corners but derives its DPI
						// from its own pixel size.
						if (image.Mask != null)
						{
							image.Mask.DisplayWidth = image.DisplayWidth;
							image.Mask.DisplayHeight = image.DisplayHeight;
							image.Mask.ImageCorners = corners;
							if (image.Mask.DisplayWidth != 0)
							{
								image.Mask.DpiX = (image.Mask.Width) * 72 / (image.Mask.DisplayWidth);
							}

							if (image.Mask.DisplayHeight != 0)
							{
								image.Mask.DpiY = (image.Mask.Height) * 72 / (image.Mask.DisplayHeight);
							}
						}

						images.Add(image);
					}
					else
						if (subtype == "/Form" && !IsOpenForm(XObject))
					{
						// An optional /Matrix is applied to a copy of the state, so the caller's
						// current state is not changed.
						var array = XObject[PdfNames.Matrix] as PdfCosArray;
						if (array != null)
						{
							var matrix = new PdfMatrix(array.CheckProcess());
							state = new PdfGraphicsState(state);
                            state.CTM.Multiply(matrix);
                        }
						var parser = new AddinManager(state);
						parser.fentaZo = fentaZo;
						// The form is added before parsing and removed in finally, so a form
						// reached again inside itself is skipped and the list stays balanced if
						// parsing throws.
						fentaZo.Add(XObject);
						try
						{
							// The form is linked to the current context only while its content is
							// parsed, and the link is cleared afterwards.
							XObject[PdfNames.Parent] = context as PdfCosDictionary;
							parser.Context = XObject;
							parser.DecodeImages = decodeImages;
							parser.ParseContent(XObject.DecodedStream, false, true);
							XObject[PdfNames.Parent] = null;
						}
						finally
						{
							fentaZo.RemoveAt(fentaZo.Count - 1);
						}
						for (int i = 0; i < (parser.CloneOptions.Count); i++)
						{
							images.Add(parser.CloneOptions[i]);
						}
					}
				}
			}
			else
					if (op == PdfContentStreamOperatorType.BeginImage)
			{
				var dictionary = pathToken.DeployDatabase(workBuffer, 0, 0);
				var image = new PdfVisualImage();
				image.ImageID = null;

				var corners = new PdfPoint[4] { new PdfPoint(0, 0), new PdfPoint(1, 0), new PdfPoint(1, 1), new PdfPoint(0, 1) };
				graphicsState.Peek().CTM.TransformPoints(corners);
				image.ImageCorners = corners;
				image.Width = dictionary.AddQueue("/Width", 0);
				// If /Width is missing or zero, the abbreviated /W key is tried; the same applies
				// to /H for height.
				if (image.Width == 0)
				{
					image.Width = dictionary.AddQueue("/W", 0);
				}
				image.Height = dictionary.AddQueue("/Height", 0);
				if (image.Height == 0)
				{
					image.Height = dictionary.AddQueue("/H", 0);
				}

				if (image.DisplayWidth != 0)
				{
					image.DpiX = (image.Width) * 72 / (image.DisplayWidth);
				}

				if (image.DisplayHeight != 0)
				{
					image.DpiY = (image.Height) * 72 / (image.DisplayHeight);
				}

				// One byte after ID is consumed, and if it is CR followed by LF the LF is consumed
				// too, so the image data starts at the next byte.
				if (pathToken.Stream.ReadByte() == '\r')
				{
					if (pathToken.Stream.Peek() == '\n')
					{
						int nextByte = pathToken.Stream.ReadByte();
					}
				}

				// When HandleInlineImage returns a result, its stream, colour space and bit depth
				// are used; otherwise they come from the dictionary, falling back to /CS and /BPC.
				var decoded = HandleInlineImage(new PdfContentStreamContainer(context as PdfCosDictionaryContainer), dictionary, decodeImages, null);
				if (decoded != null)
				{
					image.ImageStream = decoded.ImageStream;
					image.ColorSpace = decoded.ColorSpace;
					image.BitsPerComponent = decoded.BitsPerComponent;
				}
				else
				{
					var colorSpace = dictionary[PdfNames.ColorSpace];
					if (colorSpace == null)
					{
						colorSpace = dictionary["/CS"];
					}

					if (colorSpace != null)
					{
						image.ColorSpace = PdfColorSpace.CreateFromCosColorSpace(colorSpace);
					}

					image.BitsPerComponent = dictionary.AddQueue(PdfNames.BitsPerComponent, 0);
					if (image.BitsPerComponent == 0)
					{
						image.BitsPerComponent = dictionary.AddQueue("/BPC", 0);
					}
				}

				images.Add(image);
			}
		}
	}
}

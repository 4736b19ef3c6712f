/*
 * Turns SVG-style XML nodes into PDF drawing objects. It resolves url(#id) references to defs,
 * masks, clip paths and gradients by walking up the ancestors, loads embedded or on-disk PNG and
 * JPEG images, and builds axial and radial shading patterns with stitched colour functions. It
 * also parses pens, brushes, colours, lengths, style strings and transforms. Property lookups go
 * through ResolveProperty, which merges inline style, document CSS rules and attributes level by
 * level, so inherited values reach gradient, mask and stroke handling. ReadPenAndBrush ties these
 * pieces together, and ArcToBeziers converts an endpoint arc into centre form; the class keeps no
 * fields, though some resolvers write attributes onto the nodes they find.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Mivoza.Pdf;
using Mivoza.Pdf.Core.Xml;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.Text;
using Mivoza.Pdf.PdfFunctions;

namespace Mivoza.Pdf.NetStandard
{
	/// <summary>
	/// Static helper class with no fields: every method works only on the nodes and strings passed
	/// in, apart from the file reads in LoadImage and the attribute copies that the resolvers write
	/// into referenced nodes.
	/// </summary>
	internal class PartitionService
	{

		/// <summary>
		/// Finds the element that the lastColor attribute of captionHandle points to, looking only
		/// among children of defs elements on each ancestor, nearest ancestor first. Any element
		/// name matches as long as its id equals the reference. When a target is found, the
		/// referencing node's mask and transform attributes are written onto it, so the shared
		/// definition node is changed for every later user. Returns null when the attribute is
		/// missing or nothing matches.
		/// </summary>
		internal static XmlNode ResolveReference(XmlNode captionHandle, XmlName lastColor)
		{
			XmlNode xmlNode = null;
			XmlName key = new XmlName("id");
			string text;
			if (captionHandle.Attributes.TryGetValue(lastColor, out text))
			{
				// Strips the url( wrapper: for "url(#clip1)", which has 11 characters,
				// Substring(4, 11 - 5) gives "#clip1", dropping the first four characters and the
				// closing parenthesis.
				if (text.StartsWith("url("))
				{
					text = text.Substring(4, text.Length - 5);
				}
				// A leading # marks a fragment reference; removing it leaves the bare id, so
				// "#clip1" becomes "clip1", which is then compared with id attributes.
				if (text.StartsWith("#"))
				{
					text = text.Substring(1);
				}
				// Walks outward from the parent, so a definition in a nearer scope is found before
				// one higher up the tree.
				for (XmlNode xmlNode2 = captionHandle.ParentNode; xmlNode2 != null; xmlNode2 = xmlNode2.ParentNode)
				{
					for (int i = 0; i < xmlNode2.ChildNodes.Count; i++)
					{
						if (xmlNode2.ChildNodes[i].Name.Value == "defs")
						{
							XmlNode xmlNode3 = xmlNode2.ChildNodes[i];
							for (int j = 0; j < xmlNode3.ChildNodes.Count; j++)
							{
								string value;
								// TryGetValue leaves value null for a child without an id, so such
								// a child cannot match the non-null reference text.
								xmlNode3.ChildNodes[j].Attributes.TryGetValue(key, out value);
								if (value == text)
								{
									xmlNode = xmlNode3.ChildNodes[j];
									break;
								}
							}
						}
					}
					// Stops climbing at the first ancestor level that yielded a match.
					if (xmlNode != null)
					{
						break;
					}
				}
			}
			XmlName key2 = new XmlName("mask");
			// After these two copies the target carries the referencing element's mask and
			// transform, replacing any values it had before.
			if (xmlNode != null && captionHandle.Attributes.ContainsKey(key2))
			{
				xmlNode.Attributes[key2] = captionHandle.Attributes[key2];
			}
			XmlName key3 = new XmlName("transform");
			if (xmlNode != null && captionHandle.Attributes.ContainsKey(key3))
			{
				xmlNode.Attributes[key3] = captionHandle.Attributes[key3];
			}

			return xmlNode;
		}

		/// <summary>
		/// Works like ResolveReference, but takes the reference text from ResolveProperty, so
		/// inline style, CSS or an ancestor can supply it, and only elements named filterSet count.
		/// At each ancestor level it examines direct children named filterSet as well as filterSet
		/// children of defs. Nothing is copied onto the result. An empty or missing property
		/// returns null.
		/// </summary>
		internal static XmlNode ResolveInheritedReference(XmlNode captionHandle, XmlName lastColor, string filterSet)
		{
			XmlNode xmlNode = null;
			XmlName key = new XmlName("id");
			string text = PartitionService.ResolveProperty(captionHandle, lastColor);
			if (!string.IsNullOrEmpty(text))
			{
				if (text.StartsWith("url("))
				{
					text = text.Substring(4, text.Length - 5);
				}
				if (text.StartsWith("#"))
				{
					text = text.Substring(1);
				}
				for (XmlNode xmlNode2 = captionHandle.ParentNode; xmlNode2 != null; xmlNode2 = xmlNode2.ParentNode)
				{
					for (int i = 0; i < xmlNode2.ChildNodes.Count; i++)
					{
						if (xmlNode2.ChildNodes[i].Name.Value == filterSet)
						{
							string text2 = null;
							// text2 stays null for a child without an id, so that child cannot
							// match the reference.
							bool flag = xmlNode2.ChildNodes[i].Attributes.TryGetValue(key, out text2);
							if (text2 == text)
							{
								xmlNode = xmlNode2.ChildNodes[i];
								break;
							}
						}
						// A defs child is searched one level deep; groups nested inside defs are
						// not visited.
						if (xmlNode2.ChildNodes[i].Name.Value == "defs")
						{
							XmlNode xmlNode3 = xmlNode2.ChildNodes[i];
							for (int j = 0; j < xmlNode3.ChildNodes.Count; j++)
							{
								string text3 = null;
								xmlNode3.ChildNodes[j].Attributes.TryGetValue(key, out text3);
								if (xmlNode3.ChildNodes[j].Name.Value == filterSet && text3 == text)
								{
									xmlNode = xmlNode3.ChildNodes[j];
									break;
								}
							}
						}
					}
					if (xmlNode != null)
					{
						break;
					}
				}
			}
			return xmlNode;
		}

		/// <summary>
		/// Finds the clipPath element whose id the lastColor attribute names. Unlike the inherited
		/// variant, it reads the reference straight from this node's own attribute, so a clip-path
		/// set only through style or on an ancestor is not seen. Both clipPath children of each
		/// ancestor and clipPath entries inside defs match, nearest ancestor first; the result is
		/// null when nothing is found.
		/// </summary>
		internal static XmlNode ResolveClipPath(XmlNode captionHandle, XmlName lastColor)
		{
			XmlNode xmlNode = null;
			XmlName key = new XmlName("id");
			string text;
			if (captionHandle.Attributes.TryGetValue(lastColor, out text))
			{
				if (text.StartsWith("url("))
				{
					text = text.Substring(4, text.Length - 5);
				}
				if (text.StartsWith("#"))
				{
					text = text.Substring(1);
				}
				for (XmlNode xmlNode2 = captionHandle.ParentNode; xmlNode2 != null; xmlNode2 = xmlNode2.ParentNode)
				{
					for (int i = 0; i < xmlNode2.ChildNodes.Count; i++)
					{
						if (xmlNode2.ChildNodes[i].Name.Value == "clipPath")
						{
							string value;
							xmlNode2.ChildNodes[i].Attributes.TryGetValue(key, out value);
							if (value == text)
							{
								xmlNode = xmlNode2.ChildNodes[i];
								break;
							}
						}
						if (xmlNode2.ChildNodes[i].Name.Value == "defs")
						{
							XmlNode xmlNode3 = xmlNode2.ChildNodes[i];
							for (int j = 0; j < xmlNode3.ChildNodes.Count; j++)
							{
								string value2;
								bool flag = xmlNode3.ChildNodes[j].Attributes.TryGetValue(key, out value2);
								// Both the element name and the id must agree, so a definition of
								// another kind that shares the id is ignored.
								if (xmlNode3.ChildNodes[j].Name.Value == "clipPath" && value2 == text)
								{
									xmlNode = xmlNode3.ChildNodes[j];
									break;
								}
							}
						}
					}
					if (xmlNode != null)
					{
						break;
					}
				}
			}
			return xmlNode;
		}

		/// <summary>
		/// Builds a PNG or JPEG image from the lastColor attribute. The attribute may be a base64
		/// data URI or a file path relative to filterSet; values starting with http are not fetched
		/// and give null. The MIME type or the file extension picks the decoder, and any other
		/// format yields null. A loaded image then gets a soft mask when the mask element found
		/// through the inherited mask property has an image as its first child.
		/// </summary>
		internal static PdfImage LoadImage(XmlNode captionHandle, XmlName lastColor, string filterSet)
		{
			PdfImage pdfImage = null;
			string text;
			if (captionHandle.Attributes.TryGetValue(lastColor, out text))
			{
				if (text.StartsWith("data"))
				{
					// The first comma splits the URI into header and payload: for
					// data:image/png;base64,<payload> the header is everything before the comma,
					// and only the text after it is decoded.
					int num = text.IndexOf(',');
					if (num != -1)
					{
						string value = text.Substring(0, num);
						string s = text.Substring(num + 1);
						// Only base64 payloads are handled; a data URI without base64 in its
						// header leaves the image null.
						if (value.IndexOf("base64") != -1)
						{
							MemoryStream stream = new MemoryStream(Convert.FromBase64String(s));
							if (value.IndexOf("image/png") != -1)
							{
								pdfImage = new PdfPngImage(stream);
							}
							// A header that names neither image/png nor image/jpg or image/jpeg
							// leaves the image null even though the payload was decoded.
							if (value.IndexOf("image/jpg") != -1 || value.IndexOf("image/jpeg") != -1)
							{
								pdfImage = new PdfJpegImage(stream);
							}
						}
					}
				}
				else if (!text.StartsWith("http"))
				{
					// The base path is joined by plain string concatenation, so it needs its own
					// trailing separator to act as a folder; for example "img/" plus "a.png" gives
					// "img/a.png".
					if (filterSet != null)
					{
						text = filterSet + text;
					}
					// The combined path must resolve under the base folder and exist on disk
					// before it is read; otherwise the image stays null.
					if (PartitionService.IsInsideBaseFolder(filterSet, text) && System.IO.File.Exists(text))
					{
						MemoryStream stream2 = new MemoryStream(System.IO.File.ReadAllBytes(text));
						// Extension tests are ordinal and case-sensitive: only lower-case .png,
						// .jpg and .jpeg pick a decoder, and any other file yields null.
						if (text.EndsWith(".png"))
						{
							pdfImage = new PdfPngImage(stream2);
						}
						if (text.EndsWith(".jpg") || text.EndsWith(".jpeg"))
						{
							pdfImage = new PdfJpegImage(stream2);
						}
					}
				}
			}
			if (pdfImage != null)
			{
				// The mask is looked up through the inherited mask property and must be an element
				// named mask.
				XmlNode xmlNode = PartitionService.ResolveInheritedReference(captionHandle, new XmlName("mask"), "mask");
				if (xmlNode != null && xmlNode.ChildNodes.Count > 0 && xmlNode.ChildNodes[0].Name.Value == "image")
				{
					// The mask image is loaded with the same attribute name and base path, so it
					// passes through the same data URI, path and nested mask handling.
					PdfImage pdfImage2 = PartitionService.LoadImage(xmlNode.ChildNodes[0], lastColor, filterSet);
					// Only an 8-bit, single-component image becomes a soft mask; an RGB mask image
					// or one of another depth is dropped and the main image is returned without a
					// mask.
					if (pdfImage2 != null && pdfImage2.BitsPerComponent == 8 && pdfImage2.ColorSpace.ColorComponentCount == 1)
					{
						pdfImage.Mask = new PdfSoftMask(pdfImage2);
					}
				}
			}
			return pdfImage;
		}

		/// <summary>
		/// Decides whether path, once made absolute, lies under the folder implied by basePath. An
		/// empty or null base means the current directory. A base without a trailing slash or
		/// backslash is taken as a file prefix, so its directory is used: "/docs/page" gives the
		/// root "/docs/", while "/docs/page/" keeps "/docs/page/". Any exception from path
		/// handling, such as invalid characters, returns false.
		/// </summary>
		private static bool IsInsideBaseFolder(string basePath, string path)
		{
			try
			{
				string root;
				if (string.IsNullOrEmpty(basePath))
				{
					root = Path.GetFullPath(".");
				}
				else
				{
					root = Path.GetFullPath(basePath);
					if (!basePath.EndsWith("/") && !basePath.EndsWith("\\"))
					{
						// GetDirectoryName returns null for a root path, and in that case the full
						// base itself is kept.
						root = Path.GetDirectoryName(root) ?? root;
					}
				}
				// Normalising to exactly one trailing separator makes the prefix test match whole
				// folder names: the root "/a/b/" accepts "/a/b/c.png" but not "/a/bc/c.png".
				root = root.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
				string fullPath = Path.GetFullPath(path);
				// GetFullPath has already collapsed any ".." segments, so "/a/b/../x.png" is
				// tested as "/a/x.png"; the ordinal comparison is case-sensitive.
				return fullPath.StartsWith(root, StringComparison.Ordinal);
			}
			catch (Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// Resolves a paint reference to a linearGradient or radialGradient element. It reads the
		/// reference through ResolveProperty, so a fill or stroke inherited from style, CSS or an
		/// ancestor works. Direct gradient children of each ancestor and gradients inside defs both
		/// count, nearest ancestor first. When the found gradient has an xlink:href, the linked
		/// gradient is resolved recursively, receives the geometry attributes present on the
		/// referring one and is returned in its place; if the link cannot be resolved, the result
		/// is null.
		/// </summary>
		internal static XmlNode ResolveGradient(XmlNode captionHandle, XmlName lastColor)
		{
			XmlNode xmlNode = null;
			XmlName key = new XmlName("id");
			string text = PartitionService.ResolveProperty(captionHandle, lastColor);
			if (!string.IsNullOrEmpty(text))
			{
				if (text.StartsWith("url("))
				{
					text = text.Substring(4, text.Length - 5);
				}
				if (text.StartsWith("#"))
				{
					text = text.Substring(1);
				}
				for (XmlNode xmlNode2 = captionHandle.ParentNode; xmlNode2 != null; xmlNode2 = xmlNode2.ParentNode)
				{
					for (int i = 0; i < xmlNode2.ChildNodes.Count; i++)
					{
						// Both gradient kinds are accepted here; GetGradientColor later picks the
						// shading type from the element name.
						if (xmlNode2.ChildNodes[i].Name.Value == "linearGradient" || xmlNode2.ChildNodes[i].Name.Value == "radialGradient")
						{
							string text2;
							bool flag = xmlNode2.ChildNodes[i].Attributes.TryGetValue(key, out text2);
							if (text2 == text)
							{
								xmlNode = xmlNode2.ChildNodes[i];
								break;
							}
						}
						if (xmlNode2.ChildNodes[i].Name.Value == "defs")
						{
							XmlNode xmlNode3 = xmlNode2.ChildNodes[i];
							for (int j = 0; j < xmlNode3.ChildNodes.Count; j++)
							{
								string text3;
								bool flag2 = xmlNode3.ChildNodes[j].Attributes.TryGetValue(key, out text3);
								if (xmlNode3.ChildNodes[j].Name.Value == "linearGradient" || xmlNode3.ChildNodes[j].Name.Value == "radialGradient")
								{
									if (text3 == text)
									{
										xmlNode = xmlNode3.ChildNodes[j];
										break;
									}
								}
							}
						}
					}
					if (xmlNode != null)
					{
						break;
					}
				}
			}
			if (xmlNode != null)
			{
				XmlName xmlName = new XmlName("xlink:href");
				if (xmlNode.Attributes.ContainsKey(xmlName))
				{
					// The recursive call reads xlink:href through ResolveProperty on the found
					// gradient, so a chain of links is followed until it reaches a gradient with
					// no link.
					XmlNode xmlNode4 = PartitionService.ResolveGradient(xmlNode, xmlName);
					if (xmlNode4 != null)
					{
						// Geometry attributes and gradientUnits on the referring gradient
						// overwrite those on the linked one, which keeps its own stop children.
						// For example, a linearGradient with x2="0.5" that links to one holding
						// stops yields the linked node with x2 set to 0.5. The linked node is
						// modified in place.
						PartitionService.CopyAttributes(xmlNode, xmlNode4, new string[]
						{
							"gradientUnits",
							"x1",
							"y1",
							"x2",
							"y2",
							"cx",
							"cy",
							"r",
							"fx",
							"fy"
						});
					}
					xmlNode = xmlNode4;
				}
			}
			return xmlNode;
		}

		/// <summary>
		/// Copies each named attribute that exists on captionHandle onto lastColor, overwriting any
		/// value there; names absent on the source leave the target's value untouched.
		/// </summary>
		private static void CopyAttributes(XmlNode captionHandle, XmlNode lastColor, string[] filterSet)
		{
			for (int i = 0; i < filterSet.Length; i++)
			{
				XmlName xmlName = new XmlName(filterSet[i]);
				if (captionHandle.Attributes.ContainsKey(xmlName))
				{
					lastColor.Attributes[xmlName] = captionHandle.Attributes[xmlName];
				}
			}
		}

		/// <summary>
		/// Returns a pattern colour for the gradient referenced by lastColor, laid out against the
		/// box in filterSet. If no gradient resolves, userDataCollection is returned unchanged,
		/// which is how ReadPenAndBrush gets null for an unresolvable url reference.
		/// </summary>
		internal static PdfColor GetGradientColor(XmlNode captionHandle, XmlName lastColor, PdfVisualRectangle filterSet, PdfColor userDataCollection)
		{
			PdfColor result = userDataCollection;
			XmlNode xmlNode = PartitionService.ResolveGradient(captionHandle, lastColor);
			if (xmlNode != null)
			{
				if (xmlNode.Name.Value == "linearGradient")
				{
					result = PartitionService.CloneAssistant(xmlNode, filterSet);
				}
				if (xmlNode.Name.Value == "radialGradient")
				{
					result = PartitionService.IncreaseQueue(xmlNode, filterSet);
				}
			}
			return result;
		}

		/// <summary>
		/// Reads a gradient coordinate and turns a percentage into a fraction: "50%" and "0.5" both
		/// give 0.5, so both forms name the same point in bounding-box units. A missing attribute
		/// returns filterSet as it is.
		/// </summary>
		private static double ReadGradientLength(XmlNode captionHandle, XmlName lastColor, double filterSet)
		{
			bool flag;
			double num = PartitionService.ReadLength(captionHandle, lastColor, filterSet, out flag);
			return flag ? num / 100.0 : num;
		}

		/// <summary>
		/// Builds an axial shading pattern from a linearGradient. The end points are read as
		/// fractions; in objectBoundingBox units, which also apply when gradientUnits is absent,
		/// they are mapped into the box, so with Left=10 and Width=100, x1=0 and x2=1 become 10 and
		/// 110. Any other gradientUnits value uses the numbers as absolute coordinates. Both ends
		/// are extended, so areas beyond the axis take the first and last stop colours.
		/// </summary>
		private static PdfColor CloneAssistant(XmlNode captionHandle, PdfVisualRectangle lastColor)
		{
			// The defaults are 0,0 to 1,0, so an unspecified linear gradient runs horizontally
			// across the box.
			double num = PartitionService.ReadGradientLength(captionHandle, new XmlName("x1"), 0.0);
			double num2 = PartitionService.ReadGradientLength(captionHandle, new XmlName("y1"), 0.0);
			double num3 = PartitionService.ReadGradientLength(captionHandle, new XmlName("x2"), 1.0);
			double num4 = PartitionService.ReadGradientLength(captionHandle, new XmlName("y2"), 0.0);
			string a;
			if (!captionHandle.Attributes.TryGetValue(new XmlName("gradientUnits"), out a))
			{
				a = "objectBoundingBox";
			}
			if (a == "objectBoundingBox")
			{
				num = lastColor.Left + lastColor.Width * num;
				num2 = lastColor.Top + lastColor.Height * num2;
				num3 = lastColor.Left + lastColor.Width * num3;
				num4 = lastColor.Top + lastColor.Height * num4;
			}
			// The colour function spans the domain 0 to 1 along the axis from StartPoint to
			// EndPoint.
			PdfFunction function = PartitionService.BuildGradientFunction(captionHandle);
			return new PdfPatternColor(new PdfPatternColorSpace(new PdfShadingPattern(new PdfAxialShading
			{
				ExtendStart = true,
				ExtendEnd = true,
				ColorSpace = new PdfRgbColorSpace(),
				Function = function,
				StartPoint = new PdfPoint(num, num2),
				EndPoint = new PdfPoint(num3, num4)
			})));
		}

		/// <summary>
		/// Builds a radial shading from a radialGradient. The start circle is a point at the focus
		/// (fx, fy), and the end circle is centred at (cx, cy) with radius r, so colours spread
		/// outward from the focus. Centre and radius default to 0.5, which places a half-size
		/// circle in the middle of the box in bounding-box units.
		/// </summary>
		private static PdfColor IncreaseQueue(XmlNode captionHandle, PdfVisualRectangle lastColor)
		{
			double num = PartitionService.ReadGradientLength(captionHandle, new XmlName("cx"), 0.5);
			double num2 = PartitionService.ReadGradientLength(captionHandle, new XmlName("cy"), 0.5);
			double num3 = PartitionService.ReadGradientLength(captionHandle, new XmlName("r"), 0.5);
			// fx and fy fall back to the raw cx and cy read just above, before any box mapping;
			// both pairs are mapped the same way below, so an absent focus still coincides with
			// the centre.
			double num4 = PartitionService.ReadGradientLength(captionHandle, new XmlName("fx"), num);
			double num5 = PartitionService.ReadGradientLength(captionHandle, new XmlName("fy"), num2);
			string a;
			if (!captionHandle.Attributes.TryGetValue(new XmlName("gradientUnits"), out a))
			{
				a = "objectBoundingBox";
			}
			if (a == "objectBoundingBox")
			{
				num = lastColor.Left + lastColor.Width * num;
				num2 = lastColor.Top + lastColor.Height * num2;
				// The radius is scaled by the width only. For example, r=0.5 with Width=100
				// gives 50.
				num3 = lastColor.Width * num3;
				num4 = lastColor.Left + lastColor.Width * num4;
				num5 = lastColor.Top + lastColor.Height * num5;
			}
			// The same stop function as in the linear case supplies the colours, running from
			// offset 0 at the focus to 1 at the outer circle.
			PdfFunction function = PartitionService.BuildGradientFunction(captionHandle);
			return new PdfPatternColor(new PdfPatternColorSpace(new PdfShadingPattern(new PdfRadialShading
			{
				ExtendStart = true,
				ExtendEnd = true,
				ColorSpace = new PdfRgbColorSpace(),
				Function = function,
				StartCircleCenter = new PdfPoint(num4, num5),
				StartCircleRadius = 0.0,
				EndCircleCenter = new PdfPoint(num, num2),
				EndCircleRadius = num3
			})));
		}

		/// <summary>
		/// Turns the stop children of a gradient into a PDF colour function over 0 to 1. Each
		/// child's offset, given as a percent or a fraction, and its stop-color are collected in
		/// document order; the colour is resolved through ResolveProperty, so style and CSS apply.
		/// The offset list is padded to start at 0 and end at 1 by repeating the edge colours. Two
		/// entries give one linear exponential function, and more give a stitching function with
		/// one linear piece per gap.
		/// </summary>
		private static PdfFunction BuildGradientFunction(XmlNode captionHandle)
		{
			PdfFunction pdfFunction = null;
			List<double> list = new List<double>();
			List<PdfColor> list2 = new List<PdfColor>();
			bool flag = false;
			// Every child node is treated as a stop.
			for (int i = 0; i < captionHandle.ChildNodes.Count; i++)
			{
				XmlNode captionHandle2 = captionHandle.ChildNodes[i];
				// The percent flag is set again for each stop, so "25%" becomes 0.25 while "0.25"
				// is taken as it is; a missing offset gives 0.
				double num = PartitionService.ReadLength(captionHandle2, new XmlName("offset"), 0.0, out flag);
				if (flag)
				{
					num /= 100.0;
				}
				list.Add(num);
				// A missing or unrecognised stop-color falls back to black.
				PdfColor item = PartitionService.ParseColor(PartitionService.ResolveProperty(captionHandle2, new XmlName("stop-color")), PdfRgbColor.Black);
				list2.Add(item);
			}
			// Padding at the start: offsets 0.2 and 0.8 become 0, 0.2 and 0.8 with the first
			// colour repeated, so the area before the first stop keeps that colour. At least one
			// stop is required, because list[0] is read here.
			if (list[0] > 0.0)
			{
				list.Insert(0, 0.0);
				list2.Insert(0, list2[0]);
			}
			// Padding at the end works the same way: 0, 0.2, 0.8 becomes 0, 0.2, 0.8, 1 with the
			// last colour repeated.
			if (list[list.Count - 1] < 1.0)
			{
				list.Add(1.0);
				list2.Add(list2[list2.Count - 1]);
			}
			// A single stop at 0 becomes offsets 0 and 1 with the same colour twice after padding,
			// so this branch also gives a flat colour for a one-stop gradient.
			if (list.Count == 2)
			{
				// Exponent 1 makes the function interpolate linearly from C0 at 0 to C1 at 1.
				pdfFunction = new PdfExponentialFunction
				{
					Exponent = 1.0,
					Domain = new double[]
					{
						0.0,
						1.0
					},
					C0 = list2[0].AttachContext,
					C1 = list2[1].AttachContext
				};
			}
			else
			{
				PdfStitchingFunction pdfStitchingFunction = new PdfStitchingFunction();
				pdfStitchingFunction.Domain = new double[]
				{
					0.0,
					1.0
				};
				// Each piece maps its sub-range back onto 0 to 1, so Encode holds one 0,1 pair per
				// piece; three pieces give 0,1,0,1,0,1.
				List<double> list3 = new List<double>();
				for (int j = 0; j < list2.Count - 1; j++)
				{
					PdfExponentialFunction item2 = new PdfExponentialFunction
					{
						Exponent = 1.0,
						Domain = new double[]
						{
							0.0,
							1.0
						},
						C0 = list2[j].AttachContext,
						C1 = list2[j + 1].AttachContext
					};
					pdfStitchingFunction.Functions.Add(item2);
					list3.Add(0.0);
					list3.Add(1.0);
				}
				pdfStitchingFunction.Encode = list3.ToArray();
				// Bounds hold only the interior break points, so the padded ends are removed: 0,
				// 0.2, 0.8, 1 leaves Bounds 0.2 and 0.8 for three pieces, one fewer than the
				// number of functions, as stitching requires.
				list.RemoveAt(list.Count - 1);
				list.RemoveAt(0);
				pdfStitchingFunction.Bounds = list.ToArray();
				pdfFunction = pdfStitchingFunction;
			}
			return pdfFunction;
		}

		/// <summary>
		/// Builds the pen from the property named by lastColor together with stroke-width,
		/// stroke-linecap, stroke-linejoin, stroke-dashoffset and stroke-dasharray. It builds the
		/// brush from the property named by filterSet and from fill-opacity. All of these are read
		/// through ResolveProperty, so they inherit. A url value becomes a gradient pattern laid
		/// out against userDataCollection. The pen is null for a missing, none or unresolved stroke
		/// or a width of 0; the brush is null for a fill of none, an unresolved url or an opacity
		/// of exactly 0.
		/// </summary>
		internal static void ReadPenAndBrush(XmlNode captionHandle, XmlName lastColor, XmlName filterSet, PdfVisualRectangle userDataCollection, out PdfPen line, out PdfBrush childWindow)
		{
			PdfColor pdfColor = null;
			string text = PartitionService.ResolveProperty(captionHandle, lastColor);
			// ResolveProperty yields "" for an absent property, so StartsWith runs on an empty
			// string, and the colour parser then returns its null default.
			if (text.StartsWith("url"))
			{
				pdfColor = PartitionService.GetGradientColor(captionHandle, lastColor, userDataCollection, null);
			}
			else
			{
				pdfColor = PartitionService.ParseColor(text, null);
			}
			string text2 = PartitionService.ResolveProperty(captionHandle, new XmlName("stroke-width"));
			double num = 1.0;
			// Only a non-empty width is parsed, and units are converted, so "2mm" gives about 5.67
			// points; a width that fails to parse becomes 0, and no pen is created below.
			if (text2.Length > 0)
			{
				num = PartitionService.ParseLength(text2, num);
			}
			string text3 = PartitionService.ResolveProperty(captionHandle, new XmlName("stroke-linecap"));
			// Flat is the starting cap, and ParseLineCap keeps it for butt and for any unknown
			// keyword.
			PdfLineCap lineCap = PdfLineCap.Flat;
			if (text3.Length > 0)
			{
				lineCap = PartitionService.ParseLineCap(text3, lineCap);
			}
			string text4 = PartitionService.ResolveProperty(captionHandle, new XmlName("stroke-linejoin"));
			PdfLineJoin lineJoin = PdfLineJoin.Miter;
			if (text4.Length > 0)
			{
				lineJoin = PartitionService.ParseLineJoin(text4, lineJoin);
			}
			string text5 = PartitionService.ResolveProperty(captionHandle, new XmlName("stroke-dashoffset"));
			double dashOffset = 0.0;
			if (text5.Length > 0)
			{
				// On failure TryParse writes 0, so an unparsable offset gives 0.
				double.TryParse(text5, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out dashOffset);
			}
			string text6 = PartitionService.ResolveProperty(captionHandle, new XmlName("stroke-dasharray"));
			double[] dashPattern = null;
			if (text6.Length > 0)
			{
				List<double> list = new List<double>(8);
				// Dashes may be separated by commas or spaces; unparsable entries are dropped.
				string[] array = text6.Split(new char[]
				{
					',',
					' '
				}, StringSplitOptions.RemoveEmptyEntries);
				double item = 0.0;
				for (int i = 0; i < array.Length; i++)
				{
					if (double.TryParse(array[i], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out item))
					{
						list.Add(item);
					}
				}
				// A value that holds only separators yields an empty array rather than null.
				dashPattern = list.ToArray();
			}
			PdfColor pdfColor2 = PdfRgbColor.Black;
			string text7 = PartitionService.ResolveProperty(captionHandle, filterSet);
			if (text7.StartsWith("url"))
			{
				pdfColor2 = PartitionService.GetGradientColor(captionHandle, filterSet, userDataCollection, null);
			}
			else
			{
				pdfColor2 = PartitionService.ParseColor(text7, PdfRgbColor.Black);
			}
			string text8 = PartitionService.ResolveProperty(captionHandle, new XmlName("fill-opacity"));
			double num2 = 1.0;
			// Only an opacity of exactly 0 changes the result, by dropping the brush; text that
			// fails to parse is reset to 1.
			if (text8.Length > 0 && !double.TryParse(text8, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out num2))
			{
				num2 = 1.0;
			}
			if (num2 == 0.0)
			{
				pdfColor2 = null;
			}
			// A pattern colour needs the pattern-specific brush type, and every other colour space
			// gets a plain PdfBrush.
			childWindow = ((pdfColor2 != null) ? ((pdfColor2.ColorSpace.Type != PdfColorSpaceType.Pattern) ? new PdfBrush(pdfColor2) : new PdfPatternBrush(pdfColor2 as PdfPatternColor)) : null);
			PdfPen pdfPen = null;
			// A stroke width of 0 means no outline, so no pen is created even when a colour is
			// set.
			if (pdfColor != null && num != 0.0)
			{
				pdfPen = ((pdfColor.ColorSpace.Type != PdfColorSpaceType.Pattern) ? new PdfPen(pdfColor, num) : new PdfPatternPen(pdfColor as PdfPatternColor, num));
			}
			if (pdfPen != null)
			{
				pdfPen.LineCap = lineCap;
				pdfPen.LineJoin = lineJoin;
				pdfPen.DashOffset = dashOffset;
				pdfPen.DashPattern = dashPattern;
			}
			line = pdfPen;
		}

		/// <summary>
		/// Maps a linecap keyword onto PdfLineCap. round and square are converted, while butt and
		/// any unrecognised or differently cased text return the caller's default unchanged;
		/// ReadPenAndBrush passes Flat, so butt ends up as Flat.
		/// </summary>
		internal static PdfLineCap ParseLineCap(string captionHandle, PdfLineCap lastColor)
		{
			if (captionHandle == "butt")
			{
			}
			else if (captionHandle == "round")
			{
				lastColor = PdfLineCap.Round;
			}
			else if (captionHandle == "square")
			{
				lastColor = PdfLineCap.Square;
			}
			return lastColor;
		}

		/// <summary>
		/// Uses the same scheme for joins: round and bevel are converted, while miter and anything
		/// else return lastColor, which ReadPenAndBrush sets to Miter.
		/// </summary>
		internal static PdfLineJoin ParseLineJoin(string captionHandle, PdfLineJoin lastColor)
		{
			if (captionHandle == "miter")
			{
			}
			else if (captionHandle == "round")
			{
				lastColor = PdfLineJoin.Round;
			}
			else if (captionHandle == "bevel")
			{
				lastColor = PdfLineJoin.Bevel;
			}
			return lastColor;
		}

		/// <summary>
		/// Overload that discards the percent flag, so a value such as "50%" returns 50.
		/// </summary>
		internal static double ParseLength(string captionHandle, double lastColor)
		{
			bool flag;
			return PartitionService.ParseLength(captionHandle, 0.0, out flag);
		}

		/// <summary>
		/// Parses a length with an optional trailing percent sign and unit and converts it to
		/// points. The percent sign is removed first and reported through filterSet; then one unit
		/// suffix is removed and its factor applied: cm uses 72/2.54, mm uses 72/25.4, in uses 72,
		/// and pt, px and em count as 1. For example, "2.54cm" returns 72, and "50%" returns 50
		/// with the flag set.
		/// </summary>
		internal static double ParseLength(string captionHandle, double lastColor, out bool filterSet)
		{
			filterSet = false;
			double num = lastColor;
			double num2 = 1.0;
			// Trimming first lets the suffix tests see the real end, so " 12pt " still loses its
			// unit.
			captionHandle = captionHandle.Trim();
			if (captionHandle.EndsWith("%"))
			{
				filterSet = true;
				captionHandle = captionHandle.Substring(0, captionHandle.Length - 1);
			}
			// Units are removed before parsing because double.TryParse rejects trailing letters; a
			// unit not listed here, such as ex, stays in place and the parse fails.
			if (captionHandle.EndsWith("cm"))
			{
				num2 = 28.346456692913385;
				captionHandle = captionHandle.Substring(0, captionHandle.Length - 2);
			}
			else if (captionHandle.EndsWith("mm"))
			{
				num2 = 2.834645669291339;
				captionHandle = captionHandle.Substring(0, captionHandle.Length - 2);
			}
			else if (captionHandle.EndsWith("in"))
			{
				num2 = 72.0;
				captionHandle = captionHandle.Substring(0, captionHandle.Length - 2);
			}
			else if (captionHandle.EndsWith("pt") || captionHandle.EndsWith("px") || captionHandle.EndsWith("em"))
			{
				captionHandle = captionHandle.Substring(0, captionHandle.Length - 2);
			}
			// Invariant culture fixes the decimal point as '.', and on failure TryParse sets num
			// to 0, so unparsable text returns 0.
			double.TryParse(captionHandle, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out num);
			return num * num2;
		}

		/// <summary>
		/// Reads a length attribute directly from the node, without style inheritance, and returns
		/// filterSet when the attribute is absent.
		/// </summary>
		internal static double ReadLength(XmlNode captionHandle, XmlName lastColor, double filterSet)
		{
			bool flag;
			return PartitionService.ReadLength(captionHandle, lastColor, filterSet, out flag);
		}

		/// <summary>
		/// Same as the overload above, but also reports whether the value was a percentage; the
		/// flag is false when the attribute is missing.
		/// </summary>
		internal static double ReadLength(XmlNode captionHandle, XmlName lastColor, double filterSet, out bool userDataCollection)
		{
			userDataCollection = false;
			double result = filterSet;
			string text;
			if (captionHandle.Attributes.TryGetValue(lastColor, out text))
			{
				result = PartitionService.ParseLength(text, filterSet, out userDataCollection);
			}
			return result;
		}

		/// <summary>
		/// Reads a colour straight from one attribute of the node, with no style or ancestor
		/// lookup; a missing attribute returns filterSet, and "none" returns null.
		/// </summary>
		internal static PdfColor QuoteOutline(XmlNode captionHandle, XmlName lastColor, PdfColor filterSet)
		{
			PdfColor result = filterSet;
			string captionHandle2;
			if (captionHandle.Attributes.TryGetValue(lastColor, out captionHandle2))
			{
				result = PartitionService.ParseColor(captionHandle2, filterSet);
			}
			return result;
		}

		/// <summary>
		/// Converts a colour string into an RGB colour. Accepted forms are #rgb and #rrggbb hex,
		/// rgb(r,g,b) with integer components, and lower-case colour names. "none" returns null,
		/// and empty or unrecognised text returns lastColor.
		/// </summary>
		internal static PdfColor ParseColor(string captionHandle, PdfColor lastColor)
		{
			PdfColor result = lastColor;
			captionHandle = captionHandle.Trim();
			if (captionHandle == "none")
			{
				result = null;
			}
			else if (captionHandle != "")
			{
				if (captionHandle.StartsWith("#"))
				{
					int num = 0;
					int num2 = 0;
					int num3 = 0;
					// Seven characters means two hex digits per channel; any other length reads
					// one digit per channel, which the doubling below widens, so "#f80" gives 15,
					// 8 and 0, then 255, 136 and 0.
					int num4 = (captionHandle.Length == 7) ? 2 : 1;
					// TryParse leaves a channel at 0 when its digits are not hex, so "#zz0000"
					// becomes black.
					int.TryParse(captionHandle.Substring(1, num4), System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture, out num);
					int.TryParse(captionHandle.Substring(1 + num4, num4), System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture, out num2);
					int.TryParse(captionHandle.Substring(1 + 2 * num4, num4), System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture, out num3);
					if (num4 == 1)
					{
						// Multiplying by 16 and adding repeats the digit, so 0x8 becomes 0x88,
						// which is 136.
						num = num * 16 + num;
						num2 = num2 * 16 + num2;
						num3 = num3 * 16 + num3;
					}
					// The casts to byte keep only the low eight bits, and two hex digits never
					// exceed them.
					result = new PdfRgbColor((byte)num, (byte)num2, (byte)num3);
				}
				else if (captionHandle.StartsWith("rgb"))
				{
					// Dropping "rgb" and both parentheses leaves "10,20,30" for "rgb(10,20,30)";
					// the integer parser accepts spaces around each number.
					captionHandle = captionHandle.Substring(3);
					captionHandle = captionHandle.Replace("(", "");
					captionHandle = captionHandle.Replace(")", "");
					string[] array = captionHandle.Split(new char[]
					{
						','
					}, StringSplitOptions.RemoveEmptyEntries);
					// Exactly three parts are required, and any other count keeps lastColor. A
					// percentage such as 50% fails the integer parse and gives 0 for that channel.
					if (array.Length == 3)
					{
						int num5 = 0;
						int num6 = 0;
						int num7 = 0;
						int.TryParse(array[0], System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out num5);
						int.TryParse(array[1], System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out num6);
						int.TryParse(array[2], System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out num7);
						// A component above 255 wraps when cast to byte, so 256 becomes 0.
						result = new PdfRgbColor((byte)num5, (byte)num6, (byte)num7);
					}
				}
				else if (captionHandle == "aliceblue")
				{
					// Named colours are matched exactly and case-sensitively, and the gray and
					// grey spellings give the same values.
					result = new PdfRgbColor(240, 248, byte.MaxValue);
				}
				else if (captionHandle == "antiquewhite")
				{
					result = new PdfRgbColor(250, 235, 215);
				}
				else if (captionHandle == "aqua")
				{
					result = new PdfRgbColor(0, byte.MaxValue, byte.MaxValue);
				}
				else if (captionHandle == "aquamarine")
				{
					result = new PdfRgbColor(127, byte.MaxValue, 212);
				}
				else if (captionHandle == "azure")
				{
					result = new PdfRgbColor(240, byte.MaxValue, byte.MaxValue);
				}
				else if (captionHandle == "beige")
				{
					result = new PdfRgbColor(245, 245, 220);
				}
				else if (captionHandle == "bisque")
				{
					result = new PdfRgbColor(byte.MaxValue, 228, 196);
				}
				else if (captionHandle == "black")
				{
					result = new PdfRgbColor(0, 0, 0);
				}
				else if (captionHandle == "blanchedalmond")
				{
					result = new PdfRgbColor(byte.MaxValue, 235, 205);
				}
				else if (captionHandle == "blue")
				{
					result = new PdfRgbColor(0, 0, byte.MaxValue);
				}
				else if (captionHandle == "blueviolet")
				{
					result = new PdfRgbColor(138, 43, 226);
				}
				else if (captionHandle == "brown")
				{
					result = new PdfRgbColor(165, 42, 42);
				}
				else if (captionHandle == "burlywood")
				{
					result = new PdfRgbColor(222, 184, 135);
				}
				else if (captionHandle == "cadetblue")
				{
					result = new PdfRgbColor(95, 158, 160);
				}
				else if (captionHandle == "chartreuse")
				{
					result = new PdfRgbColor(127, byte.MaxValue, 0);
				}
				else if (captionHandle == "chocolate")
				{
					result = new PdfRgbColor(210, 105, 30);
				}
				else if (captionHandle == "coral")
				{
					result = new PdfRgbColor(byte.MaxValue, 127, 80);
				}
				else if (captionHandle == "cornflowerblue")
				{
					result = new PdfRgbColor(100, 149, 237);
				}
				else if (captionHandle == "cornsilk")
				{
					result = new PdfRgbColor(byte.MaxValue, 248, 220);
				}
				else if (captionHandle == "crimson")
				{
					result = new PdfRgbColor(220, 20, 60);
				}
				else if (captionHandle == "cyan")
				{
					result = new PdfRgbColor(0, byte.MaxValue, byte.MaxValue);
				}
				else if (captionHandle == "darkblue")
				{
					result = new PdfRgbColor(0, 0, 139);
				}
				else if (captionHandle == "darkcyan")
				{
					result = new PdfRgbColor(0, 139, 139);
				}
				else if (captionHandle == "darkgoldenrod")
				{
					result = new PdfRgbColor(184, 134, 11);
				}
				else if (captionHandle == "darkgray")
				{
					result = new PdfRgbColor(169, 169, 169);
				}
				else if (captionHandle == "darkgreen")
				{
					result = new PdfRgbColor(0, 100, 0);
				}
				else if (captionHandle == "darkgrey")
				{
					result = new PdfRgbColor(169, 169, 169);
				}
				else if (captionHandle == "darkkhaki")
				{
					result = new PdfRgbColor(189, 183, 107);
				}
				else if (captionHandle == "darkmagenta")
				{
					result = new PdfRgbColor(139, 0, 139);
				}
				else if (captionHandle == "darkolivegreen")
				{
					result = new PdfRgbColor(85, 107, 47);
				}
				else if (captionHandle == "darkorange")
				{
					result = new PdfRgbColor(byte.MaxValue, 140, 0);
				}
				else if (captionHandle == "darkorchid")
				{
					result = new PdfRgbColor(153, 50, 204);
				}
				else if (captionHandle == "darkred")
				{
					result = new PdfRgbColor(139, 0, 0);
				}
				else if (captionHandle == "darksalmon")
				{
					result = new PdfRgbColor(233, 150, 122);
				}
				else if (captionHandle == "darkseagreen")
				{
					result = new PdfRgbColor(143, 188, 143);
				}
				else if (captionHandle == "darkslateblue")
				{
					result = new PdfRgbColor(72, 61, 139);
				}
				else if (captionHandle == "darkslategray")
				{
					result = new PdfRgbColor(47, 79, 79);
				}
				else if (captionHandle == "darkslategrey")
				{
					result = new PdfRgbColor(47, 79, 79);
				}
				else if (captionHandle == "darkturquoise")
				{
					result = new PdfRgbColor(0, 206, 209);
				}
				else if (captionHandle == "darkviolet")
				{
					result = new PdfRgbColor(148, 0, 211);
				}
				else if (captionHandle == "deeppink")
				{
					result = new PdfRgbColor(byte.MaxValue, 20, 147);
				}
				else if (captionHandle == "deepskyblue")
				{
					result = new PdfRgbColor(0, 191, byte.MaxValue);
				}
				else if (captionHandle == "dimgray")
				{
					result = new PdfRgbColor(105, 105, 105);
				}
				else if (captionHandle == "dimgrey")
				{
					result = new PdfRgbColor(105, 105, 105);
				}
				else if (captionHandle == "dodgerblue")
				{
					result = new PdfRgbColor(30, 144, byte.MaxValue);
				}
				else if (captionHandle == "firebrick")
				{
					result = new PdfRgbColor(178, 34, 34);
				}
				else if (captionHandle == "floralwhite")
				{
					result = new PdfRgbColor(byte.MaxValue, 250, 240);
				}
				else if (captionHandle == "forestgreen")
				{
					result = new PdfRgbColor(34, 139, 34);
				}
				else if (captionHandle == "fuchsia")
				{
					result = new PdfRgbColor(byte.MaxValue, 0, byte.MaxValue);
				}
				else if (captionHandle == "gainsboro")
				{
					result = new PdfRgbColor(220, 220, 220);
				}
				else if (captionHandle == "ghostwhite")
				{
					result = new PdfRgbColor(248, 248, byte.MaxValue);
				}
				else if (captionHandle == "gold")
				{
					result = new PdfRgbColor(byte.MaxValue, 215, 0);
				}
				else if (captionHandle == "goldenrod")
				{
					result = new PdfRgbColor(218, 165, 32);
				}
				else if (captionHandle == "gray")
				{
					result = new PdfRgbColor(128, 128, 128);
				}
				else if (captionHandle == "green")
				{
					result = new PdfRgbColor(0, 128, 0);
				}
				else if (captionHandle == "greenyellow")
				{
					result = new PdfRgbColor(173, byte.MaxValue, 47);
				}
				else if (captionHandle == "grey")
				{
					result = new PdfRgbColor(128, 128, 128);
				}
				else if (captionHandle == "honeydew")
				{
					result = new PdfRgbColor(240, byte.MaxValue, 240);
				}
				else if (captionHandle == "hotpink")
				{
					result = new PdfRgbColor(byte.MaxValue, 105, 180);
				}
				else if (captionHandle == "indianred")
				{
					result = new PdfRgbColor(205, 92, 92);
				}
				else if (captionHandle == "indigo")
				{
					result = new PdfRgbColor(75, 0, 130);
				}
				else if (captionHandle == "ivory")
				{
					result = new PdfRgbColor(byte.MaxValue, byte.MaxValue, 240);
				}
				else if (captionHandle == "khaki")
				{
					result = new PdfRgbColor(240, 230, 140);
				}
				else if (captionHandle == "lavender")
				{
					result = new PdfRgbColor(230, 230, 250);
				}
				else if (captionHandle == "lavenderblush")
				{
					result = new PdfRgbColor(byte.MaxValue, 240, 245);
				}
				else if (captionHandle == "lawngreen")
				{
					result = new PdfRgbColor(124, 252, 0);
				}
				else if (captionHandle == "lemonchiffon")
				{
					result = new PdfRgbColor(byte.MaxValue, 250, 205);
				}
				else if (captionHandle == "lightblue")
				{
					result = new PdfRgbColor(173, 216, 230);
				}
				else if (captionHandle == "lightcoral")
				{
					result = new PdfRgbColor(240, 128, 128);
				}
				else if (captionHandle == "lightcyan")
				{
					result = new PdfRgbColor(224, byte.MaxValue, byte.MaxValue);
				}
				else if (captionHandle == "lightgoldenrodyellow")
				{
					result = new PdfRgbColor(250, 250, 210);
				}
				else if (captionHandle == "lightgray")
				{
					result = new PdfRgbColor(211, 211, 211);
				}
				else if (captionHandle == "lightgreen")
				{
					result = new PdfRgbColor(144, 238, 144);
				}
				else if (captionHandle == "lightgrey")
				{
					result = new PdfRgbColor(211, 211, 211);
				}
				else if (captionHandle == "lightpink")
				{
					result = new PdfRgbColor(byte.MaxValue, 182, 193);
				}
				else if (captionHandle == "lightsalmon")
				{
					result = new PdfRgbColor(byte.MaxValue, 160, 122);
				}
				else if (captionHandle == "lightseagreen")
				{
					result = new PdfRgbColor(32, 178, 170);
				}
				else if (captionHandle == "lightskyblue")
				{
					result = new PdfRgbColor(135, 206, 250);
				}
				else if (captionHandle == "lightslategray")
				{
					result = new PdfRgbColor(119, 136, 153);
				}
				else if (captionHandle == "lightslategrey")
				{
					result = new PdfRgbColor(119, 136, 153);
				}
				else if (captionHandle == "lightsteelblue")
				{
					result = new PdfRgbColor(176, 196, 222);
				}
				else if (captionHandle == "lightyellow")
				{
					result = new PdfRgbColor(byte.MaxValue, byte.MaxValue, 224);
				}
				else if (captionHandle == "lime")
				{
					result = new PdfRgbColor(0, byte.MaxValue, 0);
				}
				else if (captionHandle == "limegreen")
				{
					result = new PdfRgbColor(50, 205, 50);
				}
				else if (captionHandle == "linen")
				{
					result = new PdfRgbColor(250, 240, 230);
				}
				else if (captionHandle == "magenta")
				{
					result = new PdfRgbColor(byte.MaxValue, 0, byte.MaxValue);
				}
				else if (captionHandle == "maroon")
				{
					result = new PdfRgbColor(128, 0, 0);
				}
				else if (captionHandle == "mediumaquamarine")
				{
					result = new PdfRgbColor(102, 205, 170);
				}
				else if (captionHandle == "mediumblue")
				{
					result = new PdfRgbColor(0, 0, 205);
				}
				else if (captionHandle == "mediumorchid")
				{
					result = new PdfRgbColor(186, 85, 211);
				}
				else if (captionHandle == "mediumpurple")
				{
					result = new PdfRgbColor(147, 112, 219);
				}
				else if (captionHandle == "mediumseagreen")
				{
					result = new PdfRgbColor(60, 179, 113);
				}
				else if (captionHandle == "mediumslateblue")
				{
					result = new PdfRgbColor(123, 104, 238);
				}
				else if (captionHandle == "mediumspringgreen")
				{
					result = new PdfRgbColor(0, 250, 154);
				}
				else if (captionHandle == "mediumturquoise")
				{
					result = new PdfRgbColor(72, 209, 204);
				}
				else if (captionHandle == "mediumvioletred")
				{
					result = new PdfRgbColor(199, 21, 133);
				}
				else if (captionHandle == "midnightblue")
				{
					result = new PdfRgbColor(25, 25, 112);
				}
				else if (captionHandle == "mintcream")
				{
					result = new PdfRgbColor(245, byte.MaxValue, 250);
				}
				else if (captionHandle == "mistyrose")
				{
					result = new PdfRgbColor(byte.MaxValue, 228, 225);
				}
				else if (captionHandle == "moccasin")
				{
					result = new PdfRgbColor(byte.MaxValue, 228, 181);
				}
				else if (captionHandle == "navajowhite")
				{
					result = new PdfRgbColor(byte.MaxValue, 222, 173);
				}
				else if (captionHandle == "navy")
				{
					result = new PdfRgbColor(0, 0, 128);
				}
				else if (captionHandle == "oldlace")
				{
					result = new PdfRgbColor(253, 245, 230);
				}
				else if (captionHandle == "olive")
				{
					result = new PdfRgbColor(128, 128, 0);
				}
				else if (captionHandle == "olivedrab")
				{
					result = new PdfRgbColor(107, 142, 35);
				}
				else if (captionHandle == "orange")
				{
					result = new PdfRgbColor(byte.MaxValue, 165, 0);
				}
				else if (captionHandle == "orangered")
				{
					result = new PdfRgbColor(byte.MaxValue, 69, 0);
				}
				else if (captionHandle == "orchid")
				{
					result = new PdfRgbColor(218, 112, 214);
				}
				else if (captionHandle == "palegoldenrod")
				{
					result = new PdfRgbColor(238, 232, 170);
				}
				else if (captionHandle == "palegreen")
				{
					result = new PdfRgbColor(152, 251, 152);
				}
				else if (captionHandle == "paleturquoise")
				{
					result = new PdfRgbColor(175, 238, 238);
				}
				else if (captionHandle == "palevioletred")
				{
					result = new PdfRgbColor(219, 112, 147);
				}
				else if (captionHandle == "papayawhip")
				{
					result = new PdfRgbColor(byte.MaxValue, 239, 213);
				}
				else if (captionHandle == "peachpuff")
				{
					result = new PdfRgbColor(byte.MaxValue, 218, 185);
				}
				else if (captionHandle == "peru")
				{
					result = new PdfRgbColor(205, 133, 63);
				}
				else if (captionHandle == "pink")
				{
					result = new PdfRgbColor(byte.MaxValue, 192, 203);
				}
				else if (captionHandle == "plum")
				{
					result = new PdfRgbColor(221, 160, 221);
				}
				else if (captionHandle == "powderblue")
				{
					result = new PdfRgbColor(176, 224, 230);
				}
				else if (captionHandle == "purple")
				{
					result = new PdfRgbColor(128, 0, 128);
				}
				else if (captionHandle == "red")
				{
					result = new PdfRgbColor(byte.MaxValue, 0, 0);
				}
				else if (captionHandle == "rosybrown")
				{
					result = new PdfRgbColor(188, 143, 143);
				}
				else if (captionHandle == "royalblue")
				{
					result = new PdfRgbColor(65, 105, 225);
				}
				else if (captionHandle == "saddlebrown")
				{
					result = new PdfRgbColor(139, 69, 19);
				}
				else if (captionHandle == "salmon")
				{
					result = new PdfRgbColor(250, 128, 114);
				}
				else if (captionHandle == "sandybrown")
				{
					result = new PdfRgbColor(244, 164, 96);
				}
				else if (captionHandle == "seagreen")
				{
					result = new PdfRgbColor(46, 139, 87);
				}
				else if (captionHandle == "seashell")
				{
					result = new PdfRgbColor(byte.MaxValue, 245, 238);
				}
				else if (captionHandle == "sienna")
				{
					result = new PdfRgbColor(160, 82, 45);
				}
				else if (captionHandle == "silver")
				{
					result = new PdfRgbColor(192, 192, 192);
				}
				else if (captionHandle == "skyblue")
				{
					result = new PdfRgbColor(135, 206, 235);
				}
				else if (captionHandle == "slateblue")
				{
					result = new PdfRgbColor(106, 90, 205);
				}
				else if (captionHandle == "slategray")
				{
					result = new PdfRgbColor(112, 128, 144);
				}
				else if (captionHandle == "slategrey")
				{
					result = new PdfRgbColor(112, 128, 144);
				}
				else if (captionHandle == "snow")
				{
					result = new PdfRgbColor(byte.MaxValue, 250, 250);
				}
				else if (captionHandle == "springgreen")
				{
					result = new PdfRgbColor(0, byte.MaxValue, 127);
				}
				else if (captionHandle == "steelblue")
				{
					result = new PdfRgbColor(70, 130, 180);
				}
				else if (captionHandle == "tan")
				{
					result = new PdfRgbColor(210, 180, 140);
				}
				else if (captionHandle == "teal")
				{
					result = new PdfRgbColor(0, 128, 128);
				}
				else if (captionHandle == "thistle")
				{
					result = new PdfRgbColor(216, 191, 216);
				}
				else if (captionHandle == "tomato")
				{
					result = new PdfRgbColor(byte.MaxValue, 99, 71);
				}
				else if (captionHandle == "turquoise")
				{
					result = new PdfRgbColor(64, 224, 208);
				}
				else if (captionHandle == "violet")
				{
					result = new PdfRgbColor(238, 130, 238);
				}
				else if (captionHandle == "wheat")
				{
					result = new PdfRgbColor(245, 222, 179);
				}
				else if (captionHandle == "white")
				{
					result = new PdfRgbColor(byte.MaxValue, byte.MaxValue, byte.MaxValue);
				}
				else if (captionHandle == "whitesmoke")
				{
					result = new PdfRgbColor(245, 245, 245);
				}
				else if (captionHandle == "yellow")
				{
					result = new PdfRgbColor(byte.MaxValue, byte.MaxValue, 0);
				}
				else if (captionHandle == "yellowgreen")
				{
					result = new PdfRgbColor(154, 205, 50);
				}
			}
			// A name that matches no branch leaves result at lastColor, so an unknown name acts
			// like an absent colour.
			return result;
		}

		/// <summary>
		/// Splits an inline style string such as "fill:red; stroke:blue" into a name-to-value map,
		/// trimming both sides. Declarations are separated by ';' and split at ':'. A later
		/// duplicate name overwrites an earlier one, and blank pieces, such as the one after a
		/// trailing ';', are skipped. Each non-blank declaration must contain a ':', because the
		/// value is read from the second piece, and a value that itself contains ':' keeps only the
		/// text before that colon.
		/// </summary>
		internal static Dictionary<string, string> ParseStyle(string captionHandle)
		{
			Dictionary<string, string> dictionary = new Dictionary<string, string>();
			string[] array = captionHandle.Split(new char[]
			{
				';'
			});
			string text = "";
			for (int i = 0; i < array.Length; i++)
			{
				string[] array2 = array[i].Split(new char[]
				{
					':'
				});
				text = array2[0].Trim();
				if (text != "")
				{
					dictionary[text] = array2[1].Trim();
				}
			}
			return dictionary;
		}

		/// <summary>
		/// Parses a transform attribute into a PdfMatrix, applying translate, rotate, scale and
		/// matrix operations in the order written. Splitting on both parentheses yields alternating
		/// name and argument tokens: "translate(10,20) rotate(45)" gives "translate", "10,20", "
		/// rotate" and "45". Unknown names are skipped together with their arguments. The result is
		/// null when the attribute is absent and a new PdfMatrix when the attribute is present but
		/// holds no known operation.
		/// </summary>
		internal static PdfMatrix ParseTransform(XmlNode captionHandle, XmlName lastColor)
		{
			PdfMatrix pdfMatrix = null;
			string captionHandle2 = null;
			if (captionHandle.Attributes.TryGetValue(lastColor, out captionHandle2))
			{
				pdfMatrix = new PdfMatrix();
				string[] array = captionHandle2.Split(new char[]
				{
					'(',
					')'
				}, StringSplitOptions.RemoveEmptyEntries);
				// Stepping by two keeps each name paired with its argument, and a trailing name
				// with no argument token is ignored.
				for (int i = 0; i < array.Length - 1; i += 2)
				{
					string text = array[i].Trim();
					if (text == "translate")
					{
						string[] array2 = array[i + 1].Trim().Split(new char[]
						{
							' ',
							','
						}, StringSplitOptions.RemoveEmptyEntries);
						double captionHandle3 = 0.0;
						double.TryParse(array2[0], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out captionHandle3);
						double captionHandle4 = 0.0;
						// With a single translate argument the move is horizontal only, and the y
						// offset stays 0.
						if (array2.Length > 1)
						{
							double.TryParse(array2[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out captionHandle4);
						}
						pdfMatrix.Translate(captionHandle3, captionHandle4);
					}
					else if (text == "rotate")
					{
						string[] array3 = array[i + 1].Trim().Split(new char[]
						{
							' ',
							','
						}, StringSplitOptions.RemoveEmptyEntries);
						double captionHandle5 = 0.0;
						double.TryParse(array3[0].Trim(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out captionHandle5);
						// With a centre, the rotation is wrapped in a translation to the centre
						// and back, so rotate(90, 50, 50) turns about (50, 50) instead of the
						// origin; exactly two numbers count as no centre.
						if (array3.Length > 2)
						{
							double num3 = 0.0;
							double.TryParse(array3[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out num3);
							double num4 = 0.0;
							double.TryParse(array3[2], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out num4);
							pdfMatrix.Translate(num3, num4);
							pdfMatrix.Rotate(captionHandle5);
							pdfMatrix.Translate(-num3, -num4);
						}
						else
						{
							pdfMatrix.Rotate(captionHandle5);
						}
					}
					else if (text == "scale")
					{
						string[] array4 = array[i + 1].Trim().Split(new char[]
						{
							' ',
							','
						}, StringSplitOptions.RemoveEmptyEntries);
						double num = 0.0;
						double.TryParse(array4[0], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out num);
						// scale with one number is uniform, so scale(2) gives 2 on both axes.
						double num2 = num;
						if (array4.Length > 1)
						{
							double.TryParse(array4[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out num2);
						}
						pdfMatrix.Scale(num, num2);
					}
					else if (text == "matrix")
					{
						// matrix needs six numbers, a to f, because all six are read by index; the
						// matrix built from them is multiplied into the running one.
						string[] array5 = array[i + 1].Trim().Split(new char[]
						{
							' ',
							','
						}, StringSplitOptions.RemoveEmptyEntries);
						double captionHandle6 = 0.0;
						double.TryParse(array5[0], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out captionHandle6);
						double captionHandle7 = 0.0;
						double.TryParse(array5[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out captionHandle7);
						double captionHandle8 = 0.0;
						double.TryParse(array5[2], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out captionHandle8);
						double captionHandle9 = 0.0;
						double.TryParse(array5[3], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out captionHandle9);
						double captionHandle10 = 0.0;
						double.TryParse(array5[4], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out captionHandle10);
						double captionHandle11 = 0.0;
						double.TryParse(array5[5], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out captionHandle11);
						pdfMatrix.Multiply(new PdfMatrix(captionHandle6, captionHandle7, captionHandle8, captionHandle9, captionHandle10, captionHandle11));
					}
				}
			}
			return pdfMatrix;
		}

		/// <summary>
		/// Resolves a property by walking up the ancestors. On each level the inline style wins
		/// over the class rule, then the element rule, then the attribute. The walk stops at the first
		/// level that supplies the property. It returns "" when nothing is found.
		/// </summary>
		internal static string ResolveProperty(XmlNode captionHandle, XmlName lastColor)
		{
			string text = "";
			// The dictionary gathers properties from the node upward, and an entry is never
			// replaced once set, so a value found nearer the node outranks any ancestor's value.
			Dictionary<string, string> dictionary = new Dictionary<string, string>();
			XmlName key = new XmlName("class");
			for (XmlNode xmlNode = captionHandle; xmlNode != null; xmlNode = xmlNode.ParentNode)
			{
				Dictionary<string, string> style = xmlNode.Style;
				if (style != null)
				{
					using (Dictionary<string, string>.Enumerator enumerator = style.GetEnumerator())
					{
						while (enumerator.MoveNext())
						{
							KeyValuePair<string, string> current = enumerator.Current;
							if (!dictionary.ContainsKey(current.Key))
							{
								dictionary[current.Key] = current.Value;
							}
						}
					}
				}
				if (xmlNode.Document.Css != null)
				{
					string text2 = null;
					// The whole class attribute is used as one selector, so the class "a b" is
					// looked up as ".a b" rather than as two classes.
					if (xmlNode.Attributes.TryGetValue(key, out text2) && xmlNode.Document.Css.ContainsKey("." + text2))
					{
						using (Dictionary<string, string>.Enumerator enumerator = xmlNode.Document.Css["." + text2].GetEnumerator())
						{
							while (enumerator.MoveNext())
							{
								KeyValuePair<string, string> current2 = enumerator.Current;
								if (!dictionary.ContainsKey(current2.Key))
								{
									dictionary[current2.Key] = current2.Value;
								}
							}
						}
					}
					// Element rules are keyed by the bare element name, for example "rect".
					if (xmlNode.Document.Css.ContainsKey(xmlNode.Name.Value))
					{
						using (Dictionary<string, string>.Enumerator enumerator = xmlNode.Document.Css[xmlNode.Name.Value].GetEnumerator())
						{
							while (enumerator.MoveNext())
							{
								KeyValuePair<string, string> current3 = enumerator.Current;
								if (!dictionary.ContainsKey(current3.Key))
								{
									dictionary[current3.Key] = current3.Value;
								}
							}
						}
					}
				}
				// The plain attribute is consulted only for the requested property, and only when
				// no style or CSS entry supplied it at this level or a lower one.
				if (!dictionary.ContainsKey(lastColor.Value) && xmlNode.Attributes.TryGetValue(lastColor, out text))
				{
					dictionary[lastColor.Value] = text;
				}
				// Entries for other properties gathered from lower levels stay in the dictionary,
				// but only the requested one ends the walk.
				if (dictionary.TryGetValue(lastColor.Value, out text))
				{
					break;
				}
			}
			// After an unsuccessful walk the last failed TryGetValue leaves text null, and this
			// check turns that into the empty result.
			if (text == null)
			{
				text = "";
			}
			return text;
		}

		/// <summary>
		/// Converts an endpoint arc into centre form: the arc runs from captionHandle to lastColor
		/// with radii filterSet and userDataCollection, rotated by line degrees. The six returned
		/// values are the radii (possibly enlarged), the centre x and y, the start angle and the
		/// sweep, both angles in degrees. childWindow and lineDisposed act as the large-arc and
		/// sweep flags: they pick one of two candidate centres, and lineDisposed fixes the sweep
		/// direction. For example, (0,0) to (10,0) with radii 5, no rotation, childWindow false and
		/// lineDisposed true returns 5, 5, 5, 0, 180, 180.
		/// </summary>
		internal static double[] ArcToBeziers(PdfPoint captionHandle, PdfPoint lastColor, double filterSet, double userDataCollection, double line, bool childWindow, bool lineDisposed)
		{
			double[] ok = new double[6];
			double num = captionHandle.X;
			double num2 = captionHandle.Y;
			double num3 = lastColor.X;
			double num4 = lastColor.Y;
			// Half the chord, rotated by minus the axis angle, gives the start point in the
			// ellipse's own frame, relative to the chord midpoint.
			double num5 = (num - num3) / 2.0;
			double num6 = (num2 - num4) / 2.0;
			double num7 = line * 3.141592653589793 / 180.0;
			double num8 = Math.Cos(num7);
			double num9 = Math.Sin(num7);
			double num10 = num8 * num5 + num9 * num6;
			double num11 = -num9 * num5 + num8 * num6;
			// Negative radii are treated as their absolute values.
			filterSet = Math.Abs(filterSet);
			userDataCollection = Math.Abs(userDataCollection);
			double num12 = filterSet * filterSet;
			double num13 = userDataCollection * userDataCollection;
			double num14 = num10 * num10;
			double num15 = num11 * num11;
			// num16 shows whether the radii can span the chord; above 1 they are too small, so
			// both are scaled by its square root until the endpoints fit exactly. With radii 2 for
			// a chord of length 10, num16 is 6.25 and both radii become 5.
			double num16 = num14 / num12 + num15 / num13;
			if (num16 > 1.0)
			{
				filterSet = Math.Sqrt(num16) * filterSet;
				userDataCollection = Math.Sqrt(num16) * userDataCollection;
				num12 = filterSet * filterSet;
				num13 = userDataCollection * userDataCollection;
			}
			// The sign picks one of the two possible centres, and equal flags take the negative
			// root.
			double num17 = (childWindow == lineDisposed) ? -1.0 : 1.0;
			double num18 = (num12 * num13 - num12 * num15 - num13 * num14) / (num12 * num15 + num13 * num14);
			// Rounding can push the ratio slightly below zero after the radii were enlarged, and
			// clamping keeps Math.Sqrt from returning NaN.
			num18 = ((num18 < 0.0) ? 0.0 : num18);
			double num19 = num17 * Math.Sqrt(num18);
			double num20 = num19 * (filterSet * num11 / userDataCollection);
			double num21 = num19 * -(userDataCollection * num10 / filterSet);
			double num22 = (num + num3) / 2.0;
			double num23 = (num2 + num4) / 2.0;
			// The centre found in the ellipse's frame is rotated back by the axis angle and
			// shifted to the chord midpoint, which gives the centre in user space.
			double captionHandle2 = num22 + (num8 * num20 - num9 * num21);
			double captionHandle3 = num23 + (num9 * num20 + num8 * num21);
			double num24 = (num10 - num20) / filterSet;
			double num25 = (num11 - num21) / userDataCollection;
			double num26 = (-num10 - num20) / filterSet;
			double num27 = (-num11 - num21) / userDataCollection;
			double num28 = Math.Sqrt(num24 * num24 + num25 * num25);
			double num29 = num24;
			// The start angle is the angle of the vector from the centre to the start point, with
			// its sign taken from the y component; it is then converted to degrees.
			double num30 = ((num25 < 0.0) ? -1.0 : 1.0) * Math.Acos(num29 / num28);
			num30 = num30 * 180.0 / 3.141592653589793;
			num28 = Math.Sqrt((num24 * num24 + num25 * num25) * (num26 * num26 + num27 * num27));
			num29 = num24 * num26 + num25 * num27;
			// The sweep is the angle between the start and end vectors, with its sign taken from
			// their cross product.
			double num31 = ((num24 * num27 - num25 * num26 < 0.0) ? -1.0 : 1.0) * Math.Acos(num29 / num28);
			num31 = num31 * 180.0 / 3.141592653589793;
			// The sweep is set to the requested direction by adding or removing a full turn:
			// without lineDisposed it is made non-positive, and with it non-negative.
			if (!lineDisposed && num31 > 0.0)
			{
				num31 -= 360.0;
			}
			else if (lineDisposed && num31 < 0.0)
			{
				num31 += 360.0;
			}
			// The remainder keeps both angles within one turn while keeping their signs, so a
			// sweep of exactly 360 becomes 0.
			num31 %= 360.0;
			num30 %= 360.0;
			ok[0] = filterSet;
			ok[1] = userDataCollection;
			ok[2] = captionHandle2;
			ok[3] = captionHandle3;
			ok[4] = num30;
			ok[5] = num31;
			return ok;
		}
	}
}

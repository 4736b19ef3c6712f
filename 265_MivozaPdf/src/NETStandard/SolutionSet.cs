/*
 * Converts SVG XML nodes into PDF drawing objects. It resolves url(#id) references to masks, clip
 * paths and gradients by searching the siblings and defs children at each ancestor level. It reads
 * presentation properties through a cascade of inline style, CSS rules and attributes, and parses
 * colors, lengths, transforms and stroke settings. OpenMemory is the main assembly point: stroke
 * and fill go through ConnectProcess, url(...) paints go through SortGroup and DeleteBuilder to
 * the linear or radial shading builders, and plain colors go through SortAspect, giving back a pen
 * and a brush. AllocatePath and DeleteBuilder write attributes onto the definition nodes they
 * find, so those shared nodes keep values copied from earlier callers.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Xml;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.PdfFunctions;
using static System.Math;

namespace Mivoza.Pdf.NETStandard
{
	/// <summary>
	/// Has only static members and no fields. Every method works on the XmlNode tree passed in, or
	/// on the document-wide CSS reachable from it.
	/// </summary>
	internal class SolutionSet
	{
		/// <summary>
		///     Находит элемент (mask, clipPath) по ссылке в аттрибуте url.
		/// </summary>
		/// <param name="addressPosition">Узел с аттрибутом ссылки на объект.</param>
		/// <param name="activeWrapper">Имя аттрибута, в котором содержится ссылка.</param>
		internal static XmlNode AllocatePath(XmlNode addressPosition, XmlName activeWrapper)
		{
			// Stays null when the attribute is missing or no defs child at any ancestor level
			// carries the matching id. Unlike SortCommand and BatchBuildIcon, this search does not
			// check the element name, so any defs child with that id is returned.
			var source = null as XmlNode;

			var idName = new XmlName("id");
			var key = null as string;
			// Without the reference attribute the search is skipped, null is returned, and the
			// mask and transform copies below do nothing.
			if (addressPosition.Attributes.TryGetValue(activeWrapper, out key))
			{
				//для повышения согласованности веб-страниц и задания эталонного синтаксиса,
				//в CSS3 введена функция url(), которая позволяет указать URI(включая идентификатор фрагмента),
				//например: stroke: url(#MyGradientDefinition).
				if (key.StartsWith("url("))
				{
					// Strips the four characters of "url(" and the final character, taken as the
					// closing parenthesis: "url(#clip1)" becomes "#clip1".
					key = key.Substring(4, key.Length - 5);
				}

				//значения атрибутов mask или clip-path начинаются с символа RPP #, 
				//который указывает на фрагмент идентификатора. 
				if (key.StartsWith("#"))
				{
					// Drops the fragment marker so the rest compares directly with id attribute
					// values, e.g. "#clip1" becomes "clip1".
					key = key.Substring(1);
				}

				// The search starts at the parent, so the node's siblings' defs are the nearest
				// candidates. Each step up widens the scope until the root, whose ParentNode is
				// null, ends the loop.
				var parent = addressPosition.ParentNode;
				while (parent != null)
				{
					for (var i = 0; i < parent.ChildNodes.Count; i++)
					{
						// Only children named defs are searched at each level; an element with the
						// id lying directly among the siblings is not found by this method.
						if (parent.ChildNodes[i].Name.Value == "defs")
						{
							var defsNode = parent.ChildNodes[i] as XmlNode;
							for (var j = 0; j < defsNode.ChildNodes.Count; j++)
							{
								var id = null as string;
								if (defsNode.ChildNodes[j].Attributes.TryGetValue(idName, out id))
								{
									if (id == key)
									{
										source = defsNode.ChildNodes[j];
										// This break leaves only the scan of this defs element.
										// The loop over the parent's children keeps going, so a
										// later defs at the same level can still replace the
										// match.
										break;
									}
								}
							}
						}
					}

					// A match at the current level stops the climb, so the nearest ancestor level
					// that defines the id wins over definitions higher up.
					if (source != null)
					{
						break;
					}

					parent = parent.ParentNode;
				}
			}

			//учет аттрибутов mask и transform
			var maskName = new XmlName("mask");
			// Copies the referencing node's mask onto the found definition. The definition element
			// itself is changed and keeps this value for anyone who reads it later.
			if (source != null && addressPosition.Attributes.ContainsKey(maskName))
			{
				source.Attributes[maskName] = addressPosition.Attributes[maskName];
			}

			var transformName = new XmlName("transform");
			// The transform is copied in the same way. A referencing node without these attributes
			// leaves in place whatever an earlier caller copied onto the definition.
			if (source != null && addressPosition.Attributes.ContainsKey(transformName))
			{
				source.Attributes[transformName] = addressPosition.Attributes[transformName];
			}

			// Returns the definition node itself, now carrying any copied mask and transform.
			return source;
		}

		/// <summary>
		///     Находит элемент (mask, clipPath) по ссылке в аттрибуте url.
		/// </summary>
		/// <param name="addressPosition">Узел с аттрибутом ссылки на объект.</param>
		/// <param name="activeWrapper">Имя аттрибута, в котором содержится ссылка.</param>
		internal static XmlNode SortCommand(XmlNode addressPosition, XmlName activeWrapper, string activeSyncObject)
		{
			// Same climb as AllocatePath, but the element name to match is given by
			// activeSyncObject. It is checked both among the siblings at each level and inside
			// their defs children.
			var resolve = null as XmlNode;

			var idName = new XmlName("id");
			// The reference is read through the style cascade rather than only the attribute, so a
			// value set in a style or CSS rule on this node or an ancestor is also followed. An
			// absent value yields an empty string and skips the search.
			var key = ConnectProcess(addressPosition, activeWrapper);
			if (!string.IsNullOrEmpty(key))
			{
				//для повышения согласованности веб-страниц и задания эталонного синтаксиса,
				//в CSS3 введена функция url(), которая позволяет указать URI(включая идентификатор фрагмента),
				//например: stroke: url(#MyGradientDefinition).
				if (key.StartsWith("url("))
				{
					key = key.Substring(4, key.Length - 5);
				}

				//значения атрибутов mask или clip-path начинаются с символа RPP #, 
				//который указывает на фрагмент идентификатора. 
				if (key.StartsWith("#"))
				{
					key = key.Substring(1);
				}

				var parent = addressPosition.ParentNode;
				while (parent != null)
				{
					for (var i = 0; i < parent.ChildNodes.Count; i++)
					{
						// A sibling with the requested element name is accepted directly, without
						// needing to sit inside defs.
						if (parent.ChildNodes[i].Name.Value == activeSyncObject)
						{
							var id = null as string;
							if (parent.ChildNodes[i].Attributes.TryGetValue(idName, out id))
							{
								if (id == key)
								{
									resolve = parent.ChildNodes[i] as XmlNode;
									// This break ends the scan of the parent's children, so the
									// sibling match stands; the check on resolve below then stops
									// the climb.
									break;
								}
							}
						}

						if (parent.ChildNodes[i].Name.Value == "defs")
						{
							var defsNode = parent.ChildNodes[i] as XmlNode;
							for (var j = 0; j < defsNode.ChildNodes.Count; j++)
							{
								var id = null as string;
								if (defsNode.ChildNodes[j].Attributes.TryGetValue(idName, out id))
								{
									// Both the id and the element name must match. For example, a
									// clipPath sharing an id with a mask is skipped when
									// activeSyncObject is "mask".
									if (defsNode.ChildNodes[j].Name.Value == activeSyncObject)
									{
										if (id == key)
										{
											resolve = defsNode.ChildNodes[j] as XmlNode;
											// Exits only the defs scan. The scan of the parent's
											// remaining children continues, and a later match at
											// this level replaces this one.
											break;
										}
									}
								}
							}
						}
					}

					if (resolve != null)
					{
						break;
					}

					// Moves one level up; once the root has been passed, resolve remains null.
					parent = parent.ParentNode;
				}
			}

			// Null when no ancestor level holds an element with this name and id.
			return resolve;
		}

		/// <summary>
		///     Находит элемент (mask, clipPath) по ссылке в аттрибуте url.
		/// </summary>
		/// <param name="addressPosition">Узел с аттрибутом ссылки на объект.</param>
		/// <param name="activeWrapper">Имя аттрибута, в котором содержится ссылка.</param>
		internal static XmlNode BatchBuildIcon(XmlNode addressPosition, XmlName activeWrapper)
		{
			// Fixed-name variant of SortCommand for clipPath elements. It reads the reference
			// straight from the attribute, not from the style cascade, and runs the same
			// sibling-then-defs search per ancestor level.
			var search = null as XmlNode;

			var idName = new XmlName("id");
			var token = null as string;
			if (addressPosition.Attributes.TryGetValue(activeWrapper, out token))
			{
				//для повышения согласованности веб-страниц и задания эталонного синтаксиса,
				//в CSS3 введена функция url(), которая позволяет указать URI(включая идентификатор фрагмента),
				//например: stroke: url(#MyGradientDefinition).
				if (token.StartsWith("url("))
				{
					token = token.Substring(4, token.Length - 5);
				}

				//значения атрибутов mask или clip-path начинаются с символа RPP #, 
				//который указывает на фрагмент идентификатора. 
				if (token.StartsWith("#"))
				{
					token = token.Substring(1);
				}

				var parent = addressPosition.ParentNode;
				while (parent != null)
				{
					for (var i = 0; i < parent.ChildNodes.Count; i++)
					{
						if (parent.ChildNodes[i].Name.Value == "clipPath")
						{
							var id = null as string;
							if (parent.ChildNodes[i].Attributes.TryGetValue(idName, out id))
							{
								if (id == token)
								{
									search = parent.ChildNodes[i] as XmlNode;
									break;
								}
							}
						}

						if (parent.ChildNodes[i].Name.Value == "defs")
						{
							var defsNode = parent.ChildNodes[i] as XmlNode;
							for (var j = 0; j < defsNode.ChildNodes.Count; j++)
							{
								var id = null as string;
								// The result of TryGetValue is ignored here. A child without an id
								// leaves id null, so such a child cannot match a non-null token.
								defsNode.ChildNodes[j].Attributes.TryGetValue(idName, out id);
								if (defsNode.ChildNodes[j].Name.Value == "clipPath")
								{
									if (id == token)
									{
										search = defsNode.ChildNodes[j] as XmlNode;
										break;
									}
								}
							}
						}
					}

					if (search != null)
					{
						break;
					}

					parent = parent.ParentNode;
				}
			}

			return search;
		}

		/// <summary>
		///     Изображения добавляются в объект mask.
		/// </summary>
		internal static PdfImage ExtractProcess(XmlNode addressPosition, XmlName activeWrapper, string activeSyncObject)
		{
			// Stays null for unsupported content types, unsupported file extensions, missing
			// files, http references and paths that resolve outside the base folder.
			var pdfImage = null as PdfImage;

			var image = null as string;
			new XmlName("id");
			// activeWrapper names the attribute holding the image reference, either a data URI or
			// a file path; without it neither an image nor a mask is produced.
			if (addressPosition.Attributes.TryGetValue(activeWrapper, out image))
			{
				//файл в формате base64
				if (image.StartsWith("data"))
				{
					//текст может содержать информацию о типе кодирования и информацию о типе контента
					var index = image.IndexOf(',');
					// Without a comma there is no header/payload split, and the data URI is
					// ignored.
					if (index != -1)
					{
						var contInfo =
							image.Substring(0, index);
						//собственно закодированные бинарные данные картинки
						var base64String = image.Substring(index + 1);

						// Only base64 payloads are decoded; a data URI in another encoding yields
						// no image. Convert.FromBase64String throws on malformed payload text.
						if (contInfo.IndexOf("base64") != -1)
						{
							var ms = new MemoryStream(
								System.Convert.FromBase64String(base64String));

							// The media type is found by substring search in the header, e.g.
							// "data:image/png;base64" selects PNG. If neither PNG nor JPEG
							// matches, the decoded stream is not used.
							if (contInfo.IndexOf("image/png") != -1)
							{
								pdfImage = new PdfPngImage(ms);
							}

							// Both spellings, jpg and jpeg, select the JPEG decoder.
							if (contInfo.IndexOf("image/jpg") != -1 || contInfo.IndexOf("image/jpeg") != -1)
							{
								pdfImage = new PdfJpegImage(ms);
							}
						}
					}
				}
				else
				{
					// References beginning with http are not fetched; the method returns null at
					// once.
					if (image.StartsWith("http"))
					{
						return pdfImage;
					}

					if (activeSyncObject != null)
					{
						// The base folder string is prepended as it stands, with no separator
						// inserted, so it must end with one: "assets/" plus "pic.png" gives
						// "assets/pic.png".
						image = activeSyncObject + image;
						// The combined path must still lie under the base folder after segments
						// such as ".." are resolved; otherwise null is returned without reading
						// any file.
						if (!IsInsideFolder(activeSyncObject, image))
						{
							return pdfImage;
						}
					}

					// A missing file gives null. The whole file is read into memory before the
					// decoder sees it.
					if (File.Exists(image))
					{
						var ms = new MemoryStream(File.ReadAllBytes(image));
						// The file type comes from the extension, case-sensitively: "pic.PNG"
						// matches neither test and yields null.
						if (image.EndsWith(".png"))
						{
							pdfImage = new PdfPngImage(ms);
						}

						if (image.EndsWith(".jpg") || image.EndsWith(".jpeg"))
						{
							pdfImage = new PdfJpegImage(ms);
						}
					}
				}
			}

			// The mask is looked up only after an image was loaded, so a failed load returns null
			// without resolving any mask.
			if (pdfImage != null)
			{
				//картинка включается в объект mask с нужными флагами
				var maskNode = SortCommand(addressPosition, new XmlName("mask"), "mask");
				if (maskNode != null)
				{
					//если узел mask содержит  в себе рисунок image,
					if (maskNode.ChildNodes.Count > 0)
					{
						// Only the first child of the mask is considered, and only when it is an
						// image element; masks made of shapes add no soft mask here.
						if (maskNode.ChildNodes[0].Name.Value == "image")
						{
							// Recursive call on the mask's image element, using the same attribute
							// name and base folder. If that image references a mask of its own,
							// the recursion repeats for it.
							var maskPdfImage = ExtractProcess(maskNode.ChildNodes[0], activeWrapper, activeSyncObject);
							if (maskPdfImage != null)
							{
								// The mask image becomes a soft mask only with 8 bits per
								// component and a single color component, i.e. 8-bit grayscale.
								// Any other mask image is dropped, and the image is returned
								// unmasked.
								if (maskPdfImage.BitsPerComponent == 8)
								{
									if (maskPdfImage.ColorSpace.ColorComponentCount == 1)
									{
										pdfImage.Mask = new PdfSoftMask(maskPdfImage);
									}
								}
							}
						}
					}
				}
			}

			return pdfImage;
		}

		/// <summary>
		/// Resolves both paths to absolute form and checks, by ordinal prefix, that path lies under
		/// basePath. A trailing separator is forced onto the root so that "img2/x.png" does not
		/// pass as inside "img". An empty basePath stands for the current directory. Any exception
		/// from path resolution gives false.
		/// </summary>
		private static bool IsInsideFolder(string basePath, string path)
		{
			try
			{
				// With current directory /work and basePath "img", root becomes "/work/img/".
				// "img/../other.png" resolves to "/work/other.png" and fails the prefix test.
				var root = Path.GetFullPath(basePath.Length == 0 ? "." : basePath)
					.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
				return Path.GetFullPath(path).StartsWith(root, StringComparison.Ordinal);
			}
			catch (Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// Finds the linearGradient or radialGradient named by the reference in activeWrapper,
		/// searching siblings and defs at each ancestor level as the other lookups do. It then
		/// follows xlink:href chains, copying geometry attributes from each referencing gradient
		/// onto the gradient at the end of the chain, and returns that end node, whose stops are
		/// therefore used.
		/// </summary>
		internal static XmlNode DeleteBuilder(XmlNode addressPosition, XmlName activeWrapper)
		{
			var output = null as XmlNode;
			var idName = new XmlName("id");
			var reference = null as string;
			if (addressPosition.Attributes.TryGetValue(activeWrapper, out reference))
			{
				//для повышения согласованности веб-страниц и задания эталонного синтаксиса,
				//в CSS3 введена функция url(), которая позволяет указать URI(включая идентификатор фрагмента),
				//например: stroke: url(#MyGradientDefinition).
				if (reference.StartsWith("url("))
				{
					reference = reference.Substring(4, reference.Length - 5);
				}

				//значения атрибутов mask или clip-path начинаются с символа RPP #, 
				//который указывает на фрагмент идентификатора. 
				if (reference.StartsWith("#"))
				{
					reference = reference.Substring(1);
				}

				var parent = addressPosition.ParentNode;
				while (parent != null)
				{
					for (var i = 0; i < parent.ChildNodes.Count; i++)
					{
						if (parent.ChildNodes[i].Name.Value == "linearGradient" ||
							parent.ChildNodes[i].Name.Value == "radialGradient")
						{
							var id = null as string;
							if (parent.ChildNodes[i].Attributes.TryGetValue(idName, out id))
							{
								if (id == reference)
								{
									output = parent.ChildNodes[i] as XmlNode;
									break;
								}
							}
						}

						if (parent.ChildNodes[i].Name.Value == "defs")
						{
							var defsNode = parent.ChildNodes[i] as XmlNode;
							for (var j = 0; j < defsNode.ChildNodes.Count; j++)
							{
								var id = null as string;
								defsNode.ChildNodes[j].Attributes.TryGetValue(idName, out id);
								if (defsNode.ChildNodes[j].Name.Value == "linearGradient" ||
									defsNode.ChildNodes[j].Name.Value == "radialGradient")
								{
									if (id == reference)
									{
										output = defsNode.ChildNodes[j] as XmlNode;
										break;
									}
								}
							}
						}
					}

					if (output != null)
					{
						break;
					}

					parent = parent.ParentNode;
				}
			}

			if (output != null)
			{
				//-----------------------------------------------------------------------------------------
				// Случай когда в градиенте есть ссылка на другой градиент с необходимыми параметрами.
				//-----------------------------------------------------------------------------------------

				var href = new XmlName("xlink:href");
				// Chain example: A links to B, and B links to C. The inner call copies B's listed
				// attributes onto C and returns C; this level then copies A's onto C, overwriting
				// B's, so the first gradient's values win.
				if (output.Attributes.ContainsKey(href))
				{
					var xlink = DeleteBuilder(output, href);
					if (xlink != null)
					{
						DisconnectOutline(output, xlink,
							new[]
							{
								"gradientUnits", "x1", "y1", "x2", "y2", "cx", "cy", "r", "fx", "fy"
							});
					}

					// If the link does not resolve, xlink is null and so is the result.
					output = xlink;
				}
			}

			// Null when the reference is absent, not found, or its xlink:href target cannot be
			// found.
			return output;
		}

		/// <summary>
		/// Copies each listed attribute that the source node has onto the target node, overwriting
		/// the target's value. Attributes missing on the source leave the target unchanged.
		/// </summary>
		private static void DisconnectOutline(XmlNode addressPosition, XmlNode activeWrapper, string[] activeSyncObject)
		{
			for (var i = 0; i < activeSyncObject.Length; i++)
			{
				var attr = new XmlName(activeSyncObject[i]);
				if (addressPosition.Attributes.ContainsKey(attr))
				{
					// The assignment writes into the target node's own Attributes collection, so
					// the change persists on that definition element.
					activeWrapper.Attributes[attr] = addressPosition.Attributes[attr];
				}
			}
		}

		/// <summary>
		///     Градиент.
		/// </summary>
		internal static PdfColor SortGroup(XmlNode addressPosition, XmlName activeWrapper,
			PdfVisualRectangle activeSyncObject, PdfColor previousValues)
		{
			// previousValues is returned when no gradient is found. OpenMemory passes null, so an
			// unresolved url paint gives no pen or brush there. activeSyncObject is the bounding
			// box used for objectBoundingBox mapping.
			var result = previousValues;
			var gradientNode = DeleteBuilder(addressPosition, activeWrapper);
			if (gradientNode != null)
			{
				// DeleteBuilder matches only these two element names, so one of the branches
				// applies whenever a node was found.
				if (gradientNode.Name.Value == "linearGradient")
				{
					result = DeployDatabase(gradientNode, activeSyncObject);
				}

				if (gradientNode.Name.Value == "radialGradient")
				{
					result = EnableBookmark(gradientNode, activeSyncObject);
				}
			}

			return result;
		}

		private static double ReadGradientLength(XmlNode addressPosition, XmlName activeWrapper, double activeSyncObject)
		{
			var percen = false;
			var value = UncheckTreeNode(addressPosition, activeWrapper, activeSyncObject, out percen);
			// Percentages become fractions: "50%" gives 0.5. Plain numbers pass unchanged, so in
			// objectBoundingBox units 0.5 and 50% mean the same.
			return percen ? value / 100 : value;
		}

		// https://developer.mozilla.org/en-US/docs/Web/SVG/Attribute/gradientUnits
		private static PdfColor DeployDatabase(XmlNode addressPosition, PdfVisualRectangle activeWrapper)
		{
			// Missing attributes default to x1=0, y1=0, x2=1, y2=0, a left-to-right vector across
			// the box.
			var x1 = ReadGradientLength(addressPosition, new XmlName("x1"), 0);
			var y1 = ReadGradientLength(addressPosition, new XmlName("y1"), 0);
			var x2 = ReadGradientLength(addressPosition, new XmlName("x2"), 1);
			var y2 = ReadGradientLength(addressPosition, new XmlName("y2"), 0);

			var gradientUnits = "objectBoundingBox";
			// The out value of a failed lookup is not relied on; the default is set again here.
			if (!addressPosition.Attributes.TryGetValue(new XmlName("gradientUnits"), out gradientUnits))
			{
				gradientUnits = "objectBoundingBox";
			}

			// Any other value, such as userSpaceOnUse, keeps the coordinates as given. Example: a
			// box with Left 10, Top 20, Width 200, Height 100 and the defaults gives a start at
			// (10, 20) and an end at (210, 20).
			if (gradientUnits == "objectBoundingBox")
			{
				x1 = activeWrapper.Left + activeWrapper.Width * x1;
				y1 = activeWrapper.Top + activeWrapper.Height * y1;
				x2 = activeWrapper.Left + activeWrapper.Width * x2;
				y2 = activeWrapper.Top + activeWrapper.Height * y2;
			}

			var function = DisconnectDomain(addressPosition);
			// The extend flags carry the first and last colors beyond both ends of the vector. The
			// shading always declares RGB, matching the three-component colors that
			// DisconnectDomain takes from SortAspect.
			var adapter =
				new PdfPatternColorSpace(new PdfShadingPattern(new PdfAxialShading
				{
					ExtendStart = true,
					ExtendEnd = true,
					ColorSpace = new PdfRgbColorSpace(),
					Function = function,
					StartPoint = new PdfPoint(x1, y1),
					EndPoint = new PdfPoint(x2, y2)
				}));
			// The pattern color wraps the shading; OpenMemory turns pattern colors into pattern
			// pens and brushes.
			return new PdfPatternColor(adapter);
		}

		private static PdfColor EnableBookmark(XmlNode addressPosition, PdfVisualRectangle activeWrapper)
		{
			// Missing cx, cy and r default to the box center and half its size. The focal point
			// defaults to the center, giving a concentric gradient.
			var cx = ReadGradientLength(addressPosition, new XmlName("cx"), .5);
			var cy = ReadGradientLength(addressPosition, new XmlName("cy"), .5);
			var r = ReadGradientLength(addressPosition, new XmlName("r"), .5);
			var fx = ReadGradientLength(addressPosition, new XmlName("fx"), cx);
			var fy = ReadGradientLength(addressPosition, new XmlName("fy"), cy);

			var gradientUnits = "objectBoundingBox";
			if (!addressPosition.Attributes.TryGetValue(new XmlName("gradientUnits"), out gradientUnits))
			{
				gradientUnits = "objectBoundingBox";
			}

			if (gradientUnits == "objectBoundingBox")
			{
				// Bounding-box mapping for the radial gradient.
				cx = activeWrapper.Left + activeWrapper.Width * cx;
				cy = activeWrapper.Top + activeWrapper.Height * cy;
				// The radius scales by the box width only: on a box 200 wide and 50 high, r = 0.5
				// gives a circle of radius 100.
				r = activeWrapper.Width * r;
				fx = activeWrapper.Left + activeWrapper.Width * fx;
				fy = activeWrapper.Top + activeWrapper.Height * fy;
			}

			var function = DisconnectDomain(addressPosition);
			// Runs from a zero-radius circle at the focal point to the full circle at the center,
			// so the first stop color sits at the focus and the last at the outer edge.
			var adapter =
				new PdfPatternColorSpace(new PdfShadingPattern(new PdfRadialShading
				{
					ExtendStart = true,
					ExtendEnd = true,
					ColorSpace = new PdfRgbColorSpace(),
					Function = function,
					StartCircleCenter = new PdfPoint(fx, fy),
					StartCircleRadius = 0,
					EndCircleCenter = new PdfPoint(cx, cy),
					EndCircleRadius = r
				}));
			return new PdfPatternColor(adapter);
		}

		/// <summary>
		/// Builds the PDF color function from the gradient node's children, treating each child as
		/// a stop. One segment gives a single linear exponential function; more segments give a
		/// stitching function that chains one linear function per pair of neighbouring stops.
		/// Offsets are used in document order.
		/// </summary>
		private static PdfFunction DisconnectDomain(XmlNode addressPosition)
		{
			PdfFunction output = null;
			var offsets = new List<double>();
			var colors = new List<PdfColor>();

			var percen = false;
			for (var i = 0; i < addressPosition.ChildNodes.Count; i++)
			{
				var node = addressPosition.ChildNodes[i] as XmlNode;
				// Offsets accept numbers or percentages: "25%" becomes 0.25, and a missing offset
				// counts as 0.
				var offset = UncheckTreeNode(node, new XmlName("offset"), 0, out percen);
				if (percen)
				{
					offset /= 100;
				}

				offsets.Add(offset);
				// stop-color goes through the style cascade, so a stop can take it from a style
				// attribute, a CSS rule or an ancestor; an absent value gives black.
				var color = SortAspect(ConnectProcess(node, new XmlName("stop-color")), PdfRgbColor.Black);
				colors.Add(color);
			}

			//стопы градиента должны иметь значения от 0f до 1f.
			if (offsets[0] > 0)
			{
				// A first stop past 0 gets a copy at offset 0 with the same color, so the start of
				// the domain is covered by a flat band.
				offsets.Insert(0, 0);
				colors.Insert(0, colors[0]);
			}

			if (offsets[offsets.Count - 1] < 1)
			{
				// Likewise, a last stop before 1 is repeated at 1. Example: stops at 0.2 (red) and
				// 0.8 (blue) become 0, 0.2, 0.8, 1 with red, red, blue, blue.
				offsets.Add(1);
				colors.Add(colors[colors.Count - 1]);
			}

			//экспоненциальная функция не требует создания дополнительных объектов.                
			if (offsets.Count == 2)
			{
				// Exactly two points remain, e.g. stops at 0 and 1, so one linear interpolation
				// (exponent 1) from C0 to C1 covers the whole domain.
				var exponential = new PdfExponentialFunction();
				exponential.Exponent = 1;
				exponential.Domain = new double[] { 0, 1 };
				exponential.C0 = colors[0].ComponentValues;
				exponential.C1 = colors[1].ComponentValues;
				output = exponential;
			}
			else
			//составная функция, описывающая поведение в диапазоне.
			{
				// In the four-point example this gives three linear pieces: red to red, red to
				// blue and blue to blue. Each piece gets the encode pair 0,1, so it runs through
				// its full range within its own interval.
				var stitching = new PdfStitchingFunction();
				stitching.Domain = new double[] { 0, 1 };
				var gradEncode = new List<double>();
				for (var j = 0; j < colors.Count - 1; j++)
				{
					var exponential = new PdfExponentialFunction();
					exponential.Exponent = 1;
					exponential.Domain = new double[] { 0, 1 };
					exponential.C0 = colors[j].ComponentValues;
					exponential.C1 = colors[j + 1].ComponentValues;
					stitching.Functions.Add(exponential);

					gradEncode.Add(0);
					gradEncode.Add(1);
				}

				stitching.Encode = gradEncode.ToArray();

				//Граница — это список значений, которые соответствуют k-1, 
				//где k — количество отдельных экспоненциальных функций.
				//Для k суб-функций, мы имеем k + 1 значений при использовании
				//Домен. Удалим начальное и последнее значение в этом списке.
				offsets.RemoveAt(offsets.Count - 1);
				// After both removals the example leaves Bounds = [0.2, 0.8], the inner points
				// where the stitching function switches from one piece to the next.
				offsets.RemoveAt(0);
				stitching.Bounds = offsets.ToArray();
				output = stitching;
			}

			return output;
		}

		/// <summary>
		/// Builds the pen and brush for one SVG element. activeWrapper and activeSyncObject name
		/// the stroke and fill properties, both read through the style cascade; previousValues is
		/// the element's bounding box for gradient mapping. Either out value is null when its paint
		/// is disabled.
		/// </summary>
		internal static void OpenMemory(XmlNode addressPosition, XmlName activeWrapper, XmlName activeSyncObject,
			PdfVisualRectangle previousValues, out PdfPen handlerLength, out PdfBrush outputCache)
		{
			var strokeColor = null as PdfColor;
			var stroke = ConnectProcess(addressPosition, activeWrapper);
			// url(...) paints resolve to gradients. Since null is passed as the fallback, a
			// gradient that cannot be found disables the stroke.
			if (stroke.StartsWith("url"))
			{
				strokeColor = SortGroup(addressPosition, activeWrapper, previousValues, null);
			}
			else
			{
				// An absent stroke gives an empty string and so null here, meaning no pen by
				// default; "none" also gives null.
				strokeColor = SortAspect(stroke, null);
			}

			var strokeWidthString = ConnectProcess(addressPosition, new XmlName("stroke-width"));
			var strokeWidth = 1d;
			if (strokeWidthString.Length > 0)
			{
				// Lengths may carry units, so "2mm" becomes about 5.67 points. An unparsable width
				// becomes 0, which suppresses the pen below.
				strokeWidth = NavigateWindow(strokeWidthString, strokeWidth);
			}

			//-----------------------------------------------------------------------------------------
			var strokeLineCapString = ConnectProcess(addressPosition, new XmlName("stroke-linecap"));
			//-----------------------------------------------------------------------------------------
			var strokeLineCap = PdfLineCap.Flat;
			if (strokeLineCapString.Length > 0)
			{
				// Values other than round and square, including butt, keep the flat cap.
				strokeLineCap = RemovePlugin(strokeLineCapString, strokeLineCap);
			}

			//-----------------------------------------------------------------------------------------
			//miter Определяет угловое объединение сегментов
			//round Указывает округлое угловое объединение сегментов.
			//bevel Значение bevel указывает на скошенное объединение сегмента линий.

			var strokeLineJoinString = ConnectProcess(addressPosition, new XmlName("stroke-linejoin"));
			//-----------------------------------------------------------------------------------------
			var strokeLineJoin = PdfLineJoin.Miter;
			if (strokeLineJoinString.Length > 0)
			{
				// Only round and bevel change the join; miter and unknown values keep the miter
				// default.
				strokeLineJoin = ConnectDatabase(strokeLineJoinString, strokeLineJoin);
			}

			//строка содержит десятичное число  value, которое описывает смещение dash pattern - луча.
			//-----------------------------------------------------------------------------------------
			var strokeDashOffsetString = ConnectProcess(addressPosition, new XmlName("stroke-dashoffset"));
			var strokeDashOffset = 0d;
			if (strokeDashOffsetString.Length > 0)
			{
				// An unparsable offset leaves 0, because TryParse writes 0 on failure. Units are
				// not accepted here.
				double.TryParse(strokeDashOffsetString, NumberStyles.Float, CultureInfo.InvariantCulture,
					out strokeDashOffset);
			}

			//-----------------------------------------------------------------------------------------
			//строка может содержать число или комбинацию кавычек, нуля вложенных элементов, разделенных пробельными
			//символами и/или запятыми, которые определяют dash pattern – луч, 
			//значение 0 не допускается - такая настройка отключает штрих линии.
			//-----------------------------------------------------------------------------------------
			var strokeDashArrayString = ConnectProcess(addressPosition, new XmlName("stroke-dasharray"));
			// Stays null when no dasharray is given, and that null is what the pen receives as its
			// pattern.
			var strokeDashArray = null as double[];
			if (strokeDashArrayString.Length > 0)
			{
				var list = new List<double>(8);
				// Commas and spaces both separate dash entries.
				var zParts = strokeDashArrayString.Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
				var zPart = 0d;
				for (var i = 0; i < zParts.Length; i++)
				{
					// Entries that do not parse as plain numbers are skipped rather than set to 0,
					// so "5, x, 3" becomes [5, 3]. A value with only invalid entries, such as
					// none, gives an empty array, not null.
					if (double.TryParse(zParts[i], NumberStyles.Float, CultureInfo.InvariantCulture, out zPart))
					{
						list.Add(zPart);
					}
				}

				strokeDashArray = list.ToArray();
			}

			//-----------------------------------------------------------------------------------------
			//получение цвета обводки и заливки.
			//-----------------------------------------------------------------------------------------

			var fillColor = PdfRgbColor.Black as PdfColor;
			// Fill starts from black: an absent fill gives an empty string, which SortAspect turns
			// into the black default. Only "none" or an unresolved gradient removes it.
			var fill = ConnectProcess(addressPosition, activeSyncObject);
			if (fill.StartsWith("url"))
			{
				// A fill gradient that cannot be resolved gives null and so no brush.
				fillColor = SortGroup(addressPosition, activeSyncObject, previousValues, null);
			}
			else
			{
				fillColor = SortAspect(fill, PdfRgbColor.Black);
			}

			var fillOpacityString = ConnectProcess(addressPosition, new XmlName("fill-opacity"));
			var fillOpacity = 1d;
			if (fillOpacityString.Length > 0)
			{
				//установки fill-opacity игнорируется fill-color,  например fill="rgb(0,0,0,0)"
				if (!double.TryParse(fillOpacityString, NumberStyles.Float, CultureInfo.InvariantCulture,
					out fillOpacity))
				{
					// A value that fails to parse falls back to full opacity.
					fillOpacity = 1;
				}
			}

			//-----------------------------------------------------------------------------------------
			//pdf-вариант цвета отсутствует,свойство fill в pdf спецификации не конкретизировано,
			//установка свойства fill-rule в pdf позволяет управлять способом закраски,
			//управляется флагом в операторе закраски, поэтому отдельно этот флаг обрабатывается,
			//при обработке оператора закраски.
			//-----------------------------------------------------------------------------------------

			if (fillOpacity == 0)
			{
				// An opacity of exactly 0 drops the brush entirely, the same outcome as
				// fill="none".
				fillColor = null;
			}

			// Pattern colors, which come from gradients, need the pattern brush type; any other
			// color space gets an ordinary brush.
			outputCache = fillColor != null
				? fillColor.ColorSpace.Type != PdfColorSpaceType.Pattern
					? new PdfBrush(fillColor)
					: new PdfPatternBrush(fillColor as PdfPatternColor)
				: null;

			// A zero stroke width removes the pen, just as a missing stroke color does.
			handlerLength = (strokeColor != null && strokeWidth != 0)
				? strokeColor.ColorSpace.Type != PdfColorSpaceType.Pattern
					? new PdfPen(strokeColor, strokeWidth)
					: new PdfPatternPen(strokeColor as PdfPatternColor, strokeWidth)
				: null;

			// Cap, join and dash settings are parsed even when there is no pen, but they are
			// applied only to a pen that was created.
			if (handlerLength != null)
			{
				handlerLength.LineCap = strokeLineCap;
				handlerLength.LineJoin = strokeLineJoin;
				handlerLength.DashOffset = strokeDashOffset;
				handlerLength.DashPattern = strokeDashArray;
			}
		}

		/// <summary>
		///     Дополнительный функционал для установки концов линии.
		///     Значение butt указывает, что линия вообще не имеет никакого "облицовки".
		///     Значение  round указывает, что линии имеет округлое опоковидное дополнение к каждому концу,
		///     конец линии (конец пунктирного шаблона) округлое с радиусом, равным половине ширины линии.
		///     Руководство по округленному использованию закладки, чтобы избежать артефакта.
		///     Square Указывает что, линии имеет тупоконечное дополнение к каждому концу,
		///     которое распространяется к половине ширины линии за конец линии.
		/// </summary>
		internal static PdfLineCap RemovePlugin(string addressPosition, PdfLineCap activeWrapper)
		{
			// Matching is exact and case-sensitive; any other text returns the caller's default
			// unchanged.
			switch (addressPosition)
			{
				case "round":
					activeWrapper = PdfLineCap.Round;
					break;
				case "square":
					activeWrapper = PdfLineCap.Square;
					break;
			}

			return activeWrapper;
		}

		/// <summary>
		///     Дополнительный функционал для установки концов линий.
		///     Значение miter указывает угловое объединение сегментов. Разделенная линия имеет слегка заостренный угол.
		///     Значение round указывает округлое угловое объединение сегментов.
		///     Значение bevel указывает, что углы имеют конусность на краю (связанный с окончанием).
		/// </summary>
		internal static PdfLineJoin ConnectDatabase(string addressPosition, PdfLineJoin activeWrapper)
		{
			// Exact, case-sensitive matching as in RemovePlugin; miter and unknown values fall
			// through to the passed default.
			switch (addressPosition)
			{
				case "round":
					activeWrapper = PdfLineJoin.Round;
					break;
				case "bevel":
					activeWrapper = PdfLineJoin.Bevel;
					break;
			}

			return activeWrapper;
		}
		//-----------------------------------------------------------------------------------------
		//измерение длин в элементе XmlElement в файлах SVG.
		//-----------------------------------------------------------------------------------------
		//int: унаследованный атрибут от SVG-элемента root svg.
		//<number>: числа с плавающей точкой, выраженные в пользовательских единицах.
		//<<integer>: целые или десятичные числа в пользовательских единицах измерения. 
		//            Отрицательные значения не имеют смысла или не действительны для многих числовых атрибутов.
		//<coordinate>: d–координаты, выраженные в виде единицы измерения длины.  
		//<length>: длина, как единица измерения, состоит из значения за которым следует идентификатор, 
		//          идентификатор может быть em, ex, px, pt, pc, cm, mm 
		//          или in, где em, ex, px,  являются строчными буквами, 
		//          а pt, pc, cm, mm, in прописными.  значения длины отображаются на пользовательских единицах.

		//если не указан идентификатор то длина определяется в пользовательских единицах

		//<percentage>: значение выраженное в процентах указывается в десятичном 
		//              числе со знаком процента после него, 
		//              процент указывает на значение относительно окна просмотра в пользовательском пространстве.
		//-----------------------------------------------------------------------------------------  

		/// <summary>
		///     Извлекает длину атрибута координаты от строкового представления.
		/// </summary>
		/// <param name="addressPosition">Строка, содержаща бийся атрибут.</param>
		/// <param name="activeWrapper">Значени координаты по умолчанию.</param>
		internal static double NavigateWindow(string addressPosition, double activeWrapper)
		{
			// Delegates to the three-argument overload and discards the percent flag; an
			// unparsable string yields 0.
			var percen = false;
			return NavigateWindow(addressPosition, 0, out percen);
		}

		/// <summary>
		///     Извлекает длину атрибута координаты от строкового представления.
		/// </summary>
		internal static double NavigateWindow(string addressPosition, double activeWrapper, out bool activeSyncObject)
		{
			// The flag is reset first, so callers see true only when the trimmed text ends in %.
			activeSyncObject = false;
			//если строка не задает значение координаты возвращает координату по умолчанию.
			var resolution = activeWrapper;
			//конвертер между единицами измерения SVG и единицами измерения PDF.
			var correction = 1d;
			//удаление лишних пробелов из строки.
			addressPosition = addressPosition.Trim();
			//завершающий символ процент.
			if (addressPosition.EndsWith("%"))
			{
				// The percent sign is removed and reported, not applied; callers divide by 100
				// themselves, as ReadGradientLength does. "5cm%" would lose both markers and still
				// be converted from centimeters.
				activeSyncObject = true;
				addressPosition = addressPosition.Substring(0, addressPosition.Length - 1);
			}

			//завершающий символ cm.
			if (addressPosition.EndsWith("cm"))
			{
				//centimeters.
				correction = 1 / 2.54 * 72;
				// Centimeters convert to points at 72 per inch: 1 / 2.54 * 72 ≈ 28.35, so "2.54cm"
				// gives 72.
				addressPosition = addressPosition.Substring(0, addressPosition.Length - 2);
			}
			//завершающий символ mm.
			else if (addressPosition.EndsWith("mm"))
			{
				//millimeters.
				correction = 0.1 / 2.54 * 72;
				// Millimeters use a tenth of the centimeter factor, about 2.835 points each.
				addressPosition = addressPosition.Substring(0, addressPosition.Length - 2);
			}
			//завершающий символ in.
			else if (addressPosition.EndsWith("in"))
			{
				//inches
				correction = 72;
				// Inches give 72 points each. Units are matched case-sensitively, so "2IN" fails
				// to parse and yields 0.
				addressPosition = addressPosition.Substring(0, addressPosition.Length - 2);
			}
			//или pt, pc, cm, mm, in прописными.  значения длины отображаются на пользовательских единицах.
			//если не указан идентификатор то длина определяется в пользовательских единицах
			else if (addressPosition.EndsWith("pt") || addressPosition.EndsWith("px") ||
					 addressPosition.EndsWith("em"))
			{
				//points
				//pixels
				//font length
				addressPosition = addressPosition.Substring(0, addressPosition.Length - 2);
			}

			//попытка получить значение координаты.
			double.TryParse(addressPosition, NumberStyles.Float, CultureInfo.InvariantCulture, out resolution);
			// TryParse assigns its out value in every case, 0 on failure, so the initial default
			// never reaches this return. pt, px, em and bare numbers keep factor 1. Unchecked
			// units such as pc stay in the text, the parse fails, and the result is 0.
			return resolution * correction;
		}

		/// <summary>
		/// Reads the attribute directly from the node, without the style cascade, and discards the
		/// percent flag.
		/// </summary>
		internal static double UncheckTreeNode(XmlNode addressPosition, XmlName activeWrapper, double activeSyncObject)
		{
			var percen = false;
			return UncheckTreeNode(addressPosition, activeWrapper, activeSyncObject, out percen);
		}

		/// <summary>
		///     Извлекает значение координаты в виде строки из атрибута.
		/// </summary>
		/// <param name="activeWrapper">Атрибут, содержищий координату.</param>
		/// <param name="activeSyncObject">Умолчательное значение для координаты.</param>
		internal static double UncheckTreeNode(XmlNode addressPosition, XmlName activeWrapper, double activeSyncObject,
			out bool previousValues)
		{
			// When the attribute is missing, the passed default is returned untouched and the flag
			// stays false; that default is not unit-converted.
			previousValues = false;

			//по умолчанию.
			var resolve = activeSyncObject;
			//сырое строковое значение координаты.
			var rawValue = null as string;
			// Present but unparsable text yields 0, not the default, because NavigateWindow's
			// parse result replaces it.
			if (addressPosition.Attributes.TryGetValue(activeWrapper, out rawValue))
			{
				//конвертация строкового значения
				resolve = NavigateWindow(rawValue, activeSyncObject, out previousValues);
			}

			return resolve;
		}
		
		/// <summary>
		/// Reads a color straight from the named attribute, without the style cascade. A missing
		/// attribute returns the default, and "none" returns null.
		/// </summary>
		internal static PdfColor DisposeAddin(XmlNode addressPosition, XmlName activeWrapper, PdfColor activeSyncObject)
		{
			//цвет, присоединяемый к градиенту по умолчанию
			var stopColor = activeSyncObject;
			//получим атрибут объекта, содержищий в себе цвет градиента по умолчанию
			var color = null as string;
			if (addressPosition.Attributes.TryGetValue(activeWrapper, out color))
			{
				//каждый элемент stop имеет атрибуты offset и stop-color.
				//преобразуем строковое представление цвета в необходимое значение.примечание может быть none.
				stopColor = SortAspect(color, stopColor);
			}

			return stopColor;
		}

		/// <summary>
		/// Parses an SVG color string. It returns null for "none", the passed default for an empty
		/// or unrecognised string, and otherwise an RGB color. Keywords are matched exactly after
		/// trimming, so "Red" returns the default.
		/// </summary>
		internal static PdfColor SortAspect(string addressPosition, PdfColor activeWrapper)
		{
			var output = activeWrapper;
			addressPosition = addressPosition.Trim();
			//параметр применения цвета fill или stroke.
			if (addressPosition == "none")
			{
				//отключает применение цвета - возвращает значение null.
				output = null;
			}
			else if (addressPosition != "")
			{
				if (addressPosition.StartsWith("#"))
				{
					var red = 0;
					var blue = 0;
					var green = 0;
					// Seven characters mean #RRGGBB with two hex digits per component; any other
					// length is read as #RGB with one digit each.
					var sSW = addressPosition.Length == 7 ? 2 : 1; //#F0FFF0    #FF0
					// A digit group that is not valid hex leaves its component 0, since TryParse
					// writes 0 on failure.
					int.TryParse(addressPosition.Substring(1, sSW), NumberStyles.HexNumber, CultureInfo.InvariantCulture,
						out red);
					int.TryParse(addressPosition.Substring(1 + sSW, sSW), NumberStyles.HexNumber,
						CultureInfo.InvariantCulture, out blue);
					int.TryParse(addressPosition.Substring(1 + sSW + sSW, sSW), NumberStyles.HexNumber,
						CultureInfo.InvariantCulture, out green);
					if (sSW == 1)
					{
						// Single digits are widened by repeating them, d*16+d: F gives 255 and A
						// gives 170, so "#F0A" becomes (255, 0, 170).
						red = red * 16 + red;
						blue = blue * 16 + blue;
						green = green * 16 + green;
					}

					// The three parsed values are passed to the constructor in the order they
					// appear in the string.
					output = new PdfRgbColor((byte)red, (byte)blue, (byte)green);
				}

				else if (addressPosition.StartsWith("rgb"))
				{
					// Drops the "rgb" prefix and both parentheses: "rgb(10, 20, 30)" becomes "10,
					// 20, 30".
					addressPosition = addressPosition.Substring(3);
					addressPosition = addressPosition.Replace("(", "");
					addressPosition = addressPosition.Replace(")", "");
					var rgbArray = addressPosition.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
					// Exactly three comma-separated parts are required; "rgba(...)" with four
					// values fails this test and returns the default.
					if (rgbArray.Length == 3)
					{
						var red = 0;
						var blue = 0;
						var green = 0;
						// Integer parsing allows surrounding whitespace, so " 20" is read;
						// percentages such as "50%" fail and give 0. The byte casts keep only the
						// low 8 bits, so 300 becomes 44.
						int.TryParse(rgbArray[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out red);
						int.TryParse(rgbArray[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out blue);
						int.TryParse(rgbArray[2], NumberStyles.Integer, CultureInfo.InvariantCulture, out green);
						output = new PdfRgbColor((byte)red, (byte)blue, (byte)green);
					}
				}

				//-----------------------------------------------------------------------------------------
				//Указание цвета ключевыми словами. https://www.w3schools.com/cssref/css_colors.asp
				//-----------------------------------------------------------------------------------------
				else if (addressPosition == "aliceblue")
				{
					// Each CSS color keyword maps to its fixed RGB triple; the gray and grey
					// spellings share values.
					output = new PdfRgbColor(240, 248, 255);
				}
				else if (addressPosition == "antiquewhite")
				{
					output = new PdfRgbColor(250, 235, 215);
				}
				else if (addressPosition == "aqua")
				{
					output = new PdfRgbColor(0, 255, 255);
				}
				else if (addressPosition == "aquamarine")
				{
					output = new PdfRgbColor(127, 255, 212);
				}
				else if (addressPosition == "azure")
				{
					output = new PdfRgbColor(240, 255, 255);
				}
				else if (addressPosition == "beige")
				{
					output = new PdfRgbColor(245, 245, 220);
				}

				else if (addressPosition == "bisque")
				{
					output = new PdfRgbColor(255, 228, 196);
				}
				else if (addressPosition == "black")
				{
					output = new PdfRgbColor(0, 0, 0);
				}
				else if (addressPosition == "blanchedalmond")
				{
					output = new PdfRgbColor(255, 235, 205);
				}
				else if (addressPosition == "blue")
				{
					output = new PdfRgbColor(0, 0, 255);
				}
				else if (addressPosition == "blueviolet")
				{
					output = new PdfRgbColor(138, 43, 226);
				}
				else if (addressPosition == "brown")
				{
					output = new PdfRgbColor(165, 42, 42);
				}
				else if (addressPosition == "burlywood")
				{
					output = new PdfRgbColor(222, 184, 135);
				}
				else if (addressPosition == "cadetblue")
				{
					output = new PdfRgbColor(95, 158, 160);
				}
				else if (addressPosition == "chartreuse")
				{
					output = new PdfRgbColor(127, 255, 0);
				}
				else if (addressPosition == "chocolate")
				{
					output = new PdfRgbColor(210, 105, 30);
				}
				else if (addressPosition == "coral")
				{
					output = new PdfRgbColor(255, 127, 80);
				}
				else if (addressPosition == "cornflowerblue")
				{
					output = new PdfRgbColor(100, 149, 237);
				}

				else if (addressPosition == "cornsilk")
				{
					output = new PdfRgbColor(255, 248, 220);
				}
				else if (addressPosition == "crimson")
				{
					output = new PdfRgbColor(220, 20, 60);
				}
				else if (addressPosition == "cyan")
				{
					output = new PdfRgbColor(0, 255, 255);
				}
				else if (addressPosition == "darkblue")
				{
					output = new PdfRgbColor(0, 0, 139);
				}
				else if (addressPosition == "darkcyan")
				{
					output = new PdfRgbColor(0, 139, 139);
				}
				else if (addressPosition == "darkgoldenrod")
				{
					output = new PdfRgbColor(184, 134, 11);
				}
				else if (addressPosition == "darkgray")
				{
					output = new PdfRgbColor(169, 169, 169);
				}
				else if (addressPosition == "darkgreen")
				{
					output = new PdfRgbColor(0, 100, 0);
				}
				else if (addressPosition == "darkgrey")
				{
					output = new PdfRgbColor(169, 169, 169);
				}
				else if (addressPosition == "darkkhaki")
				{
					output = new PdfRgbColor(189, 183, 107);
				}
				else if (addressPosition == "darkmagenta")
				{
					output = new PdfRgbColor(139, 0, 139);
				}
				else if (addressPosition == "darkolivegreen")
				{
					output = new PdfRgbColor(85, 107, 47);
				}
				else if (addressPosition == "darkorange")
				{
					output = new PdfRgbColor(255, 140, 0);
				}
				else if (addressPosition == "darkorchid")
				{
					output = new PdfRgbColor(153, 50, 204);
				}
				else if (addressPosition == "darkred")
				{
					output = new PdfRgbColor(139, 0, 0);
				}
				else if (addressPosition == "darksalmon")
				{
					output = new PdfRgbColor(233, 150, 122);
				}
				else if (addressPosition == "darkseagreen")
				{
					output = new PdfRgbColor(143, 188, 143);
				}
				else if (addressPosition == "darkslateblue")
				{
					output = new PdfRgbColor(72, 61, 139);
				}
				else if (addressPosition == "darkslategray")
				{
					output = new PdfRgbColor(47, 79, 79);
				}
				else if (addressPosition == "darkslategrey")
				{
					output = new PdfRgbColor(47, 79, 79);
				}
				else if (addressPosition == "darkturquoise")
				{
					output = new PdfRgbColor(0, 206, 209);
				}
				else if (addressPosition == "darkviolet")
				{
					output = new PdfRgbColor(148, 0, 211);
				}
				else if (addressPosition == "deeppink")
				{
					output = new PdfRgbColor(255, 20, 147);
				}
				else if (addressPosition == "deepskyblue")
				{
					output = new PdfRgbColor(0, 191, 255);
				}
				else if (addressPosition == "dimgray")
				{
					output = new PdfRgbColor(105, 105, 105);
				}
				else if (addressPosition == "dimgrey")
				{
					output = new PdfRgbColor(105, 105, 105);
				}
				else if (addressPosition == "dodgerblue")
				{
					output = new PdfRgbColor(30, 144, 255);
				}
				else if (addressPosition == "firebrick")
				{
					output = new PdfRgbColor(178, 34, 34);
				}
				else if (addressPosition == "floralwhite")
				{
					output = new PdfRgbColor(255, 250, 240);
				}
				else if (addressPosition == "forestgreen")
				{
					output = new PdfRgbColor(34, 139, 34);
				}
				else if (addressPosition == "fuchsia")
				{
					output = new PdfRgbColor(255, 0, 255);
				}
				else if (addressPosition == "gainsboro")
				{
					output = new PdfRgbColor(220, 220, 220);
				}
				else if (addressPosition == "ghostwhite")
				{
					output = new PdfRgbColor(248, 248, 255);
				}
				else if (addressPosition == "gold")
				{
					output = new PdfRgbColor(255, 215, 0);
				}
				else if (addressPosition == "goldenrod")
				{
					output = new PdfRgbColor(218, 165, 32);
				}
				else if (addressPosition == "gray")
				{
					output = new PdfRgbColor(128, 128, 128);
				}
				else if (addressPosition == "green")
				{
					output = new PdfRgbColor(0, 128, 0);
				}
				else if (addressPosition == "greenyellow")
				{
					output = new PdfRgbColor(173, 255, 47);
				}
				else if (addressPosition == "grey")
				{
					output = new PdfRgbColor(128, 128, 128);
				}
				else if (addressPosition == "honeydew")
				{
					output = new PdfRgbColor(240, 255, 240);
				}
				else if (addressPosition == "hotpink")
				{
					output = new PdfRgbColor(255, 105, 180);
				}
				else if (addressPosition == "indianred")
				{
					output = new PdfRgbColor(205, 92, 92);
				}
				else if (addressPosition == "indigo")
				{
					output = new PdfRgbColor(75, 0, 130);
				}
				else if (addressPosition == "ivory")
				{
					output = new PdfRgbColor(255, 255, 240);
				}
				else if (addressPosition == "khaki")
				{
					output = new PdfRgbColor(240, 230, 140);
				}
				else if (addressPosition == "lavender")
				{
					output = new PdfRgbColor(230, 230, 250);
				}
				else if (addressPosition == "lavenderblush")
				{
					output = new PdfRgbColor(255, 240, 245);
				}
				else if (addressPosition == "lawngreen")
				{
					output = new PdfRgbColor(124, 252, 0);
				}
				else if (addressPosition == "lemonchiffon")
				{
					output = new PdfRgbColor(255, 250, 205);
				}
				else if (addressPosition == "lightblue")
				{
					output = new PdfRgbColor(173, 216, 230);
				}
				else if (addressPosition == "lightcoral")
				{
					output = new PdfRgbColor(240, 128, 128);
				}
				else if (addressPosition == "lightcyan")
				{
					output = new PdfRgbColor(224, 255, 255);
				}
				else if (addressPosition == "lightgoldenrodyellow")
				{
					output = new PdfRgbColor(250, 250, 210);
				}
				else if (addressPosition == "lightgray")
				{
					output = new PdfRgbColor(211, 211, 211);
				}
				else if (addressPosition == "lightgreen")
				{
					output = new PdfRgbColor(144, 238, 144);
				}
				else if (addressPosition == "lightgrey")
				{
					output = new PdfRgbColor(211, 211, 211);
				}
				else if (addressPosition == "lightpink")
				{
					output = new PdfRgbColor(255, 182, 193);
				}
				else if (addressPosition == "lightsalmon")
				{
					output = new PdfRgbColor(255, 160, 122);
				}
				else if (addressPosition == "lightseagreen")
				{
					output = new PdfRgbColor(32, 178, 170);
				}
				else if (addressPosition == "lightskyblue")
				{
					output = new PdfRgbColor(135, 206, 250);
				}
				else if (addressPosition == "lightslategray")
				{
					output = new PdfRgbColor(119, 136, 153);
				}
				else if (addressPosition == "lightslategrey")
				{
					output = new PdfRgbColor(119, 136, 153);
				}
				else if (addressPosition == "lightsteelblue")
				{
					output = new PdfRgbColor(176, 196, 222);
				}
				else if (addressPosition == "lightyellow")
				{
					output = new PdfRgbColor(255, 255, 224);
				}
				else if (addressPosition == "lime")
				{
					output = new PdfRgbColor(0, 255, 0);
				}
				else if (addressPosition == "limegreen")
				{
					output = new PdfRgbColor(50, 205, 50);
				}
				else if (addressPosition == "linen")
				{
					output = new PdfRgbColor(250, 240, 230);
				}
				else if (addressPosition == "magenta")
				{
					output = new PdfRgbColor(255, 0, 255);
				}
				else if (addressPosition == "maroon")
				{
					output = new PdfRgbColor(128, 0, 0);
				}
				else if (addressPosition == "mediumaquamarine")
				{
					output = new PdfRgbColor(102, 205, 170);
				}
				else if (addressPosition == "mediumblue")
				{
					output = new PdfRgbColor(0, 0, 205);
				}
				else if (addressPosition == "mediumorchid")
				{
					output = new PdfRgbColor(186, 85, 211);
				}
				else if (addressPosition == "mediumpurple")
				{
					output = new PdfRgbColor(147, 112, 219);
				}
				else if (addressPosition == "mediumseagreen")
				{
					output = new PdfRgbColor(60, 179, 113);
				}
				else if (addressPosition == "mediumslateblue")
				{
					output = new PdfRgbColor(123, 104, 238);
				}
				else if (addressPosition == "mediumspringgreen")
				{
					output = new PdfRgbColor(0, 250, 154);
				}
				else if (addressPosition == "mediumturquoise")
				{
					output = new PdfRgbColor(72, 209, 204);
				}
				else if (addressPosition == "mediumvioletred")
				{
					output = new PdfRgbColor(199, 21, 133);
				}
				else if (addressPosition == "midnightblue")
				{
					output = new PdfRgbColor(25, 25, 112);
				}
				else if (addressPosition == "mintcream")
				{
					output = new PdfRgbColor(245, 255, 250);
				}
				else if (addressPosition == "mistyrose")
				{
					output = new PdfRgbColor(255, 228, 225);
				}
				else if (addressPosition == "moccasin")
				{
					output = new PdfRgbColor(255, 228, 181);
				}
				else if (addressPosition == "navajowhite")
				{
					output = new PdfRgbColor(255, 222, 173);
				}
				else if (addressPosition == "navy")
				{
					output = new PdfRgbColor(0, 0, 128);
				}
				else if (addressPosition == "oldlace")
				{
					output = new PdfRgbColor(253, 245, 230);
				}
				else if (addressPosition == "olive")
				{
					output = new PdfRgbColor(128, 128, 0);
				}
				else if (addressPosition == "olivedrab")
				{
					output = new PdfRgbColor(107, 142, 35);
				}
				else if (addressPosition == "orange")
				{
					output = new PdfRgbColor(255, 165, 0);
				}
				else if (addressPosition == "orangered")
				{
					output = new PdfRgbColor(255, 69, 0);
				}
				else if (addressPosition == "orchid")
				{
					output = new PdfRgbColor(218, 112, 214);
				}
				else if (addressPosition == "palegoldenrod")
				{
					output = new PdfRgbColor(238, 232, 170);
				}
				else if (addressPosition == "palegreen")
				{
					output = new PdfRgbColor(152, 251, 152);
				}
				else if (addressPosition == "paleturquoise")
				{
					output = new PdfRgbColor(175, 238, 238);
				}
				else if (addressPosition == "palevioletred")
				{
					output = new PdfRgbColor(219, 112, 147);
				}
				else if (addressPosition == "papayawhip")
				{
					output = new PdfRgbColor(255, 239, 213);
				}
				else if (addressPosition == "peachpuff")
				{
					output = new PdfRgbColor(255, 218, 185);
				}
				else if (addressPosition == "peru")
				{
					output = new PdfRgbColor(205, 133, 63);
				}
				else if (addressPosition == "pink")
				{
					output = new PdfRgbColor(255, 192, 203);
				}
				else if (addressPosition == "plum")
				{
					output = new PdfRgbColor(221, 160, 221);
				}
				else if (addressPosition == "powderblue")
				{
					output = new PdfRgbColor(176, 224, 230);
				}
				else if (addressPosition == "purple")
				{
					output = new PdfRgbColor(128, 0, 128);
				}
				else if (addressPosition == "red")
				{
					output = new PdfRgbColor(255, 0, 0);
				}
				else if (addressPosition == "rosybrown")
				{
					output = new PdfRgbColor(188, 143, 143);
				}
				else if (addressPosition == "royalblue")
				{
					output = new PdfRgbColor(65, 105, 225);
				}
				else if (addressPosition == "saddlebrown")
				{
					output = new PdfRgbColor(139, 69, 19);
				}
				else if (addressPosition == "salmon")
				{
					output = new PdfRgbColor(250, 128, 114);
				}
				else if (addressPosition == "sandybrown")
				{
					output = new PdfRgbColor(244, 164, 96);
				}
				else if (addressPosition == "seagreen")
				{
					output = new PdfRgbColor(46, 139, 87);
				}
				else if (addressPosition == "seashell")
				{
					output = new PdfRgbColor(255, 245, 238);
				}
				else if (addressPosition == "sienna")
				{
					output = new PdfRgbColor(160, 82, 45);
				}
				else if (addressPosition == "silver")
				{
					output = new PdfRgbColor(192, 192, 192);
				}
				else if (addressPosition == "skyblue")
				{
					output = new PdfRgbColor(135, 206, 235);
				}
				else if (addressPosition == "slateblue")
				{
					output = new PdfRgbColor(106, 90, 205);
				}
				else if (addressPosition == "slategray")
				{
					output = new PdfRgbColor(112, 128, 144);
				}
				else if (addressPosition == "slategrey")
				{
					output = new PdfRgbColor(112, 128, 144);
				}
				else if (addressPosition == "snow")
				{
					output = new PdfRgbColor(255, 250, 250);
				}
				else if (addressPosition == "springgreen")
				{
					output = new PdfRgbColor(0, 255, 127);
				}
				else if (addressPosition == "steelblue")
				{
					output = new PdfRgbColor(70, 130, 180);
				}
				else if (addressPosition == "tan")
				{
					output = new PdfRgbColor(210, 180, 140);
				}
				else if (addressPosition == "teal")
				{
					output = new PdfRgbColor(0, 128, 128);
				}
				else if (addressPosition == "thistle")
				{
					output = new PdfRgbColor(216, 191, 216);
				}
				else if (addressPosition == "tomato")
				{
					output = new PdfRgbColor(255, 99, 71);
				}
				else if (addressPosition == "turquoise")
				{
					output = new PdfRgbColor(64, 224, 208);
				}
				else if (addressPosition == "violet")
				{
					output = new PdfRgbColor(238, 130, 238);
				}
				else if (addressPosition == "wheat")
				{
					output = new PdfRgbColor(245, 222, 179);
				}
				else if (addressPosition == "white")
				{
					output = new PdfRgbColor(255, 255, 255);
				}
				else if (addressPosition == "whitesmoke")
				{
					output = new PdfRgbColor(245, 245, 245);
				}
				else if (addressPosition == "yellow")
				{
					output = new PdfRgbColor(255, 255, 0);
				}
				else if (addressPosition == "yellowgreen")
				{
					output = new PdfRgbColor(154, 205, 50);
				}
			}

			return output;
		}

		/// <summary>
		///     Извлекает атрибут стиля во внутренний список.
		/// </summary>
		internal static Dictionary<string, string> CleanDrive(string addressPosition)
		{
			// Parses a style attribute of the form "name: value; name: value" into a dictionary.
			// Example: "fill:red; stroke : blue;" gives fill→red and stroke→blue; the empty piece
			// after the last semicolon is skipped because its key is empty.
			var resolve = new Dictionary<string, string>();
			var list = addressPosition.Split(new[] { ';' });
			var zKey = "";
			for (var i = 0; i < list.Length; i++)
			{
				var zData = list[i].Split(new[] { ':' });
				zKey = zData[0].Trim();
				if (zKey != "")
				{
					// A repeated property replaces the earlier one, so the last declaration wins.
					// Only the text between the first and second colon becomes the value.
					resolve[zKey] = zData[1].Trim();
				}
			}

			return resolve;
		}

		internal static PdfMatrix ResolveOptions(XmlNode addressPosition, XmlName activeWrapper)
		{
			// Parses an SVG transform list into one matrix. The result is null when the attribute
			// is absent; otherwise it is a new PdfMatrix to which each recognised function is
			// applied in the order written. Unknown function names are skipped.
			var output = null as PdfMatrix;
			var raw = null as string;
			if (addressPosition.Attributes.TryGetValue(activeWrapper, out raw))
			{
				output = new PdfMatrix();
				// Splitting on both parentheses alternates names and argument lists:
				// "translate(10,20) scale(2)" gives "translate", "10,20", " scale", "2". Even
				// indexes are names and odd indexes are their arguments.
				var remains = raw.Split(new[] { '(', ')' }, StringSplitOptions.RemoveEmptyEntries);
				// The bound i < Length - 1 ignores a trailing name that has no argument list.
				for (var i = 0; i < remains.Length - 1; i += 2)
				{
					var key = remains[i].Trim();
					switch (key)
					{
						case "translate":
						{
							// Arguments may be separated by spaces, commas or both; empty pieces
							// are dropped.
							var data = remains[i + 1].Trim().Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
							var x = 0d;
							var t = double.TryParse(data[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x);
							var y = 0d;
							// A single value translates along x only; y stays 0.
							if (data.Length > 1)
							{
								t = double.TryParse(data[1], NumberStyles.Float, CultureInfo.InvariantCulture, out y);
							}

							output.Translate(x, y);
						}
							break;
						case "rotate":
						{
							var data = remains[i + 1].Trim().Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
							var angle = 0d;
							var t = double.TryParse(data[0].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out angle);
							var rcx = 0d;
							var rcy = 0d;
							// The rotation center is used only when both center coordinates follow
							// the angle; otherwise the rotation is about the origin.
							if (data.Length > 2)
							{
								double.TryParse(data[1], NumberStyles.Float, CultureInfo.InvariantCulture, out rcx);
								double.TryParse(data[2], NumberStyles.Float, CultureInfo.InvariantCulture, out rcy);
							}

							// Rotation about (rcx, rcy) is built as translate to the center,
							// rotate, then translate back; with a zero center both translations
							// have no effect.
							output.Translate(rcx, rcy);
							output.Rotate(angle);
							output.Translate(-rcx, -rcy);
						}
							break;
						case "scale":
						{
							var data = remains[i + 1].Trim().Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
							var x = 0d;
							double.TryParse(data[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x);
							// A single scale factor applies to both axes: "scale(2)" scales x and
							// y by 2.
							var y = x;
							if (data.Length > 1)
							{
								var t = double.TryParse(data[1], NumberStyles.Float, CultureInfo.InvariantCulture, out y);
							}

							output.Scale(x, y);
						}
							break;
						case "matrix":
						{
							// matrix(a b c d e f) is read as six values in SVG order, passed to
							// PdfMatrix in that order, and combined with the matrix built so far.
							var data = remains[i + 1].Trim().Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
							var m11 = 0d;
							var t = double.TryParse(data[0], NumberStyles.Float, CultureInfo.InvariantCulture, out m11);
							var m12 = 0d;
							t = double.TryParse(data[1], NumberStyles.Float, CultureInfo.InvariantCulture, out m12);
							var m21 = 0d;
							t = double.TryParse(data[2], NumberStyles.Float, CultureInfo.InvariantCulture, out m21);
							var m22 = 0d;
							t = double.TryParse(data[3], NumberStyles.Float, CultureInfo.InvariantCulture, out m22);
							var dx = 0d;
							t = double.TryParse(data[4], NumberStyles.Float, CultureInfo.InvariantCulture, out dx);
							var dy = 0d;
							double.TryParse(data[5], NumberStyles.Float, CultureInfo.InvariantCulture, out dy);
							output.Multiply(new PdfMatrix(m11, m12, m21, m22, dx, dy));
						}
							break;
					}
				}
			}

			return output;
		}

		/// <summary>
		/// Resolves a presentation property by climbing from the node to the root. At each level it
		/// merges inline style, the CSS rule for the node's class, the CSS rule for its element
		/// name and the plain attribute. The climb stops at the first level that yields the
		/// property; an empty string means it was found nowhere.
		/// </summary>
		internal static string ConnectProcess(XmlNode addressPosition, XmlName activeWrapper)
		{
			var output = "";
			var source = new Dictionary<string, string>();
			var classAttr = new XmlName("class");
			var parent = addressPosition;
			while (parent != null)
			{
				// Inline style and CSS entries are added only when the key is not already present.
				// Because of this, a nearer node's style wins over its ancestors. The attribute is
				// read after them, so it is used only when they give no value at the same level.
				var inline = parent.Style;
				// A null Style means the node has no inline declarations, and this source is
				// skipped.
				if (inline != null)
				{
					foreach (var pair in inline)
					{
						if (!source.ContainsKey(pair.Key))
						{
							source[pair.Key] = pair.Value;
						}
					}
				}

				// CSS rules come from the node's document and are keyed by selector text, such as
				// ".cls" or an element name.
				if (parent.Document.Css != null)
				{
					var classAttribute = null as string;
					if (parent.Attributes.TryGetValue(classAttr, out classAttribute))
					{
						// The whole class attribute is used as one selector, so class="a b" looks
						// up ".a b" and does not match a rule for ".a".
						if (parent.Document.Css.ContainsKey("." + classAttribute))
						{
							foreach (var pair in parent.Document.Css["." + classAttribute])
							{
								if (!source.ContainsKey(pair.Key))
								{
									source[pair.Key] = pair.Value;
								}
							}
						}
					}

					// Element-name rules are keyed by the bare name, e.g. "path". They are merged
					// after class rules, so at the same level a class rule wins over them.
					if (parent.Document.Css.ContainsKey(parent.Name.Value))
					{
						foreach (var pair in parent.Document.Css[parent.Name.Value])
						{
							if (!source.ContainsKey(pair.Key))
							{
								source[pair.Key] = pair.Value;
							}
						}
					}
				}

				// output receives the attribute value only if nothing else supplied the property;
				// the lookup below overwrites it in any case.
				if (!source.ContainsKey(activeWrapper.Value) && parent.Attributes.TryGetValue(activeWrapper, out output))
				{
					source[activeWrapper.Value] = output;
				}

				// Once this level or a nearer one supplied the property, the climb ends with that
				// value.
				if (source.TryGetValue(activeWrapper.Value, out output))
				{
					break;
				}

				parent = parent.ParentNode;
			}

			// A failed TryGetValue on the last level leaves output null, so it becomes an empty
			// string; callers use Length and StartsWith on the result without null checks.
			if (output == null)
			{
				output = "";
			}

			return output;
		}

		/// <summary>
		///     Метод описывает преобразование дуги в последовательность кубических кривых Безье
		/// </summary>
		internal static double[] OrderTemplate(PdfPoint addressPosition, PdfPoint activeWrapper, double activeSyncObject, double previousValues, double handlerLength,
			bool outputCache, bool nextColor)
		{
			// Converts an SVG elliptical arc from endpoint form to center form. The inputs are the
			// start and end points, the radii, the x-axis rotation in degrees, and two flags
			// acting as the large-arc flag (outputCache) and the sweep flag (nextColor). The
			// result holds the radii, possibly enlarged, the center, and the start and sweep
			// angles in degrees.
			var parA = new double[6];

			var x1 = addressPosition.X;
			var y1 = addressPosition.Y;
			var x2 = activeWrapper.X;
			var y2 = activeWrapper.Y;

			// Half the chord vector. Rotating it by -phi below gives the start point (x1B, y1B) in
			// the ellipse's own axes, measured from the chord midpoint.
			var dx2 = (x1 - x2) / 2;
			var dy2 = (y1 - y2) / 2;

			var fA = handlerLength * PI / 180;
			var cosFA = Cos(fA);
			var sinFA = Sin(fA);

			var x1B = cosFA * dx2 + sinFA * dy2;
			var y1B = -sinFA * dx2 + cosFA * dy2;

			// Negative radii are taken by magnitude, as SVG allows.
			activeSyncObject = Abs(activeSyncObject);
			previousValues = Abs(previousValues);

			var r1ABS = activeSyncObject * activeSyncObject;
			var r2ABS = previousValues * previousValues;

			var x1BABS = x1B * x1B;
			var y1BABS = y1B * y1B;

			//поправка на дидацию. 
			var L = x1BABS / r1ABS + y1BABS / r2ABS;
			// L > 1 means the radii are too small to span from start to end, so both are scaled by
			// sqrt(L) until the ellipse just fits. Example: from (0,0) to (2,0) with radii 0.5, L
			// = 4, and both radii become 1.
			if (L > 1)
			{
				activeSyncObject = Sqrt(L) * activeSyncObject;
				previousValues = Sqrt(L) * previousValues;
				r1ABS = activeSyncObject * activeSyncObject;
				r2ABS = previousValues * previousValues;
			}

			// The sign picks which of the two possible centers is used: equal flags take the
			// negative root, different flags the positive one.
			var z = outputCache == nextColor ? -1 : 1;

			var lower = (r1ABS * r2ABS - r1ABS * y1BABS - r2ABS * x1BABS) / (r1ABS * y1BABS + r2ABS * x1BABS);
			// Rounding can push the numerator slightly below 0, for instance after the radii were
			// scaled so the arc just fits. Clamping to 0 keeps Sqrt from returning NaN and puts
			// the center at the chord midpoint.
			if (lower < 0)
			{
				lower = 0;
			}

			var fB = z * Sqrt(lower);
			// Center offset in the rotated frame; with lower = 0 it is (0, 0).
			var cARX = fB * (activeSyncObject * y1B / previousValues);
			var cARY = fB * -(previousValues * x1B / activeSyncObject);
			//конец рассчетов параметров X1,Y1.
			var centerX = (x1 + x2) / 2;
			var centerY = (y1 + y2) / 2;
			//вычисленные координаты центра эллипса. 
			var cX = centerX + (cosFA * cARX - sinFA * cARY);
			var cY = centerY + (sinFA * cARX + cosFA * cARY);
			//конечные точки осей эллипса.
			var x1D = (x1B - cARX) / activeSyncObject;
			var y1D = (y1B - cARY) / previousValues;
			var x2D = (-x1B - cARX) / activeSyncObject;
			var y2D = (-y1B - cARY) / previousValues;
			//начальный угол.
			var length1 = Sqrt(x1D * x1D + y1D * y1D);
			var cosUA = x1D / length1;
			//угловой сдвиг.
			var phiArc = (y1D < 0 ? -1 : 1) * Acos(cosUA);
			phiArc = phiArc * 180 / PI;
			//конечный угол.
			var length2 = Sqrt((x1D * x1D + y1D * y1D) * (x2D * x2D + y2D * y2D));
			var cosW = (x1D * x2D + y1D * y2D) / length2;
			// Sweep angle between the start and end vectors, with its sign from their cross
			// product; the example gives +180, since the cross product is 0.
			var thetaArc = (x1D * y2D - y1D * x2D < 0 ? -1 : 1) * Acos(cosW);
			thetaArc = thetaArc * 180 / PI;
			// The sweep direction is forced to match the sweep flag. With the flag false, a
			// positive sweep becomes negative by subtracting 360; with it true, a negative sweep
			// becomes positive. In the example a false flag gives -180 and a true flag keeps 180.
			if (nextColor == false && thetaArc > 0)
			{
				thetaArc -= 360;
			}
			else if (nextColor && thetaArc < 0)
			{
				thetaArc += 360;
			}

			// The C# % operator keeps the sign of the left operand, so both angles stay within
			// (-360, 360) with their direction intact.
			thetaArc %= 360;
			phiArc %= 360;

			// Result layout: both radii after any scaling, the center x and y, the start angle,
			// then the sweep angle.
			parA[0] = activeSyncObject;
			parA[1] = previousValues;
			parA[2] = cX;
			parA[3] = cY;
			parA[4] = phiArc;
			parA[5] = thetaArc;

			return parA;
		}
	}
}

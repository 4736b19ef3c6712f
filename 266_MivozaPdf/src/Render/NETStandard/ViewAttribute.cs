/*
 * Turns parsed PDF content-stream operators into drawing callbacks for one page or form.
 * HandleOperator keeps a stack of rendering graphics states and builds the current path from the
 * path operators. On each painting, image, shading, text or XObject operator it invokes the
 * matching delegate field with the path or image and the top state. Clip paths set by W or W* wait
 * until the next painting operator, and clip levels are unwound through onClipRestored on Q and at
 * end of parsing. Fonts are loaded on Tf and cached per instance and across instances; errors go
 * to the shared list and may throw, depending on RenderingErrorHandling.
 */
using GraphicShading = Mivoza.Pdf.Rendering.Core.GraphicShading;
using PdfFontSubstitution = Mivoza.Pdf.Render.NetStandard.PdfFontSubstitution;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Exceptions;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.Operators;
using Mivoza.Pdf.Graphics.Text;
using Mivoza.Pdf.Imaging;
using Mivoza.Pdf.Rendering;
using Mivoza.Pdf.Rendering.Core;
using Mivoza.Pdf.Rendering.Core.Fonts;
using Mivoza.Pdf.Rendering.RenderingSurfaces;
using System;
using System.Collections.Generic;

namespace Mivoza.Pdf.Render.NETStandard
{
	internal partial class ViewAttribute : PdfContentParser
	{
		/// <summary>
		/// Page index written into every PdfRenderingError this instance records.
		/// </summary>
		private int pageIndex;

		/// <summary>
		/// Error list supplied by the caller; this class only appends to it, so several instances
		/// can report into one list.
		/// </summary>
		private List<PdfRenderingError> renderingErrors;

		/// <summary>
		/// GUID string generated per instance by each constructor.
		/// </summary>
		private string instanceId;

		/// <summary>
		/// Scratch buffer of 64 doubles reused by ShowGlyph for horizontal and vertical metrics.
		/// Index 2 is read as the advance and indexes 3 and 4 as the vertical origin, so each call
		/// overwrites what the previous glyph left.
		/// </summary>
		private double[] glyphMetrics;

		/// <summary>
		/// Path under construction. Path operators append items and painting operators hand it to a
		/// callback and then replace it through ResetPath.
		/// </summary>
		private GraphicPath currentPath;

		/// <summary>
		/// Path marked by W or W*. It stays pending until the next painting or n operator applies
		/// it through onClipPath, and Q discards it.
		/// </summary>
		private GraphicPath pendingClipPath;

		/// <summary>
		/// Fill rule to use with pendingClipPath: Winding for W, Alternate for W*.
		/// </summary>
		private PdfFillMode pendingClipFillMode;

		/// <summary>
		/// Clip depth the parser starts at. HandleEndParsing only restores clip levels above it, so
		/// clips owned by an enclosing caller stay in place.
		/// </summary>
		private int initialClipDepth;

		/// <summary>
		/// Running count of BT operators. Each BT stores the new value in the state's
		/// ToggleFunction, and the state-taking constructor seeds it from there so numbering
		/// carries into nested content.
		/// </summary>
		private int textObjectCount;

		/// <summary>
		/// Decoder settings passed to PdfImageDecoder for Do and inline images. Its
		/// DecodeForNextGenEngine flag also changes which image callback a masked XObject image
		/// reaches.
		/// </summary>
		protected PdfImageDecoderContext imageContext;

		/// <summary>
		/// Chooses whether errors throw, are recorded, or both. Both constructors default it to
		/// IgnorePageContentErrors.
		/// </summary>
		private PdfRenderingErrorHandling errorHandling;

		/// <summary>
		/// Substitution settings passed to DockingPaneLoader when a font is loaded.
		/// </summary>
		internal PdfFontSubstitution fontSubstitution;

		/// <summary>
		/// The delegate fields from here on are output callbacks that HandleOperator and its
		/// helpers invoke directly without null checks, so each one that the operators on the page
		/// use must be assigned before parsing.
		/// </summary>
		internal DatabaseDesigner onStrokePath;

		internal DomainLayout onPaint;

		internal NetworkStream onFillStrokePath;

		internal AssistantAttribute onClipPath;

		internal IconOptions onClipRestored;

		internal RegistryService onGraphicsStateSaved;

		internal OutlineInvoker onGraphicsStateRestored;

		internal NetworkFactory onShading;

		internal AssistantLayout onSoftMask;

		internal ViewDictionary onStateChanged;

		internal PathEditor onImage;

		internal PathEditor onImageMask;

		internal PathEditor onInlineImage;

		internal DatabaseStack onFormXObject;

		internal ConditionSerializer onPattern;

		internal ConnectionSerializer onText;

		/// <summary>
		/// Fonts loaded by this instance, keyed by "F:" plus the resource name, such as "F:/F1".
		/// </summary>
		private Dictionary<string, object> fontCache;

		/// <summary>
		/// Fonts keyed by the font dictionary's original object number. The dictionary comes from
		/// the caller, so instances that share it reuse fonts loaded by each other.
		/// </summary>
		private Dictionary<long, object> sharedFontCache;

		/// <summary>
		/// Builds a parser for top-level content. The base parser's initial state is popped and
		/// replaced with a fresh PdfRenderingGraphicsState, because every handler casts the top
		/// state to that type.
		/// </summary>
		internal ViewAttribute(Dictionary<long, object> sharedFontCache, int pageIndex, List<PdfRenderingError> renderingErrors) : base((PdfContentStreamContainer)null)
		{
			// A new GUID per instance.
			instanceId = Guid.NewGuid().ToString();
			// Swaps the base class's initial state for a rendering state; the stack must hold
			// exactly one state afterwards.
			graphicsState.Pop();
			graphicsState.Push(new PdfRenderingGraphicsState());
			ResetPath();
			fontCache = new Dictionary<string, object>();
			this.sharedFontCache = sharedFontCache;
			// Sized well beyond the five metric values that ShowGlyph reads.
			glyphMetrics = new double[64];
			initialClipDepth = 0;
			textObjectCount = 0;
			errorHandling = PdfRenderingErrorHandling.IgnorePageContentErrors;
			this.pageIndex = pageIndex;
			this.renderingErrors = renderingErrors;
		}

		/// <summary>
		/// Builds a parser that continues from an existing state, as for nested content. The top
		/// state is a copy of state, so changes made here don't reach the caller's object.
		/// </summary>
		internal ViewAttribute(PdfRenderingGraphicsState state, Dictionary<long, object> sharedFontCache, int pageIndex, List<PdfRenderingError> renderingErrors) : base((PdfContentStreamContainer)null, state)
		{
			instanceId = Guid.NewGuid().ToString();
			graphicsState.Pop();
			graphicsState.Push(new PdfRenderingGraphicsState(state));
			ResetPath();
			fontCache = new Dictionary<string, object>();
			this.sharedFontCache = sharedFontCache;
			glyphMetrics = new double[64];
			// Starting from the caller's clip depth means HandleEndParsing only unwinds clips
			// added inside this content.
			initialClipDepth = state.ClipDepth;
			// Continues the caller's BT numbering instead of restarting at zero.
			textObjectCount = state.ToggleFunction;
			errorHandling = PdfRenderingErrorHandling.IgnorePageContentErrors;
			this.pageIndex = pageIndex;
			this.renderingErrors = renderingErrors;
		}

		internal int InitialClipDepth
		{
			get
			{
				return initialClipDepth;
			}
			set
			{
				initialClipDepth = value;
			}
		}

		internal int TextObjectCount
		{
			get
			{
				return textObjectCount;
			}
			set
			{
				textObjectCount = value;
			}
		}

		internal PdfImageDecoderContext ImageContext
		{
			get
			{
				return imageContext;
			}
			set
			{
				imageContext = value;
			}
		}

		internal PdfRenderingErrorHandling RenderingErrorHandling
		{
			get
			{
				return errorHandling;
			}
			set
			{
				errorHandling = value;
			}
		}

		/// <summary>
		/// Replaces the current path with one holding a single move item (command 1) at 0,0. The m
		/// and re handlers overwrite that placeholder's point instead of adding a second move, and
		/// W and W* test for it to skip clipping on an empty path.
		/// </summary>
		private void ResetPath()
		{
			GraphicPathItem item = new GraphicPathItem();
			item.ItemCommand = 1;
			item.Points = new double[2];
			currentPath = new GraphicPath(item);
		}

		/// <summary>
		/// Dispatches one operator. Numeric operands are read from index 1 of doubleOperands onward
		/// and names, arrays and strings from objectOperands. Most cases act on the top of
		/// graphicsState, so the order of q, Q and setting operators in the stream decides which
		/// state each change lands in.
		/// </summary>
		public override void HandleOperator(PdfContentStreamOperatorType op, double[] doubleOperands, List<PdfCosObject> objectOperands)
		{
			// Operand check done by the base class. ThrowException modes throw before recording,
			// IgnorePageContentErrors and IgnoreAllErrors record then throw, and the remaining
			// modes record and skip the operator.
			if (!base.IsValidOperator(op, doubleOperands, objectOperands))
			{
				string message = string.Format("Invalid page content. Incorrect operator definition. Op: {0}; Double operands: {1}; Object operands: {2}", op, doubleOperands[0], objectOperands.Count);
				if (errorHandling == PdfRenderingErrorHandling.ThrowException || errorHandling == PdfRenderingErrorHandling.ThrowExceptionForAnyErrors)
				{
					throw new PdfInvalidPageContentException(message);
				}
				PdfRenderingError error = new PdfRenderingError(pageIndex, PdfRenderingErrorType.InvalidPageContentOperator, message);
				renderingErrors.Add(error);
				if (errorHandling == PdfRenderingErrorHandling.IgnorePageContentErrors || errorHandling == PdfRenderingErrorHandling.IgnoreAllErrors)
				{
					throw new PdfInvalidPageContentException(error.Message);
				}
				return;
			}
			switch (op)
			{
			// Save: pushes a copy of the top state so later changes can be undone by Q, then
			// reports the new top.
			case PdfContentStreamOperatorType.q:
			case PdfContentStreamOperatorType.qq:
			{
				PdfGraphicsState current = graphicsState.Peek();
				graphicsState.Push(new PdfRenderingGraphicsState(current as PdfRenderingGraphicsState));
				onGraphicsStateSaved.Invoke(graphicsState.Peek() as PdfRenderingGraphicsState);
				break;
			}
			// Restore: drops any pending clip, pops a state and calls onClipRestored once for each
			// clip level the popped state had above the one now on top. For example, with
			// ClipDepth 3 above a state at 1, it makes two calls. The bottom state is never
			// popped; an extra Q is an error.
			case PdfContentStreamOperatorType.Q:
			{
				pendingClipPath = null;
				if (graphicsState.Count > 1)
				{
					PdfGraphicsState state = graphicsState.Peek();
					int clipDepth = state.ClipDepth;
					graphicsState.Pop();
					state = graphicsState.Peek();
					// Counting down from the popped depth keeps one restore call per clip level
					// added since the matching q.
					while (clipDepth > state.ClipDepth)
					{
						onClipRestored.Invoke();
						clipDepth--;
					}
					onGraphicsStateRestored.Invoke(state as PdfRenderingGraphicsState);
				}
				else
				{
					string message = "Invalid page content. Too many restore graphics state operations";
					if (errorHandling == PdfRenderingErrorHandling.ThrowException || errorHandling == PdfRenderingErrorHandling.ThrowExceptionForAnyErrors)
					{
						throw new PdfInvalidPageContentException(message);
					}
					PdfRenderingError error = new PdfRenderingError(pageIndex, PdfRenderingErrorType.TooManyGraphicsStateRestores, message);
					renderingErrors.Add(error);
					if (errorHandling == PdfRenderingErrorHandling.IgnorePageContentErrors || errorHandling == PdfRenderingErrorHandling.IgnoreAllErrors)
					{
						throw new PdfInvalidPageContentException(error.Message);
					}
				}
				break;
			}
			// Applies a named ExtGState resource to the top state.
			case PdfContentStreamOperatorType.gs:
			{
				PdfCosName name = objectOperands[0] as PdfCosName;
				ApplyExtGState(name, graphicsState.Peek());
				break;
			}
			// CS and cs look up the named stroke or fill colour space through ReplacePane and
			// FindConnection.
			case PdfContentStreamOperatorType.CS:
			{
				PdfCosName name = objectOperands[0] as PdfCosName;
				ReplacePane(name);
				break;
			}
			case PdfContentStreamOperatorType.cs:
			{
				PdfCosName name = objectOperands[0] as PdfCosName;
				FindConnection(name);
				break;
			}
			// Takes as many components as the current stroke colour space declares, copied from
			// operand index 1. For example, DeviceRGB takes three.
			case PdfContentStreamOperatorType.SC:
			{
				PdfGraphicsState state = graphicsState.Peek();
				double[] color = new double[state.StrokeColorSpace.ColorComponentCount];
				Array.Copy(doubleOperands, 1, color, 0, color.Length);
				state.StrokeColor = color;
				break;
			}
			// For a Pattern colour space the first object operand names the pattern resource. A
			// missing pattern, or a pattern type other than 1 or 2, leaves the state unchanged
			// apart from the colour space ID.
			case PdfContentStreamOperatorType.SCN:
			{
				PdfGraphicsState state = graphicsState.Peek();
				if (state.StrokeColorSpace != null)
				{
					if (state.StrokeColorSpace.Type == PdfColorSpaceType.Pattern)
					{
						state.StrokeColorSpaceID = objectOperands[0].ToString();
						PdfCosDictionary pattern = (context as PdfContentStreamContainer).GetPatternResource(objectOperands[0] as PdfCosName);
						if (pattern != null)
						{
							// PatternType 1 is a tiling pattern and PatternType 2 a shading
							// pattern, following the PDF pattern dictionary.
							int patternType = (int)pattern.GetKeyValueAsNumber(PdfNames.PatternType, 0.0);
							if (patternType == 1)
							{
								// PaintType 2 marks an uncolored tiling pattern, which takes its
								// colour from the operands. Four values are copied whatever the
								// colour space, then the pattern is handed to onPattern with true
								// for stroking.
								if ((int)pattern.GetKeyValueAsNumber(PdfNames.PaintType, 1.0) == 2)
								{
									double[] color = new double[4];
									Array.Copy(doubleOperands, 1, color, 0, color.Length);
									state.StrokeColor = color;
								}
								onPattern.Invoke(pattern, state as PdfRenderingGraphicsState, true);
							}
							else if (patternType == 2)
							{
								PdfRenderingGraphicsState renderingState = state as PdfRenderingGraphicsState;
								renderingState.StrokePattern = new GraphicPattern();
								// A shading pattern becomes a GraphicPattern whose shading is
								// built by LoadShading. LoadShading picks the pattern's own Matrix
								// over the current CTM.
								renderingState.StrokePattern.Shading = LoadShading(state, pattern);
							}
						}
					}
					else
					{
						double[] color = new double[state.StrokeColorSpace.ColorComponentCount];
						Array.Copy(doubleOperands, 1, color, 0, color.Length);
						state.StrokeColor = color;
					}
				}
				break;
			}
			// Fill counterpart of SC: component count comes from the fill colour space.
			case PdfContentStreamOperatorType.sc:
			{
				PdfGraphicsState state = graphicsState.Peek();
				double[] color = new double[state.FillColorSpace.ColorComponentCount];
				Array.Copy(doubleOperands, 1, color, 0, color.Length);
				state.FillColor = color;
				break;
			}
			// Fill counterpart of SCN. The only differences are the fill fields and passing false
			// to onPattern.
			case PdfContentStreamOperatorType.scn:
			{
				PdfGraphicsState state = graphicsState.Peek();
				if (state.FillColorSpace != null)
				{
					if (state.FillColorSpace.Type == PdfColorSpaceType.Pattern)
					{
						state.FillColorSpaceID = objectOperands[0].ToString();
						PdfCosDictionary pattern = (context as PdfContentStreamContainer).GetPatternResource(objectOperands[0] as PdfCosName);
						if (pattern != null)
						{
							int patternType = (int)pattern.GetKeyValueAsNumber(PdfNames.PatternType, 0.0);
							if (patternType == 1)
							{
								if ((int)pattern.GetKeyValueAsNumber(PdfNames.PaintType, 1.0) == 2)
								{
									double[] color = new double[4];
									Array.Copy(doubleOperands, 1, color, 0, color.Length);
									state.FillColor = color;
								}
								onPattern.Invoke(pattern, state as PdfRenderingGraphicsState, false);
							}
							else if (patternType == 2)
							{
								PdfRenderingGraphicsState renderingState = state as PdfRenderingGraphicsState;
								renderingState.FillPattern = new GraphicPattern();
								renderingState.FillPattern.Shading = LoadShading(state, pattern);
							}
						}
					}
					else
					{
						double[] color = new double[state.FillColorSpace.ColorComponentCount];
						Array.Copy(doubleOperands, 1, color, 0, color.Length);
						state.FillColor = color;
					}
				}
				break;
			}
			// RG, rg, K, k, G and g first switch the stroke or fill colour space to the device
			// space. That switch sets the component count, so RG copies three values, K four and G
			// one.
			case PdfContentStreamOperatorType.RG:
			{
				ReplacePane(PdfNames.DeviceRGB);
				PdfGraphicsState state = graphicsState.Peek();
				double[] color = new double[state.StrokeColorSpace.ColorComponentCount];
				Array.Copy(doubleOperands, 1, color, 0, color.Length);
				state.StrokeColor = color;
				break;
			}
			case PdfContentStreamOperatorType.rg:
			{
				FindConnection(PdfNames.DeviceRGB);
				PdfGraphicsState state = graphicsState.Peek();
				double[] color = new double[state.FillColorSpace.ColorComponentCount];
				Array.Copy(doubleOperands, 1, color, 0, color.Length);
				state.FillColor = color;
				break;
			}
			case PdfContentStreamOperatorType.K:
			{
				ReplacePane(PdfNames.DeviceCMYK);
				PdfGraphicsState state = graphicsState.Peek();
				double[] color = new double[state.StrokeColorSpace.ColorComponentCount];
				Array.Copy(doubleOperands, 1, color, 0, color.Length);
				state.StrokeColor = color;
				break;
			}
			case PdfContentStreamOperatorType.k:
			{
				FindConnection(PdfNames.DeviceCMYK);
				PdfGraphicsState state = graphicsState.Peek();
				double[] color = new double[state.FillColorSpace.ColorComponentCount];
				Array.Copy(doubleOperands, 1, color, 0, color.Length);
				state.FillColor = color;
				break;
			}
			case PdfContentStreamOperatorType.G:
			{
				ReplacePane(PdfNames.DeviceGray);
				PdfGraphicsState state = graphicsState.Peek();
				double[] color = new double[state.StrokeColorSpace.ColorComponentCount];
				Array.Copy(doubleOperands, 1, color, 0, color.Length);
				state.StrokeColor = color;
				break;
			}
			case PdfContentStreamOperatorType.g:
			{
				FindConnection(PdfNames.DeviceGray);
				PdfGraphicsState state = graphicsState.Peek();
				double[] color = new double[state.FillColorSpace.ColorComponentCount];
				Array.Copy(doubleOperands, 1, color, 0, color.Length);
				state.FillColor = color;
				break;
			}
			// Concatenates the operand matrix onto the top state's CTM; the second argument to
			// Multiply is false here.
			case PdfContentStreamOperatorType.cm:
			{
				PdfMatrix matrix = new PdfMatrix(doubleOperands[1], doubleOperands[2], doubleOperands[3], doubleOperands[4], doubleOperands[5], doubleOperands[6]);
				graphicsState.Peek().CTM.Multiply(matrix, false);
				break;
			}
			// A move right after another move, or after ResetPath, overwrites that move's point
			// rather than leaving an empty subpath.
			case PdfContentStreamOperatorType.m:
			{
				if (currentPath.SortGroup.ItemCommand == 1)
				{
					currentPath.SortGroup.Points = new double[] { doubleOperands[1], doubleOperands[2] };
				}
				else
				{
					GraphicPathItem item = new GraphicPathItem();
					item.ItemCommand = 1;
					item.Points = new double[] { doubleOperands[1], doubleOperands[2] };
					currentPath.OpenMemory(item);
				}
				break;
			}
			// Line item, command 2.
			case PdfContentStreamOperatorType.l:
			{
				GraphicPathItem item = new GraphicPathItem();
				item.ItemCommand = 2;
				item.Points = new double[] { doubleOperands[1], doubleOperands[2] };
				currentPath.OpenMemory(item);
				break;
			}
			// A rectangle becomes a move to x,y, three lines, a close (command 6) and a final move
			// back to x,y. For example, re 10 20 30 40 gives corners (10,20), (40,20), (40,60) and
			// (10,60). The trailing move lets a following m replace it.
			case PdfContentStreamOperatorType.re:
			{
				double x = doubleOperands[1];
				double y = doubleOperands[2];
				double width = doubleOperands[3];
				double height = doubleOperands[4];
				GraphicPathItem item = null;
				if (currentPath.SortGroup.ItemCommand == 1)
				{
					currentPath.SortGroup.Points = new double[] { x, y };
				}
				else
				{
					item = new GraphicPathItem();
					item.ItemCommand = 1;
					item.Points = new double[] { x, y };
					currentPath.OpenMemory(item);
				}
				item = new GraphicPathItem();
				item.ItemCommand = 2;
				item.Points = new double[] { x + width, y };
				currentPath.OpenMemory(item);
				item = new GraphicPathItem();
				item.ItemCommand = 2;
				item.Points = new double[] { x + width, y + height };
				currentPath.OpenMemory(item);
				item = new GraphicPathItem();
				item.ItemCommand = 2;
				item.Points = new double[] { x, y + height };
				currentPath.OpenMemory(item);
				item = new GraphicPathItem();
				item.ItemCommand = 6;
				item.Points = new double[0];
				currentPath.OpenMemory(item);
				item = new GraphicPathItem();
				item.ItemCommand = 1;
				item.Points = new double[] { x, y };
				currentPath.OpenMemory(item);
				break;
			}
			// c, v and y map to commands 3, 4 and 5. c carries three control points; v and y carry
			// two points each.
			case PdfContentStreamOperatorType.c:
			{
				GraphicPathItem item = new GraphicPathItem();
				item.ItemCommand = 3;
				item.Points = new double[] { doubleOperands[1], doubleOperands[2], doubleOperands[3], doubleOperands[4], doubleOperands[5], doubleOperands[6] };
				currentPath.OpenMemory(item);
				break;
			}
			case PdfContentStreamOperatorType.v:
			{
				GraphicPathItem item = new GraphicPathItem();
				item.ItemCommand = 4;
				item.Points = new double[] { doubleOperands[1], doubleOperands[2], doubleOperands[3], doubleOperands[4] };
				currentPath.OpenMemory(item);
				break;
			}
			case PdfContentStreamOperatorType.y:
			{
				GraphicPathItem item = new GraphicPathItem();
				item.ItemCommand = 5;
				item.Points = new double[] { doubleOperands[1], doubleOperands[2], doubleOperands[3], doubleOperands[4] };
				currentPath.OpenMemory(item);
				break;
			}
			// Closes the current subpath with a command 6 item that has no points.
			case PdfContentStreamOperatorType.h:
			{
				GraphicPathItem item = new GraphicPathItem();
				item.ItemCommand = 6;
				item.Points = new double[0];
				currentPath.OpenMemory(item);
				break;
			}
			// n ends the path without painting. A pending clip is still applied and cleared, so W
			// n clips without drawing.
			case PdfContentStreamOperatorType.n:
			{
				if (pendingClipPath != null)
				{
					onClipPath.Invoke(pendingClipPath, (PdfRenderingGraphicsState)graphicsState.Peek(), pendingClipFillMode, false);
					pendingClipPath = null;
				}
				ResetPath();
				break;
			}
			case PdfContentStreamOperatorType.w:
				graphicsState.Peek().LineWidth = doubleOperands[1];
				break;
			// j and J cast the operand to an int and then to the enum, so a fractional operand is
			// truncated, 1.7 becoming 1.
			case PdfContentStreamOperatorType.j:
				graphicsState.Peek().LineJoin = (PdfLineJoin)(int)doubleOperands[1];
				break;
			case PdfContentStreamOperatorType.J:
				graphicsState.Peek().LineCap = (PdfLineCap)(int)doubleOperands[1];
				break;
			// Dash phase comes from the number operand and the dash pattern from the array
			// operand, converted by AssistantToken.SortCommand.
			case PdfContentStreamOperatorType.d:
			{
				PdfGraphicsState state = graphicsState.Peek();
				state.DashPhase = doubleOperands[1];
				state.DashPattern = AssistantToken.SortCommand(objectOperands[0] as PdfCosArray);
				break;
			}
			// Every painting operator follows the same order: paint the current path, then apply
			// any pending clip against the same top state, then reset the path. The clip therefore
			// affects only later drawing.
			case PdfContentStreamOperatorType.S:
			{
				onStrokePath.Invoke(currentPath, (PdfRenderingGraphicsState)graphicsState.Peek(), false);
				if (pendingClipPath != null)
				{
					onClipPath.Invoke(pendingClipPath, (PdfRenderingGraphicsState)graphicsState.Peek(), pendingClipFillMode, false);
					pendingClipPath = null;
				}
				ResetPath();
				break;
			}
			// s closes the subpath before stroking.
			case PdfContentStreamOperatorType.s:
			{
				GraphicPathItem item = new GraphicPathItem();
				item.ItemCommand = 6;
				item.Points = new double[0];
				currentPath.OpenMemory(item);
				onStrokePath.Invoke(currentPath, (PdfRenderingGraphicsState)graphicsState.Peek(), false);
				if (pendingClipPath != null)
				{
					onClipPath.Invoke(pendingClipPath, (PdfRenderingGraphicsState)graphicsState.Peek(), pendingClipFillMode, false);
					pendingClipPath = null;
				}
				ResetPath();
				break;
			}
			// f and F fill with the nonzero winding rule and f* uses Alternate, which is even-odd.
			case PdfContentStreamOperatorType.f:
			case PdfContentStreamOperatorType.F:
			{
				onPaint.Invoke(currentPath, (PdfRenderingGraphicsState)graphicsState.Peek(), PdfFillMode.Winding, false);
				if (pendingClipPath != null)
				{
					onClipPath.Invoke(pendingClipPath, (PdfRenderingGraphicsState)graphicsState.Peek(), pendingClipFillMode, false);
					pendingClipPath = null;
				}
				ResetPath();
				break;
			}
			case PdfContentStreamOperatorType.fStar:
			{
				onPaint.Invoke(currentPath, (PdfRenderingGraphicsState)graphicsState.Peek(), PdfFillMode.Alternate, false);
				if (pendingClipPath != null)
				{
					onClipPath.Invoke(pendingClipPath, (PdfRenderingGraphicsState)graphicsState.Peek(), pendingClipFillMode, false);
					pendingClipPath = null;
				}
				ResetPath();
				break;
			}
			// b and b* close the subpath first, then call onFillStrokePath; B and B* do the same
			// without closing.
			case PdfContentStreamOperatorType.b:
			{
				GraphicPathItem item = new GraphicPathItem();
				item.ItemCommand = 6;
				item.Points = new double[0];
				currentPath.OpenMemory(item);
				onFillStrokePath.Invoke(currentPath, (PdfRenderingGraphicsState)graphicsState.Peek(), PdfFillMode.Winding, false);
				if (pendingClipPath != null)
				{
					onClipPath.Invoke(pendingClipPath, (PdfRenderingGraphicsState)graphicsState.Peek(), pendingClipFillMode, false);
					pendingClipPath = null;
				}
				ResetPath();
				break;
			}
			case PdfContentStreamOperatorType.bStar:
			{
				GraphicPathItem item = new GraphicPathItem();
				item.ItemCommand = 6;
				item.Points = new double[0];
				currentPath.OpenMemory(item);
				onFillStrokePath.Invoke(currentPath, (PdfRenderingGraphicsState)graphicsState.Peek(), PdfFillMode.Alternate, false);
				if (pendingClipPath != null)
				{
					onClipPath.Invoke(pendingClipPath, (PdfRenderingGraphicsState)graphicsState.Peek(), pendingClipFillMode, false);
					pendingClipPath = null;
				}
				ResetPath();
				break;
			}
			case PdfContentStreamOperatorType.B:
			{
				onFillStrokePath.Invoke(currentPath, (PdfRenderingGraphicsState)graphicsState.Peek(), PdfFillMode.Winding, false);
				if (pendingClipPath != null)
				{
					onClipPath.Invoke(pendingClipPath, (PdfRenderingGraphicsState)graphicsState.Peek(), pendingClipFillMode, false);
					pendingClipPath = null;
				}
				ResetPath();
				break;
			}
			case PdfContentStreamOperatorType.BStar:
			{
				onFillStrokePath.Invoke(currentPath, (PdfRenderingGraphicsState)graphicsState.Peek(), PdfFillMode.Alternate, false);
				if (pendingClipPath != null)
				{
					onClipPath.Invoke(pendingClipPath, (PdfRenderingGraphicsState)graphicsState.Peek(), pendingClipFillMode, false);
					pendingClipPath = null;
				}
				ResetPath();
				break;
			}
			// W records the current path as the pending clip unless it is still the lone
			// placeholder move from ResetPath. In that case the method returns at once and no clip
			// is set.
			case PdfContentStreamOperatorType.W:
			{
				if (currentPath.PointCount == 2 && currentPath.Start.ItemCommand == 1)
				{
					return;
				}
				pendingClipPath = currentPath;
				pendingClipFillMode = PdfFillMode.Winding;
				break;
			}
			case PdfContentStreamOperatorType.WStar:
			{
				if (currentPath.PointCount == 2 && currentPath.Start.ItemCommand == 1)
				{
					return;
				}
				pendingClipPath = currentPath;
				pendingClipFillMode = PdfFillMode.Alternate;
				break;
			}
			// Paints a named shading resource directly with the current state; the shading may be
			// null if the resource is missing.
			case PdfContentStreamOperatorType.sh:
			{
				PdfCosName name = objectOperands[0] as PdfCosName;
				GraphicShading shading = LoadShading(graphicsState.Peek(), name);
				onShading.Invoke(shading, (PdfRenderingGraphicsState)graphicsState.Peek());
				break;
			}
			// Draws a named XObject. A missing resource, or one that is not a stream, is recorded
			// as an error and skipped. ThrowExceptionForAnyErrors throws straight away, and
			// IgnoreAllErrors throws after recording.
			case PdfContentStreamOperatorType.Do:
			{
				PdfCosName xObjectName = objectOperands[0] as PdfCosName;
				PdfCosObject xObject = (context as PdfContentStreamContainer).GetXObjectResource(xObjectName);
				if (xObject == null)
				{
					string message = "XObject " + xObjectName.Value + " could not be found";
					switch (errorHandling)
					{
					case PdfRenderingErrorHandling.ThrowExceptionForAnyErrors:
						throw new PdfInvalidDataException(message);
					case PdfRenderingErrorHandling.ThrowException:
					case PdfRenderingErrorHandling.IgnorePageContentErrors:
					case PdfRenderingErrorHandling.IgnoreAllErrors:
					case PdfRenderingErrorHandling.IgnorePageContentErrorsAndContinue:
					case PdfRenderingErrorHandling.IgnoreAllErrorsAndContinue:
					{
						PdfRenderingError error = new PdfRenderingError(pageIndex, PdfRenderingErrorType.MissingObject, message);
						renderingErrors.Add(error);
						if (errorHandling == PdfRenderingErrorHandling.IgnoreAllErrors)
						{
							throw new PdfInvalidDataException(error.Message);
						}
						break;
					}
					}
					return;
				}
				PdfCosStream xObjectStream = xObject as PdfCosStream;
				if (xObjectStream == null)
				{
					string message = "XObject " + xObjectName.Value + " is not a stream object";
					switch (errorHandling)
					{
					case PdfRenderingErrorHandling.ThrowExceptionForAnyErrors:
						throw new PdfInvalidDataException(message);
					case PdfRenderingErrorHandling.ThrowException:
					case PdfRenderingErrorHandling.IgnorePageContentErrors:
					case PdfRenderingErrorHandling.IgnoreAllErrors:
					case PdfRenderingErrorHandling.IgnorePageContentErrorsAndContinue:
					case PdfRenderingErrorHandling.IgnoreAllErrorsAndContinue:
					{
						PdfRenderingError error = new PdfRenderingError(pageIndex, PdfRenderingErrorType.InvalidObjectType, message);
						renderingErrors.Add(error);
						if (errorHandling == PdfRenderingErrorHandling.IgnoreAllErrors)
						{
							throw new PdfInvalidDataException(error.Message);
						}
						break;
					}
					}
					return;
				}
				// Empty or absent stream data is recorded as MissingImageData; after that, the
				// code goes on to read the subtype.
				if (xObjectStream.InternalStream == null || xObjectStream.InternalStream.Length == 0L)
				{
					string message = "Missing data for XObject " + xObjectName.Value;
					switch (errorHandling)
					{
					case PdfRenderingErrorHandling.ThrowExceptionForAnyErrors:
						throw new PdfInvalidDataException(message);
					case PdfRenderingErrorHandling.ThrowException:
					case PdfRenderingErrorHandling.IgnorePageContentErrors:
					case PdfRenderingErrorHandling.IgnoreAllErrors:
					case PdfRenderingErrorHandling.IgnorePageContentErrorsAndContinue:
					case PdfRenderingErrorHandling.IgnoreAllErrorsAndContinue:
					{
						PdfRenderingError error = new PdfRenderingError(pageIndex, PdfRenderingErrorType.MissingImageData, message);
						renderingErrors.Add(error);
						if (errorHandling == PdfRenderingErrorHandling.IgnoreAllErrors)
						{
							throw new PdfInvalidDataException(error.Message);
						}
						break;
					}
					}
				}
				// Only /Image and /Form subtypes are drawn; an absent subtype ends the operator
				// quietly.
				PdfCosName subtype = ((PdfCosDictionary)xObjectStream)[PdfNames.Subtype] as PdfCosName;
				if (subtype == null)
				{
					return;
				}
				if (subtype.Value == "/Image")
				{
					// An image mask goes to onInlineImage with the surface flag true. An unmasked
					// image, or any image when the context decodes for the next-gen engine, goes
					// to onImage. A masked image whose mask has data goes to onImageMask.
					PdfVisualImage image = PdfImageDecoder.Decode(xObjectStream, true, true, false, imageContext);
					if (image != null && image.ImageStream != null)
					{
						if (image.IsImageMask)
						{
							onInlineImage.Invoke(new GraphicImage(new ImageRenderingSurface(image, true)), (PdfRenderingGraphicsState)graphicsState.Peek());
						}
						else if (image.Mask == null || imageContext.DecodeForNextGenEngine)
						{
							onImage.Invoke(new GraphicImage(new ImageRenderingSurface(image, false)), (PdfRenderingGraphicsState)graphicsState.Peek());
						}
						else if (image.Mask.ImageStream != null)
						{
							onImageMask.Invoke(new GraphicImage(new ImageRenderingSurface(image, false)), (PdfRenderingGraphicsState)graphicsState.Peek());
						}
						return;
					}
					// Reached only when decoding returned nothing usable or no stream.
					string message = "Data for XObject " + xObjectName.Value + " could not be decoded";
					switch (errorHandling)
					{
					case PdfRenderingErrorHandling.ThrowExceptionForAnyErrors:
						throw new PdfInvalidDataException(message);
					case PdfRenderingErrorHandling.ThrowException:
					case PdfRenderingErrorHandling.IgnorePageContentErrors:
					case PdfRenderingErrorHandling.IgnoreAllErrors:
					case PdfRenderingErrorHandling.IgnorePageContentErrorsAndContinue:
					case PdfRenderingErrorHandling.IgnoreAllErrorsAndContinue:
					{
						PdfRenderingError error = new PdfRenderingError(pageIndex, PdfRenderingErrorType.MissingImageData, message);
						renderingErrors.Add(error);
						if (errorHandling == PdfRenderingErrorHandling.IgnoreAllErrors)
						{
							throw new PdfInvalidDataException(error.Message);
						}
						break;
					}
					}
					return;
				}
				// For a form, Parent is set to the current container only for the length of the
				// onFormXObject call, then cleared.
				if (subtype.Value == "/Form")
				{
					((PdfCosDictionary)xObjectStream)[PdfNames.Parent] = (PdfCosObject)(context as PdfContentStreamContainer).ContentStreamContainer;
					onFormXObject.Invoke(xObjectStream, graphicsState.Peek() as PdfRenderingGraphicsState, false);
					((PdfCosDictionary)xObjectStream)[PdfNames.Parent] = null;
				}
				break;
			}
			// Inline image data is decoded by the base class from the current stream. Routing
			// matches Do, except that a masked inline image always goes to onImageMask.
			case PdfContentStreamOperatorType.BI:
			{
				PdfVisualImage image = base.HandleInlineImage(context as PdfContentStreamContainer, (PdfCosDictionary)null, true, imageContext);
				if (image != null && image.ImageStream != null)
				{
					if (image.IsImageMask)
					{
						onInlineImage.Invoke(new GraphicImage(new ImageRenderingSurface(image, true)), (PdfRenderingGraphicsState)graphicsState.Peek());
					}
					else if (image.Mask == null)
					{
						onImage.Invoke(new GraphicImage(new ImageRenderingSurface(image, false)), (PdfRenderingGraphicsState)graphicsState.Peek());
					}
					else
					{
						onImageMask.Invoke(new GraphicImage(new ImageRenderingSurface(image, false)), (PdfRenderingGraphicsState)graphicsState.Peek());
					}
					return;
				}
				string message = "Data for inline image could not be decoded";
				switch (errorHandling)
				{
				case PdfRenderingErrorHandling.ThrowExceptionForAnyErrors:
					throw new PdfInvalidDataException(message);
				case PdfRenderingErrorHandling.ThrowException:
				case PdfRenderingErrorHandling.IgnorePageContentErrors:
				case PdfRenderingErrorHandling.IgnoreAllErrors:
				case PdfRenderingErrorHandling.IgnorePageContentErrorsAndContinue:
				case PdfRenderingErrorHandling.IgnoreAllErrorsAndContinue:
				{
					PdfRenderingError error = new PdfRenderingError(pageIndex, PdfRenderingErrorType.MissingImageData, message);
					renderingErrors.Add(error);
					if (errorHandling == PdfRenderingErrorHandling.IgnoreAllErrors)
					{
						throw new PdfInvalidDataException(error.Message);
					}
					break;
				}
				}
				break;
			}
			// BT numbers the text object, stores that number in the state, and resets the text
			// matrix, the line matrix and the glyph-placement matrix (EnableResource) to identity.
			// Tm and Tlm share one object here, so a translate on Tlm before the next Tm also
			// moves Tm.
			case PdfContentStreamOperatorType.BT:
			{
				PdfRenderingGraphicsState state = (PdfRenderingGraphicsState)graphicsState.Peek();
				textObjectCount++;
				state.ToggleFunction = textObjectCount;
				state.Tm = new PdfMatrix();
				state.Tlm = state.Tm;
				state.EnableResource = new PdfMatrix();
				break;
			}
			// When the state carries a DisableDeployment path at ET, it goes to onClipPath with
			// Winding and true as the last argument.
			case PdfContentStreamOperatorType.ET:
			{
				PdfRenderingGraphicsState state = (PdfRenderingGraphicsState)graphicsState.Peek();
				if (state.DisableDeployment != null)
				{
					onClipPath.Invoke(state.DisableDeployment, state, PdfFillMode.Winding, true);
				}
				break;
			}
			// Tm sets both text matrices to the operand matrix, and EnableResource gets its own
			// copy so glyph advances don't move Tlm.
			case PdfContentStreamOperatorType.Tm:
			{
				PdfMatrix matrix = new PdfMatrix(doubleOperands[1], doubleOperands[2], doubleOperands[3], doubleOperands[4], doubleOperands[5], doubleOperands[6]);
				PdfRenderingGraphicsState state = (PdfRenderingGraphicsState)graphicsState.Peek();
				state.Tm = matrix;
				state.Tlm = matrix;
				state.EnableResource = new PdfMatrix(matrix);
				break;
			}
			case PdfContentStreamOperatorType.Tr:
				graphicsState.Peek().TextRenderingMode = (PdfTextRenderingMode)(int)doubleOperands[1];
				break;
			// Tz is a percentage: 100 becomes 1.0 and 50 becomes 0.5.
			case PdfContentStreamOperatorType.Tz:
				graphicsState.Peek().HorizontalScaling = doubleOperands[1] / 100.0;
				break;
			case PdfContentStreamOperatorType.Ts:
				graphicsState.Peek().TextRise = doubleOperands[1];
				break;
			case PdfContentStreamOperatorType.Tc:
				graphicsState.Peek().CharacterSpacing = doubleOperands[1];
				break;
			case PdfContentStreamOperatorType.Tw:
				graphicsState.Peek().WordSpacing = doubleOperands[1];
				break;
			case PdfContentStreamOperatorType.TL:
				graphicsState.Peek().TextLeading = doubleOperands[1];
				break;
			// Td moves the line matrix by tx,ty, then copies it into Tm and EnableResource, so
			// glyph layout restarts from the new line start.
			case PdfContentStreamOperatorType.Td:
			{
				PdfRenderingGraphicsState state = (PdfRenderingGraphicsState)graphicsState.Peek();
				state.Tlm.Translate(doubleOperands[1], doubleOperands[2]);
				state.Tm = new PdfMatrix(state.Tlm);
				state.EnableResource = new PdfMatrix(state.Tlm);
				break;
			}
			// TD also sets leading to minus ty. For example, TD 0 -14 sets leading 14, which later
			// T*, ' and " lines use.
			case PdfContentStreamOperatorType.TD:
			{
				PdfRenderingGraphicsState state = (PdfRenderingGraphicsState)graphicsState.Peek();
				state.TextLeading = -doubleOperands[2];
				state.Tlm.Translate(doubleOperands[1], doubleOperands[2]);
				state.Tm = new PdfMatrix(state.Tlm);
				state.EnableResource = new PdfMatrix(state.Tlm);
				break;
			}
			// T* moves down by the current leading; with leading 14 the line start drops 14 units.
			case PdfContentStreamOperatorType.TStar:
			{
				PdfRenderingGraphicsState state = (PdfRenderingGraphicsState)graphicsState.Peek();
				state.Tlm.Translate(0.0, -state.TextLeading);
				state.Tm = new PdfMatrix(state.Tlm);
				state.EnableResource = new PdfMatrix(state.Tlm);
				break;
			}
			// The font is loaded before the size is stored; a null result leaves CleanEmulator
			// null, and ShowText then draws nothing.
			case PdfContentStreamOperatorType.Tf:
			{
				PdfCosName fontName = objectOperands[0] as PdfCosName;
				double fontSize = doubleOperands[1];
				PdfRenderingGraphicsState state = (PdfRenderingGraphicsState)graphicsState.Peek();
				state.CleanEmulator = LoadFont(state, fontName);
				state.FontSize = fontSize;
				break;
			}
			case PdfContentStreamOperatorType.Tj:
			case PdfContentStreamOperatorType.TJ:
				ShowText(objectOperands[0]);
				break;
			// ' moves to the next line as T* does, then shows the string.
			case PdfContentStreamOperatorType.SingleQuote:
			{
				PdfRenderingGraphicsState state = (PdfRenderingGraphicsState)graphicsState.Peek();
				state.Tlm.Translate(0.0, -state.TextLeading);
				state.Tm = new PdfMatrix(state.Tlm);
				state.EnableResource = new PdfMatrix(state.Tlm);
				ShowText(objectOperands[0]);
				break;
			}
			// " sets word and character spacing from operands 1 and 2 before moving to the next
			// line and showing the string.
			case PdfContentStreamOperatorType.DoubleQuote:
			{
				PdfRenderingGraphicsState state = (PdfRenderingGraphicsState)graphicsState.Peek();
				state.WordSpacing = doubleOperands[1];
				state.CharacterSpacing = doubleOperands[2];
				state.Tlm.Translate(0.0, -state.TextLeading);
				state.Tm = new PdfMatrix(state.Tlm);
				state.EnableResource = new PdfMatrix(state.Tlm);
				ShowText(objectOperands[0]);
				break;
			}
			// Operators that are defined but not handled above are ignored; only values outside
			// the enum are reported as invalid tokens.
			default:
			{
				if (!Enum.IsDefined(typeof(PdfContentStreamOperatorType), op))
				{
					string message = "Invalid token in page content stream";
					switch (errorHandling)
					{
					case PdfRenderingErrorHandling.ThrowException:
					case PdfRenderingErrorHandling.ThrowExceptionForAnyErrors:
						throw new PdfInvalidPageContentException(message);
					case PdfRenderingErrorHandling.IgnorePageContentErrors:
					case PdfRenderingErrorHandling.IgnoreAllErrors:
					case PdfRenderingErrorHandling.IgnorePageContentErrorsAndContinue:
					case PdfRenderingErrorHandling.IgnoreAllErrorsAndContinue:
					{
						PdfRenderingError error = new PdfRenderingError(pageIndex, PdfRenderingErrorType.InvalidPageContentToken, message);
						renderingErrors.Add(error);
						if (errorHandling == PdfRenderingErrorHandling.IgnoreAllErrors || errorHandling == PdfRenderingErrorHandling.IgnorePageContentErrors)
						{
							throw new PdfInvalidPageContentException(message);
						}
						break;
					}
					}
				}
				break;
			}
			}
		}

		/// <summary>
		/// Restores every clip level added since parsing began. For example, with the top ClipDepth
		/// at 4 and initialClipDepth 1, onClipRestored runs three times.
		/// </summary>
		public override void HandleEndParsing()
		{
			for (int clipDepth = graphicsState.Peek().ClipDepth; clipDepth > initialClipDepth; clipDepth--)
			{
				onClipRestored.Invoke();
			}
		}

		/// <summary>
		/// Applies an ExtGState resource. An unknown name changes nothing. ca and CA keep their
		/// current values when absent, and onSoftMask is invoked whether or not SMask was present.
		/// </summary>
		private void ApplyExtGState(PdfCosName name, PdfGraphicsState state)
		{
			PdfCosDictionary extGState = (context as PdfContentStreamContainer).GetGraphicsStateResource(name);
			if (extGState == null)
			{
				return;
			}
			state.FillAlpha = extGState.GetKeyValueAsNumber(PdfNames.ca, state.FillAlpha);
			state.StrokeAlpha = extGState.GetKeyValueAsNumber(PdfNames.CA, state.StrokeAlpha);
			PdfCosDictionary softMask = extGState[PdfNames.SMask] as PdfCosDictionary;
			if (softMask != null)
			{
				(state as PdfRenderingGraphicsState).EditXmlFile = GraphicSoftMask.EnableBookmark(softMask);
			}
			else
			{
				// SMask /None removes the soft mask; any other non-dictionary value leaves the
				// existing one.
				PdfCosName softMaskName = extGState[PdfNames.SMask] as PdfCosName;
				if (softMaskName != null && softMaskName.Value == "/None")
				{
					(state as PdfRenderingGraphicsState).EditXmlFile = null;
				}
			}
			onSoftMask.Invoke(state as PdfRenderingGraphicsState);
			try
			{
				// The blend mode name has its leading slash removed and is parsed
				// case-insensitively, so /Multiply becomes Multiply. /Compatible maps to Normal. A
				// name the enum lacks throws inside the try, which skips onStateChanged and keeps
				// the previous blend mode.
				string blendMode = extGState.GetKeyValueAsString(PdfNames.BM, "/Normal");
				if (blendMode == "/Compatible")
				{
					blendMode = "/Normal";
				}
				state.BlendMode = (PdfBlendMode)Enum.Parse(typeof(PdfBlendMode), blendMode.Substring(1), true);
				onStateChanged.Invoke(state as PdfRenderingGraphicsState);
			}
			catch
			{
			}
		}

		/// <summary>
		/// Resolves a shading by resource name, then builds it with the dictionary overload; an
		/// unknown name yields null.
		/// </summary>
		private GraphicShading LoadShading(PdfGraphicsState state, PdfCosName shadingName)
		{
			PdfCosDictionary shadingDictionary = (context as PdfContentStreamContainer).GetShadingResource(shadingName);
			return LoadShading(state, shadingDictionary);
		}

		/// <summary>
		/// Accepts either a shading dictionary or a shading pattern. A dictionary with PatternType
		/// is taken as a pattern: its Matrix is kept and its Shading entry is used. Returns null
		/// when no shading can be built.
		/// </summary>
		private GraphicShading LoadShading(PdfGraphicsState state, PdfCosDictionary shadingDictionary)
		{
			GraphicShading shading = null;
			PdfMatrix patternMatrix = null;
			if (shadingDictionary != null)
			{
				if (shadingDictionary[PdfNames.PatternType] != null)
				{
					PdfCosArray matrixArray = shadingDictionary[PdfNames.Matrix] as PdfCosArray;
					if (matrixArray != null)
					{
						double[] values = AssistantToken.SortCommand(matrixArray);
						patternMatrix = new PdfMatrix(values[0], values[1], values[2], values[3], values[4], values[5]);
					}
					shadingDictionary = shadingDictionary[PdfNames.Shading] as PdfCosDictionary;
				}
				if (shadingDictionary != null)
				{
					shading = GraphicShading.Create(shadingDictionary);
				}
			}
			if (shading != null)
			{
				// A pattern matrix becomes both Matrix and CTM, and both refer to the same matrix
				// object. Otherwise Matrix is identity and CTM is a copy of the current CTM, so
				// later cm operators don't change it.
				if (patternMatrix != null)
				{
					shading.Matrix = patternMatrix;
					shading.CTM = patternMatrix;
				}
				else
				{
					shading.Matrix = new PdfMatrix();
					shading.CTM = new PdfMatrix(state.CTM);
				}
			}
			return shading;
		}

		/// <summary>
		/// Returns the font for a Tf name and stores the font dictionary in gs. Lookup order is the
		/// per-instance cache, then the shared cache by object number, then a fresh load by
		/// subtype.
		/// </summary>
		private SolutionContext LoadFont(PdfGraphicsState gs, PdfCosName fontName)
		{
			SolutionContext font = null;
			string fontResourceKey = $"F:{fontName.Value}";
			long objectNumber = 0L;
			PdfCosDictionary value = (context as PdfContentStreamContainer).GetFontResource(fontName);
			// A missing font is recorded, or throws in the throwing modes and in IgnoreAllErrors.
			// A Type1 Helvetica dictionary with WinAnsiEncoding is then used in its place, so the
			// text can still be laid out.
			if (value == null)
			{
				string message = "Font " + fontName.Value + " cannot be found";
				switch (errorHandling)
				{
				case PdfRenderingErrorHandling.ThrowExceptionForAnyErrors:
					throw new PdfInvalidPageContentException(message);
				case PdfRenderingErrorHandling.ThrowException:
				case PdfRenderingErrorHandling.IgnorePageContentErrors:
				case PdfRenderingErrorHandling.IgnoreAllErrors:
				case PdfRenderingErrorHandling.IgnorePageContentErrorsAndContinue:
				case PdfRenderingErrorHandling.IgnoreAllErrorsAndContinue:
				{
					PdfRenderingError item = new PdfRenderingError(pageIndex, PdfRenderingErrorType.MissingObject, message);
					renderingErrors.Add(item);
					if (errorHandling == PdfRenderingErrorHandling.IgnoreAllErrors)
					{
						throw new PdfInvalidPageContentException(message);
					}
					break;
				}
				}
				value = new PdfCosDictionaryContainer();
				value[PdfNames.Type] = PdfNames.Font;
				value[PdfNames.Subtype] = PdfNames.Type1;
				value[PdfNames.Encoding] = PdfNames.WinAnsiEncoding;
				value[PdfNames.BaseFont] = new PdfCosName("/Helvetica");
			}
			else if (value is PdfCosDictionaryContainer pdfCosDictionaryContainer)
			{
				// Only dictionaries read from the file carry an object number. Zero keeps the
				// substitute and inline dictionaries out of the shared cache.
				objectNumber = pdfCosDictionaryContainer.OriginalObjectNumber;
			}
			gs.FontDictionary = value;
			if (fontCache.ContainsKey(fontResourceKey))
			{
				font = (SolutionContext)fontCache[fontResourceKey];
			}
			else
			{
				// A shared-cache hit returns at once without adding the font to fontCache, so the
				// next Tf with this name repeats the shared lookup.
				if (objectNumber != 0L && sharedFontCache.ContainsKey(objectNumber))
				{
					font = (SolutionContext)sharedFontCache[objectNumber];
					return font;
				}
				PdfCosName subtype = value[PdfNames.Subtype] as PdfCosName;
				PdfCosObject descendantFonts = value[PdfNames.DescendantFonts];
				PdfCosObject charProcs = value[PdfNames.CharProcs];
				// An explicit Subtype decides the loader, and unknown subtypes fall back to the
				// simple-font loader. Without one, CharProcs implies a Type3 font and
				// DescendantFonts a Type0 font.
				if (subtype != null)
				{
					if (subtype.Value == "/Type0")
					{
						font = DockingPaneLoader.LoadType0Font(value, fontSubstitution);
					}
					else if (subtype.Value == "/Type1")
					{
						font = DockingPaneLoader.LoadSimpleFont(value, fontSubstitution);
					}
					else if (subtype.Value == "/MMType1")
					{
						font = DockingPaneLoader.LoadSimpleFont(value, fontSubstitution);
					}
					else if (subtype.Value == "/TrueType")
					{
						font = DockingPaneLoader.LoadSimpleFont(value, fontSubstitution);
					}
					else if (subtype.Value == "/Type3")
					{
						font = DockingPaneLoader.LoadType3Font(value);
					}
					else
					{
						font = DockingPaneLoader.LoadSimpleFont(value, fontSubstitution);
					}
				}
				else if (charProcs != null)
				{
					font = DockingPaneLoader.LoadType3Font(value);
				}
				else if (descendantFonts != null)
				{
					font = DockingPaneLoader.LoadType0Font(value, fontSubstitution);
				}
				else
				{
					font = DockingPaneLoader.LoadSimpleFont(value, fontSubstitution);
				}
				// A null result is not cached, so a failed load is retried on the next Tf.
				if (font != null)
				{
					fontCache[fontResourceKey] = font;
					if (objectNumber != 0L)
					{
						sharedFontCache[objectNumber] = font;
					}
				}
			}
			return font;
		}

		/// <summary>
		/// Lays out one Tj or TJ operand. A new glyph list is started in the state, glyphs are
		/// appended as strings are shown, and onText receives the state once at the end. Nothing
		/// happens, not even onText, when no font is set.
		/// </summary>
		private void ShowText(PdfCosObject text)
		{
			PdfRenderingGraphicsState gs = graphicsState.Peek() as PdfRenderingGraphicsState;
			if (gs.CleanEmulator == null)
			{
				return;
			}
			gs.UncheckDockingPane = new List<GlyphDisplayContext>();
			if (text.Type == PdfCosObjectType.Array)
			{
				PdfCosArray textArray = text as PdfCosArray;
				for (int i = 0; i < textArray.Length; i++)
				{
					if (textArray[i].Type == PdfCosObjectType.String)
					{
						ShowString(gs, (PdfCosString)textArray[i]);
					}
					else if (textArray[i].Type == PdfCosObjectType.Number)
					{
						// TJ numbers are thousandths of text space and subtract from the position.
						// For example, -250 at size 12 moves 3 units forward before horizontal
						// scaling is applied.
						MoveTextPosition(gs, -((PdfCosNumber)textArray[i]).Value * gs.FontSize * 0.001);
					}
				}
			}
			else if (text.Type == PdfCosObjectType.String)
			{
				PdfCosString str = text as PdfCosString;
				ShowString(gs, str);
			}
			onText.Invoke(gs);
		}

		/// <summary>
		/// Splits the string bytes into codes through the font's encoding CMap. Codes may span
		/// several bytes, and the loop advances by bytesRead each time. Codes that map to a
		/// negative value are skipped without moving the position.
		/// </summary>
		private void ShowString(PdfRenderingGraphicsState view, PdfCosString str)
		{
			byte[] binaryValue = str.BinaryValue;
			int i = 0;
			int code = 0;
			int bytesRead = 0;
			int charCode = -1;
			for (; i < binaryValue.Length; i += bytesRead)
			{
				code = view.CleanEmulator.EncodingCMap.ReadCode(binaryValue, i, out bytesRead);
				charCode = view.CleanEmulator.EncodingCMap.Lookup(code);
				if (charCode >= 0)
				{
					ShowGlyph(view, charCode);
				}
				// Word spacing is applied only to the single-byte code 32, after that glyph's own
				// advance.
				if (code == 32 && bytesRead == 1)
				{
					MoveTextPosition(view, view.WordSpacing);
				}
			}
		}

		/// <summary>
		/// Horizontal fonts move along x scaled by horizontal scaling. Vertical fonts move down y
		/// by the unscaled amount, so a positive dim lowers the position.
		/// </summary>
		private void MoveTextPosition(PdfRenderingGraphicsState gs, double dim)
		{
			if (gs.CleanEmulator.Horizontal)
			{
				gs.EnableResource.Translate(dim * gs.HorizontalScaling, 0.0);
			}
			else
			{
				gs.EnableResource.Translate(0.0, 0.0 - dim);
			}
		}

		/// <summary>
		/// Records one glyph at the current placement matrix, then advances that matrix. The
		/// glyph's position is the translation of EnableResource times a matrix built from font
		/// size, horizontal scaling and rise.
		/// </summary>
		private void ShowGlyph(PdfRenderingGraphicsState gs, int charCode)
		{
			PdfMatrix fontMatrix = new PdfMatrix(gs.FontSize * gs.HorizontalScaling, 0.0, 0.0, gs.FontSize, 0.0, gs.TextRise);
			int glyphIndex = gs.CleanEmulator.GetGlyphIndex(charCode);
			PdfMatrix savedTextMatrix = null;
			// For vertical writing the placement matrix is saved, then shifted by the glyph's
			// vertical origin from metrics 3 and 4 scaled by font size. The saved copy is restored
			// before the vertical advance, so the origin shift never builds up between glyphs.
			if (!gs.CleanEmulator.Horizontal)
			{
				savedTextMatrix = new PdfMatrix(gs.EnableResource);
				gs.CleanEmulator.GetVerticalMetrics(charCode, glyphMetrics);
				double originX = glyphMetrics[3] * 0.001;
				double originY = glyphMetrics[4] * 0.001;
				double offsetX = originX * gs.FontSize;
				double offsetY = originY * gs.FontSize;
				gs.EnableResource.Translate(0.0 - offsetX, 0.0 - offsetY);
			}
			PdfMatrix glyphMatrix = new PdfMatrix(gs.EnableResource);
			glyphMatrix.Multiply(fontMatrix);
			// The first glyph of each show operation stores the combined matrix with its
			// translation zeroed. This keeps only scale and rotation for the whole run.
			if (gs.UncheckDockingPane.Count == 0)
			{
				gs.UnregisterDirectory = new PdfMatrix(glyphMatrix);
				gs.UnregisterDirectory.TX = 0.0;
				gs.UnregisterDirectory.TY = 0.0;
			}
			GlyphDisplayContext glyphDisplayContext = new GlyphDisplayContext();
			glyphDisplayContext.GlyphIndex = glyphIndex;
			glyphDisplayContext.X = glyphMatrix.TX;
			glyphDisplayContext.Y = glyphMatrix.TY;
			gs.UncheckDockingPane.Add(glyphDisplayContext);
			// The outline is fetched except when the font reader's ReplaceAssembly equals
			// SymbolStream.handlerLength, and except for a WinAnsiEncoding space (code 32) mapped
			// to glyph 0. A skipped glyph keeps its position but has no VectorGlyph.
			if (gs.CleanEmulator.FontProgram.FontReader.ReplaceAssembly != SymbolStream.handlerLength && (charCode != 32 || glyphIndex != 0 || !(gs.CleanEmulator.EncodingCMap.Name == "/WinAnsiEncoding")))
			{
				glyphDisplayContext.VectorGlyph = gs.CleanEmulator.FontProgram.FontReader.GetGlyph(glyphIndex, gs.CleanEmulator);
			}
			if (gs.CleanEmulator.Horizontal)
			{
				// Horizontal advance is (width/1000 × size + Tc) × Th. For example, width 500,
				// size 10, Tc 0 and Th 1 advance 5 units.
				gs.CleanEmulator.GetHorizontalMetrics(charCode, glyphMetrics);
				double advanceX = (glyphMetrics[2] * 0.001 * gs.FontSize + gs.CharacterSpacing) * gs.HorizontalScaling;
				gs.EnableResource.Translate(advanceX, 0.0);
				return;
			}
			// Vertical advance omits horizontal scaling and is applied to the restored matrix, so
			// only the advance remains.
			gs.CleanEmulator.GetVerticalMetrics(charCode, glyphMetrics);
			double advanceY = glyphMetrics[2] * 0.001 * gs.FontSize + gs.CharacterSpacing;
			gs.EnableResource = savedTextMatrix;
			gs.EnableResource.Translate(0.0, advanceY);
		}
	}
}

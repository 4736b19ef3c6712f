/*
 * Interprets the operators of a PDF page content stream for rendering, on top of the
 * graphics-state stack inherited from PdfContentParser. Path operators build currentPath item by
 * item. A W or W* only records the path as a pending clip, which is applied after the next
 * painting operator has drawn. Colour spaces, patterns, shadings, ExtGStates, XObjects and fonts
 * are resolved through the current PdfContentStreamContainer context, and drawing is handed to the
 * Invoke members held in the internal fields. Fonts are cached per instance by resource name and,
 * through a dictionary shared with the caller, by object number. HandleEndParsing must run last to
 * unwind clip levels added by this stream.
 */
using GraphicShading = Mivoza.Pdf.Rendering.Core.GraphicShading;
using System;
using System.Collections.Generic;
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

namespace Mivoza.Pdf.Render.NetStandard
{
	internal partial class AssemblyStream : PdfContentParser
	{
		private int pageIndex;
		/// <summary>
		/// Supplied by the caller and appended to, not replaced, so errors from several parsers can
		/// collect in one list.
		/// </summary>
		private List<PdfRenderingError> renderingErrors;
		private string parserId;
		/// <summary>
		/// Scratch buffer of 64 entries that the font metric calls in ShowGlyph overwrite on every
		/// glyph; only entries 2, 3 and 4 are read here.
		/// </summary>
		private double[] glyphMetrics;
		private GraphicPath currentPath;
		/// <summary>
		/// Path remembered by W or W*; it is handed to pathLength after the next painting operator
		/// and then set back to null, and Q discards it.
		/// </summary>
		private GraphicPath clipPath;
		private PdfFillMode clipFillMode;
		/// <summary>
		/// Clip depth the stream started at; Q and HandleEndParsing never unwind below the depth of
		/// the restored state or this baseline.
		/// </summary>
		private int initialClipDepth;
		/// <summary>
		/// Incremented by every BT and copied into ExtractDomain, so each text object on the state
		/// gets a new number.
		/// </summary>
		private int textObjectCounter;
		/// <summary>
		/// Decoder context passed to PdfImageDecoder.Decode and HandleInlineImage; its
		/// DecodeForNextGenEngine flag also changes how masked XObject images are routed.
		/// </summary>
		protected PdfImageDecoderContext lockPosition;
		/// <summary>
		/// Chooses, for each kind of error, between throwing at once, recording into
		/// renderingErrors, or recording and then throwing; the exact mix differs between operator
		/// branches.
		/// </summary>
		private PdfRenderingErrorHandling errorHandling;
		internal PdfFontSubstitution childReason;
		internal SolutionSettings optionsCollection;
		internal PluginSet idInstance;
		internal ViewFactory nodeAvailable;
		internal NodeCollection pathLength;
		internal ProjectDictionary messageInitialized;
		internal ProjectSite activePropStore;
		internal FunctionInfo categorySet;
		internal DiskSite wrapperID;
		internal ServerTable parentLog;
		internal StreamEventArgs propStoreMap;
		internal DeploymentLayout variableCount;
		internal DeploymentLayout sessionHandle;
		internal DeploymentLayout wrapperMap;
		internal ToolboxManager previousCancel;
		internal DirectorySet variableCache;
		internal DialogStack propStoreEnabled;
		/// <summary>
		/// Per-instance cache keyed by "F:" plus the font resource name, for example "F:/F1".
		/// </summary>
		private Dictionary<string, object> fontsByKey;
		/// <summary>
		/// Cache keyed by the font dictionary's original object number; it is the dictionary passed
		/// to the constructor, so fonts loaded here are visible to other users of the same
		/// dictionary.
		/// </summary>
		private Dictionary<long, object> fontsByObjectNumber;
		/// <summary>
		/// Builds a parser with a fresh default rendering state, a clip baseline of 0 and a text
		/// object counter of 0.
		/// </summary>
		internal AssemblyStream(Dictionary<long, object> fontCache, int page, List<PdfRenderingError> errors)
		{
			parserId = Guid.NewGuid().ToString();
			// The base constructor leaves a state on the stack; it is replaced so that the top is
			// a PdfRenderingGraphicsState, which the casts in HandleOperator depend on.
			graphicsState.Pop();
			graphicsState.Push(new PdfRenderingGraphicsState());
			ResetPath();
			fontsByKey = new Dictionary<string, object>();
			fontsByObjectNumber = fontCache;
			glyphMetrics = new double[0x40];
			initialClipDepth = 0;
			textObjectCounter = 0;
			// Default mode: content errors are recorded and then thrown, see HandleOperator.
			errorHandling = PdfRenderingErrorHandling.IgnorePageContentErrors;
			pageIndex = page;
			renderingErrors = errors;
		}
		/// <summary>
		/// Builds a parser that continues from a caller's state, for example a form XObject drawn
		/// inside a page, copying that state rather than sharing it.
		/// </summary>
		internal AssemblyStream(PdfRenderingGraphicsState initialState, Dictionary<long, object> fontCache, int page, List<PdfRenderingError> errors)
			:base(initialState)
		{
			parserId = Guid.NewGuid().ToString();
			graphicsState.Pop();
			// Pushes a copy, so changes made by this stream do not reach the caller's initialState
			// object.
			graphicsState.Push(new PdfRenderingGraphicsState(initialState));
			ResetPath();
			fontsByKey = new Dictionary<string, object>();
			fontsByObjectNumber = fontCache;
			glyphMetrics = new double[0x40];
			// The caller's clip depth becomes the baseline, so HandleEndParsing only removes the
			// clip levels this stream adds.
			initialClipDepth = initialState.ClipDepth;
			// Continues text object numbering from the caller, so a BT here gets a number above
			// any used before.
			textObjectCounter = initialState.ExtractDomain;
			errorHandling = PdfRenderingErrorHandling.IgnorePageContentErrors;
			pageIndex = page;
			renderingErrors = errors;
		}
		/// <summary>
		/// Reads or replaces the clip depth baseline that HandleEndParsing unwinds to.
		/// </summary>
		internal int BuildToolbox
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
		/// <summary>
		/// Reads or replaces the BT counter; setting it changes the next ExtractDomain value, which
		/// is the new value plus one.
		/// </summary>
		internal int SplitPath
		{
			get
			{
				return textObjectCounter;
			}
			set
			{
				textObjectCounter = value;
			}
		}
		/// <summary>
		/// Gets or sets lockPosition, the decoder context used for images; it is not set by the
		/// constructors.
		/// </summary>
		internal PdfImageDecoderContext UpdateIcon
		{
			get
			{
				return lockPosition;
			}
			set
			{
				lockPosition = value;
			}
		}
		/// <summary>
		/// Gets or sets the error mode; it starts as IgnorePageContentErrors.
		/// </summary>
		internal PdfRenderingErrorHandling DeployXmlFile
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
		/// Starts a new path holding one move-to item (command 1) at (0, 0), the form the m, re, W
		/// and W* branches test for.
		/// </summary>
		private void ResetPath()
		{
			GraphicPathItem startItem = new GraphicPathItem();
			startItem.ItemCommand = 1;
			startItem.Points = new double[2];
			currentPath = new GraphicPath(startItem);
		}
		/// <summary>
		/// Dispatches one operator; operand values are read from index 1 upward in doubleOperands,
		/// and names, arrays and strings come from objectOperands. An operator that is defined in
		/// the enum but matched by no branch below is ignored.
		/// </summary>
		public override void HandleOperator(PdfContentStreamOperatorType op, double[] doubleOperands, List<PdfCosObject> objectOperands)
		{
			// In the two Throw modes the exception is raised before anything is recorded;
			// IgnorePageContentErrors and IgnoreAllErrors record and then throw; the AndContinue
			// modes only record and return.
			if (IsValidOperator(op, doubleOperands, objectOperands) == false)
			{
				String errorMessage = String.Format("Invalid page content. Incorrect operator definition. Op: {0}; Double operands: {1}; Object operands: {2}", op, doubleOperands[0], objectOperands.Count);
				if (errorHandling == PdfRenderingErrorHandling.ThrowExceptionForAnyErrors || errorHandling == PdfRenderingErrorHandling.ThrowException)
				{
					throw new PdfInvalidPageContentException(errorMessage);
				}
				PdfRenderingError renderingError = new PdfRenderingError(pageIndex, PdfRenderingErrorType.InvalidPageContentOperator, errorMessage);
				renderingErrors.Add(renderingError);
				if (errorHandling == PdfRenderingErrorHandling.IgnorePageContentErrors || errorHandling == PdfRenderingErrorHandling.IgnoreAllErrors)
				{
					throw new PdfInvalidPageContentException(renderingError.Message);
				}
			}
			else if (op == PdfContentStreamOperatorType.q || op == PdfContentStreamOperatorType.qq)
			{
				// Pushes a copy of the current state so that later changes can be undone by Q,
				// then passes the new top state to activePropStore.
				PdfGraphicsState state = graphicsState.Peek();
				graphicsState.Push(new PdfRenderingGraphicsState(state as PdfRenderingGraphicsState));
				activePropStore.Invoke(graphicsState.Peek() as PdfRenderingGraphicsState);
			}
			else if (op == PdfContentStreamOperatorType.Q)
			{
				// A clip that is still pending belongs to the state being discarded, so it is
				// dropped here.
				clipPath = null;
				if (graphicsState.Count > 1)
				{
					PdfGraphicsState getState = graphicsState.Peek();
					int clipDepth = getState.ClipDepth;
					graphicsState.Pop();
					getState = graphicsState.Peek();
					// Calls messageInitialized once for each clip level the popped state had above
					// the restored one; for example depth 3 over a restored depth of 1 gives two
					// calls.
					while (clipDepth > getState.ClipDepth)
					{
						messageInitialized.Invoke();
						clipDepth--;
					}
					// Passes the restored state to categorySet after the clip levels are unwound.
					categorySet.Invoke(getState as PdfRenderingGraphicsState);
				}
				else
				{
					// Only the stack's bottom state is left, so there is nothing to restore; this
					// is reported as too many restores under the same modes as the invalid
					// operator branch.
					if (errorHandling == PdfRenderingErrorHandling.ThrowExceptionForAnyErrors || errorHandling == PdfRenderingErrorHandling.ThrowException)
					{
						throw new PdfInvalidPageContentException("Invalid page content. Too many restore graphics state operations");
					}
					PdfRenderingError renderingError = new PdfRenderingError(pageIndex, PdfRenderingErrorType.TooManyGraphicsStateRestores, "Invalid page content. Too many restore graphics state operations");
					renderingErrors.Add(renderingError);
					if (errorHandling == PdfRenderingErrorHandling.IgnorePageContentErrors || errorHandling == PdfRenderingErrorHandling.IgnoreAllErrors)
					{
						throw new PdfInvalidPageContentException(renderingError.Message);
					}
				}
			}
			else if (op == PdfContentStreamOperatorType.gs)
			{
				// Applies the named ExtGState resource to the current top state in place.
				PdfCosName gs = objectOperands[0] as PdfCosName;
				ApplyExtGState(gs, graphicsState.Peek());
			}
			else if (op == PdfContentStreamOperatorType.CS)
			{
				PdfCosName strokeSpaceName = objectOperands[0] as PdfCosName;
				HideImage(strokeSpaceName);
			}
			else if (op == PdfContentStreamOperatorType.cs)
			{
				PdfCosName fillSpaceName = objectOperands[0] as PdfCosName;
				ResolveClient(fillSpaceName);
			}
			else if (op == PdfContentStreamOperatorType.SC)
			{
				PdfGraphicsState state = graphicsState.Peek();
				// The number of values copied follows the current stroke colour space; for example
				// DeviceRGB with operands at 1..3 gives a three-entry colour.
				double[] strokeColor = new double[state.StrokeColorSpace.ColorComponentCount];
				Array.Copy(doubleOperands, 1, strokeColor, 0, strokeColor.Length);
				state.StrokeColor = strokeColor;
			}
			else if (op == PdfContentStreamOperatorType.SCN)
			{
				PdfGraphicsState state = graphicsState.Peek();
				if (state.StrokeColorSpace != null)
				{
					// For a Pattern space the first name operand selects the pattern resource, and
					// its name is also stored as StrokeColorSpaceID.
					if (state.StrokeColorSpace.Type == PdfColorSpaceType.Pattern)
					{
						state.StrokeColorSpaceID = objectOperands[0].ToString();
						PdfCosDictionary pattern = (context as PdfContentStreamContainer).GetPatternResource(objectOperands[0] as PdfCosName);
						if (pattern != null)
						{
							// PatternType defaults to 0 when absent, so a pattern without it is
							// neither tiled (1) nor a shading (2) and only the ID is set.
							int patternType = (int)pattern.GetKeyValueAsNumber(PdfNames.PatternType, 0);
							if (patternType == 1)
							{
								// PaintType 2, an uncoloured tiling pattern, takes its colour from
								// the operands; four values are always copied from index 1.
								if ((int)pattern.GetKeyValueAsNumber(PdfNames.PaintType, 1) == 2)
								{
									double[] patternColor = new double[4];
									Array.Copy(doubleOperands, 1, patternColor, 0, patternColor.Length);
									state.StrokeColor = patternColor;
								}
								variableCache.Invoke(pattern, state as PdfRenderingGraphicsState, true);
							}
							else if (patternType == 2)
							{
								(state as PdfRenderingGraphicsState).StrokePattern = new GraphicPattern();
								(state as PdfRenderingGraphicsState).StrokePattern.Shading = CreateShading(state, pattern);
							}
						}
					}
					else
					{
						double[] strokeColor = new double[state.StrokeColorSpace.ColorComponentCount];
						Array.Copy(doubleOperands, 1, strokeColor, 0, strokeColor.Length);
						state.StrokeColor = strokeColor;
					}
				}
			}
			else if (op == PdfContentStreamOperatorType.sc)
			{
				PdfGraphicsState state = graphicsState.Peek();
				// Same component-count rule as SC, but for the fill colour space.
				double[] fillColor = new double[state.FillColorSpace.ColorComponentCount];
				Array.Copy(doubleOperands, 1, fillColor, 0, fillColor.Length);
				state.FillColor = fillColor;
			}
			else if (op == PdfContentStreamOperatorType.scn)
			{
				PdfGraphicsState state = graphicsState.Peek();
				if (state.FillColorSpace != null)
				{
					if (state.FillColorSpace.Type == PdfColorSpaceType.Pattern)
					{
						// Fill counterpart of the SCN pattern handling, with false passed to
						// variableCache instead of true.
						state.FillColorSpaceID = objectOperands[0].ToString();
						PdfCosDictionary pattern = (context as PdfContentStreamContainer).GetPatternResource(objectOperands[0] as PdfCosName);
						if (pattern != null)
						{
							int patternType = (int)pattern.GetKeyValueAsNumber(PdfNames.PatternType, 0);
							if (patternType == 1)
							{
								if ((int)pattern.GetKeyValueAsNumber(PdfNames.PaintType, 1) == 2)
								{
									double[] patternColor = new double[4];
									Array.Copy(doubleOperands, 1, patternColor, 0, patternColor.Length);
									state.FillColor = patternColor;
								}
								variableCache.Invoke(pattern, state as PdfRenderingGraphicsState, false);
							}
							else if (patternType == 2)
							{
								(state as PdfRenderingGraphicsState).FillPattern = new GraphicPattern();
								(state as PdfRenderingGraphicsState).FillPattern.Shading = CreateShading(state, pattern);
							}
						}
					}
					else
					{
						double[] fillColor = new double[state.FillColorSpace.ColorComponentCount];
						Array.Copy(doubleOperands, 1, fillColor, 0, fillColor.Length);
						state.FillColor = fillColor;
					}
				}
			}
			else if (op == PdfContentStreamOperatorType.RG)
			{
				// The colour space is set first, so the component count read next belongs to the
				// new space.
				HideImage(PdfNames.DeviceRGB);
				PdfGraphicsState state = graphicsState.Peek();
				double[] strokeColor = new double[state.StrokeColorSpace.ColorComponentCount];
				Array.Copy(doubleOperands, 1, strokeColor, 0, strokeColor.Length);
				state.StrokeColor = strokeColor;
			}
			else if (op == PdfContentStreamOperatorType.rg)
			{
				ResolveClient(PdfNames.DeviceRGB);
				PdfGraphicsState state = graphicsState.Peek();
				double[] fillColor = new double[state.FillColorSpace.ColorComponentCount];
				Array.Copy(doubleOperands, 1, fillColor, 0, fillColor.Length);
				state.FillColor = fillColor;
			}
			else if (op == PdfContentStreamOperatorType.K)
			{
				HideImage(PdfNames.DeviceCMYK);
				PdfGraphicsState state = graphicsState.Peek();
				double[] strokeColor = new double[state.StrokeColorSpace.ColorComponentCount];
				Array.Copy(doubleOperands, 1, strokeColor, 0, strokeColor.Length);
				state.StrokeColor = strokeColor;
			}
			else if (op == PdfContentStreamOperatorType.k)
			{
				ResolveClient(PdfNames.DeviceCMYK);
				PdfGraphicsState state = graphicsState.Peek();
				double[] fillColor = new double[state.FillColorSpace.ColorComponentCount];
				Array.Copy(doubleOperands, 1, fillColor, 0, fillColor.Length);
				state.FillColor = fillColor;
			}
			else if (op == PdfContentStreamOperatorType.G)
			{
				HideImage(PdfNames.DeviceGray);
				PdfGraphicsState state = graphicsState.Peek();
				double[] strokeColor = new double[state.StrokeColorSpace.ColorComponentCount];
				Array.Copy(doubleOperands, 1, strokeColor, 0, strokeColor.Length);
				state.StrokeColor = strokeColor;
			}
			else if (op == PdfContentStreamOperatorType.g)
			{
				ResolveClient(PdfNames.DeviceGray);
				PdfGraphicsState state = graphicsState.Peek();
				double[] fillColor = new double[state.FillColorSpace.ColorComponentCount];
				Array.Copy(doubleOperands, 1, fillColor, 0, fillColor.Length);
				state.FillColor = fillColor;
			}
			else if (op == PdfContentStreamOperatorType.cm)
			{
				// The six operands form the matrix that is combined with the current CTM in place.
				PdfMatrix cm = new PdfMatrix(doubleOperands[1], doubleOperands[2], doubleOperands[3], doubleOperands[4], doubleOperands[5], doubleOperands[6]);
				graphicsState.Peek().CTM.Multiply(cm, false);
			}
			else if (op == PdfContentStreamOperatorType.m)
			{
				// When the item exposed by DisconnectDeployment is already a move-to, its
				// coordinates are replaced instead of adding a second move-to; for example m 10 10
				// directly after a reset only moves the start point.
				if (currentPath.DisconnectDeployment.ItemCommand == 1)
				{
					currentPath.DisconnectDeployment.Points = new double[] { doubleOperands[1], doubleOperands[2] };
				}
				else
				{
					GraphicPathItem mv = new GraphicPathItem();
					mv.ItemCommand = 1;
					mv.Points = new double[] { doubleOperands[1], doubleOperands[2] };
					currentPath.ClearQueue(mv);
				}
			}
			else if (op == PdfContentStreamOperatorType.l)
			{
				// Item commands used here: 1 move-to, 2 line-to, 3 curve with two control points,
				// 4 and 5 curves with one control point, 6 close.
				GraphicPathItem li = new GraphicPathItem();
				li.ItemCommand = 2;
				li.Points = new double[] { doubleOperands[1], doubleOperands[2] };
				currentPath.ClearQueue(li);
			}
			else if (op == PdfContentStreamOperatorType.re)
			{
				// Builds the rectangle from the corner and size; for x=10, y=20, w=100, h=50 the
				// corners are (10,20), (110,20), (110,70), (10,70).
				double x = doubleOperands[1];
				double y = doubleOperands[2];
				double w = doubleOperands[3];
				double h = doubleOperands[4];
				GraphicPathItem gi = null;
				if (currentPath.DisconnectDeployment.ItemCommand == 1)
				{
					currentPath.DisconnectDeployment.Points = new double[] { x, y };
				}
				else
				{
					gi = new GraphicPathItem();
					gi.ItemCommand = 1;
					gi.Points = new double[] { x, y };
					currentPath.ClearQueue(gi);
				}
				gi = new GraphicPathItem();
				gi.ItemCommand = 2;
				gi.Points = new double[] { x + w, y };
				currentPath.ClearQueue(gi);
				gi = new GraphicPathItem();
				gi.ItemCommand = 2;
				gi.Points = new double[] { x + w, y + h };
				currentPath.ClearQueue(gi);
				gi = new GraphicPathItem();
				gi.ItemCommand = 2;
				gi.Points = new double[] { x, y + h };
				currentPath.ClearQueue(gi);
				// The rectangle is closed and then a move-to back to (x, y) follows, so later
				// segments start from the rectangle's corner.
				gi = new GraphicPathItem();
				gi.ItemCommand = 6;
				gi.Points = new double[0];
				currentPath.ClearQueue(gi);
				gi = new GraphicPathItem();
				gi.ItemCommand = 1;
				gi.Points = new double[] { x, y };
				currentPath.ClearQueue(gi);
			}
			else if (op == PdfContentStreamOperatorType.c)
			{
				GraphicPathItem c1 = new GraphicPathItem();
				c1.ItemCommand = 3;
				c1.Points = new double[] { doubleOperands[1], doubleOperands[2], doubleOperands[3], doubleOperands[4], doubleOperands[5], doubleOperands[6] };
				currentPath.ClearQueue(c1);
			}
			else if (op == PdfContentStreamOperatorType.v)
			{
				// v carries four values: the second control point and the end point.
				GraphicPathItem v = new GraphicPathItem();
				v.ItemCommand = 4;
				v.Points = new double[] { doubleOperands[1], doubleOperands[2], doubleOperands[3], doubleOperands[4] };
				currentPath.ClearQueue(v);
			}
			else if (op == PdfContentStreamOperatorType.y)
			{
				// y carries four values as well: the first control point and the end point.
				GraphicPathItem y = new GraphicPathItem();
				y.ItemCommand = 5;
				y.Points = new double[] { doubleOperands[1], doubleOperands[2], doubleOperands[3], doubleOperands[4] };
				currentPath.ClearQueue(y);
			}
			else if (op == PdfContentStreamOperatorType.h)
			{
				GraphicPathItem h = new GraphicPathItem();
				h.ItemCommand = 6;
				h.Points = new double[0];
				currentPath.ClearQueue(h);
			}
			else if (op == PdfContentStreamOperatorType.n)
			{
				// Ends the path without painting it; a pending clip is still applied, which is how
				// W n sets a clip.
				if (clipPath != null)
				{
					pathLength.Invoke(clipPath, (PdfRenderingGraphicsState)graphicsState.Peek(), clipFillMode, false);
					clipPath = null;
				}
				ResetPath();
			}
			else if (op == PdfContentStreamOperatorType.w)
			{
				graphicsState.Peek().LineWidth = doubleOperands[1];
			}
			else if (op == PdfContentStreamOperatorType.j)
			{
				graphicsState.Peek().LineJoin = (PdfLineJoin)(int)doubleOperands[1];
			}
			else if (op == PdfContentStreamOperatorType.J)
			{
				graphicsState.Peek().LineCap = (PdfLineCap)(int)doubleOperands[1];
			}
			else if (op == PdfContentStreamOperatorType.d)
			{
				PdfGraphicsState getDashPhase = graphicsState.Peek();
				getDashPhase.DashPhase = doubleOperands[1];
				// Phase comes from the number operand and the dash lengths from the array operand.
				getDashPhase.DashPattern = BitmapLayout.BuildDrive(objectOperands[0] as PdfCosArray);
			}
			else if (op == PdfContentStreamOperatorType.S)
			{
				// Every painting branch draws first, then applies any clip set by W or W* to the
				// same state, then starts a new path; doing the clip first would clip the path's
				// own painting.
				optionsCollection.Invoke(currentPath, (PdfRenderingGraphicsState)graphicsState.Peek(), false);
				if (clipPath != null)
				{
					pathLength.Invoke(clipPath, (PdfRenderingGraphicsState)graphicsState.Peek(), clipFillMode, false);
					clipPath = null;
				}
				ResetPath();
			}
			else if (op == PdfContentStreamOperatorType.s)
			{
				// s closes the path with a command 6 item before stroking it.
				GraphicPathItem s = new GraphicPathItem();
				s.ItemCommand = 6;
				s.Points = new double[0];
				currentPath.ClearQueue(s);
				optionsCollection.Invoke(currentPath, (PdfRenderingGraphicsState)graphicsState.Peek(), false);
				if (clipPath != null)
				{
					pathLength.Invoke(clipPath, (PdfRenderingGraphicsState)graphicsState.Peek(), clipFillMode, false);
					clipPath = null;
				}
				ResetPath();
			}
			else if (op == PdfContentStreamOperatorType.f || op == PdfContentStreamOperatorType.F)
			{
				// f and F both fill with the nonzero winding rule through idInstance.
				idInstance.Invoke(currentPath, (PdfRenderingGraphicsState)graphicsState.Peek(), PdfFillMode.NonZeroWindingRule, false);
				if (clipPath != null)
				{
					pathLength.Invoke(clipPath, (PdfRenderingGraphicsState)graphicsState.Peek(), clipFillMode, false);
					clipPath = null;
				}
				ResetPath();
			}
			else if (op == PdfContentStreamOperatorType.fstar)
			{
				idInstance.Invoke(currentPath, (PdfRenderingGraphicsState)graphicsState.Peek(), PdfFillMode.EvenOddRule, false);
				if (clipPath != null)
				{
					pathLength.Invoke(clipPath, (PdfRenderingGraphicsState)graphicsState.Peek(), clipFillMode, false);
					clipPath = null;
				}
				ResetPath();
			}
			else if (op == PdfContentStreamOperatorType.b)
			{
				// b closes the path, then fills and strokes it through nodeAvailable with the
				// nonzero rule.
				GraphicPathItem b1 = new GraphicPathItem();
				b1.ItemCommand = 6;
				b1.Points = new double[0];
				currentPath.ClearQueue(b1);
				nodeAvailable.Invoke(currentPath, (PdfRenderingGraphicsState)graphicsState.Peek(), PdfFillMode.NonZeroWindingRule, false);
				if (clipPath != null)
				{
					pathLength.Invoke(clipPath, (PdfRenderingGraphicsState)graphicsState.Peek(), clipFillMode, false);
					clipPath = null;
				}
				ResetPath();
			}
			else if (op == PdfContentStreamOperatorType.bstar)
			{
				GraphicPathItem b2 = new GraphicPathItem();
				b2.ItemCommand = 6;
				b2.Points = new double[0];
				currentPath.ClearQueue(b2);
				nodeAvailable.Invoke(currentPath, (PdfRenderingGraphicsState)graphicsState.Peek(), PdfFillMode.EvenOddRule, false);
				if (clipPath != null)
				{
					pathLength.Invoke(clipPath, (PdfRenderingGraphicsState)graphicsState.Peek(), clipFillMode, false);
					clipPath = null;
				}
				ResetPath();
			}
			else if (op == PdfContentStreamOperatorType.B)
			{
				// B fills and strokes without closing the path first.
				nodeAvailable.Invoke(currentPath, (PdfRenderingGraphicsState)graphicsState.Peek(), PdfFillMode.NonZeroWindingRule, false);
				if (clipPath != null)
				{
					pathLength.Invoke(clipPath, (PdfRenderingGraphicsState)graphicsState.Peek(), clipFillMode, false);
					clipPath = null;
				}
				ResetPath();
			}
			else if (op == PdfContentStreamOperatorType.Bstar)
			{
				nodeAvailable.Invoke(currentPath, (PdfRenderingGraphicsState)graphicsState.Peek(), PdfFillMode.EvenOddRule, false);
				if (clipPath != null)
				{
					pathLength.Invoke(clipPath, (PdfRenderingGraphicsState)graphicsState.Peek(), clipFillMode, false);
					clipPath = null;
				}
				ResetPath();
			}
			else if (op == PdfContentStreamOperatorType.W)
			{
				// When PointCount is 2 and the path starts with a move-to, W sets no clip and any
				// earlier pending clip stays.
				if (currentPath.PointCount == 2 && currentPath.Start.ItemCommand == 1)
				{
					return;
				}
				clipPath = currentPath;
				clipFillMode = PdfFillMode.NonZeroWindingRule;
			}
			else if (op == PdfContentStreamOperatorType.Wstar)
			{
				// Even-odd counterpart of W, with the same test for a path that holds only its
				// starting move-to.
				if (currentPath.PointCount == 2)
				{
					if (currentPath.Start.ItemCommand == 1)
					{
						return;
					}
				}
				clipPath = currentPath;
				clipFillMode = PdfFillMode.EvenOddRule;
			}
			else if (op == PdfContentStreamOperatorType.sh)
			{
				PdfCosName sh = objectOperands[0] as PdfCosName;
				// The named shading is drawn with the current state's CTM, since a plain shading
				// resource has no PatternType entry.
				GraphicShading gt = CreateShading(graphicsState.Peek(), sh);
				wrapperID.Invoke(gt, (PdfRenderingGraphicsState)graphicsState.Peek());
			}
			else if (op == PdfContentStreamOperatorType.Do)
			{
				PdfCosName xObjectName = objectOperands[0] as PdfCosName;
				// A missing resource, a non-stream object and undecodable image data are each
				// reported; here ThrowExceptionForAnyErrors throws at once, IgnoreAllErrors
				// records and then throws, and every other mode only records.
				PdfCosObject xObject = (context as PdfContentStreamContainer).GetXObjectResource(xObjectName);
				if (xObject != null)
				{
					PdfCosStream xObjectStream = xObject as PdfCosStream;
					// An object that is not a stream cannot be drawn, so the operator ends after
					// the report.
					if (xObjectStream == null)
					{
						switch (errorHandling)
						{
						case PdfRenderingErrorHandling.ThrowExceptionForAnyErrors:
							{
								throw new PdfInvalidDataException("XObject " + xObjectName.Value + " is not a stream object");
							}
						case PdfRenderingErrorHandling.ThrowException:
						case PdfRenderingErrorHandling.IgnorePageContentErrors:
						case PdfRenderingErrorHandling.IgnorePageContentErrorsAndContinue:
						case PdfRenderingErrorHandling.IgnoreAllErrors:
						case PdfRenderingErrorHandling.IgnoreAllErrorsAndContinue:
							{
								PdfRenderingError renderingError = new PdfRenderingError(pageIndex, PdfRenderingErrorType.InvalidObjectType, "XObject " + xObjectName.Value + " is not a stream object");
								renderingErrors.Add(renderingError);
								if (errorHandling == PdfRenderingErrorHandling.IgnoreAllErrors)
								{
									throw new PdfInvalidDataException(renderingError.Message);
								}

								break;
							}
						}
						return;
					}
					// An absent or zero-length stream is reported under the same modes; afterwards
					// the Subtype check below still runs.
					if (xObjectStream.InternalStream == null || xObjectStream.InternalStream.Length == 0)
					{
						switch (errorHandling)
						{
						case PdfRenderingErrorHandling.ThrowExceptionForAnyErrors:
							{
								throw new PdfInvalidDataException("Missing data for XObject " + xObjectName.Value);
							}
						case PdfRenderingErrorHandling.ThrowException:
						case PdfRenderingErrorHandling.IgnorePageContentErrors:
						case PdfRenderingErrorHandling.IgnorePageContentErrorsAndContinue:
						case PdfRenderingErrorHandling.IgnoreAllErrors:
						case PdfRenderingErrorHandling.IgnoreAllErrorsAndContinue:
							{
								PdfRenderingError renderingError = new PdfRenderingError(pageIndex, PdfRenderingErrorType.MissingImageData, "Missing data for XObject " + xObjectName.Value);
								renderingErrors.Add(renderingError);
								if (errorHandling == PdfRenderingErrorHandling.IgnoreAllErrors)
								{
									throw new PdfInvalidDataException(renderingError.Message);
								}

								break;
							}
						}
					}

					// A stream without a Subtype name is skipped silently, with nothing recorded.
					PdfCosName subtype = xObjectStream[PdfNames.Subtype] as PdfCosName;
					if (subtype == null)
					{
						return;
					}
					if (subtype.Value == "/Image")
					{
						// The decoded image chooses its draw call: image masks go to wrapperMap,
						// unmasked images to variableCount, and images with a decoded mask to
						// sessionHandle.
						PdfVisualImage imageInfo = PdfImageDecoder.Decode(xObjectStream, true, true, false, lockPosition);
						if (imageInfo != null)
						{
							if (imageInfo.ImageStream != null)
							{
								if (imageInfo.IsImageMask)
								{
									wrapperMap.Invoke(new GraphicImage(new ImageRenderingSurface(imageInfo, true)), (PdfRenderingGraphicsState)graphicsState.Peek());
								}
								else if (imageInfo.Mask == null || (imageInfo.Mask != null && lockPosition.DecodeForNextGenEngine))
								{
									variableCount.Invoke(new GraphicImage(new ImageRenderingSurface(imageInfo, false)), (PdfRenderingGraphicsState)graphicsState.Peek());
								}
								else if (imageInfo.Mask.ImageStream != null)
								{
									sessionHandle.Invoke(new GraphicImage(new ImageRenderingSurface(imageInfo, false)), (PdfRenderingGraphicsState)graphicsState.Peek());
								}

								// A decoded image always returns here, even when its mask has no
								// stream and none of the calls above ran.
								return;
							}
						}

						// Reached when decoding gave no image or an image without a stream.
						switch (errorHandling)
						{
						case PdfRenderingErrorHandling.ThrowExceptionForAnyErrors:
							{
								throw new PdfInvalidDataException("Data for XObject " + xObjectName.Value + " could not be decoded");
							}
						case PdfRenderingErrorHandling.ThrowException:
						case PdfRenderingErrorHandling.IgnorePageContentErrors:
						case PdfRenderingErrorHandling.IgnorePageContentErrorsAndContinue:
						case PdfRenderingErrorHandling.IgnoreAllErrors:
						case PdfRenderingErrorHandling.IgnoreAllErrorsAndContinue:
							{
								PdfRenderingError renderingError = new PdfRenderingError(pageIndex, PdfRenderingErrorType.MissingImageData, "Data for XObject " + xObjectName.Value + " could not be decoded");
								renderingErrors.Add(renderingError);
								if (errorHandling == PdfRenderingErrorHandling.IgnoreAllErrors)
								{
									throw new PdfInvalidDataException(renderingError.Message);
								}
								break;
							}
						}
					}
					else if (subtype.Value == "/Form")
					{
						// Parent is set to the current container only while previousCancel draws
						// the form, then cleared.
						xObjectStream[PdfNames.Parent] = (context as PdfContentStreamContainer).ContentStreamContainer;
						previousCancel.Invoke(xObjectStream, graphicsState.Peek() as PdfRenderingGraphicsState, false);
						xObjectStream[PdfNames.Parent] = null;
					}
				}
				else
				{
					switch (errorHandling)
					{
					case PdfRenderingErrorHandling.ThrowExceptionForAnyErrors:
						{
							throw new PdfInvalidDataException("XObject " + xObjectName.Value + " could not be found");
						}
					case PdfRenderingErrorHandling.ThrowException:
					case PdfRenderingErrorHandling.IgnorePageContentErrors:
					case PdfRenderingErrorHandling.IgnorePageContentErrorsAndContinue:
					case PdfRenderingErrorHandling.IgnoreAllErrors:
					case PdfRenderingErrorHandling.IgnoreAllErrorsAndContinue:
						{
							PdfRenderingError renderingError = new PdfRenderingError(pageIndex, PdfRenderingErrorType.MissingObject, "XObject " + xObjectName.Value + " could not be found");
							renderingErrors.Add(renderingError);
							if (errorHandling == PdfRenderingErrorHandling.IgnoreAllErrors)
							{
								throw new PdfInvalidDataException(renderingError.Message);
							}
							break;
						}
					}
				}
			}
			else if (op == PdfContentStreamOperatorType.BI)
			{
				// Inline images use the same routing as XObject images, except that any mask
				// selects sessionHandle without checking DecodeForNextGenEngine.
				PdfVisualImage imageInfo = HandleInlineImage(context as PdfContentStreamContainer, null, true, lockPosition);
				if (imageInfo != null)
				{
					if (imageInfo.ImageStream != null)
					{
						if (imageInfo.IsImageMask)
						{
							wrapperMap.Invoke(new GraphicImage(new ImageRenderingSurface(imageInfo, true)), (PdfRenderingGraphicsState)graphicsState.Peek());
						}
						else if (imageInfo.Mask == null)
						{
							variableCount.Invoke(new GraphicImage(new ImageRenderingSurface(imageInfo, false)), (PdfRenderingGraphicsState)graphicsState.Peek());
						}
						else
						{
							sessionHandle.Invoke(new GraphicImage(new ImageRenderingSurface(imageInfo, false)), (PdfRenderingGraphicsState)graphicsState.Peek());
						}

						return;
					}
				}

				switch (errorHandling)
				{
				case PdfRenderingErrorHandling.ThrowExceptionForAnyErrors:
					{
						throw new PdfInvalidDataException("Data for inline image could not be decoded");
					}
				case PdfRenderingErrorHandling.ThrowException:
				case PdfRenderingErrorHandling.IgnorePageContentErrors:
				case PdfRenderingErrorHandling.IgnorePageContentErrorsAndContinue:
				case PdfRenderingErrorHandling.IgnoreAllErrors:
				case PdfRenderingErrorHandling.IgnoreAllErrorsAndContinue:
					{
						PdfRenderingError renderingError = new PdfRenderingError(pageIndex, PdfRenderingErrorType.MissingImageData, "Data for inline image could not be decoded");
						renderingErrors.Add(renderingError);
						if (errorHandling == PdfRenderingErrorHandling.IgnoreAllErrors)
						{
							throw new PdfInvalidDataException(renderingError.Message);
						}

						break;
					}
				}
			}
			else if (op == PdfContentStreamOperatorType.BT)
			{
				// BT numbers the text object and resets the matrices: Tm and Tlm to identity and
				// CloseAssistant to a separate identity.
				PdfRenderingGraphicsState gb = (PdfRenderingGraphicsState)graphicsState.Peek();
				textObjectCounter++;
				gb.ExtractDomain = textObjectCounter;
				gb.Tm = new PdfMatrix();
				// Tlm refers to the same matrix object as Tm; Td, TD, T* and the quote operators
				// give Tm a new copy after moving Tlm.
				gb.Tlm = gb.Tm;
				gb.CloseAssistant = new PdfMatrix();
			}
			else if (op == PdfContentStreamOperatorType.ET)
			{
				PdfRenderingGraphicsState textState = (PdfRenderingGraphicsState)graphicsState.Peek();
				// ET calls pathLength with the state's FindDisk path, the nonzero rule and true,
				// only when FindDisk is set.
				if (textState.FindDisk != null)
				{
					pathLength.Invoke(textState.FindDisk, textState, PdfFillMode.NonZeroWindingRule, true);
				}
			}
			else if (op == PdfContentStreamOperatorType.Tm)
			{
				PdfMatrix textMatrix = new PdfMatrix(doubleOperands[1], doubleOperands[2], doubleOperands[3], doubleOperands[4], doubleOperands[5], doubleOperands[6]);
				PdfRenderingGraphicsState trm = (PdfRenderingGraphicsState)graphicsState.Peek();
				// Tm and Tlm share the operand matrix, while CloseAssistant gets a copy, so glyph
				// advances that translate CloseAssistant leave Tm and Tlm unchanged.
				trm.Tm = textMatrix;
				trm.Tlm = textMatrix;
				trm.CloseAssistant = new PdfMatrix(textMatrix);
			}
			else if (op == PdfContentStreamOperatorType.Tr)
			{
				graphicsState.Peek().TextRenderingMode = (PdfTextRenderingMode)(int)doubleOperands[1];
			}
			else if (op == PdfContentStreamOperatorType.Tz)
			{
				// The operand is a percentage; Tz 50 gives a scaling of 0.5.
				graphicsState.Peek().HorizontalScaling = doubleOperands[1] / 100;
			}
			else if (op == PdfContentStreamOperatorType.Ts)
			{
				graphicsState.Peek().TextRise = doubleOperands[1];
			}
			else if (op == PdfContentStreamOperatorType.Tc)
			{
				graphicsState.Peek().CharacterSpacing = doubleOperands[1];
			}
			else if (op == PdfContentStreamOperatorType.Tw)
			{
				graphicsState.Peek().WordSpacing = doubleOperands[1];
			}
			else if (op == PdfContentStreamOperatorType.TL)
			{
				graphicsState.Peek().TextLeading = doubleOperands[1];
			}
			else if (op == PdfContentStreamOperatorType.Td)
			{
				PdfRenderingGraphicsState gt = (PdfRenderingGraphicsState)graphicsState.Peek();
				// Moves the line start in place and then makes Tm and CloseAssistant copies of it,
				// so the next glyph starts at the new line.
				gt.Tlm.Translate(doubleOperands[1], doubleOperands[2]);
				gt.Tm = new PdfMatrix(gt.Tlm);
				gt.CloseAssistant = new PdfMatrix(gt.Tlm);
			}
			else if (op == PdfContentStreamOperatorType.TD)
			{
				PdfRenderingGraphicsState er = (PdfRenderingGraphicsState)graphicsState.Peek();
				// TD also sets the leading to the negated y offset; TD 0 -14 gives a TextLeading
				// of 14 before the move.
				er.TextLeading = -doubleOperands[2];
				er.Tlm.Translate(doubleOperands[1], doubleOperands[2]);
				er.Tm = new PdfMatrix(er.Tlm);
				er.CloseAssistant = new PdfMatrix(er.Tlm);
			}
			else if (op == PdfContentStreamOperatorType.Tstar)
			{
				PdfRenderingGraphicsState gc = (PdfRenderingGraphicsState)graphicsState.Peek();
				// T* moves to the next line by the current leading; with TextLeading 14 the line
				// start moves by (0, -14).
				gc.Tlm.Translate(0, -gc.TextLeading);
				gc.Tm = new PdfMatrix(gc.Tlm);
				gc.CloseAssistant = new PdfMatrix(gc.Tlm);
			}
			else if (op == PdfContentStreamOperatorType.Tf)
			{
				PdfCosName objectOperand = objectOperands[0] as PdfCosName;
				double fontSize = doubleOperands[1];
				PdfRenderingGraphicsState fontState = (PdfRenderingGraphicsState)graphicsState.Peek();
				// LoadFont also sets FontDictionary on the state; when no font object can be
				// built, Font becomes null and text shown afterwards is skipped by ShowText.
				fontState.Font = LoadFont(fontState, objectOperand);
				fontState.FontSize = fontSize;
			}
			else if (op == PdfContentStreamOperatorType.Tj || op == PdfContentStreamOperatorType.TJ)
			{
				ShowText(objectOperands[0]);
			}
			else if (op == PdfContentStreamOperatorType.apostrophe)
			{
				PdfRenderingGraphicsState gta = (PdfRenderingGraphicsState)graphicsState.Peek();
				gta.Tlm.Translate(0, -gta.TextLeading);
				gta.Tm = new PdfMatrix(gta.Tlm);
				gta.CloseAssistant = new PdfMatrix(gta.Tlm);
				ShowText(objectOperands[0]);
			}
			else if (op == PdfContentStreamOperatorType.quotation)
			{
				PdfRenderingGraphicsState qw = (PdfRenderingGraphicsState)graphicsState.Peek();
				// The double quote operator sets word spacing from operand 1 and character spacing
				// from operand 2, then acts like the single quote operator.
				qw.WordSpacing = doubleOperands[1];
				qw.CharacterSpacing = doubleOperands[2];
				qw.Tlm.Translate(0, -qw.TextLeading);
				qw.Tm = new PdfMatrix(qw.Tlm);
				qw.CloseAssistant = new PdfMatrix(qw.Tlm);
				ShowText(objectOperands[0]);
			}
			else if (!Enum.IsDefined(typeof(PdfContentStreamOperatorType), op))
			{
				string errorMessage = "Invalid token in page content stream";
				switch (errorHandling)
				{
				case PdfRenderingErrorHandling.ThrowException:
				case PdfRenderingErrorHandling.ThrowExceptionForAnyErrors:
					{
						throw new PdfInvalidPageContentException(errorMessage);
					}
				case PdfRenderingErrorHandling.IgnorePageContentErrors:
				case PdfRenderingErrorHandling.IgnorePageContentErrorsAndContinue:
				case PdfRenderingErrorHandling.IgnoreAllErrors:
				case PdfRenderingErrorHandling.IgnoreAllErrorsAndContinue:
					{
						PdfRenderingError renderingError = new PdfRenderingError(pageIndex, PdfRenderingErrorType.InvalidPageContentToken, errorMessage);
						renderingErrors.Add(renderingError);
						if (errorHandling == PdfRenderingErrorHandling.IgnorePageContentErrors || errorHandling == PdfRenderingErrorHandling.IgnoreAllErrors)
						{
							throw new PdfInvalidPageContentException(errorMessage);
						}
						break;
					}
				}
			}
		}
		/// <summary>
		/// Closes the clip levels this stream left open by calling messageInitialized once per
		/// level above initialClipDepth; for example a final depth of 4 over a baseline of 1 gives
		/// three calls.
		/// </summary>
		public override void HandleEndParsing()
		{
			int read = graphicsState.Peek().ClipDepth;
			while (read > initialClipDepth)
			{
				messageInitialized.Invoke();
				read--;
			}

		}
		/// <summary>
		/// Copies the entries of a named ExtGState resource into the given state; an unknown name
		/// leaves the state unchanged and calls nothing.
		/// </summary>
		private void ApplyExtGState(PdfCosName stateName, PdfGraphicsState edit)
		{
			PdfCosDictionary de = (context as PdfContentStreamContainer).GetGraphicsStateResource(stateName);
			if (de != null)
			{
				// Missing ca or CA entries keep the current alpha values, since they are passed as
				// the defaults.
				edit.FillAlpha = de.GetKeyValueAsNumber(PdfNames.ca, edit.FillAlpha);
				edit.StrokeAlpha = de.GetKeyValueAsNumber(PdfNames.CA, edit.StrokeAlpha);
				// A soft mask given as a dictionary replaces CopyDevice; the name /None clears it;
				// any other name leaves it as it was.
				PdfCosDictionary dmCos = de[PdfNames.SMask] as PdfCosDictionary;
				if (dmCos != null)
				{
					(edit as PdfRenderingGraphicsState).CopyDevice = GraphicSoftMask.IncreaseQueue(dmCos);
				}
				else
				{
					PdfCosName sm = de[PdfNames.SMask] as PdfCosName;
					if (sm != null)
					{
						if (sm.Value == "/None")
						{
							(edit as PdfRenderingGraphicsState).CopyDevice = null;
						}
					}

				}

				// parentLog is called after the alpha and soft mask updates and before the blend
				// mode is read.
				parentLog.Invoke(edit as PdfRenderingGraphicsState);
				try
				{
					// A missing BM counts as /Normal, and /Compatible is treated as /Normal.
					String blendmode = de.GetKeyValueAsString(PdfNames.BM, "/Normal");
					if (blendmode == "/Compatible")
					{
						blendmode = "/Normal";
					}
					// The leading slash is stripped and the name parsed ignoring case, so
					// "/Multiply" becomes PdfBlendMode.Multiply; if this step throws, for example
					// on an unknown name, BlendMode keeps its old value and propStoreMap is not
					// called.
					edit.BlendMode = (PdfBlendMode)Enum.Parse(typeof(PdfBlendMode), blendmode.Substring(1), true);
					propStoreMap.Invoke(edit as PdfRenderingGraphicsState);
				}
				catch
				{
				}
			}
		}
		/// <summary>
		/// Looks up a shading resource by name and builds it; a missing resource gives null.
		/// </summary>
		private GraphicShading CreateShading(PdfGraphicsState state, PdfCosName shadingName)
		{
			var dictionary = (context as PdfContentStreamContainer).GetShadingResource(shadingName);
			return CreateShading(state, dictionary);
		}
		/// <summary>
		/// Accepts either a shading dictionary or a shading pattern dictionary and returns null
		/// when neither yields a shading.
		/// </summary>
		private GraphicShading CreateShading(PdfGraphicsState state, PdfCosDictionary w)
		{
			GraphicShading gS = null;
			PdfMatrix a = null;
			if (w != null)
			{
				// A PatternType entry marks a pattern dictionary: its Matrix is read, when
				// present, and the actual shading is taken from its Shading entry.
				if (w[PdfNames.PatternType] != null)
				{
					PdfCosArray matrix = w[PdfNames.Matrix] as PdfCosArray;
					if (matrix != null)
					{
						double[] cnm = BitmapLayout.BuildDrive(matrix);
						a = new PdfMatrix(cnm[0], cnm[1], cnm[2], cnm[3], cnm[4], cnm[5]);
					}
					w = w[PdfNames.Shading] as PdfCosDictionary;
				}
				if (w != null)
				{
					gS = GraphicShading.IncreaseControl(w);
				}
			}
			if (gS != null)
			{
				// With a pattern matrix, Matrix and CTM are set to that one matrix object and the
				// current CTM is not used; for example a matrix [2 0 0 2 0 0] becomes both values.
				if (a != null)
				{
					gS.Matrix = a;
					gS.CTM = a;
				}
				else
				{
					// Without a pattern matrix, Matrix is identity and CTM is a copy of the
					// state's CTM, so later changes to the state do not move the shading.
					gS.Matrix = new PdfMatrix();
					gS.CTM = new PdfMatrix(state.CTM);
				}
			}
			return gS;
		}
		/// <summary>
		/// Resolves a font resource to a loaded font, setting FontDictionary on the state along the
		/// way; the result may be null if the loader returns null.
		/// </summary>
		private ActionScope LoadFont(PdfGraphicsState state, PdfCosName fontName)
		{
			ActionScope font = null;
			// The cache key uses the resource name, so the same name maps to one font for the life
			// of this parser.
			String key = "F:" + fontName.Value;
			long objectNumber = 0;
			PdfCosDictionary fontDictionary = (context as PdfContentStreamContainer).GetFontResource(fontName);
			// A missing resource is reported, thrown only in ThrowExceptionForAnyErrors or after
			// recording in IgnoreAllErrors, and then replaced below by a Type1 Helvetica
			// dictionary with WinAnsiEncoding.
			if (fontDictionary == null)
			{
				String eM = "Font " + fontName.Value + " cannot be found";
				switch (errorHandling)
				{
				case PdfRenderingErrorHandling.ThrowExceptionForAnyErrors:
					{
						throw new PdfInvalidPageContentException(eM);
					}
				case PdfRenderingErrorHandling.ThrowException:
				case PdfRenderingErrorHandling.IgnorePageContentErrors:
				case PdfRenderingErrorHandling.IgnorePageContentErrorsAndContinue:
				case PdfRenderingErrorHandling.IgnoreAllErrors:
				case PdfRenderingErrorHandling.IgnoreAllErrorsAndContinue:
					{
						PdfRenderingError renderingError = new PdfRenderingError(pageIndex, PdfRenderingErrorType.MissingObject, eM);
						renderingErrors.Add(renderingError);
						if (errorHandling == PdfRenderingErrorHandling.IgnoreAllErrors)
						{
							throw new PdfInvalidPageContentException(eM);
						}
						break;
					}
				}
				fontDictionary = new PdfCosDictionaryContainer();
				fontDictionary[PdfNames.Type] = PdfNames.Font;
				fontDictionary[PdfNames.Subtype] = PdfNames.Type1;
				fontDictionary[PdfNames.Encoding] = PdfNames.WinAnsiEncoding;
				fontDictionary[PdfNames.BaseFont] = new PdfCosName("/Helvetica");
			}
			else
			{
				PdfCosDictionaryContainer fontContainer = fontDictionary as PdfCosDictionaryContainer;
				if (fontContainer != null)
				{
					// Only dictionaries read from the file carry an object number; 0 means none
					// and disables the shared cache.
					objectNumber = fontContainer.OriginalObjectNumber;
				}
			}
			// FontDictionary is set before any cache lookup, so it is updated on cache hits too.
			state.FontDictionary = fontDictionary;
			if (fontsByKey.ContainsKey(key))
			{
				font = (ActionScope)fontsByKey[key];
			}
			else
			{
				if (objectNumber != 0)
				{
					// A hit in the shared cache returns at once and is not added to fontsByKey, so
					// the next Tf with this name checks both caches again.
					if (fontsByObjectNumber.ContainsKey(objectNumber))
					{
						font = (ActionScope)fontsByObjectNumber[objectNumber];
						return font;
					}
				}
				PdfCosName subtype = fontDictionary[PdfNames.Subtype] as PdfCosName;
				PdfCosObject descendantFonts = fontDictionary[PdfNames.DescendantFonts];
				PdfCosObject charProcs = fontDictionary[PdfNames.CharProcs];
				// Type0 goes to LoadType0Font and Type3 to LoadType3Font; Type1, MMType1, TrueType
				// and any unrecognised subtype use LoadSimpleFont.
				if (subtype != null)
				{
					if (subtype.Value == "/Type0")
					{
						font = ActivityTable.LoadType0Font(fontDictionary, childReason);
					}
					else if (subtype.Value == "/Type1")
					{
						font = ActivityTable.LoadSimpleFont(fontDictionary, childReason);
					}
					else if (subtype.Value == "/MMType1")
					{
						font = ActivityTable.LoadSimpleFont(fontDictionary, childReason);
					}
					else if (subtype.Value == "/TrueType")
					{
						font = ActivityTable.LoadSimpleFont(fontDictionary, childReason);
					}
					else if (subtype.Value == "/Type3")
					{
						font = ActivityTable.LoadType3Font(fontDictionary);
					}
					else
					{
						font = ActivityTable.LoadSimpleFont(fontDictionary, childReason);
					}
				}
				else if (charProcs != null)
				{
					font = ActivityTable.LoadType3Font(fontDictionary);
				}
				else if (descendantFonts != null)
				{
					font = ActivityTable.LoadType0Font(fontDictionary, childReason);
				}
				else
				{
					font = ActivityTable.LoadSimpleFont(fontDictionary, childReason);
				}
				// A null result is not cached, so a failing font is loaded again on each Tf.
				if (font != null)
				{
					fontsByKey[key] = font;
					if (objectNumber != 0)
					{
						fontsByObjectNumber[objectNumber] = font;
					}
				}
			}
			return font;
		}
		/// <summary>
		/// Handles the operands of Tj, TJ and the quote operators: draws each string and applies
		/// the number adjustments of a TJ array, then hands the collected glyphs to
		/// propStoreEnabled.
		/// </summary>
		private void ShowText(PdfCosObject textObject)
		{
			PdfRenderingGraphicsState gs = graphicsState.Peek() as PdfRenderingGraphicsState;
			// Without a font nothing is drawn, propStoreEnabled is not called and the position
			// does not move.
			if (gs.Font == null)
			{
				return;
			}
			// A new list per show operator; ShowGlyph sets RegisterView from the first glyph added
			// to it.
			gs.CheckProcess = new List<GlyphDisplayContext>();
			if (textObject.Type == PdfCosObjectType.Array)
			{
				PdfCosArray textArray = textObject as PdfCosArray;
				for (int i = 0; i < textArray.Length; i++)
				{
					if (textArray[i].Type == PdfCosObjectType.String)
					{
						ShowString(gs, (PdfCosString)textArray[i]);
					}
					else if (textArray[i].Type == PdfCosObjectType.Number)
					{
						// Numbers are in thousandths of text space and reduce the advance; for
						// example 250 at font size 12 gives a distance of -3, moving the position
						// back by 3 times the horizontal scaling.
						AdvanceText(gs, -((PdfCosNumber)textArray[i]).Value * gs.FontSize * 0.001);
					}
				}
			}
			else if (textObject.Type == PdfCosObjectType.String)
			{
				PdfCosString str = textObject as PdfCosString;
				ShowString(gs, str);
			}
			// Called once per show operator, after all its glyphs have been added to CheckProcess.
			propStoreEnabled.Invoke(gs);
		}
		/// <summary>
		/// Walks the string's bytes code by code, with the font's encoding CMap deciding how many
		/// bytes each code takes.
		/// </summary>
		private void ShowString(PdfRenderingGraphicsState state, PdfCosString text)
		{
			byte[] byteValue = text.BinaryValue;
			int b = 0;
			int code = 0;
			int codeLength = 0;
			int ii = -1;
			while (b < byteValue.Length)
			{
				// ReadCode reports the length of the code read; b advances by that length, so
				// one-byte and multi-byte codes can mix.
				code = state.Font.EncodingCMap.ReadCode(byteValue, b, out codeLength);
				ii = state.Font.EncodingCMap.Lookup(code);
				// A negative lookup result draws nothing; the lookup result, not the raw code, is
				// what ShowGlyph receives.
				if (ii >= 0)
				{
					ShowGlyph(state, ii);
				}
				// Word spacing is added only for the single-byte code 32, and even when no glyph
				// was drawn for it; a two-byte code of value 32 gets none.
				if (code == 32 && codeLength == 1)
				{
					AdvanceText(state, (state.WordSpacing));
				}
				b += codeLength;
			}
		}
		/// <summary>
		/// Moves the glyph position CloseAssistant by a distance in text space units; negative
		/// values, as from TJ numbers, move it backwards.
		/// </summary>
		private void AdvanceText(PdfRenderingGraphicsState state, double distance)
		{
			// Horizontal selects horizontal writing. In vertical writing the advance moves down
			// the y axis and horizontal scaling does not apply.
			if (state.Font.Horizontal)
			{
				state.CloseAssistant.Translate(distance * state.HorizontalScaling, 0);
			}
			else
			{
				state.CloseAssistant.Translate(0, -distance);
			}
		}
		/// <summary>
		/// Records one glyph at the current position in CheckProcess and then moves the position by
		/// the glyph's advance.
		/// </summary>
		private void ShowGlyph(PdfRenderingGraphicsState state, int code)
		{
			// Maps glyph space to text space: font size times horizontal scaling across, font size
			// up, raised by the text rise; size 10, scaling 1 and rise 2 give (10, 0, 0, 10, 0,
			// 2).
			PdfMatrix builderMatrix = new PdfMatrix(state.FontSize * state.HorizontalScaling, 0, 0, state.FontSize, 0, state.TextRise);
			int glyphIndex = state.Font.UnregisterOutline(code);
			PdfMatrix offsetMatrix = null;
			double x1 = 0;
			double y1 = 0;
			double xTemp = 0;
			double yTemp = 0;
			// In vertical writing the position is saved, then shifted by the glyph's vertical
			// origin from metric entries 3 and 4; for an entry 3 of 500 at size 12 the shift is -6
			// on x.
			if (state.Font.Horizontal == false)
			{
				offsetMatrix = new PdfMatrix(state.CloseAssistant);
				state.Font.ViewBookmark(code, glyphMetrics);
				x1 = glyphMetrics[3] * 0.001;
				y1 = glyphMetrics[4] * 0.001;
				xTemp = x1 * state.FontSize;
				yTemp = y1 * state.FontSize;

				state.CloseAssistant.Translate(-xTemp, -yTemp);
			}

			// The glyph's display matrix is the current position combined with the size matrix;
			// its TX and TY give the glyph origin stored below.
			PdfMatrix glyphDisplayMatrix = new PdfMatrix(state.CloseAssistant);
			glyphDisplayMatrix.Multiply(builderMatrix);
			// The first glyph of a show operator sets RegisterView to its matrix with the
			// translation removed, leaving only scale and rotation.
			if (state.CheckProcess.Count == 0)
			{
				state.RegisterView = new PdfMatrix(glyphDisplayMatrix);
				state.RegisterView.TX = 0;
				state.RegisterView.TY = 0;
			}

			GlyphDisplayContext gc = new GlyphDisplayContext();
			gc.GlyphIndex = glyphIndex;
			gc.X = glyphDisplayMatrix.TX;
			gc.Y = glyphDisplayMatrix.TY;
			state.CheckProcess.Add(gc);

			// The outline is loaded unless the font program's type is RegistryType.line; a space
			// (code 32) that maps to glyph 0 in WinAnsiEncoding also gets no outline.
			if (state.Font.FontProgram.IncreaseQueue.LoadMenuItem != RegistryType.line)
			{
				if (!(code == 32 && glyphIndex == 0 && state.Font.EncodingCMap.DisconnectDeployment == "/WinAnsiEncoding"))
				{
					GlyphDefinition gd = state.Font.FontProgram.IncreaseQueue.CleanPackage(glyphIndex, state.Font);
					gc.VectorGlyph = gd;
				}
			}
			// Horizontal advance is (width / 1000 × size + character spacing) × horizontal
			// scaling; width 500, size 12, spacing 1 and scaling 1 give 7. Word spacing is added
			// separately by ShowString.
			if (state.Font.Horizontal)
			{
				state.Font.CloneDeployment(code, glyphMetrics);
				double horWidth = (((glyphMetrics[2] * 0.001) * state.FontSize) + state.CharacterSpacing) * state.HorizontalScaling;
				state.CloseAssistant.Translate(horWidth, 0);
			}
			else
			{
				// Vertical advance uses the same metric entry without horizontal scaling; the
				// saved position is restored first, so the origin shift above does not add up
				// across glyphs.
				state.Font.ViewBookmark(code, glyphMetrics);
				double vertWidth = ((glyphMetrics[2] * 0.001) * state.FontSize) + state.CharacterSpacing;
				state.CloseAssistant = offsetMatrix;
				state.CloseAssistant.Translate(0, vertWidth);
			}
		}
	}
}

/*
 * Walks a PDF content stream one operator at a time and turns what it paints into a flat list of
 * visual objects: paths, images, shadings, text runs and form XObjects. Each object is stamped
 * with its own CTM, the current clip, the alpha values, the active marked-content id and the
 * optional content group in force. HandleOperator takes each operator with its operands. It keeps
 * graphics state on the inherited stack and gathers path segments until a painting, clipping or
 * end-path operator consumes them. Text operators go to a TemplateService, and its output is
 * collected after each show-text operator. Form XObjects are parsed by a child ActivityProvider
 * that shares the chain of forms being drawn, so a form that draws itself is skipped rather than
 * entered again.
 */
using System.Collections.Generic;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.Operators;
using Mivoza.Pdf.Graphics.OptionalContent;
using Mivoza.Pdf.Imaging;
using Mivoza.Pdf.NetStandard;
namespace Mivoza.Pdf.NETStandard
{
internal partial class ActivityProvider : PdfContentParser
{
/// <summary>
/// Optional content groups opened by BDC/BMC, innermost on top; the bottom entry is the group
/// passed to the constructor, which may be null.
/// </summary>
private Stack<PdfOptionalContentGroup> optionalContentGroups;
/// <summary>
/// Builds text runs for text operators; its results are read back from ToggleCommand after each
/// show-text operator.
/// </summary>
private TemplateService textParser;
/// <summary>
/// Path segments in user-space coordinates since the last painting, clipping or end-path operator;
/// they are mapped through the CTM only when the path is consumed.
/// </summary>
private List<PdfPathItem> pathItems;
/// <summary>
/// Output list, in the order objects are painted.
/// </summary>
private List<PdfVisualObject> visualObjects;
/// <summary>
/// Marked-content id stamped on new objects; -1 means no tagged section is open.
/// </summary>
private int markedContentId;
/// <summary>
/// Number of nested marked-content sections open since the current id was set; when an EMC brings
/// it back to zero the id is cleared.
/// </summary>
private int markedContentDepth;
/// <summary>
/// Form XObject streams currently being parsed, outermost first. The same list instance is handed
/// to every nested form parser, so all levels share one chain.
/// </summary>
private List<PdfCosStream> formStack;
/// <summary>
/// Starts with a fresh graphics state and no optional content group.
/// </summary>
internal ActivityProvider(PdfContentStreamContainer container, int markedContentId) : this(new PdfGraphicsState(), container, markedContentId, null)
{
}
/// <summary>
/// Used directly for nested forms, which pass the state in force at the Do operator, the outer
/// marked-content id and the group in force where the form was drawn.
/// </summary>
internal ActivityProvider(PdfGraphicsState state, PdfContentStreamContainer container, int markedContentId, PdfOptionalContentGroup optionalContentGroup) : base(container, state)
{
this.visualObjects = new List<PdfVisualObject>();
this.textParser = new TemplateService(container, state, markedContentId);
this.pathItems = new List<PdfPathItem>();
this.markedContentId = markedContentId;
this.markedContentDepth = 0;
this.optionalContentGroups = new Stack<PdfOptionalContentGroup>();
// Seeds the stack so AttachSymbol has an entry even before any marked content opens.
this.optionalContentGroups.Push(optionalContentGroup);
this.formStack = new List<PdfCosStream>();
}
/// <summary>
/// Optional content group for new objects: the top of the stack, or null when the stack is empty or
/// the top entry is null.
/// </summary>
internal PdfOptionalContentGroup AttachSymbol
{
get
{
PdfOptionalContentGroup group = null;
if (this.optionalContentGroups.Count > 0)
{
group = this.optionalContentGroups.Peek();
}
return group;
}
}
/// <summary>
/// The live output list, not a copy; a nested form's objects are read from here after its
/// ParseContent call returns.
/// </summary>
internal List<PdfVisualObject> BatchBuildClient
{
get
{
return this.visualObjects;
}
}
/// <summary>
/// Graphics state changes go to the state on top of the inherited stack, and path operators feed
/// pathItems. Painting operators turn the pending path, an XObject, a shading or a text run into a
/// visual object. Operators not listed here fall through and are ignored.
/// </summary>
public override void HandleOperator(PdfContentStreamOperatorType op, double[] doubleOperands, List<PdfCosObject> objectOperands)
{
// Per-parse options shared with nested form parsers; the form branch swaps its Resources while a
// form is parsed.
ConfigType options = this.context as ConfigType;
this.textParser.Context = options?.TextContext; // the text parser reads its context as a DiskDesigner
// Every branch works on this top state; q pushes a new state built from it, so changes made after
// q are dropped by the matching Q.
PdfGraphicsState state = this.graphicsState.Peek();
// BDC opens a marked-content section with properties. A /OC tag with a named properties operand
// switches to the group that QuoteDeployment resolves for that name; any other case keeps the
// enclosing group.
if (op == PdfContentStreamOperatorType.BeginMarkedContentPropertyList)
{
bool isOptionalContent = false;
// Defaults to the enclosing group so non-OC sections inherit it.
PdfOptionalContentGroup group = this.AttachSymbol;
if (objectOperands.Count > 0)
{
PdfCosName tag = objectOperands[0] as PdfCosName;
isOptionalContent = tag != null && tag.Value == "/OC";
}
if (objectOperands.Count > 1)
{
PdfCosDictionary properties = objectOperands[1] as PdfCosDictionary;
int mcid;
if (properties != null)
{
// An MCID in an inline properties dictionary is adopted only when no id is active, so the
// outermost tagged section keeps its id. For example, a BDC with MCID 7 inside one with MCID 3
// leaves the id at 3 and only deepens the count.
mcid = properties.PublishAction(PdfNames.MCID, -1);
if (mcid != -1 && this.markedContentId == -1)
{
this.markedContentId = mcid;
}
}
PdfCosName propertiesName = objectOperands[1] as PdfCosName;
// For /OC the second operand is a name into the properties resources rather than an inline
// dictionary.
if (propertiesName != null & isOptionalContent)
{
string name = propertiesName.Value;
group = this.contentStreamContainer.QuoteDeployment(name);
}
}
// Depth counts only while an id is set. Example: a BDC with MCID 5 sets id 5 and depth 1, and a
// nested BMC makes depth 2. The first EMC makes it 1, and the second makes it 0, which clears the
// id.
if (this.markedContentId != -1)
{
this.markedContentDepth++;
}
// Pushed even when unchanged, so each EMC has one entry to pop.
this.optionalContentGroups.Push(group);
return;
}
else if (op == PdfContentStreamOperatorType.BeginMarkedContent)
{
// BMC carries no properties; it deepens the count only inside a tagged section, so that its EMC
// does not end the section early.
if (this.markedContentDepth > 0)
{
this.markedContentDepth++;
}
// Repeats the current group so BMC/EMC stays balanced on the stack.
this.optionalContentGroups.Push(this.AttachSymbol);
return;
}
else if (op == PdfContentStreamOperatorType.EndMarkedContent)
{
if (this.markedContentDepth > 0)
{
this.markedContentDepth--;
}
// Also reached when depth was already zero, so an EMC outside any tracked section still clears the
// id.
if (this.markedContentDepth == 0)
{
this.markedContentId = -1;
}
// Guarded so an unbalanced EMC does not pop an empty stack.
if (this.optionalContentGroups.Count > 0)
{
this.optionalContentGroups.Pop();
return;
}
}
else if (op == PdfContentStreamOperatorType.SaveGraphicsState)
{
this.graphicsState.Push(new PdfGraphicsState(state));
return;
}
else if (op == PdfContentStreamOperatorType.RestoreGraphicsState)
{
this.graphicsState.Pop();
return;
}
else if (op == PdfContentStreamOperatorType.SetGraphicsState)
{
// gs: the operand names an entry in the ExtGState resources.
PdfCosName stateName = objectOperands[0] as PdfCosName;
state.ActiveFontName = stateName.Value;
PdfCosDictionary extGState = PdfContentStreamContainer.UncheckDockingPane((this.context as ConfigType).Resources, PdfNames.ExtGState, stateName) as PdfCosDictionary;
if (extGState != null)
{
// ca sets fill alpha and CA sets stroke alpha; each keeps its current value when its key is
// absent.
state.FillAlpha = extGState.GetKeyValueAsNumber(PdfNames.ca, state.FillAlpha);
state.StrokeAlpha = extGState.GetKeyValueAsNumber(PdfNames.CA, state.StrokeAlpha);
try
{
// BM is read as a name such as "/Multiply". Substring(1) drops the slash, and the rest is matched
// to PdfBlendMode ignoring case. If the lookup or the parse throws, the catch leaves the blend
// mode unchanged.
string blendMode = extGState.GetKeyValueAsString(PdfNames.BM,"/Normal");
state.BlendMode = (PdfBlendMode)System.Enum.Parse(typeof(PdfBlendMode), blendMode.Substring(1), true);
}
catch
{
}
}
}
else if (op == PdfContentStreamOperatorType.ConcatenateMatrix)
{
this.HandleConcatenateMatrix(state, doubleOperands);
return;
}
else if (op == PdfContentStreamOperatorType.SetLineWidth)
{
this.HandleSetLineWidth(state, doubleOperands);
return;
}
else if (op == PdfContentStreamOperatorType.SetLineCap)
{
this.HandleSetLineCap(state, doubleOperands);
return;
}
else if (op == PdfContentStreamOperatorType.SetLineJoin)
{
this.HandleSetLineJoin(state, doubleOperands);
return;
}
else if (op == PdfContentStreamOperatorType.SetLineDashPattern)
{
this.HandleSetLineDashPattern(state, doubleOperands, objectOperands);
return;
}
else if (op == PdfContentStreamOperatorType.MoveTo || op == PdfContentStreamOperatorType.LineTo)
{
// m and l: coordinates are read from operand indices 1 and 2 and stored untransformed; the CTM is
// applied only when the path is consumed.
PdfPathItem lineItem = new PdfPathItem(op == PdfContentStreamOperatorType.MoveTo? PdfPathItemType.MoveTo : PdfPathItemType.LineTo);
lineItem.Points = new PdfPoint[]{new PdfPoint(doubleOperands[1],doubleOperands[2])};
this.pathItems.Add(lineItem);
return;
}
else if (op == PdfContentStreamOperatorType.CCurveTo)
{
PdfPathItem curveItem = new PdfPathItem(PdfPathItemType.CCurveTo);
// c: two control points followed by the end point.
curveItem.Points = new PdfPoint[]{new PdfPoint(doubleOperands[1],doubleOperands[2]), new PdfPoint(doubleOperands[3],doubleOperands[4]), new PdfPoint(doubleOperands[5],doubleOperands[6])};
this.pathItems.Add(curveItem);
return;
}
else if (op == PdfContentStreamOperatorType.VCurveTo || op == PdfContentStreamOperatorType.YCurveTo)
{
// v and y carry one control point plus the end point. In PDF, v reuses the current point as the
// first control point, and y reuses the end point as the second.
PdfPathItem curveItem = new PdfPathItem(op == PdfContentStreamOperatorType.VCurveTo? PdfPathItemType.VCurveTo : PdfPathItemType.YCurveTo);
curveItem.Points = new PdfPoint[]{new PdfPoint(doubleOperands[1],doubleOperands[2]), new PdfPoint(doubleOperands[3],doubleOperands[4])};
this.pathItems.Add(curveItem);
return;
}
else if (op == PdfContentStreamOperatorType.Rectangle)
{
PdfPathItem rectangleItem = new PdfPathItem(PdfPathItemType.Rectangle);
// re is stored as two opposite corners, the origin and the origin plus the size; for example x 10,
// y 20, width 30 and height 40 give (10,20) and (40,60).
rectangleItem.Points = new PdfPoint[]{new PdfPoint(doubleOperands[1],doubleOperands[2]), new PdfPoint(doubleOperands[1] + doubleOperands[3],doubleOperands[2] + doubleOperands[4])};
this.pathItems.Add(rectangleItem);
return;
}
else if (op == PdfContentStreamOperatorType.CloseSubpath)
{
PdfPathItem closeItem = new PdfPathItem(PdfPathItemType.CloseSubpath);
this.pathItems.Add(closeItem);
return;
}
else if (op == PdfContentStreamOperatorType.Stroke)
{
this.AddStrokedPath(state);
return;
}
else if (op == PdfContentStreamOperatorType.CloseStroke)
{
// s closes the subpath before stroking, so the closing segment is part of the stroked path.
PdfPathItem closeItem = new PdfPathItem(PdfPathItemType.CloseSubpath);
this.pathItems.Add(closeItem);
this.AddStrokedPath(state);
return;
}
else if (op == PdfContentStreamOperatorType.FillNonZero || op == PdfContentStreamOperatorType.FillNonZero2 || op == PdfContentStreamOperatorType.FillOddEven)
{
// f, F and f* produce a filled path; the fill rule is chosen inside AddFilledPath.
this.AddFilledPath(state, op);
return;
}
else if (op == PdfContentStreamOperatorType.FillNonZeroStroke || op == PdfContentStreamOperatorType.FillEvenOddStroke)
{
this.AddFilledStrokedPath(state, op);
return;
}
else if (op == PdfContentStreamOperatorType.CloseFillNonZeroStroke || op == PdfContentStreamOperatorType.CloseFillEvenOddStroke)
{
// b and b* close the subpath first, then fill and stroke.
PdfPathItem closeItem = new PdfPathItem(PdfPathItemType.CloseSubpath);
this.pathItems.Add(closeItem);
this.AddFilledStrokedPath(state, op);
return;
}
else if (op == PdfContentStreamOperatorType.EndPath)
{
// n paints nothing; EndPath decides whether the pending segments still need an object of their
// own.
this.EndPath(state);
return;
}
else if (op == PdfContentStreamOperatorType.SetClipNonZero || op == PdfContentStreamOperatorType.SetClipEvenOdd)
{
// W and W* record a clip without consuming the pending segments, so the painting operator or n
// that follows still sees them.
this.AddClippingPath(state, op);
return;
}
else if (op == PdfContentStreamOperatorType.DisplayXObject)
{
// Do: resolves the name in the current XObject resources; names that do not resolve to a stream
// are ignored.
PdfCosName xObjectName = objectOperands[0] as PdfCosName;
PdfCosStream xObject = PdfContentStreamContainer.UncheckDockingPane(options.Resources, PdfNames.XObject, xObjectName) as PdfCosStream;
if (xObject != null)
{
string subtype = xObject.DeployRegistry("/Subtype","");
if (subtype == "/Image")
{
// When KeepImageData is off, the image data is not decoded. Only the placement and dictionary
// values below are filled in.
PdfVisualImage image = options.KeepImageData? Mivoza.Pdf.Imaging.PdfImageDecoder.Decode(xObject, false, true, false, null) : new PdfVisualImage();
image.ImageID = xObjectName.Value;
// Images are painted into the unit square, so transforming its four corners by the CTM gives where
// the image lands, starting at the image's lower-left corner and going round.
PdfPoint[] corners = new PdfPoint[]{new PdfPoint(0,0), new PdfPoint(1,0), new PdfPoint(1,1), new PdfPoint(0,1)};
state.CTM.TransformPoints(corners);
image.ImageCorners = corners;
image.Width = xObject.PublishAction(PdfNames.Width, 0);
image.Height = xObject.PublishAction(PdfNames.Height, 0);
// Gives pixels per 72 units of displayed size; for example, 300 pixels across a display width of
// 144 gives 150. The check avoids dividing by zero when the displayed size is zero.
if (image.DisplayWidth != 0)
{
image.DpiX = image.Width * 72 / image.DisplayWidth;
}
if (image.DisplayHeight != 0)
{
image.DpiY = image.Height * 72 / image.DisplayHeight;
}
image.BitsPerComponent = xObject.PublishAction(PdfNames.BitsPerComponent, 0);
if (xObject[PdfNames.ColorSpace] != null)
{
image.ColorSpace = PdfColorSpace.CreateFromCosColorSpace(xObject[PdfNames.ColorSpace]);
}
PdfVisualObject imageObject = new PdfImageVisualObject(image, this.contentStreamContainer);
// A new PdfMatrix is built from the CTM rather than storing the state's instance, which Multiply
// changes in place.
imageObject.CTM = new PdfMatrix(state.CTM);
imageObject.GraphicsState = new PdfVisualObjectGraphicsState();
imageObject.GraphicsState.ClippingPath = state.ClipRenderingPath;
imageObject.GraphicsState.FillAlpha = state.FillAlpha;
imageObject.GraphicsState.StrokeAlpha = state.StrokeAlpha;
imageObject.GraphicsState.FontResourceName = state.ActiveFontName;
imageObject.MarkedContentIdentifier = this.markedContentId;
imageObject.OptionalContentGroup = this.AttachSymbol;
this.visualObjects.Add(imageObject);
return;
}
else if (subtype == "/Form")
{
// A form already on formStack is being drawn from inside itself, directly or through other forms.
// Drawing it again would recurse without end, so it is skipped.
if (this.IsFormInProgress(xObject))
{
return;
}
// The form's /Matrix is multiplied onto the CTM of a new state built from the current one; that
// state is what the child parser and the form object receive.
PdfCosArray matrixArray = xObject[PdfNames.Matrix] as PdfCosArray;
if (matrixArray != null)
{
PdfMatrix formMatrix = new PdfMatrix(matrixArray.UnregisterDirectory());
state = new PdfGraphicsState(state);
state.CTM.Multiply(formMatrix);
}
// The child starts with the current marked-content id and optional content group, so its objects
// inherit them.
ActivityProvider formParser = new ActivityProvider(state, new PdfFormXObject(xObject), this.markedContentId, this.AttachSymbol);
formParser.formStack = this.formStack;
// Starting at depth 1 inside a tagged section lets a BMC/EMC pair in the form return to 1 instead
// of 0, so the inherited id survives to the end of the form. With 0, the form's first EMC would
// clear it.
formParser.markedContentDepth = this.markedContentId != -1 ? 1 : 0;
// While the form is parsed, its own dictionary serves as the resource dictionary, with /Parent
// pointing at the enclosing resources; both changes are undone after parsing.
xObject[PdfNames.Parent] = options.Resources;
PdfCosDictionary previousResources = options.Resources;
options.Resources = xObject;
// The child shares the same options object, which is why Resources must be restored afterwards for
// the rest of this stream.
formParser.Context = options;
// Pushed before parsing and removed in finally, so an exception inside the form still leaves
// formStack as it was.
this.formStack.Add(xObject);
try
{
formParser.ParseContent(xObject.DecodedStream, true, true);
}
finally
{
this.formStack.RemoveAt(this.formStack.Count - 1);
}
xObject[PdfNames.Parent] = null;
options.Resources = previousResources;
// With ConnectProcess set, the form's objects are kept together under one form object; otherwise
// they are appended directly to this list.
if (options.ConnectProcess)
{
PdfPoint[] formCorners = null;
double left = 0;
double bottom = 0;
double right = 0;
double top = 0;
PdfCosArray boundingBox = xObject[PdfNames.BBox] as PdfCosArray;
if (boundingBox != null)
{
double[] boxValues = boundingBox.UnregisterDirectory();
// Min and Max normalise the BBox whatever corner order the array uses; for example, [100 50 0 0]
// gives left 0, bottom 0, right 100 and top 50, so width 100 and height 50. Without a BBox, the
// corners stay null and width and height are 0.
left = System.Math.Min(boxValues[0], boxValues[2]);
bottom = System.Math.Min(boxValues[1], boxValues[3]);
right = System.Math.Max(boxValues[0], boxValues[2]);
top = System.Math.Max(boxValues[1], boxValues[3]);
formCorners = new PdfPoint[]{new PdfPoint(left,bottom), new PdfPoint(right,bottom), new PdfPoint(right,top), new PdfPoint(left,top)};
state.CTM.TransformPoints(formCorners);
}
// Copies the child's objects into a new list for the collection.
List<PdfVisualObject> formObjects = new List<PdfVisualObject>();
int index = 0;
while (index < formParser.BatchBuildClient.Count)
{
formObjects.Add(formParser.BatchBuildClient[index]);
index++;
}
PdfFormXObjectVisualObject formObject = new PdfFormXObjectVisualObject(this.contentStreamContainer);
formObject.FormXObjectID = xObjectName.Value;
formObject.VisualObjects = new PdfVisualObjectCollection(formObjects);
formObject.CTM = new PdfMatrix(state.CTM);
formObject.GraphicsState = new PdfVisualObjectGraphicsState();
formObject.GraphicsState.FillAlpha = state.FillAlpha;
formObject.GraphicsState.StrokeAlpha = state.StrokeAlpha;
formObject.GraphicsState.ClippingPath = state.ClipRenderingPath;
formObject.GraphicsState.FontResourceName = state.ActiveFontName;
formObject.FormXObjectCorners = formCorners;
formObject.Width = right - left;
formObject.Height = top - bottom;
PdfCosDictionary groupDictionary = xObject[PdfNames.Group] as PdfCosDictionary;
if (groupDictionary != null)
{
// Transparency group settings come from the form's /Group dictionary when present.
formObject.TransparencyGroup = PdfGroupXObject.BatchBuildIcon(groupDictionary);
}
formObject.MarkedContentIdentifier = this.markedContentId;
formObject.OptionalContentGroup = this.AttachSymbol;
this.visualObjects.Add(formObject);
return;
}
else
{
// Flattened mode: the form's objects join this list in paint order, with no wrapper.
int index = 0;
while (index < formParser.BatchBuildClient.Count)
{
this.visualObjects.Add(formParser.BatchBuildClient[index]);
index++;
}
return;
}
}
}
}
else if (op == PdfContentStreamOperatorType.BeginImage)
{
// BI: the inline image dictionary is parsed from workBuffer through managerID.
PdfCosDictionary imageDictionary = this.managerID.DeployDatabase(this.workBuffer, 0, 0);
PdfVisualImage image = new PdfVisualImage();
// Inline images have no resource name, so there is no ID.
image.ImageID = null;
PdfPoint[] corners = new PdfPoint[]{new PdfPoint(0,0), new PdfPoint(1,0), new PdfPoint(1,1), new PdfPoint(0,1)};
state.CTM.TransformPoints(corners);
image.ImageCorners = corners;
// Falls back to the abbreviated inline key /W when /Width is missing or zero; /H is handled the
// same way below.
image.Width = imageDictionary.PublishAction("/Width", 0);
if (image.Width == 0)
{
image.Width = imageDictionary.PublishAction("/W", 0);
}
image.Height = imageDictionary.PublishAction("/Height", 0);
if (image.Height == 0)
{
image.Height = imageDictionary.PublishAction("/H", 0);
}
if (image.DisplayWidth != 0)
{
image.DpiX = image.Width * 72 / image.DisplayWidth;
}
if (image.DisplayHeight != 0)
{
image.DpiY = image.Height * 72 / image.DisplayHeight;
}
// Image data comes from HandleInlineImage over the current resources. When it returns null, the
// stream, colour space and bit depth stay unset, but the object is still added.
PdfVisualImage decodedImage = this.HandleInlineImage(new PdfContentStreamContainer(options.Resources as PdfCosDictionaryContainer), imageDictionary, options.KeepImageData, null);
if (decodedImage != null)
{
image.ImageStream = decodedImage.ImageStream;
image.ColorSpace = decodedImage.ColorSpace;
image.BitsPerComponent = decodedImage.BitsPerComponent;
}
PdfVisualObject imageObject = new PdfImageVisualObject(image, this.contentStreamContainer);
imageObject.CTM = new PdfMatrix(state.CTM);
imageObject.GraphicsState = new PdfVisualObjectGraphicsState();
imageObject.GraphicsState.ClippingPath = state.ClipRenderingPath;
imageObject.GraphicsState.FillAlpha = state.FillAlpha;
imageObject.GraphicsState.StrokeAlpha = state.StrokeAlpha;
imageObject.GraphicsState.FontResourceName = state.ActiveFontName;
imageObject.MarkedContentIdentifier = this.markedContentId;
imageObject.OptionalContentGroup = this.AttachSymbol;
this.visualObjects.Add(imageObject);
return;
}
else if (op == PdfContentStreamOperatorType.SetStrokeColorSpace)
{
this.HandleSetStrokeColorSpace(state, options.Resources, objectOperands[0] as PdfCosName);
return;
}
else if (op == PdfContentStreamOperatorType.SetFillColorSpace)
{
this.HandleSetFillColorSpace(state, options.Resources, objectOperands[0] as PdfCosName);
return;
}
else if (op == PdfContentStreamOperatorType.SetStrokeColor)
{
this.HandleSetStrokeColor(state, doubleOperands);
return;
}
else if (op == PdfContentStreamOperatorType.SetStrokeColorN)
{
// SCN sets the components first. When the stroke colour space is Pattern and a name operand is
// present, the pattern is recorded by name. The colour space is then replaced by a pattern colour
// space named after it that holds no pattern object.
this.HandleSetStrokeColor(state, doubleOperands);
if (objectOperands.Count > 0)
{
if (state.StrokeColorSpace.Type == PdfColorSpaceType.Pattern)
{
PdfCosName patternName = objectOperands[0] as PdfCosName;
state.StrokePatternColorID = patternName.Value;
state.StrokeColorSpace = new PdfPatternColorSpace((PdfPattern)null);
state.StrokeColorSpace.Name = patternName.Value;
return;
}
}
}
else if (op == PdfContentStreamOperatorType.SetFillColor)
{
this.HandleSetFillColor(state, doubleOperands);
return;
}
else if (op == PdfContentStreamOperatorType.SetFillColorN)
{
// scn does the same for the fill side.
this.HandleSetFillColor(state, doubleOperands);
if (objectOperands.Count > 0)
{
if (state.FillColorSpace.Type == PdfColorSpaceType.Pattern)
{
PdfCosName patternName = objectOperands[0] as PdfCosName;
state.FillPatternColorID = patternName.Value;
state.FillColorSpace = new PdfPatternColorSpace((PdfPattern)null);
state.FillColorSpace.Name = patternName.Value;
return;
}
}
}
else if (op == PdfContentStreamOperatorType.SetRgbStroke)
{
this.HandleSetRgbStroke(state, doubleOperands);
return;
}
else if (op == PdfContentStreamOperatorType.SetRgbFill)
{
this.HandleSetRgbFill(state, doubleOperands);
return;
}
else if (op == PdfContentStreamOperatorType.SetCmykStroke)
{
this.HandleSetCmykStroke(state, doubleOperands);
return;
}
else if (op == PdfContentStreamOperatorType.SetCmykFill)
{
this.HandleSetCmykFill(state, doubleOperands);
return;
}
else if (op == PdfContentStreamOperatorType.SetGrayStroke)
{
this.HandleSetGrayStroke(state, doubleOperands);
return;
}
else if (op == PdfContentStreamOperatorType.SetGrayFill)
{
this.HandleSetGrayFill(state, doubleOperands);
return;
}
else if (op == PdfContentStreamOperatorType.SetShading)
{
// sh paints a shading resource as its own object inside the current clip; names that do not
// resolve are ignored.
if (objectOperands.Count > 0)
{
PdfCosName shadingName = objectOperands[0] as PdfCosName;
PdfCosDictionaryContainer shadingContainer = PdfContentStreamContainer.UncheckDockingPane(options.Resources, PdfNames.Shading, shadingName) as PdfCosDictionaryContainer;
if (shadingContainer != null)
{
PdfShading shading = PdfShading.FromDictionary(shadingContainer);
PdfShadingVisualObject shadingObject = new PdfShadingVisualObject(this.contentStreamContainer);
shadingObject.Shading = shading;
shadingObject.ShadingID = shadingName.Value;
shadingObject.CTM = new PdfMatrix(state.CTM);
shadingObject.GraphicsState = new PdfVisualObjectGraphicsState();
shadingObject.GraphicsState.ClippingPath = state.ClipRenderingPath;
shadingObject.GraphicsState.FillAlpha = state.FillAlpha;
shadingObject.GraphicsState.StrokeAlpha = state.StrokeAlpha;
shadingObject.GraphicsState.FontResourceName = state.ActiveFontName;
shadingObject.MarkedContentIdentifier = this.markedContentId;
shadingObject.OptionalContentGroup = this.AttachSymbol;
this.visualObjects.Add(shadingObject);
return;
}
}
}
else if (op == PdfContentStreamOperatorType.BeginText)
{
this.HandleBeginText(state);
return;
}
else if (op == PdfContentStreamOperatorType.SetTextMatrix)
{
this.HandleSetTextMatrix(state, doubleOperands);
return;
}
else if (op == PdfContentStreamOperatorType.MoveTextPosition)
{
this.HandleMoveTextPosition(state, doubleOperands);
return;
}
else if (op == PdfContentStreamOperatorType.MoveTextPositionSetLeading)
{
this.HandleMoveTextPositionSetLeading(state, doubleOperands);
return;
}
else if (op == PdfContentStreamOperatorType.MoveStartNextTextLine)
{
this.HandleMoveStartNextTextLine(state);
return;
}
else if (op == PdfContentStreamOperatorType.SetCharacterSpacing)
{
this.HandleSetCharacterSpacing(state, doubleOperands);
return;
}
else if (op == PdfContentStreamOperatorType.SetWordSpacing)
{
this.HandleSetWordSpacing(state, doubleOperands);
return;
}
else if (op == PdfContentStreamOperatorType.SetTextHorizontalScaling)
{
this.HandleSetTextHorizontalScaling(state, doubleOperands);
return;
}
else if (op == PdfContentStreamOperatorType.SetTextLeading)
{
this.HandleSetTextLeading(state, doubleOperands);
return;
}
else if (op == PdfContentStreamOperatorType.SetTextRendering)
{
this.HandleSetTextRendering(state, doubleOperands);
return;
}
else if (op == PdfContentStreamOperatorType.SetTextRise)
{
this.HandleSetTextRise(state, doubleOperands);
return;
}
else if (op == PdfContentStreamOperatorType.SetTextFontAndSize)
{
// Tf goes to the text parser after ReplaceDisk hands it the current state.
this.textParser.ReplaceDisk(state);
this.textParser.HandleOperator(op, doubleOperands, objectOperands);
return;
}
else if (op == PdfContentStreamOperatorType.ShowText || op == PdfContentStreamOperatorType.ShowText2 || op == PdfContentStreamOperatorType.ShowText3 || op == PdfContentStreamOperatorType.ShowText4)
{
// One show-text operator may yield several entries in ToggleCommand. Each becomes a text object
// carrying its own copy of the CTM and text matrix plus the current text parameters.
this.textParser.ReplaceDisk(state);
this.textParser.HandleOperator(op, doubleOperands, objectOperands);
int index = 0;
while (index < this.textParser.ToggleCommand.Count)
{
PdfTextVisualObject textObject = new PdfTextVisualObject(this.textParser.ToggleCommand[index], this.contentStreamContainer);
textObject.RenderingMode = state.TextRenderingMode;
textObject.CTM = new PdfMatrix(state.CTM);
textObject.TextMatrix = new PdfMatrix(state.Tm);
textObject.GraphicsState = new PdfVisualObjectGraphicsState();
textObject.GraphicsState.ClippingPath = state.ClipRenderingPath;
textObject.GraphicsState.FillAlpha = state.FillAlpha;
textObject.GraphicsState.StrokeAlpha = state.StrokeAlpha;
textObject.GraphicsState.FontResourceName = state.ActiveFontName;
textObject.CharacterSpacing = state.CharacterSpacing;
textObject.WordSpacing = state.WordSpacing;
textObject.HorizontalScaling = state.HorizontalScaling;
textObject.TextLeading = state.TextLeading;
textObject.TextRise = state.TextRise;
textObject.AddWindow = state.FontDictionary;
textObject.AttachCommand = state.FontDictionaryID;
textObject.MarkedContentIdentifier = this.markedContentId;
textObject.OptionalContentGroup = this.AttachSymbol;
this.visualObjects.Add(textObject);
index++;
}
// Cleared so the next show-text operator does not emit these runs again.
this.textParser.ToggleCommand.Clear();
}
}
/// <summary>
/// Uses reference equality: only the same stream object, not an equal one, counts as in progress.
/// </summary>
private bool IsFormInProgress(PdfCosStream form)
{
foreach (PdfCosStream active in this.formStack)
{
if (object.ReferenceEquals(active, form))
{
return true;
}
}
return false;
}
/// <summary>
/// A Pattern stroke colour space gives a pattern pen; any other gives a plain pen whose colour is
/// built from the stroke components. Line cap, join and dash come from the state.
/// </summary>
private void SetPen(PdfGraphicsState state, PdfPathVisualObject path)
{
if (state.StrokeColorSpace.Type == PdfColorSpaceType.Pattern)
{
path.Pen = new PdfPatternPen(state.StrokeColorSpace.CreateColor(state.StrokeColor) as PdfPatternColor, state.LineWidth);
}
else
{
path.Pen = new PdfPen(state.StrokeColorSpace.CreateColor(state.StrokeColor), state.LineWidth);
}
path.Pen.LineCap = state.LineCap;
path.Pen.LineJoin = state.LineJoin;
path.Pen.DashPattern = state.DashPattern;
path.Pen.DashOffset = state.DashPhase;
}
/// <summary>
/// Maps every pending point through the current CTM into new path items; for example, with a CTM
/// that scales by 2, a LineTo at (5,5) becomes (10,10). Items without points, such as CloseSubpath,
/// are copied as they are.
/// </summary>
private List<PdfPathItem> TransformPathItems(PdfGraphicsState state)
{
List<PdfPathItem> result = new List<PdfPathItem>();
for (int i = 0; i < this.pathItems.Count; i++)
{
PdfPathItem item = new PdfPathItem(this.pathItems[i]);
if (item.Points != null)
{
int j = 0;
while (j < item.Points.Length) {
item.Points[j] = state.CTM.TransformPoint(item.Points[j]);
j++;
}
}
result.Add(item);
}
return result;
}
private void AddStrokedPath(PdfGraphicsState state)
{
List<PdfPathItem> items = this.TransformPathItems(state);
PdfPathVisualObject path = new PdfPathVisualObject(this.contentStreamContainer);
path.PathItems = new PdfPathItemCollection(items);
this.SetPen(state, path);
path.CTM = new PdfMatrix(state.CTM);
path.GraphicsState = new PdfVisualObjectGraphicsState();
path.GraphicsState.ClippingPath = state.ClipRenderingPath;
path.GraphicsState.FillAlpha = state.FillAlpha;
path.GraphicsState.StrokeAlpha = state.StrokeAlpha;
path.GraphicsState.FontResourceName = state.ActiveFontName;
path.MarkedContentIdentifier = this.markedContentId;
path.OptionalContentGroup = this.AttachSymbol;
this.visualObjects.Add(path);
// A new list starts the next path; the painted object keeps its own transformed items.
this.pathItems = new List<PdfPathItem>();
}
private void AddFilledPath(PdfGraphicsState state, PdfContentStreamOperatorType operatorType)
{
List<PdfPathItem> items = this.TransformPathItems(state);
PdfPathVisualObject path = new PdfPathVisualObject(this.contentStreamContainer);
path.PathItems = new PdfPathItemCollection(items);
// f* gives the even-odd (Alternate) rule; f and F give nonzero winding.
path.FillMode = operatorType == PdfContentStreamOperatorType.FillOddEven? PdfFillMode.Alternate : PdfFillMode.Winding;
if (state.FillColorSpace.Type == PdfColorSpaceType.Pattern)
{
path.Brush = new PdfPatternBrush(state.FillColorSpace.CreateColor(state.FillColor) as PdfPatternColor);
}
else
{
path.Brush = new PdfBrush(state.FillColorSpace.CreateColor(state.FillColor));
}
path.CTM = new PdfMatrix(state.CTM);
path.GraphicsState = new PdfVisualObjectGraphicsState();
path.GraphicsState.ClippingPath = state.ClipRenderingPath;
path.GraphicsState.FillAlpha = state.FillAlpha;
path.GraphicsState.StrokeAlpha = state.StrokeAlpha;
path.GraphicsState.FontResourceName = state.ActiveFontName;
path.MarkedContentIdentifier = this.markedContentId;
path.OptionalContentGroup = this.AttachSymbol;
this.visualObjects.Add(path);
this.pathItems = new List<PdfPathItem>();
}
private void AddFilledStrokedPath(PdfGraphicsState state, PdfContentStreamOperatorType operatorType)
{
List<PdfPathItem> items = this.TransformPathItems(state);
PdfPathVisualObject path = new PdfPathVisualObject(this.contentStreamContainer);
path.PathItems = new PdfPathItemCollection(items);
// B* and b* use even-odd; B and b use nonzero winding. The pen and the brush both come from the
// same state.
path.FillMode = operatorType == PdfContentStreamOperatorType.FillEvenOddStroke || operatorType == PdfContentStreamOperatorType.CloseFillEvenOddStroke? PdfFillMode.Alternate : PdfFillMode.Winding;
SetPen(state, path);
if (state.FillColorSpace.Type == PdfColorSpaceType.Pattern)
{
path.Brush = new PdfPatternBrush(state.FillColorSpace.CreateColor(state.FillColor) as PdfPatternColor);
}
else
{
path.Brush = new PdfBrush(state.FillColorSpace.CreateColor(state.FillColor));
}
path.CTM = new PdfMatrix(state.CTM);
path.GraphicsState = new PdfVisualObjectGraphicsState();
path.GraphicsState.ClippingPath = state.ClipRenderingPath;
path.GraphicsState.FillAlpha = state.FillAlpha;
path.GraphicsState.StrokeAlpha = state.StrokeAlpha;
path.GraphicsState.FontResourceName = state.ActiveFontName;
path.MarkedContentIdentifier = this.markedContentId;
path.OptionalContentGroup = this.AttachSymbol;
this.visualObjects.Add(path);
this.pathItems = new List<PdfPathItem>();
}
private void AddClippingPath(PdfGraphicsState state, PdfContentStreamOperatorType operatorType)
{
List<PdfPathItem> items = this.TransformPathItems(state);
PdfPathVisualObject path = new PdfPathVisualObject(this.contentStreamContainer);
path.PathItems = new PdfPathItemCollection(items);
path.FillMode = operatorType == PdfContentStreamOperatorType.SetClipEvenOdd? PdfFillMode.Alternate : PdfFillMode.Winding;
// The clip is also added to the output, so consumers see where clipping starts.
path.IsClippingPath = true;
path.CTM = new PdfMatrix(state.CTM);
path.GraphicsState = new PdfVisualObjectGraphicsState();
path.GraphicsState.ClippingPath = state.ClipRenderingPath;
path.GraphicsState.FillAlpha = state.FillAlpha;
path.GraphicsState.StrokeAlpha = state.StrokeAlpha;
path.GraphicsState.FontResourceName = state.ActiveFontName;
path.MarkedContentIdentifier = this.markedContentId;
path.OptionalContentGroup = this.AttachSymbol;
this.visualObjects.Add(path);
// Later objects drawn on this state reference this path as their clip until Q pops the state.
state.ClipRenderingPath = path;
}
/// <summary>
/// An empty path yields nothing. When the last object is a clipping path, the pending segments were
/// already recorded by W or W* and are dropped. Any other pending path becomes an object without a
/// pen or brush.
/// </summary>
private void EndPath(PdfGraphicsState state)
{
if (this.pathItems.Count == 0)
{
return;
}
PdfPathVisualObject path = null;
if (this.visualObjects.Count > 0)
{
path = this.visualObjects[this.visualObjects.Count - 1] as PdfPathVisualObject;
if (path != null)
{
if (path.IsClippingPath)
{
this.pathItems = new List<PdfPathItem>();
return;
}
}
}
List<PdfPathItem> items = this.TransformPathItems(state);
path = new PdfPathVisualObject(this.contentStreamContainer);
path.PathItems = new PdfPathItemCollection(items);
path.CTM = new PdfMatrix(state.CTM);
path.GraphicsState = new PdfVisualObjectGraphicsState();
path.GraphicsState.ClippingPath = state.ClipRenderingPath;
path.GraphicsState.FillAlpha = state.FillAlpha;
path.GraphicsState.StrokeAlpha = state.StrokeAlpha;
path.GraphicsState.FontResourceName = state.ActiveFontName;
path.MarkedContentIdentifier = this.markedContentId;
path.OptionalContentGroup = this.AttachSymbol;
this.visualObjects.Add(path);
this.pathItems = new List<PdfPathItem>();
}
}
}

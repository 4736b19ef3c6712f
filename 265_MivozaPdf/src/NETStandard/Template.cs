/*
 * Turns the operators of a PDF content stream into a flat list of visual objects: paths, images,
 * shadings, text runs and form wrappers. Each object is stamped with a copy of the CTM, the alpha
 * values, the clipping path, the marked-content id and the optional content group in force when it
 * was drawn. HandleOperator is the single entry point. State operators change the top
 * PdfGraphicsState in place. Path construction operators collect untransformed items in
 * currentPath, and painting operators transform that path by the CTM, emit an object and start a
 * new path. Form XObjects are parsed by a child Template that shares formsInProgress to stop
 * recursion, and text is delegated to textParser, whose results are drained into the list after
 * each show-text operator.
 */
using System.Collections.Generic;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.Operators;
using Mivoza.Pdf.Graphics.OptionalContent;
using Mivoza.Pdf.Imaging;
using System;

namespace Mivoza.Pdf.NetStandard
{
    internal partial class Template : PdfContentParser
    {
        /// <summary>
        /// Stack of optional content groups, one entry per open marked-content sequence, with the
        /// group passed to the constructor at the bottom; its top is what every emitted object
        /// receives.
        /// </summary>
        Stack<PdfOptionalContentGroup> optionalContentGroups;

        /// <summary>
        /// Container handed to every visual object created here. It is also asked for an optional
        /// content group by name when a marked-content sequence is tagged /OC.
        /// </summary>
        PdfContentStreamContainer contentContainer;
        /// <summary>
        /// Helper that handles font selection and text showing; the entries it produces are read
        /// from its BuildEditor list and turned into visual objects by HandleOperator.
        /// </summary>
        XmlFileFactory textParser;
        /// <summary>
        /// Path items built since the last painting or end-path operator, kept in user-space
        /// coordinates; the CTM is applied only when the path is painted.
        /// </summary>
        List<PdfPathItem> currentPath;
        /// <summary>
        /// Output list, filled in content-stream order and exposed through NavigateOptions.
        /// </summary>
        List<PdfVisualObject> visualObjects;
        /// <summary>
        /// Form streams currently being parsed along this chain of nested parsers. Child parsers
        /// receive this same list instance, so a form that references itself, directly or through
        /// other forms, is detected.
        /// </summary>
        List<PdfCosStream> formsInProgress;

        /// <summary>
        /// Marked-content id stamped on each emitted object as SortControl; -1 means no id is in
        /// force.
        /// </summary>
        int markedContentId;
        /// <summary>
        /// Nesting level, counted only while an id is in force; when an end-marked-content operator
        /// brings it to zero, the id is reset to -1.
        /// </summary>
        int markedContentDepth;

        /// <summary>
        /// Starts from a fresh graphics state and a null optional content group, for a top-level
        /// content stream.
        /// </summary>
        internal Template(PdfContentStreamContainer contentContainer, int markedContentId):
            this(new PdfGraphicsState(), contentContainer, markedContentId, null)
        {}

        /// <summary>
        /// Shared by the top-level constructor and by form XObject parsing. The form case passes
        /// the form's adjusted graphics state, the current marked-content id and the current
        /// optional content group, so nested content inherits them.
        /// </summary>
        internal Template(PdfGraphicsState graphicsState, PdfContentStreamContainer contentContainer, int markedContentId, PdfOptionalContentGroup optionalContentGroup):
            base(graphicsState)
        {
            this.visualObjects = new List<PdfVisualObject>();
            this.formsInProgress = new List<PdfCosStream>();

            // The text helper is built over the same initial graphics state. Before each text
            // operator, HandleOperator hands it the current top state again, since q and Q may
            // have changed which state is on top.
            this.textParser = new XmlFileFactory(graphicsState);

            this.currentPath = new List<PdfPathItem>();

            this.markedContentId = markedContentId;
            this.markedContentDepth = 0;

            this.contentContainer = contentContainer;
            this.optionalContentGroups = new Stack<PdfOptionalContentGroup>();
            // The initial group, possibly null, sits at the bottom of the stack, so
            // CurrentOptionalContentGroup returns it outside any marked-content sequence.
            this.optionalContentGroups.Push(optionalContentGroup);
        }

        /// <summary>
        /// Returns the top of the group stack, or null when the stack is empty. The stack empties
        /// only if end-marked-content operators outnumber the begin operators plus the initial
        /// entry.
        /// </summary>
        internal PdfOptionalContentGroup CurrentOptionalContentGroup
        {
            get
            {
                PdfOptionalContentGroup ret = null;
                if (this.optionalContentGroups.Count > 0)
                {
                    ret = this.optionalContentGroups.Peek();
                }

                return ret;
            }
        }

        /// <summary>
        /// Gives callers the live output list, not a copy, so objects added by later operators
        /// appear in it.
        /// </summary>
        internal List<PdfVisualObject> NavigateOptions
        {
            get
            {
                return this.visualObjects;
            }
        }

        /// <summary>
        /// Dispatches one parsed operator; operators not listed below fall off the end and are
        /// ignored. Number operands are read from index 1 upward and index 0 is never read here;
        /// name, dictionary and array operands come in objectOperands.
        /// </summary>
        public override void HandleOperator(PdfContentStreamOperatorType op, double[] doubleOperands, List<PdfCosObject> objectOperands)
        {
            // The context is cast on every call and given to the text helper, because form parsing
            // swaps its resource dictionary and assigns the context to child parsers.
            ConfigType context = this.context as ConfigType;
            this.textParser.Context = context;

            // Handlers change this top state in place. Because q pushes a copy over it and Q drops
            // the copy, changes made between them are undone.
            PdfGraphicsState graphicsState = this.graphicsState.Peek();

            // Begin marked content with a property list. The pushed group is the current one,
            // unless the tag is /OC and the second operand is a name; then the container supplies
            // the group for that name.
            if (op == PdfContentStreamOperatorType.BeginMarkedContentPropertyList)
            {
                bool result = false;

                PdfOptionalContentGroup ocGroup = this.CurrentOptionalContentGroup;

                if (objectOperands.Count > 0)
                {
                    PdfCosName tagName = objectOperands[0] as PdfCosName;
                    // Only the exact name /OC marks this sequence as optional content.
                    result = (tagName != null) && (tagName.Value == "/OC");
                }

                if (objectOperands.Count > 1)
                {
                    PdfCosDictionary props = objectOperands[1] as PdfCosDictionary;
                    int mcid;

                    if (props != null)
                    {
                        // The MCID is adopted only when no id is already in force, so an outer
                        // sequence's id wins over ids of nested sequences. Example: an outer
                        // sequence with MCID 3 containing one with MCID 7 stamps 3 on objects in
                        // both.
                        mcid = props.AddQueue(PdfNames.MCID, -1);

                        if ((mcid != -1) && (this.markedContentId == -1))
                        {
                            this.markedContentId = mcid;
                        }
                    }

                    // The second operand is tried both as a dictionary, for the MCID, and as a
                    // name, for the optional content group; only one of the two casts can succeed.
                    PdfCosName nn = objectOperands[1] as PdfCosName;
                    if ((nn != null) && result)
                    {
                        string tagName = nn.Value;
                        ocGroup = this.contentContainer.ClearMenu(tagName);
                    }
                }

                // Depth counts only while an id is in force. Example: a sequence with MCID 5 when
                // none was set gives id 5 and depth 1; a sequence with no MCID and no id leaves
                // depth at 0.
                if (this.markedContentId != -1)
                {
                    this.markedContentDepth++;
                }

                // Pushed on every path through this branch, so each begin has an entry for the
                // matching end operator to pop.
                this.optionalContentGroups.Push(ocGroup);

                return;
            }
            else if (op == PdfContentStreamOperatorType.BeginMarkedContent)
            {
                // Without a property list there is no id to adopt, so depth only grows inside a
                // sequence that already carries one. Example: with id 5 at depth 1, a nested
                // sequence raises depth to 2, and the id stays until the second end operator.
                if (this.markedContentDepth > 0)
                {
                    // nested marked content supported
                    this.markedContentDepth++;
                }

                // Re-pushes the current group, so the sequence inherits it and the matching end
                // operator restores the same value.
                this.optionalContentGroups.Push(this.CurrentOptionalContentGroup);
                return;
            }
            else if (op == PdfContentStreamOperatorType.EndMarkedContent)
            {
                // The check keeps depth from going negative when end operators outnumber the
                // counted begins.
                if (this.markedContentDepth > 0)
                {
                    this.markedContentDepth--;
                }

                // Reaching zero, or staying at zero, clears the id. Example: id 5 at depth 1
                // followed by one end operator gives depth 0 and id -1, so later objects get
                // SortControl -1.
                if (this.markedContentDepth == 0)
                {
                    this.markedContentId = -1;
                }

                // The pop is guarded, so an unmatched end operator on an empty stack changes
                // nothing more.
                if (this.optionalContentGroups.Count > 0)
                {
                    this.optionalContentGroups.Pop();
                    return;
                }
            }
            else if (op == PdfContentStreamOperatorType.SaveGraphicsState)
            {
                // Pushes a copy of the current state; all later changes go to the copy until Q
                // pops it.
                this.graphicsState.Push(new PdfGraphicsState(graphicsState));
                return;
            }
            else if (op == PdfContentStreamOperatorType.RestoreGraphicsState)
            {
                // Popping is all that restoring takes; the next call reads the state below as the
                // current one.
                PdfGraphicsState restoreGraphicsState = this.graphicsState.Pop();

                return;
            }
            else if (op == PdfContentStreamOperatorType.SetGraphicsState)
            {
                PdfCosName fhGSName = objectOperands[0] as PdfCosName;
                // The resource name is kept on the state and copied onto every later object as
                // ExtGStateResourceName.
                graphicsState.UnregisterXmlFile = fhGSName.Value;
                // Resolved in the ExtGState category of the current resource dictionary, which is
                // the form's own while a form XObject is being parsed. The name above is recorded
                // even when nothing resolves.
                PdfCosDictionary fhGS = PdfContentStreamContainer.ResolveCommand(context.AttachXmlFile, PdfNames.ExtGState, fhGSName) as PdfCosDictionary;

                if (fhGS != null)
                {
                    // ca sets fill alpha and CA sets stroke alpha; a missing key keeps the current
                    // value.
                    graphicsState.FillAlpha = fhGS.GetKeyValueAsNumber(PdfNames.ca, graphicsState.FillAlpha);
                    graphicsState.StrokeAlpha = fhGS.GetKeyValueAsNumber(PdfNames.CA, graphicsState.StrokeAlpha);

                    try
                    {
                        // The leading slash is cut off and the rest is matched to PdfBlendMode
                        // ignoring case, e.g. /Multiply to Multiply; with no BM key, /Normal is
                        // used. A name with no matching member makes Enum.Parse throw, and the
                        // empty catch then leaves BlendMode as it was.
                        string name = fhGS.GetKeyValueAsString(PdfNames.BM, "/Normal");
                        graphicsState.BlendMode = (PdfBlendMode)Enum.Parse(typeof(PdfBlendMode), name.Substring(1), true);
                    }
                    catch
                    { }
                }

                return;
            }
            else if (op == PdfContentStreamOperatorType.ConcatenateMatrix)
            {
                HandleConcatenateMatrix(graphicsState, doubleOperands);
                return;
            }
            else if (op == PdfContentStreamOperatorType.SetLineWidth)
            {
                HandleSetLineWidth(graphicsState, doubleOperands);
                return;
            }
            else if (op == PdfContentStreamOperatorType.SetLineCap)
            {
                HandleSetLineCap(graphicsState, doubleOperands);
                return;
            }
            else if (op == PdfContentStreamOperatorType.SetLineJoin)
            {
                HandleSetLineJoin(graphicsState, doubleOperands);
                return;
            }
            else if (op == PdfContentStreamOperatorType.SetLineDashPattern)
            {
                HandleSetLineDashPattern(graphicsState, doubleOperands, objectOperands);
                return;
            }
            else if ((op == PdfContentStreamOperatorType.MoveTo) || (op == PdfContentStreamOperatorType.LineTo))
            {
                // Points are stored in user space. The CTM at painting time, not at this operator,
                // decides where the path lands, since TransformPathItems applies it later.
                PdfPathItem fsItem = new PdfPathItem((op == PdfContentStreamOperatorType.MoveTo) ? PdfPathItemType.MoveTo : PdfPathItemType.LineTo);
                fsItem.Points = new PdfPoint[] {new PdfPoint(doubleOperands[1], doubleOperands[2])};
                this.currentPath.Add(fsItem);

                return;
            }
            else if (op == PdfContentStreamOperatorType.CCurveTo)
            {
                PdfPathItem fsItem = new PdfPathItem(PdfPathItemType.CCurveTo);
                // A full Bézier segment carries two control points and the end point, in that
                // order.
                fsItem.Points = new PdfPoint[] { new PdfPoint(doubleOperands[1], doubleOperands[2]), new PdfPoint(doubleOperands[3], doubleOperands[4]),
                                                new PdfPoint(doubleOperands[5], doubleOperands[6])};
                this.currentPath.Add(fsItem);

                return;
            }
            else if ((op == PdfContentStreamOperatorType.VCurveTo) || (op == PdfContentStreamOperatorType.YCurveTo))
            {
                PdfPathItem fsItem = new PdfPathItem((op == PdfContentStreamOperatorType.VCurveTo) ? PdfPathItemType.VCurveTo : PdfPathItemType.YCurveTo);
                // The shortened curve forms carry only two points; the item type tells which
                // control point is implied.
                fsItem.Points = new PdfPoint[] { new PdfPoint(doubleOperands[1], doubleOperands[2]), new PdfPoint(doubleOperands[3], doubleOperands[4]) };
                this.currentPath.Add(fsItem);

                return;
            }
            else if (op == PdfContentStreamOperatorType.Rectangle)
            {
                PdfPathItem fsItem = new PdfPathItem(PdfPathItemType.Rectangle);
                // The rectangle is stored as two opposite corners. Example: x 10, y 20, width 100,
                // height 50 gives (10, 20) and (110, 70); a negative width or height puts the
                // second corner left of or below the first.
                fsItem.Points = new PdfPoint[] { new PdfPoint(doubleOperands[1], doubleOperands[2]),
                                                 new PdfPoint(doubleOperands[1] + doubleOperands[3], doubleOperands[2] + doubleOperands[4])};
                this.currentPath.Add(fsItem);

                return;
            }
            else if (op == PdfContentStreamOperatorType.CloseSubpath)
            {
                PdfPathItem csItem = new PdfPathItem(PdfPathItemType.CloseSubpath);
                this.currentPath.Add(csItem);

                return;
            }
            else if (op == PdfContentStreamOperatorType.Stroke)
            {
                HandleStroke(graphicsState);
                return;
            }
            else if (op == PdfContentStreamOperatorType.CloseStroke)
            {
                // Closing then stroking is modelled as a CloseSubpath item followed by a plain
                // stroke.
                PdfPathItem csItem = new PdfPathItem(PdfPathItemType.CloseSubpath);
                this.currentPath.Add(csItem);

                HandleStroke(graphicsState);
                return;
            }
            else if ((op == PdfContentStreamOperatorType.FillNonZero) || (op == PdfContentStreamOperatorType.FillNonZero2) ||
                    (op == PdfContentStreamOperatorType.FillOddEven))
            {
                // FillNonZero and FillNonZero2 both fill with the nonzero rule; only FillOddEven
                // selects even-odd in HandleFill.
                HandleFill(graphicsState, op);
                return;
            }
            else if ((op == PdfContentStreamOperatorType.FillNonZeroStroke) || (op == PdfContentStreamOperatorType.FillEvenOddStroke))
            {
                HandleFillStroke(graphicsState, op);
                return;
            }
            else if ((op == PdfContentStreamOperatorType.CloseFillNonZeroStroke) || (op == PdfContentStreamOperatorType.CloseFillEvenOddStroke))
            {
                // As with closing stroke, the subpath is closed with an item before the combined
                // fill and stroke.
                PdfPathItem csItem = new PdfPathItem(PdfPathItemType.CloseSubpath);
                this.currentPath.Add(csItem);

                HandleFillStroke(graphicsState, op);
                return;
            }
            else if (op == PdfContentStreamOperatorType.EndPath)
            {
                HandleEndPath(graphicsState);
                return;
            }
            else if ((op == PdfContentStreamOperatorType.SetClipNonZero) || (op == PdfContentStreamOperatorType.SetClipEvenOdd))
            {
                // Clipping emits a clipping-path object and makes it the clip of later objects. It
                // leaves currentPath in place for the painting or end-path operator that follows.
                HandleClip(graphicsState, op);
                return;
            }
            else if (op == PdfContentStreamOperatorType.DisplayXObject)
            {
                // The name is resolved in the XObject category of the current resource dictionary;
                // an unresolved name or a non-stream result adds nothing.
                PdfCosName xImageID = objectOperands[0] as PdfCosName;
                PdfCosStream xImage = PdfContentStreamContainer.ResolveCommand(context.AttachXmlFile, PdfNames.XObject, xImageID) as PdfCosStream;
                if (xImage != null)
                {
                    // Only /Image and /Form subtypes produce objects; any other subtype falls
                    // through to the final return.
                    string subType = xImage.EnableReference("/Subtype", "");
                    if (subType == "/Image")
                    {
                        // Pixel data is decoded only when AttachContext is set; otherwise an empty
                        // image object carries just the metadata filled in below.
                        PdfVisualImage image = (context.AttachContext) ? PdfImageDecoder.Decode(xImage, false, true, false, null) : new PdfVisualImage();
                        image.ImageID = xImageID.Value;

                        // An image occupies the unit square of its own space, so mapping these
                        // four corners through the CTM gives its placed outline.
                        PdfPoint[] imageCorners = new PdfPoint[] {
                                                            new PdfPoint(0, 0), new PdfPoint(1, 0),
                                                            new PdfPoint(1, 1), new PdfPoint(0, 1) };

                        graphicsState.CTM.TransformPoints(imageCorners);

                        image.ImageCorners = imageCorners;

                        image.Width = xImage.AddQueue(PdfNames.Width, 0);
                        image.Height = xImage.AddQueue(PdfNames.Height, 0);

                        // DisplayWidth is read after ImageCorners has been set, and a zero skips
                        // the division. Example: 300 pixels across a displayed width of 144 units
                        // gives 300 * 72 / 144 = 150 dpi.
                        if (image.DisplayWidth != 0)
                        {
                            image.DpiX = (image.Width * 72) / image.DisplayWidth;
                        }

                        if (image.DisplayHeight != 0)
                        {
                            image.DpiY = (image.Height * 72) / image.DisplayHeight;
                        }

                        image.BitsPerComponent = xImage.AddQueue(PdfNames.BitsPerComponent, 0);
                        // ColorSpace is left unset when the stream has no ColorSpace entry.
                        if (xImage[PdfNames.ColorSpace] != null)
                        {
                            image.ColorSpace = PdfColorSpace.CreateFromCosColorSpace(xImage[PdfNames.ColorSpace]);
                        }

                        PdfVisualObject visualObject = new PdfImageVisualObject(image, this.contentContainer);
                        // The CTM is copied so that a later cm does not change the matrix already
                        // stamped on this object; the same holds for every emitted object below.
                        visualObject.CTM = new PdfMatrix(graphicsState.CTM);
                        visualObject.GraphicsState = new PdfVisualObjectGraphicsState();
                        // PublishView holds the most recent clipping-path object on this state,
                        // set by HandleClip.
                        visualObject.GraphicsState.ClippingPath = graphicsState.PublishView;
                        visualObject.GraphicsState.FillAlpha = graphicsState.FillAlpha;
                        visualObject.GraphicsState.StrokeAlpha = graphicsState.StrokeAlpha;
                        visualObject.GraphicsState.ExtGStateResourceName = graphicsState.UnregisterXmlFile;

                        visualObject.SortControl = this.markedContentId;
                        visualObject.OptionalContentGroup = this.CurrentOptionalContentGroup;

                        this.visualObjects.Add(visualObject);
                        return;
                    }
                    else if (subType == "/Form")
                    {
                        // Reference comparison against the forms open further up the chain stops a
                        // form that draws itself, directly or through other forms, from recursing
                        // without end; such a form is simply skipped.
                        if (IsFormInProgress(xImage))
                        {
                            // form xobject already being parsed higher up in this chain
                            return;
                        }

                        // The form's Matrix is applied to a copy of the state, so the state on the
                        // stack keeps its CTM after the form is done. Without a Matrix, the child
                        // parser is passed the current top state object.
                        PdfCosArray matrix = xImage[PdfNames.Matrix] as PdfCosArray;
                        if (matrix != null)
                        {
                            PdfMatrix m = new PdfMatrix(matrix.CheckProcess());

                            graphicsState = new PdfGraphicsState(graphicsState);
                            graphicsState.CTM.Multiply(m);
                        }

                        // The child inherits the current marked-content id and optional content
                        // group, so objects inside the form get the caller's values unless the
                        // form opens its own sequences.
                        Template xParser = new Template(graphicsState, new PdfFormXObject(xImage), this.markedContentId, this.CurrentOptionalContentGroup);
                        // Sharing the list, not copying it, lets the recursion check see every
                        // form open along the chain.
                        xParser.formsInProgress = this.formsInProgress;
                        // Starting at depth 1 when an id is in force lets nested begin operators
                        // inside the form count from the inherited level.
                        xParser.markedContentDepth = this.markedContentId != -1 ? 1 : 0;

                        // this is hierarchical (form xobject containing references to parent dictionary)
                        // needed to resolve resources defined in parent file
                        xImage[PdfNames.Parent] = context.AttachXmlFile;

                        // The resource dictionary is swapped to the form's stream for the child's
                        // parse. It is put back afterwards, together with the Parent entry added
                        // above.
                        PdfCosDictionary oldResources = context.AttachXmlFile;
                        context.AttachXmlFile = xImage;
                        xParser.Context = context;
                        // Adding before parsing and removing the last entry afterwards keeps the
                        // list in stack order; the finally clause removes the entry even when
                        // parsing throws.
                        this.formsInProgress.Add(xImage);
                        try
                        {
                            xParser.ParseContent(xImage.DecodedStream, true, true);
                        }
                        finally
                        {
                            this.formsInProgress.RemoveAt(this.formsInProgress.Count - 1);
                        }

                        xImage[PdfNames.Parent] = null;
                        context.AttachXmlFile = oldResources;

                        // With TestContext set, the form's objects are kept together under one
                        // wrapper object. Otherwise they are appended straight into this list and
                        // no wrapper is made for the form.
                        if (context.TestContext)
                        {
                            PdfPoint[] XobjectCorners = null;
                            double LLX = 0, LLY = 0, URX = 0, URY = 0;
                            PdfCosArray bbox = xImage[PdfNames.BBox] as PdfCosArray;
                            if (bbox != null)
                            {
                                double[] cb = bbox.CheckProcess();

                                // Min and max normalise a BBox given in any corner order. Example:
                                // [100 50 0 0] gives LLX 0, LLY 0, URX 100, URY 50, so Width 100
                                // and Height 50.
                                LLX = Math.Min(cb[0], cb[2]);
                                LLY = Math.Min(cb[1], cb[3]);
                                URX = Math.Max(cb[0], cb[2]);
                                URY = Math.Max(cb[1], cb[3]);
                                XobjectCorners = new PdfPoint[] {    new PdfPoint(LLX, LLY), new PdfPoint(URX, LLY),
                                                                    new PdfPoint(URX, URY), new PdfPoint(LLX, URY) };
                                // These corners use the CTM that already includes the form's
                                // Matrix. With no BBox, the corners stay null and the width and
                                // height stay 0.
                                graphicsState.CTM.TransformPoints(XobjectCorners);
                            }

                            // The child's objects are copied into a new list, so the wrapper does
                            // not hold the child parser's list.
                            List<PdfVisualObject> newVisualObjects = new List<PdfVisualObject>();
                            for (int i = 0; i < xParser.NavigateOptions.Count; i++)
                            {
                                newVisualObjects.Add(xParser.NavigateOptions[i]);
                            }

                            PdfFormXObjectVisualObject formXObject = new PdfFormXObjectVisualObject(this.contentContainer);

                            formXObject.FormXObjectID = xImageID.Value;
                            formXObject.VisualObjects = new PdfVisualObjectCollection(newVisualObjects);
                            formXObject.CTM = new PdfMatrix(graphicsState.CTM);
                            formXObject.GraphicsState = new PdfVisualObjectGraphicsState();
                            formXObject.GraphicsState.FillAlpha = graphicsState.FillAlpha;
                            formXObject.GraphicsState.StrokeAlpha = graphicsState.StrokeAlpha;
                            formXObject.GraphicsState.ClippingPath = graphicsState.PublishView;
                            formXObject.GraphicsState.ExtGStateResourceName = graphicsState.UnregisterXmlFile;
                            formXObject.FormXObjectCorners = XobjectCorners;

                            formXObject.Width = URX - LLX;
                            formXObject.Height = URY - LLY;

                            // The form's Group dictionary, when present, becomes the wrapper's
                            // transparency group.
                            PdfCosDictionary ocGroup = xImage[PdfNames.Group] as PdfCosDictionary;
                            if (ocGroup != null)
                            {
                                formXObject.TransparencyGroup = PdfGroupXObject.ListStore(ocGroup);
                            }

                            formXObject.SortControl = this.markedContentId;
                            formXObject.OptionalContentGroup = this.CurrentOptionalContentGroup;

                            this.visualObjects.Add(formXObject);
                            return;
                        }
                        else
                        {
                            // These objects keep the marked-content id and group that the child
                            // stamped on them.
                            for (int i = 0; i < xParser.NavigateOptions.Count; i++)
                            {
                                this.visualObjects.Add(xParser.NavigateOptions[i]);
                            }

                            return;
                        }
                    }
                }
                return;
            }
            else if (op == PdfContentStreamOperatorType.BeginImage)
            {
                // The inline image's dictionary is parsed from workBuffer starting at offset 0.
                PdfCosDictionary props = pathToken.ParseDictionary(workBuffer, 0L, 0);

                PdfVisualImage image = new PdfVisualImage();
                // A null ImageID tells inline images apart from XObject images, which carry their
                // resource name.
                image.ImageID = null;

                PdfPoint[] imageCorners = new PdfPoint[] {
                                                            new PdfPoint(0, 0), new PdfPoint(1, 0),
                                                            new PdfPoint(1, 1), new PdfPoint(0, 1) };

                graphicsState.CTM.TransformPoints(imageCorners);

                image.ImageCorners = imageCorners;

                // The full key is tried first and the abbreviated key only when it yields 0, so an
                // explicit /Width 0 also falls back to /W.
                image.Width = props.AddQueue("/Width", 0);
                if (image.Width == 0)
                {
                    image.Width = props.AddQueue("/W", 0);
                }

                image.Height = props.AddQueue("/Height", 0);
                if (image.Height == 0)
                {
                    image.Height = props.AddQueue("/H", 0);
                }

                if (image.DisplayWidth != 0)
                {
                    image.DpiX = (image.Width * 72) / image.DisplayWidth;
                }

                if (image.DisplayHeight != 0)
                {
                    image.DpiY = (image.Height * 72) / image.DisplayHeight;
                }

                // Stream data, colour space and bit depth come from HandleInlineImage; when it
                // returns null, the image keeps only its size and placement.
                PdfVisualImage imageStore = HandleInlineImage(new PdfContentStreamContainer(context.AttachXmlFile as PdfCosDictionaryContainer), props, context.AttachContext, null);
                if (imageStore != null)
                {
                    image.ImageStream = imageStore.ImageStream;
                    image.ColorSpace = imageStore.ColorSpace;
                    image.BitsPerComponent = imageStore.BitsPerComponent;
                }

                PdfVisualObject visualObject = new PdfImageVisualObject(image, this.contentContainer);
                visualObject.CTM = new PdfMatrix(graphicsState.CTM);
                visualObject.GraphicsState = new PdfVisualObjectGraphicsState();
                visualObject.GraphicsState.ClippingPath = graphicsState.PublishView;
                visualObject.GraphicsState.FillAlpha = graphicsState.FillAlpha;
                visualObject.GraphicsState.StrokeAlpha = graphicsState.StrokeAlpha;
                visualObject.GraphicsState.ExtGStateResourceName = graphicsState.UnregisterXmlFile;

                visualObject.SortControl = this.markedContentId;
                visualObject.OptionalContentGroup = this.CurrentOptionalContentGroup;

                this.visualObjects.Add(visualObject);
                return;
            }
            else if (op == PdfContentStreamOperatorType.SetStrokeColorSpace)
            {
                HandleSetStrokeColorSpace(graphicsState, context.AttachXmlFile, objectOperands[0] as PdfCosName);
                return;
            }
            else if (op == PdfContentStreamOperatorType.SetFillColorSpace)
            {
                HandleSetFillColorSpace(graphicsState, context.AttachXmlFile, objectOperands[0] as PdfCosName);
                return;
            }
            else if (op == PdfContentStreamOperatorType.SetStrokeColor)
            {
                HandleSetStrokeColor(graphicsState, doubleOperands);
                return;
            }
            else if (op == PdfContentStreamOperatorType.SetStrokeColorN)
            {
                // The numeric components are applied first. A trailing name operand under a
                // Pattern colour space then replaces the colour space with a pattern colour space
                // that holds no pattern object, only the pattern name.
                HandleSetStrokeColor(graphicsState, doubleOperands);

                if (objectOperands.Count > 0)
                {
                    if (graphicsState.StrokeColorSpace.Type == PdfColorSpaceType.Pattern)
                    {
                        PdfCosName patternID = objectOperands[0] as PdfCosName;
                        graphicsState.StrokePatternColorID = patternID.Value;
                        graphicsState.StrokeColorSpace = new PdfPatternColorSpace((PdfPattern)null);
                        graphicsState.StrokeColorSpace.QuoteOutline = patternID.Value;
                    }
                }

                return;
            }
            else if (op == PdfContentStreamOperatorType.SetFillColor)
            {
                HandleSetFillColor(graphicsState, doubleOperands);
                return;
            }
            else if (op == PdfContentStreamOperatorType.SetFillColorN)
            {
                // Same handling as for stroke colour, on the fill side.
                HandleSetFillColor(graphicsState, doubleOperands);

                if (objectOperands.Count > 0)
                {
                    if (graphicsState.FillColorSpace.Type == PdfColorSpaceType.Pattern)
                    {
                        PdfCosName patternID = objectOperands[0] as PdfCosName;
                        graphicsState.FillPatternColorID = patternID.Value;
                        graphicsState.FillColorSpace = new PdfPatternColorSpace((PdfPattern)null);
                        graphicsState.FillColorSpace.QuoteOutline = patternID.Value;
                    }
                }

                return;
            }
            else if (op == PdfContentStreamOperatorType.SetRgbStroke)
            {
                HandleSetRgbStroke(graphicsState, doubleOperands);
                return;
            }
            else if (op == PdfContentStreamOperatorType.SetRgbFill)
            {
                HandleSetRgbFill(graphicsState, doubleOperands);
                return;
            }
            else if (op == PdfContentStreamOperatorType.SetCmykStroke)
            {
                HandleSetCmykStroke(graphicsState, doubleOperands);
                return;
            }
            else if (op == PdfContentStreamOperatorType.SetCmykFill)
            {
                HandleSetCmykFill(graphicsState, doubleOperands);
                return;
            }
            else if (op == PdfContentStreamOperatorType.SetGrayStroke)
            {
                HandleSetGrayStroke(graphicsState, doubleOperands);
                return;
            }
            else if (op == PdfContentStreamOperatorType.SetGrayFill)
            {
                HandleSetGrayFill(graphicsState, doubleOperands);
                return;
            }
            else if (op == PdfContentStreamOperatorType.SetShading)
            {
                // A shading operator paints directly from its resource and neither uses nor clears
                // currentPath; an unresolved name adds nothing.
                if (objectOperands.Count > 0)
                {
                    PdfCosName name = objectOperands[0] as PdfCosName;
                    PdfCosDictionaryContainer shadingContainer = PdfContentStreamContainer.ResolveCommand(context.AttachXmlFile, PdfNames.Shading, name) as PdfCosDictionaryContainer;
                    if (shadingContainer != null)
                    {
                        PdfShading shading = PdfShading.CloneAssistant(shadingContainer);
                        PdfShadingVisualObject shadingVisualObject = new PdfShadingVisualObject(this.contentContainer);
                        shadingVisualObject.Shading = shading;
                        shadingVisualObject.ShadingID = name.Value;
                        shadingVisualObject.CTM = new PdfMatrix(graphicsState.CTM);
                        shadingVisualObject.GraphicsState = new PdfVisualObjectGraphicsState();
                        shadingVisualObject.GraphicsState.ClippingPath = graphicsState.PublishView;
                        shadingVisualObject.GraphicsState.FillAlpha = graphicsState.FillAlpha;
                        shadingVisualObject.GraphicsState.StrokeAlpha = graphicsState.StrokeAlpha;
                        shadingVisualObject.GraphicsState.ExtGStateResourceName = graphicsState.UnregisterXmlFile;

                        shadingVisualObject.SortControl = this.markedContentId;
                        shadingVisualObject.OptionalContentGroup = this.CurrentOptionalContentGroup;

                        this.visualObjects.Add(shadingVisualObject);
                        return;
                    }
                }
                return;
            }
            else if (op == PdfContentStreamOperatorType.BeginText)
            {
                HandleBeginText(graphicsState);
                return;
            }
            else if (op == PdfContentStreamOperatorType.SetTextMatrix)
            {
                HandleSetTextMatrix(graphicsState, doubleOperands);
                return;
            }
            else if (op == PdfContentStreamOperatorType.MoveTextPosition)
            {
                HandleMoveTextPosition(graphicsState, doubleOperands);
                return;
            }
            else if (op == PdfContentStreamOperatorType.MoveTextPositionSetLeading)
            {
                HandleMoveTextPositionSetLeading(graphicsState, doubleOperands);
                return;
            }
            else if (op == PdfContentStreamOperatorType.MoveStartNextTextLine)
            {
                HandleMoveStartNextTextLine(graphicsState);
                return;
            }
            else if (op == PdfContentStreamOperatorType.SetCharacterSpacing)
            {
                HandleSetCharacterSpacing(graphicsState, doubleOperands);
                return;
            }
            else if (op == PdfContentStreamOperatorType.SetWordSpacing)
            {
                HandleSetWordSpacing(graphicsState, doubleOperands);
                return;
            }
            else if (op == PdfContentStreamOperatorType.SetTextHorizontalScaling)
            {
                HandleSetTextHorizontalScaling(graphicsState, doubleOperands);
                return;
            }
            else if (op == PdfContentStreamOperatorType.SetTextLeading)
            {
                HandleSetTextLeading(graphicsState, doubleOperands);
                return;
            }
            else if (op == PdfContentStreamOperatorType.SetTextRendering)
            {
                HandleSetTextRendering(graphicsState, doubleOperands);
                return;
            }
            else if (op == PdfContentStreamOperatorType.SetTextRise)
            {
                HandleSetTextRise(graphicsState, doubleOperands);
                return;
            }
            else if (op == PdfContentStreamOperatorType.SetTextFontAndSize)
            {
                // The helper is given the current top state before each call, so font and text
                // settings land on the state that q and Q currently expose.
                this.textParser.InsertDockingPane(graphicsState);
                this.textParser.HandleOperator(op, doubleOperands, objectOperands);
                return;
            }
            else if ((op == PdfContentStreamOperatorType.ShowText) || (op == PdfContentStreamOperatorType.ShowText2) ||
                    (op == PdfContentStreamOperatorType.ShowText3) || (op == PdfContentStreamOperatorType.ShowText4))
            {
                this.textParser.InsertDockingPane(graphicsState);
                this.textParser.HandleOperator(op, doubleOperands, objectOperands);

                // Each entry the helper produced for this operator becomes one text object,
                // stamped with the current text state, CTM and text matrix.
                for (int i = 0; i < this.textParser.BuildEditor.Count; i++)
                {
                    PdfTextVisualObject textVisualObject = new PdfTextVisualObject(this.textParser.BuildEditor[i], this.contentContainer);

                    textVisualObject.RenderingMode = graphicsState.TextRenderingMode;
                    textVisualObject.CTM = new PdfMatrix(graphicsState.CTM);
                    textVisualObject.TextMatrix = new PdfMatrix(graphicsState.Tm);
                    textVisualObject.GraphicsState = new PdfVisualObjectGraphicsState();
                    textVisualObject.GraphicsState.ClippingPath = graphicsState.PublishView;
                    textVisualObject.GraphicsState.FillAlpha = graphicsState.FillAlpha;
                    textVisualObject.GraphicsState.StrokeAlpha = graphicsState.StrokeAlpha;
                    textVisualObject.GraphicsState.ExtGStateResourceName = graphicsState.UnregisterXmlFile;
                    textVisualObject.CharacterSpacing = graphicsState.CharacterSpacing;
                    textVisualObject.WordSpacing = graphicsState.WordSpacing;
                    textVisualObject.HorizontalScaling = graphicsState.HorizontalScaling;
                    textVisualObject.TextLeading = graphicsState.TextLeading;
                    textVisualObject.TextRise = graphicsState.TextRise;
                    textVisualObject.UncheckStore = graphicsState.FontDictionary;
                    textVisualObject.SearchFile = graphicsState.FontDictionaryID;

                    textVisualObject.SortControl = this.markedContentId;
                    textVisualObject.OptionalContentGroup = this.CurrentOptionalContentGroup;

                    this.visualObjects.Add(textVisualObject);
                }

                // Clearing after draining keeps the next show-text operator from emitting these
                // entries again.
                this.textParser.BuildEditor.Clear();
                return;
            }
        }

        /// <summary>
        /// Linear scan over the open forms. Reference equality means two distinct streams with
        /// equal content are not treated as the same form.
        /// </summary>
        private bool IsFormInProgress(PdfCosStream form)
        {
            for (int i = 0; i < this.formsInProgress.Count; i++)
            {
                if (object.ReferenceEquals(this.formsInProgress[i], form))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Builds the stroke pen from the stroke colour space and colour, using a pattern pen when
        /// the space is Pattern, then copies cap, join, dash pattern and dash phase. Shared by
        /// HandleStroke and HandleFillStroke.
        /// </summary>
        private void SetPen(PdfGraphicsState state, PdfPathVisualObject pathVisualObject)
        {
            if (state.StrokeColorSpace.Type == PdfColorSpaceType.Pattern)
            {
                pathVisualObject.Pen = new PdfPatternPen(state.StrokeColorSpace.CloneDevice(state.StrokeColor) as PdfPatternColor, state.LineWidth);
            }
            else
            {
                pathVisualObject.Pen = new PdfPen(state.StrokeColorSpace.CloneDevice(state.StrokeColor), state.LineWidth);
            }

            pathVisualObject.Pen.LineCap = state.LineCap;
            pathVisualObject.Pen.LineJoin = state.LineJoin;
            pathVisualObject.Pen.DashPattern = state.DashPattern;
            pathVisualObject.Pen.DashOffset = state.DashPhase;
        }

        /// <summary>
        /// Returns items made by the PdfPathItem copy constructor, with each point mapped by the
        /// CTM. Example: with a CTM that scales by 2, a LineTo at (10, 5) becomes (20, 10). Items
        /// whose Points is null are added without transforming.
        /// </summary>
        private List<PdfPathItem> TransformPathItems(PdfGraphicsState state)
        {
            List<PdfPathItem> pathItems = new List<PdfPathItem>();
            for (int i = 0; i < this.currentPath.Count; i++)
            {
                PdfPathItem pathItem = new PdfPathItem(this.currentPath[i]);
                if (pathItem.Points != null)
                {
                    for (int j = 0; j < pathItem.Points.Length; j++)
                    {
                        pathItem.Points[j] = state.CTM.TransformPoint(pathItem.Points[j]);
                    }
                }

                pathItems.Add(pathItem);
            }

            return pathItems;
        }

        /// <summary>
        /// Emits a stroked path that has a pen but no brush, then starts a new empty path for the
        /// next construction operators.
        /// </summary>
        private void HandleStroke(PdfGraphicsState state)
        {
            List<PdfPathItem> pathItems = TransformPathItems(state);

            PdfPathVisualObject pathVisualObject = new PdfPathVisualObject(this.contentContainer);
            pathVisualObject.PathItems = new PdfPathItemCollection(pathItems);
            SetPen(state, pathVisualObject);
            pathVisualObject.CTM = new PdfMatrix(state.CTM);
            pathVisualObject.GraphicsState = new PdfVisualObjectGraphicsState();
            pathVisualObject.GraphicsState.ClippingPath = state.PublishView;
            pathVisualObject.GraphicsState.FillAlpha = state.FillAlpha;
            pathVisualObject.GraphicsState.StrokeAlpha = state.StrokeAlpha;
            pathVisualObject.GraphicsState.ExtGStateResourceName = state.UnregisterXmlFile;

            pathVisualObject.SortControl = this.markedContentId;
            pathVisualObject.OptionalContentGroup = this.CurrentOptionalContentGroup;

            this.visualObjects.Add(pathVisualObject);
            this.currentPath = new List<PdfPathItem>();
        }

        /// <summary>
        /// Emits a filled path that has a brush but no pen; the brush is a pattern brush when the
        /// fill colour space is Pattern. The path is then reset.
        /// </summary>
        private void HandleFill(PdfGraphicsState state, PdfContentStreamOperatorType op)
        {
            List<PdfPathItem> pathItems = TransformPathItems(state);

            PdfPathVisualObject pathVisualObject = new PdfPathVisualObject(this.contentContainer);
            pathVisualObject.PathItems = new PdfPathItemCollection(pathItems);
            pathVisualObject.FillMode = (op == PdfContentStreamOperatorType.FillOddEven) ? PdfFillMode.EvenOdd : PdfFillMode.NonZero;
            if (state.FillColorSpace.Type == PdfColorSpaceType.Pattern)
            {
                pathVisualObject.Brush = new PdfPatternBrush(state.FillColorSpace.CloneDevice(state.FillColor) as PdfPatternColor);
            }
            else
            {
                pathVisualObject.Brush = new PdfBrush(state.FillColorSpace.CloneDevice(state.FillColor));
            }
            pathVisualObject.CTM = new PdfMatrix(state.CTM);
            pathVisualObject.GraphicsState = new PdfVisualObjectGraphicsState();
            pathVisualObject.GraphicsState.ClippingPath = state.PublishView;
            pathVisualObject.GraphicsState.FillAlpha = state.FillAlpha;
            pathVisualObject.GraphicsState.StrokeAlpha = state.StrokeAlpha;
            pathVisualObject.GraphicsState.ExtGStateResourceName = state.UnregisterXmlFile;

            pathVisualObject.SortControl = this.markedContentId;
            pathVisualObject.OptionalContentGroup = this.CurrentOptionalContentGroup;

            this.visualObjects.Add(pathVisualObject);
            this.currentPath = new List<PdfPathItem>();
        }

        /// <summary>
        /// Emits one path with both pen and brush. The even-odd rule is chosen for both the plain
        /// and the closing even-odd variants, and nonzero otherwise.
        /// </summary>
        private void HandleFillStroke(PdfGraphicsState state, PdfContentStreamOperatorType op)
        {
            List<PdfPathItem> pathItems = TransformPathItems(state);

            PdfPathVisualObject pathVisualObject = new PdfPathVisualObject(this.contentContainer);
            pathVisualObject.PathItems = new PdfPathItemCollection(pathItems);
            pathVisualObject.FillMode = (op == PdfContentStreamOperatorType.FillEvenOddStroke) || (op == PdfContentStreamOperatorType.CloseFillEvenOddStroke) ? PdfFillMode.EvenOdd : PdfFillMode.NonZero;
            SetPen(state, pathVisualObject);
            if (state.FillColorSpace.Type == PdfColorSpaceType.Pattern)
            {
                pathVisualObject.Brush = new PdfPatternBrush(state.FillColorSpace.CloneDevice(state.FillColor) as PdfPatternColor);
            }
            else
            {
                pathVisualObject.Brush = new PdfBrush(state.FillColorSpace.CloneDevice(state.FillColor));
            }
            pathVisualObject.CTM = new PdfMatrix(state.CTM);
            pathVisualObject.GraphicsState = new PdfVisualObjectGraphicsState();
            pathVisualObject.GraphicsState.ClippingPath = state.PublishView;
            pathVisualObject.GraphicsState.FillAlpha = state.FillAlpha;
            pathVisualObject.GraphicsState.StrokeAlpha = state.StrokeAlpha;
            pathVisualObject.GraphicsState.ExtGStateResourceName = state.UnregisterXmlFile;

            pathVisualObject.SortControl = this.markedContentId;
            pathVisualObject.OptionalContentGroup = this.CurrentOptionalContentGroup;

            this.visualObjects.Add(pathVisualObject);
            this.currentPath = new List<PdfPathItem>();
        }

        /// <summary>
        /// The clip object carries the clip that was in force before it, then becomes the clip for
        /// later objects drawn under this state. Because it sits on the state, Q returns to the
        /// earlier clip.
        /// </summary>
        private void HandleClip(PdfGraphicsState state, PdfContentStreamOperatorType op)
        {
            List<PdfPathItem> pathItems = TransformPathItems(state);

            PdfPathVisualObject pathVisualObject = new PdfPathVisualObject(this.contentContainer);
            pathVisualObject.PathItems = new PdfPathItemCollection(pathItems);
            pathVisualObject.FillMode = (op == PdfContentStreamOperatorType.SetClipEvenOdd) ? PdfFillMode.EvenOdd : PdfFillMode.NonZero;
            pathVisualObject.IsClippingPath = true;
            pathVisualObject.CTM = new PdfMatrix(state.CTM);
            pathVisualObject.GraphicsState = new PdfVisualObjectGraphicsState();
            pathVisualObject.GraphicsState.ClippingPath = state.PublishView;
            pathVisualObject.GraphicsState.FillAlpha = state.FillAlpha;
            pathVisualObject.GraphicsState.StrokeAlpha = state.StrokeAlpha;
            pathVisualObject.GraphicsState.ExtGStateResourceName = state.UnregisterXmlFile;

            pathVisualObject.SortControl = this.markedContentId;
            pathVisualObject.OptionalContentGroup = this.CurrentOptionalContentGroup;

            this.visualObjects.Add(pathVisualObject);
            // currentPath is not cleared here; the end-path or painting operator that follows
            // consumes it.
            state.PublishView = pathVisualObject;
        }

        /// <summary>
        /// Ends a path without painting it; an empty path emits nothing.
        /// </summary>
        private void HandleEndPath(PdfGraphicsState state)
        {
            if (this.currentPath.Count == 0)
            {
                return;
            }

            PdfPathVisualObject pathVisualObject = null;

            // After a clip, the path is still in currentPath and the clip object is the last one
            // emitted. In the usual clip-then-end-path sequence the path is therefore only
            // cleared, so it is not emitted a second time.
            if (this.visualObjects.Count > 0)
            {
                pathVisualObject = this.visualObjects[this.visualObjects.Count - 1] as PdfPathVisualObject;
                if (pathVisualObject != null)
                {
                    if (pathVisualObject.IsClippingPath)
                    {
                        this.currentPath = new List<PdfPathItem>();
                        return;
                    }
                }
            }

            // Otherwise the path is kept as an object with neither pen nor brush, still stamped
            // with the state, id and group.
            List<PdfPathItem> pathItems = TransformPathItems(state);
            pathVisualObject = new PdfPathVisualObject(this.contentContainer);
            pathVisualObject.PathItems = new PdfPathItemCollection(pathItems);
            pathVisualObject.CTM = new PdfMatrix(state.CTM);
            pathVisualObject.GraphicsState = new PdfVisualObjectGraphicsState();
            pathVisualObject.GraphicsState.ClippingPath = state.PublishView;
            pathVisualObject.GraphicsState.FillAlpha = state.FillAlpha;
            pathVisualObject.GraphicsState.StrokeAlpha = state.StrokeAlpha;
            pathVisualObject.GraphicsState.ExtGStateResourceName = state.UnregisterXmlFile;

            pathVisualObject.SortControl = this.markedContentId;
            pathVisualObject.OptionalContentGroup = this.CurrentOptionalContentGroup;

            this.visualObjects.Add(pathVisualObject);
            this.currentPath = new List<PdfPathItem>();
        }
    }
}

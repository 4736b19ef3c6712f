/*
 * Models a PDF ink annotation whose state lives entirely in the annotation dictionary. InkList
 * holds one flat x,y number array per stroke, C holds the color, BS/W the line width and Rect the
 * bounds. The Points setter converts caller points to standard page coordinates, stores them, pads
 * Rect around them and rebuilds the appearance; the InkColor and InkWidth setters also rebuild it.
 * UpdateAppearance reads those same entries back and writes a Form XObject that strokes each path
 * as the normal appearance. A page must be attached before Points is set, because the coordinate
 * conversion needs it.
 */
using System;

using Mivoza.Pdf;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Filters;

using Mivoza.Pdf.Graphics;



using Mivoza.Pdf.NETStandard;



namespace Mivoza.Pdf.Annotations
{




    /// <summary>Defines the <see cref="PdfInkAnnotation"/> class.</summary>
    public class PdfInkAnnotation : PdfMarkupAnnotation
    {




        /// <summary>Initializes a new instance of the <see cref="PdfInkAnnotation"/> class.</summary>
        public PdfInkAnnotation()
        {
            
            
            // A new annotation starts fully formed: Ink subtype, no strokes, a 1x1 placeholder
            // Rect and color components 1 0 0. The getters and UpdateAppearance can therefore read
            // the entries without first creating them.
            this.AnnotationDictionary[PdfNames.Subtype] = PdfNames.Ink;
            
            
            
           
           
           
            
            this.AnnotationDictionary[PdfNames.InkList] = new PdfCosArray();
            // The placeholder Rect is replaced once Points receives at least one point.
            this.AnnotationDictionary[PdfNames.Rect]    = new PdfCosArray(new double[] { 0, 0, 1, 1 });
            this.AnnotationDictionary[PdfNames.C]       = new PdfCosArray(new double[] { 1, 0, 0 });
            
            
            
            
            
            this.annotationType = PdfAnnotationType.Ink;
            
            
            
            
            
        }




        /// <summary>
        /// Wraps an existing dictionary, as loaded from a file, without touching its entries; only
        /// the managed annotation type is set.
        /// </summary>
        internal PdfInkAnnotation(PdfCosDictionary annotationDictionary) : 
                base(annotationDictionary)
        {
            
            this.annotationType = PdfAnnotationType.Ink;
        
        }




        ///// <summary><para>Gets or sets the points that define the ink annotation in an array.</para></summary>

        public PdfPoint[][] Points
        {




            get
            {


                // The result stays null when InkList is missing, is not an array, or is empty, so
                // callers must handle null rather than an empty array.
                PdfPoint[][] points = null;



                PdfCosArray inkList = this.AnnotationDictionary[PdfNames.InkList] as PdfCosArray;

                if (inkList != null)
                {
                    if (inkList.Length != 0)
                    {

                        // One outer slot per InkList entry; an entry that is not an array leaves a
                        // null slot at that index.
                        points = new PdfPoint[inkList.Length][]; 
                        for (int i = 0; i < points.Length; i++)
                        {
                            PdfCosArray path = inkList[i] as PdfCosArray;

                            if (path != null)
                            {


                                // Integer division drops a trailing unpaired number: a path of 5
                                // numbers yields 2 points and ignores the fifth.
                                points[i] = new PdfPoint[path.Length / 2];

                                for (int j = 0; j < points[i].Length; j++)
                                {
                                    double retrieveXValue = path.GetElementAsNumber(2 * j);
                                    double retrieveYValue = path.GetElementAsNumber((2 * j + 1));

                                    // Stored numbers are in standard page space; with a page they
                                    // are mapped to visual coordinates, and without one they are
                                    // returned raw.
                                    if (this.Page != null)
                                    {

                                        points[i][j] = ViewTable.ToVisualPoint(new PdfPoint(retrieveXValue, retrieveYValue), this.Page);

                                    }
                                    else
                                    {
                                        points[i][j] = new PdfPoint(retrieveXValue, retrieveYValue);
                                    }




                                }
                            }
                        }
                    }
                }
                // Each get builds fresh arrays, so editing the returned points changes nothing
                // until they are assigned back through the setter.
                return points;
            }
            set
            {

                // Checked first because ViewTable.ToStandardPoint below needs the page, even when
                // value is null.
                if (this.Page == null)
                {
                    throw new ArgumentException("You must add the annotation to a page before setting the Points property.");
                }



                // Null clears InkList and returns early, leaving Rect and the appearance as they
                // were.
                if (value == null)
                {
                    this.AnnotationDictionary[PdfNames.InkList] = null;

                    return;
                }


                // Sentinel extremes that the first real point replaces; hasPoints keeps them from
                // ever reaching Rect.
                double minX = 999999;

                double minY = 999999;

                double maxX = (-999999);

                double maxY = (-999999);

                bool hasPoints = false;






                // A new InkList replaces the old one up front, so points from an earlier
                // assignment never survive.
                PdfCosArray inkList = new PdfCosArray();
                this.AnnotationDictionary[PdfNames.InkList] = inkList;


                for (int i = 0; i < value.Length; i++)
                {
                    // Null and empty strokes are skipped entirely, so InkList can have fewer
                    // entries than value.
                    if (value[i] != null)
                    {

                        if (value[i].Length > 0)
                        {

                            PdfCosArray path = new PdfCosArray();

                            for (int j = 0; j < value[i].Length; j++)
                            {
                                // Null points are skipped within a stroke; a stroke made only of
                                // nulls is still added as an empty array.
                                if (value[i][j] != null)
                                {

                                    // Converted into standard page space so that stored
                                    // coordinates and the bounds below share the same space as
                                    // Rect.
                                    PdfPoint point = ViewTable.ToStandardPoint(value[i][j], this.Page);


                                    path.Add(new PdfCosNumber(point.X));
                                    path.Add(new PdfCosNumber(point.Y));


                                    // create llx
                                    if (point.X < minX)
                                    {
                                        minX = point.X;
                                    }

                                    // create urx
                                    if (point.X > maxX)
                                    {
                                        maxX = point.X;
                                    }


                                    // create lly
                                    if (point.Y < minY)
                                    {
                                        minY = point.Y;
                                    }

                                    // create ury
                                    if (point.Y > maxY)
                                    {
                                        maxY = point.Y;
                                    }

                                    hasPoints = true;
                                    
                                }





                            }

                          
                            inkList.Add(path);
                        }
                    }
                }


                if (hasPoints)
                {
                    // Rect is the point bounds padded by 25 on each side, e.g. points (100,200)
                    // and (150,260) give [75 175 175 285]. With no points at all, the previous
                    // Rect is kept.
                    this.AnnotationDictionary[PdfNames.Rect] = new PdfCosArray(new double[] { minX - 25, minY - 25, maxX + 25, maxY + 25 });
                }

                // The appearance must be rebuilt after Rect changes, because UpdateAppearance
                // takes its box and coordinate offset from the rectangle.
                this.UpdateAppearance();

            }

        }




        ///// <summary><para>Gets or sets the color used to draw the ink annotation.</para></summary>

        public PdfColor InkColor
        {


            get
            {

                PdfColor color = null;
                PdfCosArray colorArray = this.AnnotationDictionary[PdfNames.C] as PdfCosArray;

                if (colorArray != null)
                {


                    // The component count of C decides the color model; any count other than 1, 3
                    // or 4 yields null.
                    double[] components = colorArray.UnregisterDirectory();


                    switch (components.Length)
                    {
                        case 1:
                            {


                                color = new PdfGrayColor(components[0]);
                                break;
                            }
                        case 3:
                            {



                                // Components in 0..1 become bytes rounded to nearest, e.g. 0.5
                                // gives 255*0.5+0.5 = 128.
                                color = new PdfRgbColor((byte)(255d * components[0] + 0.5), (byte)(255d * components[1] + 0.5), (byte)(255d * components[2] + 0.5));
                                break;
                            }
                        case 4:
                            {


                                color = new PdfCmykColor(components[0], components[1], components[2], components[3]);
                                break;
                            }
                    }
                }

                return color;
            }
            set
            {



                if (value != null)
                {



                    // Only Gray, RGB and CMYK are accepted, matching the three component counts
                    // the getter understands.
                    if (value.ColorSpace.Type != PdfColorSpaceType.Gray)
                    {

                        if (value.ColorSpace.Type != PdfColorSpaceType.Rgb)
                        {
                            if (value.ColorSpace.Type != PdfColorSpaceType.Cmyk)
                            {



                                throw new ArgumentOutOfRangeException("InkColor", "InkColor must be Gray, RGB or CMYK.");
                            }
                        }
                    }




                    double[] components = value.ComponentValues;

                    // The raw component values are stored, so the array length records the color
                    // model for the getter.
                    this.AnnotationDictionary[PdfNames.C] = new PdfCosArray(components);
                }
                else
                {
                    // Without a color, UpdateAppearance draws no strokes at all.
                    this.AnnotationDictionary[PdfNames.C] = null;
                }



                this.UpdateAppearance();

            }

        }




        ///// <summary><para>Gets or sets the width of the ink annotation lines.</para></summary>

        public double InkWidth
        {


            get
            {

                // 1 is the fallback width when no BS dictionary exists.
                double width = 1;



                PdfCosDictionary borderStyle = this.AnnotationDictionary[PdfNames.BS] as PdfCosDictionary;
                if (borderStyle != null)
                {


                    width = borderStyle.ToggleOptions("/W", 1);


                
                }




                return width;

            }
            set
            {



                // Zero is allowed and makes UpdateAppearance skip drawing.
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException("BorderWidth");
                }



                // An unchanged width returns before touching BS, so no BS dictionary is created
                // and the appearance is not rebuilt.
                if (value == this.InkWidth)
                {
                    return;
                }




                PdfCosDictionary borderStyle = this.AnnotationDictionary[PdfNames.BS] as PdfCosDictionary;
                // A missing BS dictionary is created and attached before W is written into it.
                if (borderStyle == null)
                {

                    borderStyle = new PdfCosDictionary();

                    this.AnnotationDictionary[PdfNames.BS] = borderStyle;

                    borderStyle[PdfNames.S] = PdfNames.S;
                }



                borderStyle[PdfNames.W] = new PdfCosNumber(value);

              
              
                this.UpdateAppearance();


            }
        }





        public override PdfVisualRectangle VisualRectangle
        {
            get
            {
                return base.VisualRectangle;
            }
            set
            {
                // Rect is derived from the points, so direct assignment is refused.
                throw new InvalidOperationException("VisualRectangle property cannot be set for ink annotations, use the Points property instead.");
            }
        }







        /// <summary>
        /// Recomputes the point bounds from the stored InkList, already in standard coordinates,
        /// and grows Rect only when the current rectangle does not contain both the lowest and the
        /// highest corner. Rect is never shrunk here.
        /// </summary>
        internal void CheckMenu()
        {

            double minX = 999999;

            double minY = 999999;

            double maxX = (-999999);

            double maxY = (-999999);

            bool hasPoints = false;





            // Each path is read as consecutive x,y pairs.
            PdfCosArray inkList = this.AnnotationDictionary[PdfNames.InkList] as PdfCosArray;

            if (inkList != null)
            {
                if (inkList.Length > 0)
                {
                    for (int i = 0; i < inkList.Length; i++)
                    {
                        PdfCosArray path = inkList[i] as PdfCosArray;


                        if (path != null)
                        {
                            for (int j = 0; j < path.Length; j += 2)
                            {


                                double x = path.GetElementAsNumber(j);

                                // create llx
                                if (x < minX)
                                {
                                    minX = x;
                                }




                                // create urx
                                if (x > maxX)
                                {
                                    maxX = x;
                                }









                                double y = path.GetElementAsNumber(j + 1);



                                // create lly
                                if (y < minY)
                                {
                                    minY = y;
                                }






                                // create ury
                                if (y > maxY)
                                {
                                    maxY = y;
                                }

                                hasPoints = true;
                            }

                        }
                    }
                }

            }















            // DisableComponent supplies the rectangle that the bounds are tested against.
            PdfStandardRectangle rect = this.DisableComponent;



            // Example: bounds (10,10)-(80,90) inside a rect of (0,0)-(100,100) leave Rect alone,
            // while a max of (120,90) resets Rect to [-15 -15 145 115].
            if (hasPoints == true && ((rect.IsPointInRectangle(minX, minY) == false) || (rect.IsPointInRectangle(maxX, maxY) == false)))
            {
                this.AnnotationDictionary[PdfNames.Rect] = new PdfCosArray(new double[] { minX - 25, minY - 25, maxX + 25, maxY + 25 });
            }







        }










        /// <summary>
        /// Rebuilds the normal appearance from scratch on every call, replacing any existing AP
        /// entry.
        /// </summary>
        internal override void UpdateAppearance()
        {

            // The stream is set up as a Form XObject (type 1) whose resources declare only the PDF
            // procedure set unless opacity is added.
            PdfCosStream appearanceStream = new PdfCosStream();
            appearanceStream[PdfNames.Type] = PdfNames.XObject;
            appearanceStream[PdfNames.Subtype] = PdfNames.Form;
            appearanceStream[PdfNames.FormType] = new PdfCosNumber(1);




            PdfCosArray procSet = new PdfCosArray();
            procSet.Add(PdfNames.PDF);





            PdfCosDictionary resources = new PdfCosDictionary();
            resources[PdfNames.ProcSet] = procSet;





            string opacityCommand = "";
            // Only opacity in [0,1) adds transparency; 1 or more, or a negative value, draws fully
            // opaque with no gs operator.
            if (Opacity < 1)
            {
                if (Opacity >= 0)
                {

                    PdfCosDictionaryContainer extGState = new PdfCosDictionaryContainer();
                    extGState[PdfNames.Type] = PdfNames.ExtGState;
                    // CA sets stroking alpha and ca sets non-stroking alpha, so both are given the
                    // same value.
                    extGState[PdfNames.CA] = new PdfCosNumber(Opacity);
                    extGState[PdfNames.ca] = new PdfCosNumber(Opacity);




                    PdfCosDictionary extGStates = new PdfCosDictionary();
                    extGStates["/Opacity"] = extGState;






                    resources[PdfNames.ExtGState] = extGStates;


                    // The graphics state name must match the /Opacity key registered in the
                    // ExtGState resources above.
                    opacityCommand = "/Opacity gs\n";

                }

            }

            appearanceStream[PdfNames.Resources] = resources;






            appearanceStream.InternalStream = new PdfBlockStream();



            // The opacity operator is written first so that it applies to everything drawn after
            // it.
            BookmarkHelper.WriteText(appearanceStream.InternalStream, opacityCommand);




            // The annotation rectangle fixes the form's size and is the origin that the path
            // coordinates are shifted by.
            PdfStandardRectangle rect = this.DisableComponent;

            double width = rect.Width;
            double height = rect.Height;






            int rotation = this.Rotation;
            // For quarter-turn rotations the width and height of the box are swapped, so the
            // bounding box matches the rotated orientation.
            if (rotation == 90 || rotation == -90 || rotation == 270 || rotation == -270)
            {
                width = rect.Height;
                height = rect.Width;




                double scaleX = rect.Width / width;
                double scaleY = rect.Height / height;
                
                BookmarkHelper.WriteNumbers(appearanceStream.InternalStream, new double[] { scaleY, 0, 0, scaleX });

                BookmarkHelper.WriteText(appearanceStream.InternalStream, "0 0 cm\n");
            }






            // BBox starts at 0,0, which is why the path coordinates below are shifted by the
            // rectangle's lower-left corner.
            double[] bbox = new double[] { 0, 0, width, height };
            appearanceStream[PdfNames.BBox] = new PdfCosArray(bbox);






            // The form matrix comes from the box and the rotation, keeping the drawing aligned
            // with the page rotation.
            double[] matrix = DialogStream.GetPageRotationMatrix(bbox, rotation);
            appearanceStream[PdfNames.Matrix] = new PdfCosArray(matrix);






            double inkWidth = this.InkWidth;
            // Nothing is stroked without a color or with zero width, leaving an empty appearance
            // apart from any opacity setting.
            if (this.InkColor != null && inkWidth > 0)
            {
                // The color components go into doubleBuffer, and the returned count tells how many
                // of them to write.
                int colorComponentCount = this.InkColor.WriteComponents(doubleBuffer, 0);
                BookmarkHelper.WriteDeviceColor(appearanceStream.InternalStream, doubleBuffer, 0, colorComponentCount, true);





                BookmarkHelper.WriteNumbers(appearanceStream.InternalStream, new double[] { inkWidth });
                BookmarkHelper.WriteText(appearanceStream.InternalStream, "w\n");



                // Round joins and caps (1 j, 1 J) give freehand strokes smooth corners and ends.
                BookmarkHelper.WriteText(appearanceStream.InternalStream, "1 j 1 J\n");





                PdfCosArray inkList = this.AnnotationDictionary[PdfNames.InkList] as PdfCosArray;
                if (inkList != null)
                {
                    for (int i = 0; i < inkList.Length; i++)
                    {
                        PdfCosArray path = inkList[i] as PdfCosArray;
                        if (path != null)
                        {
                            if (path.Length > 0)
                            {
                                double[] coordinates = path.UnregisterDirectory();
                                if (coordinates.Length > 1)
                                {

                                    // Page coordinates are moved into form space, e.g. point
                                    // (120,230) with a rect corner at (75,175) becomes (45,55).
                                    double startX = coordinates[0] - rect.LLX;
                                    double startY = coordinates[1] - rect.LLY;

                                    BookmarkHelper.WriteNumbers(appearanceStream.InternalStream, new double[] { startX, startY });
                                    BookmarkHelper.WriteText(appearanceStream.InternalStream, "m\n");

                                }

                                // Each following pair adds a line segment from the previous point.
                                for (int k = 2; k < coordinates.Length; k += 2)
                                {
                                    double x = coordinates[k] - rect.LLX;
                                    double y = coordinates[k + 1] - rect.LLY;

                                    BookmarkHelper.WriteNumbers(appearanceStream.InternalStream, new double[] { x, y });
                                    BookmarkHelper.WriteText(appearanceStream.InternalStream, "l\n");
                                }

                                // A stroke is emitted only for paths of at least two points; a
                                // single point only moves the current point and draws nothing.
                                if (coordinates.Length > 3)
                                {
                                    BookmarkHelper.WriteText(appearanceStream.InternalStream, "S\n");
                                }
                            }
                        }
                    }
                }

            }





            appearanceStream.InternalStream = Filter.DisconnectDomain(appearanceStream.InternalStream);
            // The Filter entry declares FlateDecode, so the stream bytes must match that encoding.
            appearanceStream[PdfNames.Filter] = PdfNames.FlateDecode;






            PdfCosDictionary appearanceDictionary = new PdfCosDictionary();
            appearanceDictionary[PdfNames.N] = appearanceStream;

            // N makes this stream the normal appearance, replacing any appearance dictionary that
            // was there before.
            this.AnnotationDictionary[PdfNames.AP] = appearanceDictionary;

            // The cached appearance object is kept in step with the stream just stored.
            this.appearance = new PdfAnnotationAppearance(appearanceStream);


        }




    }




}

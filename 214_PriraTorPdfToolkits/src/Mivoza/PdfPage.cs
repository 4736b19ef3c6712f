/*
 * Wraps a library page so callers can read it and draw on it. Rotation, size and box details are
 * read from or written to the wrapped page. Each text, style or image query builds a fresh content
 * extractor over that page and walks its visual objects. All drawing (images, SVG, text,
 * watermarks) goes through the page's Graphics object, which CompressAndCloseGraphics closes, so
 * drawing belongs before that call. Watermark fonts come from the resolver store passed in at
 * construction, and the logger is used for rotation warnings, watermark debug output and the
 * rasteriser.
 */
using PriraTor.Pdf.Text;
using Microsoft.Extensions.Logging;
using System.IO;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Filters;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.Svg;
using Mivoza.Pdf.Graphics.Text;
using ILogger = Microsoft.Extensions.Logging.ILogger;
using PdfFont = Mivoza.Pdf.Graphics.PdfFont;

namespace PriraTor.Pdf.Toolkits.Mivoza;

public class PdfPage
{
    private readonly ILogger _logger;
    /// <summary>
    /// Shared holder for the font resolver; it is read on each use rather than cached here.
    /// </summary>
    private readonly IFontResolverStore _fontResolverStore;

    /// <summary>
    /// Internal, so only the toolkit creates these; the three dependencies are stored without null
    /// checks.
    /// </summary>
    internal PdfPage( ILogger logger ,
                    global::Mivoza.Pdf.PdfPage page,
                    IFontResolverStore font_resolver_store)
    {
        _logger  = logger;
        _fontResolverStore = font_resolver_store;
        Page    = page;
    }

    internal global::Mivoza.Pdf.PdfPage Page { get; }

    public int Rotation
    {
        get => Page.Rotation;
        // Only the setter normalises; the getter returns whatever the wrapped page holds.
        set => Page.Rotation = MakeRotationValid( value );
    }

    public double Width => Page.Width;

    public double Height => Page.Height;

    /// <summary>
    /// Rounds to the nearest multiple of 90, with a remainder of exactly 45 rounding away from
    /// zero, then folds the result into 0..270. Examples: 135 gives a remainder of 45, drops to 90,
    /// then rounds up to 180; -100 gives -10, becomes -90, then 270; 400 gives 40, becomes 360,
    /// then 0.
    /// </summary>
    private int MakeRotationValid( int rotation )
    {
        int left_over = rotation % 90;
        if( left_over != 0 )
        {
            _logger.LogWarning( $"Rounding rotation of {rotation} to the nearest 90" );

            // C# % keeps the sign of the dividend, so this truncates toward zero for both positive
            // and negative input.
            rotation -= left_over;

            if( Math.Abs( left_over ) >= 45 )
            {
                rotation += left_over > 0 ? 90 : -90;
            }
        }

        // After this the value is a multiple of 90 between -270 and 270, and negatives are shifted
        // up by 360.
        rotation %= 360;
        if (rotation >= 0)
            return rotation;
        return 360 + rotation;
    }


    /// <summary>
    /// Determines if any text fragment is present on the page with non null/empty text.
    /// </summary>
    public bool HasText()
    {
        // Whitespace-only text counts as text here, unlike ExtractTextStyles, which reports it as
        // None.
        var draw_fragments   = new PdfContentExtractor( Page ).ExtractTextFragments();
        return draw_fragments.Any( f => ( string.IsNullOrEmpty( f.Text ) == false ) );
    }

    public bool HasImages()
    {
        PdfContentExtractor extractor = new PdfContentExtractor( Page );
        PdfVisualImageCollection list = extractor.ExtractImages( false );
        return list.Any();
    }

    /// <summary>
    /// Lazy iterator: the extractor runs only when enumeration starts, and again on every
    /// enumeration. Each text object yields exactly one style and non-text objects yield nothing,
    /// so the count equals the number of text objects.
    /// </summary>
    public IEnumerable<PdfTextStyles>
    ExtractTextStyles()
    {
        PdfContentExtractor extractor         = new PdfContentExtractor( Page );
        PdfVisualObjectCollection visual_list = extractor.ExtractVisualObjects( false );

        foreach( PdfVisualObject obj in visual_list )
        {
            if( obj is PdfTextVisualObject text_visual )
            {
                if( text_visual.RenderingMode == PdfTextRenderingMode.Invisible )
                {
                    yield return PdfTextStyles.None;
                    continue;
                }

                if( string.IsNullOrWhiteSpace( text_visual.TextFragment.Text ) )
                {
                    yield return PdfTextStyles.None;
                    continue;
                }

                PdfTextStyles stroke_style = DetermineTextStyle( text_visual.TextFragment.Pen?.Color,
                                                                 text_visual.GraphicsState.StrokeAlpha );

                PdfTextStyles fill_style =
                    DetermineTextStyle( text_visual.TextFragment.Brush?.Color, obj.GraphicsState.FillAlpha );

                // Takes the larger of the two by enum order, so the result depends on the declared
                // order of the PdfTextStyles values.
                PdfTextStyles style = ( stroke_style >= fill_style ) ? stroke_style : fill_style;

                yield return style;
            }
        }
    }

    /// <summary>
    /// Returns None when there is no colour or alpha is exactly 0. Pure black or pure white is
    /// classed as Invisible, other greys as GreyScale, and anything else as Coloured. For example,
    /// equal RGB components that are neither black nor white give GreyScale, while unequal ones
    /// give Coloured.
    /// </summary>
    static PdfTextStyles DetermineTextStyle( PdfColor? colour, double alpha )
    {
        if( ( colour == null ) || ( alpha == 0.0 ) )
        {
            return PdfTextStyles.None;
        }

        if( colour is PdfGrayColor grey_colour )
        {
            if( ( grey_colour.G == 0.0 ) || ( grey_colour.G == 1.0 ) )
            {
                return PdfTextStyles.Invisible;
            }

            return PdfTextStyles.GreyScale;
        }

        if( colour is PdfCalGrayColor cal_grey_colour )
        {
            if( ( cal_grey_colour.Gray == 0.0 ) || ( cal_grey_colour.Gray == 1.0 ) )
            {
                return PdfTextStyles.Invisible;
            }

            return PdfTextStyles.GreyScale;
        }

        // Any colour space other than the two grey types is converted to RGB before the black,
        // white and grey checks.
        PdfRgbColor rgb_colour = colour.ToRgbColor();

        if( ( rgb_colour == PdfRgbColor.Black ) || ( rgb_colour == PdfRgbColor.White ) )
        {
            return PdfTextStyles.Invisible;
        }

        if( ( rgb_colour.R == rgb_colour.G ) && ( rgb_colour.G == rgb_colour.B ) )
        {
            return PdfTextStyles.GreyScale;
        }

        return PdfTextStyles.Coloured;
    }

    /// <summary>
    /// Collects one letter for every non-empty glyph of every text object with a non-zero font
    /// size, in extraction order, then hands the whole list to PdfWord.FromLetters to be grouped
    /// into words. Font entries are shared through one collection per call.
    /// </summary>
    public List<PdfWord> ExtractText()
    {
        FontCollection font_collection = new FontCollection();

        List<PdfLetter> letters = new List<PdfLetter>();

        PdfContentExtractionContext extraction_context = new()
        {
            TextExtractionOptions = new PdfTextExtractionOptions
            {
                EnableExtendedInformation = true,
                IncludePartialMatches     = true,
                UseActualTextIfAvailable  = true
            }
        };

        NullGlyphFilter filter = new NullGlyphFilter();

        PdfContentExtractor extractor = new PdfContentExtractor( Page );
        PdfVisualObjectCollection visual_list = extractor.ExtractVisualObjects( false, false, extraction_context );

        foreach( PdfVisualObject obj in visual_list )
        {
            if( obj.Type == PdfVisualObjectType.Text )
            {
                PdfTextVisualObject text_visual = obj as PdfTextVisualObject;
                PdfTextFragment fragment        = text_visual.TextFragment;

                // A zero font size skips the whole fragment, so none of its glyphs become letters.
                if (fragment.FontSize == 0)
                    continue;

                foreach( PdfTextGlyph gl in fragment.Glyphs )
                {
                    if( filter.IsNullOrEmptyGlyph( gl ) )
                    {
                        continue;
                    }

                    // The baseline is taken from this corner as it stands, while the bounds below
                    // use corners converted to visual coordinates.
                    global::Mivoza.Pdf.Graphics.PdfPoint origin_point             = gl.GlyphCorners[0];
                    global::Mivoza.Pdf.Graphics.PdfPoint typographic_ll_origin    = Page.ConvertStandardPointToVisualPoint( gl.TypographicGlyphCorners[0] );
                    global::Mivoza.Pdf.Graphics.PdfPoint typographic_ur_origin    = Page.ConvertStandardPointToVisualPoint( gl.TypographicGlyphCorners[2] );

                    // Built from the left X of the lower-left corner, the top Y of the upper-right
                    // corner, the glyph width and the typographic height, matching the left, top,
                    // width and height form used by MapPdfStandardRectangle.
                    PdfRectangle adjusted_bounds = new(
                        typographic_ll_origin.X,
                        typographic_ur_origin.Y,
                        gl.Width,
                        gl.TypographicHeight );

                    PdfLetter letter = new PdfLetter
                    {
                        Value            = gl.Text[0],
                        Bounds           = adjusted_bounds,
                        Font             = font_collection.GetOrAdd( fragment ),
                        CharacterSpacing = Convert.ToSingle( text_visual.CharacterSpacing ),
                        BaseLine         = origin_point.Y,
                    };

                    letters.Add( letter );
                }
            }
        }

        return PdfWord.FromLetters( letters );
    }

    /// <summary>
    /// A page with no crop box reports its media box as the crop box.
    /// </summary>
    public PageInfo GetInfo()
    {
        return new PageInfo
        {
            CropBox = MapPdfStandardRectangle( Page.CropBox ?? Page.MediaBox ),

            MediaBox = MapPdfStandardRectangle( Page.MediaBox ),

            Rotation             = Page.Rotation,
            UserSpaceResolution = GetUserSpaceResolutionInPointsPerInch(),
        };
    }

    static PdfRectangle MapPdfStandardRectangle( PdfStandardRectangle input )
    {
        // Converts corners to left X, top Y (URY), width and height.
        return new PdfRectangle( input.LLX, input.URY, input.Width, input.Height );
    }

    /// <summary>
    /// A missing UserUnit defaults to 1.0, which gives 72. A UserUnit of 2 gives 144. Zero or
    /// negative values also fall back to 72.
    /// </summary>
    double GetUserSpaceResolutionInPointsPerInch()
    {
        double result = Page.CosDictionary.GetKeyValueAsNumber( PdfNames.UserUnit, 1.0d );
        if( result > 0.0d )
        {
            return result * 72.0d; // points are 72 to the inch ;)
        }

        return 72.0;
    }

    public IPageImageInspector GetImageInspector()
    {
        // Each call returns a new inspector over the same page.
        return new PageImageInspector( Page );
    }

    public IRasterisePage GetRasterizer()
    {
        return new PageRasteriser( _logger, Page );
    }

    /// <summary>
    /// The flag chooses between two image types, and only the first one gets a Flate filter on top
    /// of the JPEG data. Either way the image is drawn with its top-left at the rectangle's left
    /// and top, at the rectangle's width and height.
    /// </summary>
    public void AddJpegImage( Stream stream , PdfRectangle rectangle , bool apply_flate_decode_filter )
    {
        PdfImage image;

        if( apply_flate_decode_filter )
        {
            PdfJpegImage jpeg_image = new( stream );
            jpeg_image.ApplyFilter( PdfFilterType.FlateDecode );
            image = jpeg_image;
        }
        else
        {
            PdfXLJpegImage jpeg_image = new( stream );
            image = jpeg_image;

        }

        Page.Graphics.DrawImage( image, rectangle.Left, rectangle.Top, rectangle.Width, rectangle.Height );
    }

    public void AddTiffGroup4Image( Stream stream , int frame_index , PdfRectangle rectangle )
    {
        // frame_index is passed with the stream to pick the frame that is drawn.
        PdfXLTiffImage image = new( stream, frame_index );

        Page.Graphics.DrawImage( image, rectangle.Left, rectangle.Top, rectangle.Width, rectangle.Height );
    }

    public void AddTiffDeflateImage( Stream stream , int frame_index , PdfRectangle rectangle )
    {
        PdfTiffImage image = new( stream, frame_index );

        Page.Graphics.DrawImage( image, rectangle.Left, rectangle.Top, rectangle.Width, rectangle.Height );
    }

    /// <summary>
    /// Scales the drawing by one factor so that it fits inside the rectangle and keeps its aspect
    /// ratio, anchored at the top-left. For a 200x100 rectangle and a 400x400 SVG, the scales are
    /// 0.5 and 0.25, so it is drawn at 100x100 and the rest of the width stays empty.
    /// </summary>
    public void AddSvgDrawing( Stream stream , PdfRectangle rectangle )
    {
        PdfSvgDrawing svg_image = new( stream );
        // Rendered before the width and height are read, since the scale below depends on them.
        svg_image.RenderSvgDrawing();

        double scale_width  = rectangle.Width / svg_image.Width;
        double scale_height = rectangle.Height / svg_image.Height;
        double scale = Math.Min( scale_width, scale_height );

        Page.Graphics.DrawFormXObject( svg_image,
                                      rectangle.Left,
                                      rectangle.Top,
                                      svg_image.Width  * scale,
                                      svg_image.Height * scale);

    }

    /// <summary>
    /// Reads the store on each access, so it reflects whatever resolver the store holds at that
    /// moment.
    /// </summary>
    internal IFontResolver FontResolver=>_fontResolverStore.FontResolver;


    /// <summary>
    /// Draws black fill with no outline. A positive baseline anchors the text on that baseline at
    /// location.X. A baseline of zero or less means none was given, and location.Y is then used as
    /// the top of the text.
    /// </summary>
    internal void WriteText(string text, double baseline, PdfPoint location, PdfFont font )
    {
        PdfStringAppearanceOptions appearance_options = new()
        {
            Brush = new PdfBrush( PdfRgbColor.Black ),
            Font  = font,
            Pen   = null
        };

        PdfStringLayoutOptions layout_options;
        if( baseline > 0 )
        {
            layout_options = new PdfStringLayoutOptions
            {

                X               = location.X,
                Y               = baseline,
                HorizontalAlign = PdfStringHorizontalAlign.Left, // to prevent this from affecting the location
                VerticalAlign   = PdfStringVerticalAlign.Baseline
            };
        }
        else
        {
            layout_options = new PdfStringLayoutOptions
            {
                X               = location.X,
                Y               = location.Y,
                HorizontalAlign = PdfStringHorizontalAlign.Left, // to prevent this from affecting the location
                VerticalAlign   = PdfStringVerticalAlign.Top
            };
        }
        Page.Graphics.DrawString( text, appearance_options, layout_options );
    }

    internal double GetTextWidth(string text, PdfFont font)
    {
        // Uses the same measuring engine as the watermark placement; the height is discarded.
        global::Mivoza.Pdf.Graphics.PdfSize string_size = PdfTextEngine.MeasureString( text, font );
        return string_size.Width;
    }

    /// <summary>
    /// Resolves the font, measures the text, and computes its top-left from the two alignments with
    /// a 7.2-point margin. It then draws the text with optional transparency and an optional
    /// outline in the background colour.
    /// </summary>
    public void AddWatermark( PdfWatermark options )
    {
        _logger.LogDebug( "Adding watermark {Options}", options );

        PdfFont font = _fontResolverStore.FontResolver.Resolve( options.Font );

        if (font is null)
            throw new NullReferenceException("returned font is null");

        // Set back to Fill on every call because the background branch below switches this same
        // font object to FillAndStroke, and a resolver that returns the same instance would
        // otherwise carry that over.
        font.TextRenderingMode = PdfTextRenderingMode.Fill;
        global::Mivoza.Pdf.Graphics.PdfSize string_size =  PdfTextEngine.MeasureString( options.Text, font );

        const double margin = 7.2; // 0.1 inch
        double       x;

        switch( options.HorizontalAlignment )
        {
            case PdfStringHorizontalAlignment.Left:
                x = margin;
                break;
            // On a 612-point-wide page with 200-point-wide text, x is 206. Right alignment gives
            // 612 - 200 - 7.2 = 404.8.
            case PdfStringHorizontalAlignment.Center:
                x = ( Page.Width - string_size.Width ) / 2.0;
                break;
            // Justified is placed exactly like Center.
            case PdfStringHorizontalAlignment.Justified:
                x = ( Page.Width - string_size.Width ) / 2.0;
                break;
            case PdfStringHorizontalAlignment.Right:
                x = Page.Width - string_size.Width - margin;
                break;
            default:
                throw new NotSupportedException($"PDF string horizontal alignment '{options.HorizontalAlignment}' is not supported");
        }

        double y;

        // y is measured as the top edge of the text, matching the Top vertical alignment used in
        // the layout below.
        switch( options.VerticalAlignment )
        {
            case PdfStringVerticalAlignment.Top:
                y = margin;
                break;
            case PdfStringVerticalAlignment.Middle:
                y = ( Page.Height - string_size.Height ) / 2.0;
                break;
            case PdfStringVerticalAlignment.Bottom:
                y = Page.Height - string_size.Height - margin;
                break;

            default:
                throw new NotSupportedException($"PDF string vertical alignment '{options.VerticalAlignment}' is not supported");
        }

        // Transparency
        if( options.Opacity != 1.0 )
        {
            // The graphics state is saved only when opacity differs from exactly 1.0, and the
            // restore below uses the same test, so saves and restores stay paired.
            Page.Graphics.SaveGraphicsState();
            Page.Graphics.SetExtendedGraphicState( new PdfExtendedGraphicState { FillAlpha = options.Opacity } );
        }

        var appearance_options = new PdfStringAppearanceOptions
        {
            Brush = new PdfBrush( new PdfRgbColor( options.ForegroundColour ) ),
            Font  = font,
        };

        // With a background colour, the text is also stroked: a 0.24-wide outline in that colour
        // is drawn around the filled glyphs.
        if( options.BackgroundColour != null )
        {
            const double border_width = 0.24 ;
            appearance_options.Pen = new PdfPen( new PdfRgbColor( options.BackgroundColour!.Value ), border_width );
            font.TextRenderingMode = PdfTextRenderingMode.FillAndStroke;
        }

        // Left and top alignment with the measured width and height make the box sit exactly at
        // the computed x and y, with the rotation applied from there.
        PdfStringLayoutOptions layout_options = new PdfStringLayoutOptions
        {
            X               =    x,
            Y               =   y,
            Width           = string_size.Width,
            Height          = string_size.Height,
            HorizontalAlign = PdfStringHorizontalAlign.Left,
            VerticalAlign   = PdfStringVerticalAlign.Top,
            Rotation        = options.Rotation
        };
        Page.Graphics.DrawString(options.Text, appearance_options, layout_options);


        if( options.Opacity != 1.0 )
        {
            Page.Graphics.RestoreGraphicsState();
        }
    }

    /// <summary>
    /// Compresses the page graphics content and closes it.
    /// </summary>
    public void CompressAndCloseGraphics()
    {
        Page.Graphics.CompressAndClose();
    }



}

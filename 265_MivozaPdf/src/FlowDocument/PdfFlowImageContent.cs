/*
 * Places a single image in a flow layout area. SaveSolution does the sizing and placement: it
 * picks a size from explicit points, percentages of the area, or fit-to-area, then fills three
 * rectangles (image, image plus inner margins, and that plus outer margins) and returns 1 when the
 * image is placed or -1 when a first attempt does not fit. GetContentHeight and HidePackage both
 * reset the attempt counter with OpenStore before calling SaveSolution; the counter lets later
 * attempts accept an image that is too wide. EditXmlFile draws from the rectangles, and
 * CreateContentStructure picks or builds the "Figure" element that wraps the drawing.
 */
using System;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.LogicalStructure;

namespace Mivoza.Pdf.FlowDocument
{
  /// <summary>
  /// Defines flow document image content.
  /// </summary>
  public class PdfFlowImageContent : PdfFlowContent
  {
    private PdfImage image_;

    /// <summary>
    /// Result of the most recent SaveSolution call: 1 for placed, -1 for not fitting on the first
    /// attempt.
    /// </summary>
    private int state_;
    /// <summary>
    /// Number of SaveSolution calls since the last OpenStore; a value of 1 marks the first attempt.
    /// </summary>
    private int count_;

    private bool sizeIsRelativeToAvailableSpace_;
    private double imageWidth_;
    private double imageHeight_;
    private PdfGraphicAlign horizontalAlign_;
    private PdfGraphicAlign verticalAlign_;

    /// <summary>
    /// Initializes new instance of PdfFlowImageContent. 
    /// </summary>
    /// <param name="image">PdfImage to display.</param>
    public PdfFlowImageContent(PdfImage image) : this(image, 0.0, 0.0)
    {
    }

    /// <summary>
    /// Initializes new instance of PdfFlowImageContent.
    /// </summary>
    /// <param name="image">PdfImage to display.</param>
    /// <param name="imageWidth">PdfImage width or 0 </param>
    /// <param name="imageHeight">PdfImage height or 0</param>
    public PdfFlowImageContent(PdfImage image, double imageWidth, double imageHeight)
    {
      if (image == null)
      {
        throw new ArgumentNullException("image");
      }
      image_ = image;

      imageWidth_ = imageWidth;
      imageHeight_ = imageHeight;

      count_ = 0;
      sizeIsRelativeToAvailableSpace_ = false;
      horizontalAlign_ = PdfGraphicAlign.Near;
      verticalAlign_ = PdfGraphicAlign.Near;
    }

    /// <summary>
    /// Gets or sets value indicating if image width and height are percentages relative to available page space.
    /// </summary>
    public bool SizeIsRelativeToAvailableSpace
    {
      get
      {
        return sizeIsRelativeToAvailableSpace_;
      }
      set
      {
        sizeIsRelativeToAvailableSpace_ = value;
      }
    }

    /// <summary>
    /// Gets or sets image width or percentage value if SizeIsRelativeToAvailableSpace property is set to true.
    /// </summary>
    public double ImageWidth
    {
      get
      {
        return imageWidth_;
      }
      set
      {
        if (value < 0.0)
        {
          throw new ArgumentOutOfRangeException("Width");
        }
        imageWidth_ = value;
      }
    }

    /// <summary>
    /// Gets or sets image height or percentage value if SizeIsRelativeToAvailableSpace property is set to true.
    /// </summary>
    public double ImageHeight
    {
      get
      {
        return imageHeight_;
      }
      set
      {
        if (value < 0.0)
        {
          throw new ArgumentOutOfRangeException("Height");
        }
        imageHeight_ = value;
      }
    }

    /// <summary>
    /// Gets or sets content horizontal align.
    /// </summary>
    public PdfGraphicAlign HorizontalAlign
    {
      get
      {
        return horizontalAlign_;
      }
      set
      {
        horizontalAlign_ = value;
      }
    }

    /// <summary>
    /// Gets or sets content vertical align.
    /// </summary>
    public PdfGraphicAlign VerticalAlign
    {
      get
      {
        return verticalAlign_;
      }
      set
      {
        verticalAlign_ = value;
      }
    }

    /// <summary>
    /// Gets maximum possible height of content taking into account its current state.
    /// </summary>
    /// <param name="width">Width of content area.</param>
    /// <returns>Maximum height of content.</returns>
    public override double GetContentHeight(double width)
    {
      // The result is cached per width, so a repeated call with the same width skips the layout
      // pass.
      if (widthForContentHeight != width)
      {
        widthForContentHeight = width;
        PdfVisualRectangle[] visualRectangles = new PdfVisualRectangle[3] { new PdfVisualRectangle(), new PdfVisualRectangle(), new PdfVisualRectangle() };
        double height = 0;

        OpenStore();
        // The very large height keeps the vertical check from failing, so the cached height comes
        // from the full outer rectangle: image height plus the top and bottom inner and outer
        // margins.
        SaveSolution(0, 0, width, 999999999.0, visualRectangles, ref height);
        count_ = 0;
        contentHeight = visualRectangles[2].Height;
      }
      return contentHeight;
    }

    internal override PdfGraphicAlign ToggleFunction()
    {
      return horizontalAlign_;
    }

    internal override PdfFlowContent[] HidePackage(double width, double height)
    {
      PdfFlowContent[] contents = new PdfFlowContent[2];
      double usedHeight = 0;
      PdfVisualRectangle[] visualRectangles = new PdfVisualRectangle[3] { new PdfVisualRectangle(), new PdfVisualRectangle(), new PdfVisualRectangle() };

      OpenStore();
      int generatedPages = SaveSolution(0, 0, width, height, visualRectangles, ref usedHeight);
      count_ = 0;
      // A result of 1 returns this content in the first slot (it fits the given area); -1 moves it
      // to the second slot.
      if (generatedPages == 1)
      {
        contents[0] = this;
        contents[1] = null;
      }
      else
      {
        contents[0] = null;
        contents[1] = this;
      }
      return contents;
    }

    internal override void OpenStore()
    {
      count_ = 0;
    }

    internal override int SaveSolution(double left, double top, double width, double height, PdfVisualRectangle[] visualRectangles, ref double totalUsedHeight)
    {
      PdfPoint location = new PdfPoint();
      PdfSize paint = new PdfSize();
      PdfPoint locationStyle = new PdfPoint();
      PdfSize paintStyle = new PdfSize();
      totalUsedHeight = 0;

      count_++;

      // Width over height in image units; for a 400 by 300 image it is 1.333.
      double imageAspectRatio = image_.Width * 1.0 / image_.Height;
      // With explicit sizes, a zero side is derived from the other through the aspect ratio. For
      // example, a width of 200 and height of 0 on a 400 by 300 image paints at 200 by 150; with
      // relative sizing, 50 percent of a 500-point width gives 250 by 187.5.
      if (imageWidth_ != 0 || imageHeight_ != 0)
      {
        if (sizeIsRelativeToAvailableSpace_)
        {
          paint.Width = width * imageWidth_ / 100.0;
          paint.Height = height * imageHeight_ / 100.0;
        }
        else
        {
          paint.Width = imageWidth_;
          paint.Height = imageHeight_;
        }

        if (imageHeight_ == 0)
        {
          paint.Height = paint.Width / imageAspectRatio;
        }
        else if (imageWidth_ == 0)
        {
          paint.Width = paint.Height * imageAspectRatio;
        }
      }
      else
      {
        // Fit mode uses the space left after all margins and keeps the aspect ratio. With 500 by
        // 300 free, the width-based height of 375 is too tall, so the size becomes 400 by 300.
        paint.Width = width - InnerMargins.Left - InnerMargins.Right - OuterMargins.Left - OuterMargins.Right;
        paint.Height = height - InnerMargins.Top - InnerMargins.Bottom - OuterMargins.Top - OuterMargins.Bottom;

        double newHeight = paint.Width / imageAspectRatio;
        if (newHeight > paint.Height)
        {
          paint.Width = paint.Height * imageAspectRatio;
        }
        else
        {
          paint.Height = newHeight;
        }
      }

      // Too wide fails only on the first attempt; on later attempts it returns 1, so the image is
      // placed anyway instead of being pushed on again.
      if (paint.Width + InnerMargins.Left + InnerMargins.Right + OuterMargins.Left + OuterMargins.Right > width)
      {
        if (this.count_ == 1)
        {
          this.state_ = -1;
        }
        else
        {
          this.state_ = 1;
        }
      }
      else if (paint.Height + InnerMargins.Top + OuterMargins.Top > height && this.count_ == 1)
      {
        this.state_ = -1;
      }
      else
      {
        this.state_ = 1;
      }

      paintStyle.Width = paint.Width + InnerMargins.Left + InnerMargins.Right;
      paintStyle.Height = paint.Height + InnerMargins.Top + InnerMargins.Bottom;

      switch (this.horizontalAlign_)
      {
        case PdfGraphicAlign.Near:
        {
          location.X = OuterMargins.Left + InnerMargins.Left;
          break;
        }
        case PdfGraphicAlign.Center:
        {
          // Centering uses the whole area width, not the width inside the margins, and is then
          // clamped so the image never starts left of the combined left margins.
          location.X = (width - paint.Width) / 2.0;
          if (location.X < InnerMargins.Left + OuterMargins.Left)
          {
            location.X = InnerMargins.Left + OuterMargins.Left;
          }
          break;
        }
        case PdfGraphicAlign.Far:
        {
          location.X = width - paint.Width - InnerMargins.Right - OuterMargins.Right;
          break;
        }
      }

      switch (this.verticalAlign_)
      {
        case PdfGraphicAlign.Near:
        {
          location.Y = OuterMargins.Top + InnerMargins.Top;
          // Near alignment uses only the image and its margins. Center and Far claim the whole
          // area height, because their position depends on it.
          totalUsedHeight = paint.Height + InnerMargins.Top + InnerMargins.Bottom + OuterMargins.Top + OuterMargins.Bottom;
          break;
        }
        case PdfGraphicAlign.Center:
        {
          location.Y = (height - paint.Height) / 2.0;
          if (location.Y < InnerMargins.Top + OuterMargins.Top)
          {
            location.Y = InnerMargins.Top + OuterMargins.Top;
          }
          totalUsedHeight = height;
          break;
        }
        case PdfGraphicAlign.Far:
        {
          location.Y = height - paint.Height - InnerMargins.Bottom - OuterMargins.Bottom;
          totalUsedHeight = height;
          break;
        }
      }

      locationStyle.X = location.X - InnerMargins.Left;
      locationStyle.Y = location.Y - InnerMargins.Top;

      // Rectangle 0 is the image itself, 1 adds the inner margins and is where the background is
      // painted, and 2 adds the outer margins and is the box the layout measures.
      visualRectangles[0].Left = left + location.X;
      visualRectangles[0].Top = top + location.Y;
      visualRectangles[0].Width = paint.Width;
      visualRectangles[0].Height = paint.Height;

      visualRectangles[1].Left = left + locationStyle.X;
      visualRectangles[1].Top = top + locationStyle.Y;
      visualRectangles[1].Width = paintStyle.Width;
      visualRectangles[1].Height = paintStyle.Height;

      visualRectangles[2].Left = left + locationStyle.X - OuterMargins.Left;
      visualRectangles[2].Top = top + locationStyle.Y - OuterMargins.Top;
      visualRectangles[2].Width = paintStyle.Width + OuterMargins.Left + OuterMargins.Right;
      visualRectangles[2].Height = paintStyle.Height + OuterMargins.Top + OuterMargins.Bottom;

      return this.state_;
    }

    internal override void EditXmlFile(PdfGraphics graphics, double left, double top, double width, double height, PdfVisualRectangle[] visualRectangles)
    {
      // The graphics object is cast to PdfPageGraphics to get the page passed to the before-draw
      // and after-draw handlers.
      OnBeforeContentDraw((graphics as PdfPageGraphics).Page as PdfPage, visualRectangles);
      if (Background != null)
      {
        // The background is drawn as an artifact so it stays out of the logical structure.
        graphics.BeginArtifactMarkedContent();
        graphics.DrawRectangle(Background, visualRectangles[1].Left, visualRectangles[1].Top, visualRectangles[1].Width, visualRectangles[1].Height);
        graphics.EndMarkedContent();
      }
      if (structureElement != null)
      {
        if (structureElement.GenerateMarkedContentSequence)
        {
          graphics.BeginStructureElement(structureElement);
        }
        // When the element's children are an object reference, the image is mapped to the element
        // in the document structure tree, and the reference is given the current page.
        PdfObjectReference reference = structureElement.Children as PdfObjectReference;
        if (reference != null)
        {
          (graphics.Page as PdfPage).Document.StructureTree.MapObjectReference(image_, structureElement);
          reference.Page = graphics.Page as PdfPage;
        }
      }
      PdfSize paint = graphics.DrawImage(image_, visualRectangles[0].Left, visualRectangles[0].Top, visualRectangles[0].Width, visualRectangles[0].Height);

      if (structureElement != null)
      {
        if (structureElement.GenerateMarkedContentSequence)
        {
          graphics.EndStructureElement();
        }
      }
      OnAfterContentDraw((graphics as PdfPageGraphics).Page as PdfPage, visualRectangles);
    }

    internal override void CreateContentStructure(PdfStructureElement parentStructureElement)
    {
      // Prefers the element already set, then the image's own element, and only then a new
      // "Figure" element.
      if (structureElement == null)
      {
        structureElement = image_.StructureElement;
      }
      
      if (structureElement == null)
      {
        structureElement = new PdfStructureElement("Figure");
      }

      // Compared as objects so that reference identity is tested. When this content has its own
      // element, the image's element is nested beneath it instead of being dropped.
      if ((object)structureElement != (object)image_.StructureElement)
      {
        if (image_.StructureElement != null)
        {
          structureElement.AppendChild(image_.StructureElement);
        }
      }
      parentStructureElement.AppendChild(structureElement);
    }
  }
}

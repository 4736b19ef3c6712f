using System;

namespace Mivoza.Pdf.FlowDocument
{
  /// <summary>
  /// Defines default page properties.
  /// </summary>
  public class PdfFlowPageDefaults
  {
    private double height_;
    private double width_;
    private int rotation_;
    private PdfFlowContentMargins margins_;

    /// <summary>
    /// Creates new instance of PdfFlowPageDefaults.
    /// </summary>
    public PdfFlowPageDefaults() : this(612.0, 792.0)
    {
    }

    /// <summary>
    /// Creates new instance of PdfFlowPageDefaults.
    /// </summary>
    /// <param name="width">Page width in PDF units.</param>
    /// <param name="height">Page height in PDF units.</param>
    public PdfFlowPageDefaults(double width, double height)
    {
      // Width and height are not checked, so zero or negative sizes are accepted.
      height_ = height;
      width_ = width;
      rotation_ = 0;
      // Margins of 36 units on every side, which is half an inch.
      margins_ = new PdfFlowContentMargins(36.0);
    }

    /// <summary>
    /// Creates new instance of PdfFlowPageDefaults that is copy of source pdf flow page defaults.
    /// </summary>
    /// <param name="source">Source pdf flow page defaults.</param>
    public PdfFlowPageDefaults(PdfFlowPageDefaults source)
    {
      height_ = source.height_;
      width_ = source.width_;
      rotation_ = source.rotation_;
      // Margins are copied into a new object, so editing the copy leaves the source margins
      // unchanged.
      margins_ = new PdfFlowContentMargins(source.margins_);
    }

    /// <summary>
    /// Gets or sets page width in PDF units.
    /// </summary>
    public double Width
    {
      get { return width_; }
      set { width_ = value; }
    }

    /// <summary>
    /// Gets or sets page height in PDF units.
    /// </summary>
    public double Height
    {
      get { return height_; }
      set { height_ = value; }
    }

    /// <summary>
    /// Gets or sets page rotation.
    /// Possible values are 0, 90, 180, 270.
    /// </summary>
    public int Rotation
    {
      get { return rotation_; }
      set
      {
        // Only right angles are accepted; 360 and negative angles are rejected rather than
        // normalized.
        if (value != 0 && value != 90 && value != 180 && value != 270)
        {
          throw new ArgumentOutOfRangeException("Rotation");
        }
        rotation_ = value;
      }
    }

    /// <summary>
    /// Gets page margins.
    /// </summary>
    public PdfFlowContentMargins Margins
    {
      get { return margins_; }
    }
  }
}

// Stand-in for the ScanFix image clean-up engine and its managed face (namespace
// Drarivan.ScanFixXpressSdk; the engine's enums live in part 118). The engine is a native Windows
// library that cannot be had here, so this plain stand-in keeps only the members that the
// project's enhancements call: it finds no skew and no lines, so the image is left as it is, and
// no unlock key is valid here: the solution key and the OEM licence key are refused, as the engine
// refuses keys it does not accept. Its other clean-up operations (shear, negate, despeckle, dilate, erode,
// comb removal, inverse-text correction) leave the image as it is too.
using System;
using System.Drawing;
using Drarivan.ImagXpressSdk;

namespace Drarivan.ScanFixXpressSdk
{
    public class ScanFix : IDisposable
    {
        public ScanFix()
        {
            Licensing = new Licensing();
        }

        public Licensing Licensing { get; }

        /// <summary>Hands the image back to the given ImageX; the stand-in has not changed it.</summary>
        public void TransferTo(ImageX destination)
        {
            if (destination == null)
                throw new ArgumentNullException(nameof(destination));
        }

        public DeskewResults Deskew(DeskewOptions options) => new DeskewResults();

        public LineRemovalResults RemoveLines(LineRemovalOptions options) => new LineRemovalResults();

        public void Rotate(double angle, Color pad_color)
        {
        }

        // The other clean-up operations Core's image processor calls. They are the engine's own
        // image processing, not rebuilt here: like Deskew and RemoveLines they leave the image as it
        // is (the stand-in holds no image, so its size reads 0).
        public int ImageWidth => 0;

        public int ImageHeight => 0;

        public void Shear(ShearOptions options)
        {
        }

        public void Negate()
        {
        }

        public void CorrectInverseText()
        {
        }

        public void Despeckle(DespeckleOptions options)
        {
        }

        public void Dilate(DilateOptions options)
        {
        }

        public void Erode(ErodeOptions options)
        {
        }

        public CombRemovalResults RemoveCombs(CombRemovalOptions options) => new CombRemovalResults();

        public void Dispose()
        {
        }
    }

    public class Licensing
    {
        internal string SolutionName { get; private set; }

        public void SetSolutionName(string solution_name) => SolutionName = solution_name;

        public void SetSolutionKey(int key1, int key2, int key3, int key4)
        {
            throw new InvalidOperationException("ScanFix: the solution key is not valid here.");
        }

        public void SetOEMLicenseKey(string oem_key)
        {
            throw new InvalidOperationException("ScanFix: the OEM licence key is not valid here.");
        }
    }

    public class DeskewOptions
    {
        public double MinimumCorrectableAngle { get; set; }
        public int MinimumConfidence { get; set; }
        public bool MaintainOriginalSize { get; set; }
        public int Quality { get; set; }
        public Color PadColor { get; set; }
    }

    public class DeskewResults
    {
        public bool ImageWasModified { get; internal set; }
        public double RotationAngle { get; internal set; }
        public int Confidence { get; internal set; }
    }

    public class LineRemovalOptions
    {
        public int MaximumCharacterRepairSize { get; set; }
        public int MaximumGap { get; set; }
        public int MaximumThickness { get; set; }
        public int MinimumHorizontalLength { get; set; }
        public int MinimumVerticalLength { get; set; }
        public int MinimumAspectRatio { get; set; }
    }

    public class LineRemovalResults
    {
        public bool ImageWasModified { get; internal set; }
        public int CountOfLinesFound { get; internal set; }
    }

    /// <summary>
    /// The engine's error report: its error number and message (Core's error counters read both).
    /// </summary>
    public class ShearOptions
    {
        public ShearOptions(double angle, Color pad_color)
        {
            Angle = angle;
            PadColor = pad_color;
        }

        public double Angle { get; }
        public Color PadColor { get; }
    }

    public class DespeckleOptions
    {
        public DespeckleOptions(int speckle_width, int speckle_height)
        {
            SpeckleWidth = speckle_width;
            SpeckleHeight = speckle_height;
        }

        public int SpeckleWidth { get; }
        public int SpeckleHeight { get; }
    }

    public class DilateOptions
    {
        public int Amount { get; set; }
        public bool OnlyDiagonal { get; set; }
        public EnhancementDirections Direction { get; set; }
    }

    public class ErodeOptions
    {
        public int Amount { get; set; }
        public bool OnlyDiagonal { get; set; }
        public EnhancementDirections Direction { get; set; }
    }

    public class CombRemovalOptions
    {
        public int CombHeight { get; set; }
        public int HorizontalLineThickness { get; set; }
        public int VerticalLineThickness { get; set; }
        public int CombSpacing { get; set; }
    }

    public class CombRemovalResults
    {
        public bool ImageWasModified { get; internal set; }
        public int CountOfCombsFound { get; internal set; }
    }

    public class ScanFixException : Exception
    {
        public ScanFixException(string message, int number) : base(message)
        {
            Number = number;
        }

        public int Number { get; }
    }
}

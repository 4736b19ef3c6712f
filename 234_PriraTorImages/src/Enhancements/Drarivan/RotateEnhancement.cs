/*
 * Rotates the processor's image clockwise by an angle reduced modulo 360, temporarily using a
 * white background colour, and reports the angle in a RotationEnhancementResult.
 */
using PriraTor.Images.Drarivan;
using PriraTor.Images.Enhancements;
using ImagXpressSdk = Drarivan.ImagXpressSdk;

namespace PriraTor.Images.Enhancements.Drarivan;

public class RotateEnhancement : IProcessorEnhancement
{
	public string Name => $"Rotate {Degrees}";
	public bool RequiresUndo => false;

	public RotateEnhancement(double degrees)
	{
		// The remainder keeps the sign, so 450 becomes 90, -90 stays -90, and 360 becomes 0, which
		// Enhance reports as NoChange.
		Degrees = degrees % 360;
	}

	public double Degrees { get; }

	public IEnhancementResult Enhance(ImagXpressSdk.ImagXpress imagxpress, ImagXpressSdk.Processor processor)
	{
		if (Degrees == 0.0)
			return new EnhancementResult(EnhancementOutcome.NoChange, Name);

		var background_color = processor.BackgroundColor;
		try
		{
			processor.BackgroundColor = System.Drawing.Color.White;

			// Drarivan rotates counter-clockwise - we rotate clockwise, hence the negated angle
			processor.Rotate(-Degrees);
			return new RotationEnhancementResult(EnhancementOutcome.Success, Name, Degrees);
		}
		finally
		{
			// Restored in finally, so the processor's earlier background colour survives even if
			// Rotate throws.
			processor.BackgroundColor = background_color;
		}
	}
}

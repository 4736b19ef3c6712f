// Missing from the shipped part: written for the build from its caller (079's OcrPageFilter); the
// rounding is 056's OcrHelpers.GetClosest90DegreeAngle.
using System;

namespace PriraTor.WebApps.Ocr;

public static class RotationUtil
{
	/// <summary>
	/// Rounds an angle to the nearest multiple of 90 in 0..270; null gives 0.
	/// </summary>
	public static int GetClosest90DegreeAngle(float? rotation)
	{
		if (!rotation.HasValue)
		{
			return 0;
		}

		var result = PositiveNormalise(rotation.Value);
		int angle = (int)Math.Round((decimal)(result / 90d)) * 90;
		return angle == 360 ? 0 : angle;
	}

	/// <summary>
	/// Wraps an angle into 0..360 (excluding 360): -90 becomes 270.
	/// </summary>
	public static float PositiveNormalise(float angle) => (angle % 360 + 360) % 360;
}

// Missing from the shipped part: written for the build (the same box as 056's Helpers/Ocr BoundingBox,
// over this part's recognition words).
using System;
using System.Drawing;
using System.Linq;
using System.Numerics;

namespace PriraTor.WebApps.Ocr.Recognition;

/// <summary>
/// A word's four corners, with its width, height and baseline angle.
/// </summary>
public sealed class BoundingBox
{
	public BoundingBox(Vector2 upperLeft, Vector2 upperRight, Vector2 lowerLeft, Vector2 lowerRight)
	{
		LowerLeft = lowerLeft;
		LowerRight = lowerRight;
		UpperLeft = upperLeft;
		UpperRight = upperRight;

		var topLine = new LineSegment(upperLeft, upperRight);
		var bottomLine = new LineSegment(lowerLeft, lowerRight);
		var leftLine = new LineSegment(upperLeft, lowerLeft);
		var rightLine = new LineSegment(upperRight, lowerRight);

		BaselineAngle = bottomLine.Angle;
		Width = Math.Max(topLine.Distance, bottomLine.Distance);
		Height = Math.Max(leftLine.Distance, rightLine.Distance);
	}

	public Vector2 UpperLeft { get; }

	public Vector2 UpperRight { get; }

	public Vector2 LowerLeft { get; }

	public Vector2 LowerRight { get; }

	public Vector2[] Points => new[] { UpperLeft, UpperRight, LowerRight, LowerLeft };

	public float Width { get; }

	public float Height { get; }

	public double BaselineAngle { get; }
}

public readonly struct LineSegment
{
	public LineSegment(Vector2 start, Vector2 end)
	{
		Start = start;
		End = end;
	}

	public Vector2 Start { get; }

	public Vector2 End { get; }

	public float Distance => Vector2.Distance(Start, End);

	/// <summary>
	/// Degrees in -180..180 from Start to End; where Y grows down the page, a positive angle slopes
	/// downward.
	/// </summary>
	public double Angle
	{
		get
		{
			var d = End - Start;
			return Math.Atan2(d.Y, d.X) * (180.0 / Math.PI);
		}
	}

	/// <summary>
	/// Distance from the point to the infinite line through the segment.
	/// </summary>
	public double ShortestDistanceToPoint(Vector2 point)
	{
		var a = Start.Y - End.Y;
		var b = End.X - Start.X;
		var c = (Start.X - End.X) * Start.Y + (End.Y - Start.Y) * Start.X;
		return Math.Abs(a * point.X + b * point.Y + c) / Math.Sqrt(a * a + b * b);
	}
}

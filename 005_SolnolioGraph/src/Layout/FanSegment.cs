using System;

namespace Solnolio.Graph.Layout;

/// <summary>One person's position on the fan.</summary>
/// <param name="Card">The person's card, carrying their scale.</param>
/// <param name="Generation">0 is the focus; each step up is one generation away.</param>
/// <param name="Number">Ahnentafel number of the position.</param>
/// <param name="StartAngle">Where the segment starts, in degrees.</param>
/// <param name="Sweep">How many degrees the segment covers.</param>
/// <param name="InnerRadius">The segment's inner edge.</param>
/// <param name="OuterRadius">The segment's outer edge.</param>
public sealed record FanSegment(TreeCard Card, int Generation, long Number, double StartAngle, double Sweep, double InnerRadius, double OuterRadius)
{
	public int Generation { get; } = Generation;

	public long Number { get; } = Number;

	public double StartAngle { get; } = StartAngle;

	public double Sweep { get; } = Sweep;

	public double InnerRadius { get; } = InnerRadius;

	public double OuterRadius { get; } = OuterRadius;

	public Pedigree Pedigree { get; init; }

	public bool IsUncertain { get; init; }

	public FanTextDirection TextDirection { get; init; }

	public Guid PersonId => Card.PersonId;

	public bool IsFocus => Generation == 0;

	public double EndAngle => StartAngle + Sweep;

	public double MidAngle => StartAngle + Sweep / 2;

	/// <summary>Whether a point given by angle and radius falls inside the segment.</summary>
	public bool Contains(double angle, double radius)
	{
		if (IsFocus)
			return radius < OuterRadius;
		return radius >= InnerRadius && radius < OuterRadius && angle >= StartAngle && angle < EndAngle;
	}

	public (double, double) TextCenter =>
		IsFocus ? (0, 0) : FanLayout.Point(MidAngle, (InnerRadius + OuterRadius) / 2);

	/// <summary>Text along the arc at the bottom of the fan is turned so it does not read upside down.</summary>
	public bool TextFacesInward =>
		!IsFocus && TextDirection == FanTextDirection.Along && Math.Abs(FanLayout.Normalize(MidAngle)) > 120;

	public double TextRotation
	{
		get
		{
			if (IsFocus)
				return 0;

			var angle = FanLayout.Normalize(MidAngle);
			if (TextDirection != FanTextDirection.Along)
				return angle >= 0 ? angle - 90 : angle + 90;

			return TextFacesInward ? angle - 180 * Math.Sign(angle) : angle;
		}
	}

	public double TextWidth(double height) => LineWidth(-height / 2, height / 2);

	/// <summary>The room for one line of text lying between <paramref name="top"/> and <paramref name="bottom"/>, measured from the text centre.</summary>
	public double LineWidth(double top, double bottom)
	{
		var margin = 6.0;
		if (IsFocus)
			return Chord(OuterRadius - margin, Math.Max(Math.Abs(top), Math.Abs(bottom)));

		if (TextDirection == FanTextDirection.Across)
			return OuterRadius - InnerRadius - 2 * margin;

		var middle = (InnerRadius + OuterRadius) / 2;
		// The arc length is measured at the line edge nearest the centre, which is the tightest
		// part. Flipping inward-facing text swaps which edge that is.
		return AlongWidth(Sweep, TextFacesInward ? middle + top : middle - bottom);
	}

	public static double AlongTextWidth(double innerRadius, double outerRadius, double sweep, double height) =>
		AlongWidth(sweep, (innerRadius + outerRadius) / 2 - height / 2);

	/// <summary>The turn in degrees that moves text <paramref name="offset"/> along an arc of radius <paramref name="nearRadius"/>.</summary>
	public double AlongTurn(double offset, double nearRadius) =>
		(TextFacesInward ? -offset : offset) / nearRadius * 180 / Math.PI;

	private static double AlongWidth(double sweep, double near)
	{
		if (near <= 0)
			return 0;
		// The sweep is capped at a full circle, and 12 is taken off for end padding. For example,
		// radius 100 and 30° gives 52.36 - 12 = 40.36.
		return Math.Max(0, near * Radians(Math.Min(sweep, 360)) - 12);
	}

	public double TextHeight
	{
		get
		{
			var margin = 6.0;
			if (IsFocus)
				return 2 * (OuterRadius - margin);

			if (TextDirection == FanTextDirection.Along)
				return OuterRadius - InnerRadius - 2 * margin;

			// Across text is stacked along the arc, so its height is the inner chord, the
			// narrowest part. The sweep is capped at 180° where the chord reaches its maximum.
			var chord = 2 * InnerRadius * Math.Sin(Radians(Math.Min(Sweep, 180)) / 2);
			// The margin shrinks to 10% of the chord so that thin segments keep some space.
			return Math.Max(0, chord - 2 * Math.Min(margin, chord * 0.1));
		}
	}

	private static double Chord(double radius, double distance)
	{
		if (Math.Abs(distance) >= radius)
			return 0;
		return 2 * Math.Sqrt(radius * radius - distance * distance);
	}

	private static double Radians(double degrees) => degrees * Math.PI / 180;
}

namespace Solnolio.Core.Places;

/// <summary>
/// The readings a written place name is given, best first.
/// </summary>
/// <remarks>
/// <see cref="Readings"/> is empty only when the text holds no parts at all. Otherwise the
/// reading of the name as written is always the last one.
/// </remarks>
public sealed record PlaceParseResult(
    string Text,
    IReadOnlyList<PlaceReading> Readings)
{
    /// <summary>The reading the parser is most confident of.</summary>
    /// <remarks>Null when there are no readings.</remarks>
    public PlaceReading? Best => Readings.Count > 0 ? Readings[0] : null;

    /// <summary>Whether the second reading scores close enough to the best that the place may be wrong.</summary>
    public bool IsAmbiguous =>
        Readings.Count > 2 && !Readings[1].IsAsWritten && Best!.Score - Readings[1].Score < 3;
}

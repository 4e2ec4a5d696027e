using System.Linq;
using Solnolio.Core.Places.Packs;

namespace Solnolio.Core.Places;

/// <summary>
/// One way of reading a place reference.
/// </summary>
/// <param name="Parts">
/// The places, youngest first - as the writer wrote them, innermost-first
/// with any assumed country last.
/// </param>
/// <param name="CountryAssumed">Whether the country was asked about, not written.</param>
/// <param name="Score">A built-in reading's priority - higher ranks earlier.</param>
public sealed record PlaceReading(
    IReadOnlyList<PlacePart> Parts,
    bool CountryAssumed,
    int Score)
{
    /// <summary>A reading of these places, with no country assumed and no priority.</summary>
    public PlaceReading(IReadOnlyList<PlacePart> parts) : this(parts, false, 0) { }

    /// <summary>Whether any place in the reading is linked.</summary>
    public bool IsLinked => Parts.Any(p => p.IsLinked);

    /// <summary>The reading the person wrote, exactly as they wrote it.</summary>
    public bool IsAsWritten => Score == int.MinValue;

    /// <summary>Whether the readings name the same places in the same order.</summary>
    public bool SamePlacesAs(PlaceReading other) =>
        Parts.Count == other.Parts.Count
        && Parts.Zip(other.Parts).All(p => p.First.Ref == p.Second.Ref
            && p.First.Name == p.Second.Name);

    /// <summary>The reading as stored - bare names and references, youngest first.</summary>
    public IReadOnlyList<PlaceLink> ToLinks() =>
        Parts.Select(p => new PlaceLink(p.Name, p.Ref)).ToList();
}

/// <summary>
/// One place of a reading, as the person wrote it where writing was possible.
/// </summary>
/// <param name="Written">
/// The words the person wrote, exactly - empty for a place worked out
/// rather than written, such as a country asked about. What the text shows.
/// </param>
/// <param name="Name">
/// The place's name, as the gazetteer names it. Always set.
/// </param>
/// <param name="Ref">
/// The place's gazetteer identity, or <c>null</c> - a place given by name
/// alone, or left unlinked because the gazetteer has no place to give.
/// </param>
/// <param name="Type">The place's type, or <c>null</c>.</param>
public sealed partial record PlacePart(
    string Written,
    string Name,
    PackRef? Ref,
    string? Type)
{
    /// <summary>Whether the place is worked out rather than written.</summary>
    public bool IsAssumed => Written.Length == 0;

    /// <summary>Whether the place has a gazetteer identity.</summary>
    public bool IsLinked => Ref is not null;
}

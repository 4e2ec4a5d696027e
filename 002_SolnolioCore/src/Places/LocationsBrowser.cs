using Solnolio.Core.Places.Packs;

namespace Solnolio.Core.Places;

/// <summary>
/// One matched division: its pack, how the name matched, and the set of types attached to the
/// match.
/// </summary>
public sealed record DivisionMatch(
    PlacePack Pack, PackDivision Division, NameMatch How, IReadOnlySet<string> Types);

/// <summary>
/// A division named by its packref — the Home-list row shape. Ref is
/// recomputed (it is 100% deterministic off Country + Id — ARCHITECTURE.md
/// identity).
/// </summary>
public sealed record CountryDivision(string Country, PackDivision Division)
{
    /// <summary>
    /// Built on each read, not stored; equal Country and Id always give an equal ref.
    /// </summary>
    public PackRef Ref => new(Country, Division.Id);
}

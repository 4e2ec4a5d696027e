using Solnolio.Core.Names;

namespace Solnolio.Core.Records;

/// <summary>One row in an island's surname or place tally.</summary>
public sealed record IslandCount(string Text, int Count);

/// <summary>One group of the clustering, persons eldest-first.</summary>
public sealed record Island(
    IReadOnlyList<IslandPerson> Persons,
    int? FirstYear,
    int? LastYear,
    IReadOnlyList<IslandCount> Surnames,
    IReadOnlyList<IslandCount> Places,
    long AddedFrom,
    long AddedTo)
{
    /// <summary>A group of one: just somebody added with no recorded link to
    /// the rest — kept visible on purpose.</summary>
    public bool IsOrphan => Persons.Count == 1;
}

/// <summary>Related == same island, drawn through the clustering
/// closure. The biggest island is the focus by definition.</summary>
public sealed record IslandReport(
    int Persons,
    int MainSize,
    Guid? MainAround,
    bool MainIsHome,
    IReadOnlyList<Island> Islands,
    NameParts? MainAroundName = null)
{
    /// <summary>
    /// The shared result for no people at all: zero sizes, no focus person and no islands.
    /// </summary>
    public static IslandReport Empty { get; } = new(0, 0, null, false, Array.Empty<Island>());

    /// <summary>
    /// Everyone not in the main group, orphans included; with 12 people and a main group of 9 this
    /// is 3.
    /// </summary>
    public int Outside => Persons - MainSize;
}

using Solnolio.Core.Names;

namespace Solnolio.Core.Records;

/// <summary>The candidate pairs found, plus what findings two rows of a pair need live to show.</summary>
public sealed record DuplicateReport
{
    /// <summary>No duplicates at all: the report a scan with nothing to say returns.</summary>
    public static DuplicateReport Empty { get; } = new([], new Dictionary<Guid, DuplicatePerson>(), new Dictionary<Guid, NameParts>(), 0);

    /// <summary>
    /// Compared counts the people put in the pool, not the pairs in Matches, so it can exceed
    /// Matches.Count; Empty sets it to zero.
    /// </summary>
    public DuplicateReport(
        IReadOnlyList<DuplicateMatch> Matches,
        IReadOnlyDictionary<Guid, DuplicatePerson> Persons,
        IReadOnlyDictionary<Guid, NameParts> Names,
        int Compared)
    {
        // The collections are stored as passed, so a caller that keeps and changes them changes
        // this report.
        this.Matches = Matches;
        this.Persons = Persons;
        this.Names = Names;
        this.Compared = Compared;
    }

    /// <summary>The candidate pairs, at most one per unordered pair of ids.</summary>
    public IReadOnlyList<DuplicateMatch> Matches { get; }

    /// <summary>Live data for every person named in <see cref="Matches"/>.</summary>
    public IReadOnlyDictionary<Guid, DuplicatePerson> Persons { get; }

    /// <summary>Name parts for the same people, used when labelling a duplicate.</summary>
    public IReadOnlyDictionary<Guid, NameParts> Names { get; }

    /// <summary>How many people were put in the pool.</summary>
    public int Compared { get; }
}

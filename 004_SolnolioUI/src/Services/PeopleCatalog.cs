using Solnolio.Core.Names;
using Solnolio.Core.Records;

namespace Solnolio.UI.Services;

/// <summary>
/// The part of a person shown in the list — who they are and what they are
/// called — and nothing else.
/// </summary>
public sealed record PersonListEntry(
    Guid Id,
    string Name,
    string Life,
    string? Folded,
    NameParts? Parts = null,
    int? BirthSort = null,
    PersonFlags? Flags = null,
    bool IsLiving = false)
{
    /// <summary>
    /// Redeclared as get-only so these members cannot be set with a with-expression.
    /// </summary>
    public string? Folded { get; } = Folded;

    public int? BirthSort { get; } = BirthSort;

    public PersonFlags? Flags { get; } = Flags;

    public bool IsLiving { get; } = IsLiving;

    /// <summary>
    /// Whether the person passes the chosen characteristics.  With no
    /// constraint set everyone does, whatever they are.
    /// </summary>
    public bool Passes(PeopleFilter filter)
        => filter.IsEmpty || filter.Matches(Flags ?? PersonFlags.Unknown, IsLiving);
}

/// <summary>
/// How many people fall within each chosen characteristic — what the categories
/// on the left of the people list are labelled with.
/// </summary>
public sealed record PeopleCounts(
    IReadOnlyDictionary<string, int> Sexes,
    IReadOnlyDictionary<PeopleLabel, int> Labels,
    IReadOnlyDictionary<Guid, int> Tags,
    int NoTags)
{
    public static PeopleCounts Empty { get; } =
        new(new Dictionary<string, int>(), new Dictionary<PeopleLabel, int>(),
            new Dictionary<Guid, int>(), 0);

    /// <summary>
    /// The count over a set of people.
    /// </summary>
    public static PeopleCounts Of(IEnumerable<PersonListEntry> entries)
        => Empty.With([], entries);

    /// <summary>
    /// The count once a set of people's flags have changed, from the count they
    /// changed from.
    /// </summary>
    public PeopleCounts With(IEnumerable<PersonListEntry> removed, IEnumerable<PersonListEntry> added)
    {
        // Copies are built so this instance stays unchanged; the result is a new PeopleCounts.
        var sexes = new Dictionary<string, int>(Sexes, StringComparer.Ordinal);
        var labels = new Dictionary<PeopleLabel, int>(Labels);
        var tags = new Dictionary<Guid, int>(Tags);
        var noTags = NoTags;

        void Count(PersonListEntry entry, int by)
        {
            // Null flags count under Unknown, the same substitution Passes makes, so counts agree
            // with what the filter shows.
            var flags = entry.Flags ?? PersonFlags.Unknown;

            Add(sexes, flags.Sex, by);

            // One person can add to several labels; labels are not mutually exclusive.
            foreach (var label in AllLabels)
                if (PeopleFilter.Has(flags, entry.IsLiving, label)) Add(labels, label, by);

            foreach (var tag in flags.Tags) Add(tags, tag, by);
            // Only people with no tags at all go here, so NoTags plus the tag counts can exceed
            // the number of people.
            noTags += flags.Tags.Count == 0 ? by : 0;
        }

        // Removals come first so a person both removed and re-added with new flags ends at the new
        // counts.
        foreach (var entry in removed) Count(entry, -1);
        foreach (var entry in added) Count(entry, 1);

        return new PeopleCounts(sexes, labels, tags, noTags);
    }

    private static void Add<TKey>(Dictionary<TKey, int> counts, TKey key, int by)
        where TKey : notnull
    {
        var count = counts.GetValueOrDefault(key) + by;
        // Keys that fall to zero or below are dropped, so a category with no one in it is absent
        // rather than 0; GetValueOrDefault reads it back as 0.
        if (count > 0) counts[key] = count;
        else counts.Remove(key);
    }

    private static readonly PeopleLabel[] AllLabels = Enum.GetValues<PeopleLabel>();
}

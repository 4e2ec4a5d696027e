/*
 * Holds one immutable snapshot of computed family statistics: headcounts, ranked name and place
 * lists, per-decade series, per-month tallies, age summaries, and lists of notable persons and
 * families. Every property is init-only, so a producer sets the values in one object initializer
 * or with-expression, and readers never see them change afterwards. An instance built with no
 * values reports zeros and empty collections rather than nulls, except LongestLine, which has no
 * initializer.
 */
namespace Solnolio.Core.Statistics;

/// <summary>
/// As a record, equality compares each property with its type's default comparer, which for
/// array-backed lists is reference identity, so two instances holding equal contents in separate
/// arrays compare unequal.
/// </summary>
public sealed record FamilyStatistics
{
    public int Persons { get; init; }
    public int Males { get; init; }
    public int Females { get; init; }
    public int OtherSex { get; init; }
    public int UnknownSex { get; init; }

    public int Living { get; init; }
    public int Deceased { get; init; }
    public int LivingUnknown { get; init; }

    /// <summary>
    /// Unset list properties share the single empty array from Array.Empty rather than being null,
    /// so consumers can enumerate them without null checks.
    /// </summary>
    public IReadOnlyList<RankedItem> Surnames { get; init; } = Array.Empty<RankedItem>();
    public IReadOnlyList<RankedItem> MaleGivenNames { get; init; } = Array.Empty<RankedItem>();
    public IReadOnlyList<RankedItem> FemaleGivenNames { get; init; } = Array.Empty<RankedItem>();

    public IReadOnlyList<PlaceCount> BirthPlaces { get; init; } = Array.Empty<PlaceCount>();
    public IReadOnlyList<PlaceCount> DeathPlaces { get; init; } = Array.Empty<PlaceCount>();
    public IReadOnlyList<RankedItem> BirthCountries { get; init; } = Array.Empty<RankedItem>();
    public int BirthsWithoutCountry { get; init; }

    public IReadOnlyList<DecadeCount> BirthsAndDeaths { get; init; } = Array.Empty<DecadeCount>();
    public IReadOnlyList<DecadeValue> LifeExpectancy { get; init; } = Array.Empty<DecadeValue>();
    public IReadOnlyList<DecadeValue> ChildrenPerFamily { get; init; } = Array.Empty<DecadeValue>();

    /// <summary>
    /// The initializer runs per construction, so each instance gets its own zeroed twelve-slot
    /// array and the month tallies are never shared between instances.
    /// </summary>
    public IReadOnlyList<int> BirthMonths { get; init; } = new int[12];
    public IReadOnlyList<int> MarriageMonths { get; init; } = new int[12];
    public IReadOnlyList<int> DeathMonths { get; init; } = new int[12];

    public AgeSummary AgeAtDeath { get; init; } = AgeSummary.None;
    public AgeSummary FirstMarriageMen { get; init; } = AgeSummary.None;
    public AgeSummary FirstMarriageWomen { get; init; } = AgeSummary.None;

    public int Centenarians { get; init; }
    public int Twins { get; init; }
    public int Triplets { get; init; }

    public IReadOnlyList<PersonFigure> OldestAtDeath { get; init; } = Array.Empty<PersonFigure>();
    public IReadOnlyList<PersonFigure> MostChildren { get; init; } = Array.Empty<PersonFigure>();
    public IReadOnlyList<PersonFigure> MostMarriages { get; init; } = Array.Empty<PersonFigure>();
    public IReadOnlyList<PersonFigure> OldestFathers { get; init; } = Array.Empty<PersonFigure>();
    public IReadOnlyList<PersonFigure> OldestMothers { get; init; } = Array.Empty<PersonFigure>();
    public IReadOnlyList<PersonFigure> YoungestFathers { get; init; } = Array.Empty<PersonFigure>();
    public IReadOnlyList<PersonFigure> YoungestMothers { get; init; } = Array.Empty<PersonFigure>();
    public IReadOnlyList<PersonFigure> EarliestBorn { get; init; } = Array.Empty<PersonFigure>();

    public IReadOnlyList<FamilyFigure> LargestFamilies { get; init; } = Array.Empty<FamilyFigure>();
    public IReadOnlyList<FamilyFigure> LongestMarriages { get; init; } = Array.Empty<FamilyFigure>();
    /// <summary>
    /// Without an initializer this holds default(GenerationLine) whenever the producer does not set
    /// it.
    /// </summary>
    public GenerationLine LongestLine { get; init; }

    public Completeness Completeness { get; init; } = Completeness.Empty;
    public IReadOnlyList<CheckFigures> Checks { get; init; } = Array.Empty<CheckFigures>();
}

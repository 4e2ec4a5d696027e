using Solnolio.Core.Dates;
using Solnolio.Core.Records;

namespace Solnolio.Core.Statistics;

/// <summary>
/// A person's date in the shape the computation requires: the calendar columns plus whether
/// the date is a substitute rather than read from the source.
/// </summary>
public sealed record StatDate(DateColumns Date, bool IsSubstitute);

/// <summary>
/// One person, as the computation sees them.
/// </summary>
public sealed record StatPerson(Guid Id, string Sex, Names.NameParts Name, StatDate Birth, StatDate Death,
    bool IsDeceased, bool? Living = null, Guid? BirthPlaceId = null, string? BirthPlaceText = null,
    Guid? DeathPlaceId = null, string? DeathPlaceText = null, bool HasEvents = true);

/// <summary>One child with its link to each partner.</summary>
public readonly record struct StatChild(Guid Id, StatLink FromPartner1, StatLink FromPartner2);

/// <summary>
/// One couple — which may be only one known partner and their children.
/// </summary>
public sealed record StatFamily(Guid? CoupleId, Guid? Partner1, Guid? Partner2,
    IReadOnlyList<StatChild> Children, bool IsMarried = false, Dates.DateColumns? Marriage = null,
    Dates.DateColumns? Divorce = null);

/// <summary>
/// Everything the computation reads. Places arrive as their country.
/// </summary>
public sealed record StatisticsInput(IReadOnlyList<StatPerson> Persons, IReadOnlyList<StatFamily> Families,
    IReadOnlyDictionary<Guid, string> PlaceCountries, LivingRule? LivingRule = null);

/// <summary>
/// The whole dashboard: database figures, record counts, event figures and family statistics.
/// </summary>
public sealed record TreeStatistics(DatabaseFigures Database, RecordCounts Counts, EventFigures Events,
    FamilyStatistics Family);

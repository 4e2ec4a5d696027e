using Solnolio.Core.Names;
using Solnolio.Core.Records;

namespace Solnolio.Core.OnlineSearches;

/// <summary>
/// A person as seen by the online-search pane, who may have more than one of a
/// given fact: several names, several births or deaths, and several fathers,
/// mothers or partners. Each list is ordered best first and may be empty; the
/// user cycles through it.
/// </summary>
public sealed record OnlineSearchPerson(
    IReadOnlyList<PersonNameRecord> Names,
    IReadOnlyList<PersonEventRecord> Births,
    IReadOnlyList<PersonEventRecord> Deaths,
    IReadOnlyList<PersonEventRecord> Marriages,
    IReadOnlyList<RecordPerson> Fathers,
    IReadOnlyList<RecordPerson> Mothers,
    IReadOnlyList<RecordPerson> Partners)
{
    /// <summary>Builds the pane's view of a person from her record and any candidate relatives.</summary>
    public static OnlineSearchPerson From(PersonRecord record, IReadOnlyList<RecordPerson>? fathers = null, IReadOnlyList<RecordPerson>? mothers = null, IReadOnlyList<RecordPerson>? partners = null)
    {
        // Names are put in SortOrder so that index 0, which Facts picks when nothing is chosen, is
        // the first-ranked name.
        var names = new List<PersonNameRecord>();
        names.AddRange(record.Names.OrderBy(n => n.SortOrder));
        return new OnlineSearchPerson(
            Names: names.AsReadOnly(),
            // The shown birth first, then other births, then stand-ins taken from other events.
            Births: Main(record, record.Birth?.Event, VitalEvents.Birth, VitalEvents.BirthSubstitutes),
            Deaths: Main(record, record.Death?.Event, VitalEvents.Death, VitalEvents.DeathSubstitutes),
            Marriages: PersonEventRecord.InLifeOrder(record.Events.Where(e => e.CoupleId.HasValue && e.Occurred && e.Type == "MARR")),
            Fathers: fathers ?? [],
            Mothers: mothers ?? [],
            Partners: partners ?? []);
    }

    /// <summary>
    /// This person's own events of the <paramref name="main"/> or <paramref name="standIns"/>
    /// types, in the pane's order: the shown one first, then those of a main type,
    /// then the stand-ins.
    /// </summary>
    internal static IReadOnlyList<PersonEventRecord> Main(PersonRecord record, PersonEventRecord? shown,
        IReadOnlySet<string> main, IReadOnlySet<string> standIns)
    {
        // InLifeOrder sorts the matching events first, so the ordering below keeps life order
        // within each tier.
        var offered = PersonEventRecord.InLifeOrder(record.OwnEvents.Where(e => main.Contains(e.Type) || standIns.Contains(e.Type)));
        var list = new List<PersonEventRecord>();
        list.AddRange(offered.OrderBy(e => e == shown ? 0 : main.Contains(e.Type) ? 1 : 2));
        return list.AsReadOnly();
    }

    /// <summary>How many candidates this person has for that fact.</summary>
    public int Count(OnlineSearchFactKind kind) =>
        kind switch
        {
            OnlineSearchFactKind.Name => Names.Count,
            OnlineSearchFactKind.Birth => Births.Count,
            OnlineSearchFactKind.Death => Deaths.Count,
            OnlineSearchFactKind.Marriage => Marriages.Count,
            OnlineSearchFactKind.Father => Fathers.Count,
            OnlineSearchFactKind.Mother => Mothers.Count,
            _ => Partners.Count,
        };

    /// <summary>The flattened pre-fillable facts, each taken from its chosen candidate (index into that list, clamped; a fact with no candidate is absent).</summary>
    public OnlineSearchFacts Facts(IReadOnlyDictionary<OnlineSearchFactKind, int>? chosen = null)
    {
        // A missing, negative or too-large choice is clamped into range. For example, 5 with three
        // candidates picks index 2, and -1 picks index 0. An empty list gives null rather than
        // throwing.
        TName? Pick<TName>(IReadOnlyList<TName> list, OnlineSearchFactKind kind) where TName : class =>
            list.Count == 0 ? null : list[Math.Clamp(chosen?.GetValueOrDefault(kind) ?? 0, 0, list.Count - 1)];
        // The place falls back to the place as recorded when no place is set.
        static OnlineSearchEvent? AsFact(PersonEventRecord? e) => e is { } ?
            new OnlineSearchEvent(e.DateValue, e.Place ?? e.PlaceRecorded) : null;
        // Name is never absent: a person with no names gets an empty NameParts, while the other
        // facts stay null.
        return new OnlineSearchFacts(
            Name: Pick(Names, OnlineSearchFactKind.Name)?.Parts ?? new NameParts(),
            Birth: AsFact(Pick(Births, OnlineSearchFactKind.Birth)),
            Death: AsFact(Pick(Deaths, OnlineSearchFactKind.Death)),
            Marriage: AsFact(Pick(Marriages, OnlineSearchFactKind.Marriage)),
            Father: Pick(Fathers, OnlineSearchFactKind.Father)?.Name,
            Mother: Pick(Mothers, OnlineSearchFactKind.Mother)?.Name,
            Partner: Pick(Partners, OnlineSearchFactKind.Partner)?.Name);
    }
}

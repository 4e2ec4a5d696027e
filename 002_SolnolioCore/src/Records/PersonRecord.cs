using Solnolio.Core.Names;

namespace Solnolio.Core.Records;

// A per-family Person — a row of the aggregate, tagged to
// exactly one RecordFile. One PersonName per name on the source record
// (stock may have several or zero); one PersonEvent per event carrying the
// person's own role in it.
public sealed record PersonRecord(
    Guid Id,
    string Sex,
    bool? Living,
    string Privacy,
    bool Locked,
    IReadOnlyList<PersonNameRecord> Names,
    IReadOnlyList<PersonEventRecord> Events,
    IReadOnlyList<CitedSourceRecord> Sources,
    IReadOnlyList<NoteRecord> Notes,
    IReadOnlyList<TagRecord> Tags,
    IReadOnlyList<ResearchTaskRecord> Tasks)
{
    public LivingRule LivingRule { get; init; } = LivingRule.Default;

    public IReadOnlyDictionary<Guid, int> ChildLinkCitations { get; init; } = new Dictionary<Guid, int>();

    /// <summary>
    /// Lowest SortOrder wins; with no names this is null despite the non-nullable type.
    /// </summary>
    public PersonNameRecord PreferredName => Names.OrderBy(n => n.SortOrder).FirstOrDefault();

    /// <summary>
    /// Only events the person heads, that occurred, and that belong to no couple count as their
    /// own, so a spouse's or witness's role never feeds birth, death or living.
    /// </summary>
    public IEnumerable<PersonEventRecord> OwnEvents =>
        Events.Where(e => e.IsPrincipal && e.Occurred && e.CoupleId is null);

    /// <summary>
    /// The flag comes from VitalEvents alongside the picked event; null when nothing qualifies.
    /// </summary>
    public (PersonEventRecord Event, bool Substituted)? Birth => VitalEvents.PickBirth(OwnEvents, e => e.Vital);

    public (PersonEventRecord Event, bool Substituted)? Death => VitalEvents.PickDeath(OwnEvents, e => e.Vital);

    public bool IsDeceased => VitalEvents.IsDeceased(OwnEvents, e => e.Vital);

    /// <summary>
    /// An explicit Living value always wins; only when it is null does LivingRule derive the answer
    /// from death evidence and the chosen birth's DateSort, and the result may itself be null.
    /// </summary>
    public bool? IsLiving(int today) =>
        Living ?? LivingRule.Derive(IsDeceased, Birth?.Item1.DateSort, today);

    public bool IsProtectedAsLiving(int today) => LivingRule.ProtectsAsLiving(IsLiving(today));
}

// Text is stock's computed RawFull — not an Solnolio formatting of the
// Parts, which are nullable per-token and cannot feed the derivation.
public sealed record PersonNameRecord(
    Guid Id,          // the N-prefixed Session.Handle
    string Type,      // person name type: "Birth Name", "Also Known As", …
    string TypePhrase,
    string Form,      // stock's name form
    int SortOrder,
    NameParts Parts,
    string Text,      // stock's computed full text
    string DateValue, // the name's own dates
    string DatePhrase,
    string Language,
    // Person notes citing this name — behind the inspect layer's Citations()
    // via RecordFile.NoteCitingNames. Carried here so the scan is made once
    // at the loader (an observation,
    // not a computed fact) instead of an O(Citations × Notes) scan per
    // curatable item per pass.
    int Citations);

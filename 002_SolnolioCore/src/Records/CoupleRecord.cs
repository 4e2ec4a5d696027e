/*
 * Couple view holding optional partner ids, family data, deaths, citations, tasks and names keyed
 * by id.
 */
using Solnolio.Core.Names;

namespace Solnolio.Core.Records;

public sealed record CoupleRecord(
    Guid Id,
    Guid? Partner1Id,
    Guid? Partner2Id,
    FamilyRecord Family,
    IReadOnlyList<PartnerDeath> Deaths,
    IReadOnlyList<FactCitationRecord> Citations,
    IReadOnlyList<ResearchTaskRecord> Tasks,
    IReadOnlyList<ResearchTaskRecord> OtherTasks,
    IReadOnlyDictionary<Guid, NameParts> Names)
{
    /// <summary>
    /// Recomputed from Family and Deaths on every read and never stored.
    /// </summary>
    public CoupleState State => Family.State(Deaths);
}

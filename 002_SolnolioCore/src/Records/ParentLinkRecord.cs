/*
 * Parent-child link carrying pedigree and status text, plus its citations, notes, tasks, other
 * tasks, loose couples and names keyed by id.
 */
using Solnolio.Core.Names;

namespace Solnolio.Core.Records;

public sealed record ParentLinkRecord(
    Guid Id,
    Guid ParentId,
    Guid ChildId,
    string Pedigree,
    string Status,
    IReadOnlyList<FactCitationRecord> Citations,
    IReadOnlyList<NoteRecord> Notes,
    IReadOnlyList<ResearchTaskRecord> Tasks,
    IReadOnlyList<ResearchTaskRecord> OtherTasks,
    IReadOnlyList<LooseCouple> LooseCouples,
    IReadOnlyDictionary<Guid, NameParts> Names);

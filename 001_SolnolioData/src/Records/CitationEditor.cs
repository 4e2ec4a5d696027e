/*
 * Edits citation rows and the citation_ref rows that tie a citation to a fact, all through a
 * ChangeBuilder that records the writes and the subjects whose views must refresh. Add, Update,
 * Delete and the two Merge overloads work on the citation itself, while Cite and Sync work on the
 * references held by one fact. Public methods first check that the rows they need are live,
 * through RequireCitation, RequireFact, SourceOf and Informant, and throw
 * InvalidOperationException with a localized message otherwise. After a change, subjects are added
 * for the citation, its source and, through Subjects, the people and couples whose biography shows
 * the fact. A merge moves references, attachments and personas onto the kept citation before the
 * others are deleted.
 */
using System.Globalization;
using Solnolio.Core;
using Solnolio.Core.Dates;
using Solnolio.Core.Localization;
using Solnolio.Core.Records;
using Solnolio.Data.Changes;

namespace Solnolio.Data.Records;

/// <summary>Citations themselves, and every fact a citation supports.</summary>
public static class CitationEditor
{
    /// <summary>
    /// Entity types a citation_ref may point at; RequireFact rejects any other type before it looks
    /// the row up.
    /// </summary>
    static readonly HashSet<string> Facts =
    [
        "person", "person_name", "couple", "parent_child", "association", "sibling_group", "event", "event_participant",
    ];

    /// <summary>
    /// Columns copied from the other citation when a field is chosen from it in the field-by-field
    /// merge; Date carries all seven date columns, so a date moves whole and never half from each
    /// citation.
    /// </summary>
    static readonly Dictionary<CitationField, string[]> FieldColumns = new()
    {
        [CitationField.Page] = ["page"],
        [CitationField.Date] = ["date_value", "date_phrase", "date_kind", "date_precision", "date_sort", "date_min", "date_max"],
        [CitationField.Transcription] = ["transcription"],
        [CitationField.Accessed] = ["accessed_date"],
        [CitationField.Informant] = ["informant_person_id", "informant_name", "informant_relation"],
        [CitationField.Recorded] = ["is_contemporary"],
    };

    /// <summary>
    /// Analysis columns on citation_ref, written by Analysis and reconciled column by column in
    /// MoveFacts.
    /// </summary>
    static readonly string[] AnalysisColumns = ["quality", "information_type", "evidence_type"];

    // Attached things, table and the reference to them.
    static readonly (string Table, string Same)[] Attachments =
    [
        ("note_ref", "note_id"), ("media_ref", "media_id"), ("tag_ref", "tag_id"),
        ("research_task_ref", "task_id"), ("favorite", "member_id"), ("web_link", "url"), ("gedcom_extra", "gedcom"),
    ];

    // ----------------------------------------------------------------------
    // The citation record
    // ----------------------------------------------------------------------

    /// <summary>Cite a source. The source is the one given, or one created here.</summary>
    public static Guid Add(ChangeBuilder b, CitationInput input)
    {
        // Resolved first, so a new source exists before the citation row that points at it is
        // inserted.
        var sourceId = SourceOf(b, input);
        // A missing date fills all seven date columns from DateColumns.Empty.
        var date = input.Date ?? DateColumns.Empty;
        // The dictionary is built before Insert runs, so a malformed accessed day or a gone
        // informant throws before the row is written.
        var id = b.Insert("citation", new Dictionary<string, object?>
        {
            ["source_id"] = sourceId,
            ["page"] = EditorText.Clean(input.Page),
            ["date_value"] = date.Value, ["date_phrase"] = date.Phrase, ["date_kind"] = date.Kind,
            ["date_precision"] = date.Precision, ["date_sort"] = date.Sort, ["date_min"] = date.Min, ["date_max"] = date.Max,
            ["transcription"] = EditorText.Clean(input.Transcription),
            ["accessed_date"] = Accessed(input.AccessedDate),
            ["informant_name"] = EditorText.Clean(input.InformantName),
            ["informant_relation"] = EditorText.Clean(input.InformantRelation),
            ["informant_person_id"] = Informant(b, input.InformantPersonId),
            ["is_contemporary"] = Contemporary(input.IsContemporary),
        });
        // A null link list is synced as an empty one.
        WebLinkEditor.Sync(b, "citation", id, input.Links ?? []);
        // Media is linked only when the list has items, and repeated ids are removed first.
        if (input.Media is { Count: > 0 } media)
            MediaEditor.Link(b, [.. media.Distinct()], new MediaLinkTarget("citation", id));

        // A note is added only when cleaning leaves non-null text.
        var note = EditorText.Clean(input.Note);
        if (note != null)
            NoteEditor.Add(b, "citation", id, new NoteInput("general", note, null));
        b.AddSubject("citation", id);
        b.AddSubject("source", sourceId);
        return id;
    }

    /// <summary>Edit a citation. The facts it supports are untouched.</summary>
    public static void Update(ChangeBuilder b, Guid citationId, CitationInput input)
    {
        // The row is read before the update so that the previous source_id is still at hand
        // further down.
        var row = RequireCitation(b, citationId);
        var sourceId = SourceOf(b, input);

        // Unlike Add, the date columns are not written here; every other column is overwritten, so
        // a null in the input clears it.
        b.Update("citation", citationId, new Dictionary<string, object?>
        {
            ["source_id"] = sourceId,
            ["page"] = EditorText.Clean(input.Page),
            ["transcription"] = EditorText.Clean(input.Transcription),
            ["accessed_date"] = Accessed(input.AccessedDate),
            ["informant_name"] = EditorText.Clean(input.InformantName),
            ["informant_relation"] = EditorText.Clean(input.InformantRelation),
            ["informant_person_id"] = Informant(b, input.InformantPersonId),
            ["is_contemporary"] = Contemporary(input.IsContemporary),
        });
        // A null Date leaves the stored date as it is.
        if (input.Date is { } date)
            b.SetDate("citation", citationId, date);
        WebLinkEditor.Sync(b, "citation", citationId, input.Links ?? []);
        // Null Media leaves the links untouched; an empty list is passed on to SyncLinks as it
        // stands.
        if (input.Media is { } media)
            MediaEditor.SyncLinks(b, new MediaLinkTarget("citation", citationId), media);

        b.AddSubject("citation", citationId);
        b.AddSubject("source", sourceId);
        // When the citation moved to another source, the old source is marked too, since it lost a
        // citation.
        var old = Ids.FromBytes((byte[])row["source_id"]!);
        if (old != sourceId)
            b.AddSubject("source", old);
        // The facts this citation supports are marked, since the evidence they show has changed
        // even though their references stay.
        SubjectFacts(b, citationId);
    }

    /// <summary>Delete a citation. The facts it supported remain, now on no source.</summary>
    public static void Delete(ChangeBuilder b, Guid citationId)
    {
        var row = RequireCitation(b, citationId);
        // Delete is refused while any live person row names this citation as its persona citation.
        if (b.FindLive("person", "persona_citation_id", citationId).Count > 0)
            throw new InvalidOperationException(Texts.SourceMessages.PersonasOnCitation);

        // Each fact's subjects are marked before its reference row is deleted.
        foreach (var reference in b.FindLive("citation_ref", "citation_id", citationId))
        {
            Subjects(b, (string)reference["entity_type"]!, Ids.FromBytes((byte[])reference["entity_id"]!));
            b.Delete("citation_ref", reference["id"]);
        }
        b.AddSubject("citation", citationId);
        b.AddSubject("source", Ids.FromBytes((byte[])row["source_id"]!));
        // The citation row itself goes through RecordDeletion once its references are gone.
        RecordDeletion.DeleteRecord(b, "citation", citationId);
    }

    /// <summary>
    /// Merge citations that are the same: their facts, their notes, media, tags and links
    /// are the kept citation's; extra repeats are thrown away. Only the same source.
    /// </summary>
    public static void Merge(ChangeBuilder b, CitationMerge merge)
    {
        var keep = RequireCitation(b, merge.Keep);
        // Kept as raw bytes so each merged citation's source_id can be compared byte by byte.
        var sourceId = (byte[])keep["source_id"]!;
        // Repeats and the kept id are skipped: with Keep A and Merged [B, B, A], only B is
        // processed, and merging A with itself only marks subjects.
        foreach (var mergedId in merge.Merged.Distinct().Where(id => id != merge.Keep))
        {
            var merged = RequireCitation(b, mergedId);
            // A citation on another source stops the merge with SameSourceOnly.
            if (!((byte[])merged["source_id"]!).AsSpan().SequenceEqual(sourceId))
                throw new InvalidOperationException(Texts.SourceMessages.SameSourceOnly);

            // Facts, attachments and personas are moved before the deletion, so the kept citation
            // holds them.
            MoveFacts(b, mergedId, merge.Keep);
            MoveAttachments(b, mergedId, merge.Keep);
            foreach (var persona in b.FindLive("person", "persona_citation_id", mergedId))
                b.Update("person", persona["id"], "persona_citation_id", Ids.ToBytes(merge.Keep));
            b.AddSubject("citation", mergedId);
            RecordDeletion.DeleteRecord(b, "citation", mergedId);
        }
        b.AddSubject("citation", merge.Keep);
        b.AddSubject("source", Ids.FromBytes(sourceId));
    }

    /// <summary>
    /// Merge citations chosen field by field: one whole kept, and the fields the user
    /// preferred from the other moved onto it, then the merge above.
    /// </summary>
    public static void Merge(ChangeBuilder b, CitationMergeChoice choice)
    {
        // The kept citation is checked live before any column is copied onto it.
        RequireCitation(b, choice.Keep);
        var other = RequireCitation(b, choice.Other);
        var moved = new Dictionary<string, object?>();
        // Each chosen field copies every one of its columns from the other row, nulls included, so
        // choosing a field the other citation lacks clears it on the kept one.
        foreach (var field in choice.FromOther)
            foreach (var column in FieldColumns[field])
                moved[column] = other[column];
        // No update is written when no field was chosen.
        if (moved.Count > 0)
            b.Update("citation", choice.Keep, moved);
        // The ordinary merge then moves facts, attachments and personas and deletes the other
        // citation.
        Merge(b, new CitationMerge(choice.Keep, [choice.Other]));
    }

    // The facts a merged-away citation supports come to the kept one; where the kept one
    // already carries the same field on the same fact, its analysis is filled in from the
    // other, and the other's reference goes.
    static void MoveFacts(ChangeBuilder b, Guid from, Guid to)
    {
        foreach (var reference in b.FindLive("citation_ref", "citation_id", from))
        {
            var type = (string)reference["entity_type"]!;
            var entity = (byte[])reference["entity_id"]!;
            // A null field means the reference supports the whole fact, as Cite writes it.
            var field = reference["field"] as string;
            // The fact is marked whether its reference moves or is folded into an existing one.
            Subjects(b, type, Ids.FromBytes(entity));

            // A match needs the kept citation, the same entity and the same field, with null
            // matching null.
            var existing = b.FindLive("citation_ref",
                ("citation_id", to), ("entity_type", type), ("entity_id", entity))
                .FirstOrDefault(row => row["field"] as string == field);
            // No match: the reference is repointed and keeps its analysis and sort_order.
            if (existing is null)
            {
                b.Update("citation_ref", reference["id"], "citation_id", Ids.ToBytes(to));
                continue;
            }

            // With a match, each analysis value the merged reference has and the kept one lacks is
            // copied over; two different non-null values throw DifferentAnalyses. Quality 3
            // against null becomes 3 on the kept reference, 3 against 2 throws.
            foreach (var column in AnalysisColumns)
                if (reference[column] != null && !SameValue(reference[column], existing[column]))
                {
                    if (existing[column] != null)
                        throw new InvalidOperationException(Texts.SourceMessages.DifferentAnalyses);
                    b.Update("citation_ref", existing["id"], column, reference[column]);
                }
            // The merged reference then goes, so the fact cites the kept citation once for this
            // field.
            b.Delete("citation_ref", reference["id"]);
        }
    }

    // The things attached to a merged-away citation move to the kept one; the attached
    // thing that is already there, the same, is not doubled.
    static void MoveAttachments(ChangeBuilder b, Guid from, Guid to)
    {
        // Each table is matched on its own reference column, such as note_id or url.
        foreach (var (table, same) in Attachments)
        {
            var existing = b.FindLive(table, ("entity_type", "citation"), ("entity_id", to));
            // A row moves only when no row already on the kept citation has the same value in that
            // column; note refs also count as the same when the notes have equal type, format and
            // trimmed text. Rows not moved stay on the citation about to be deleted.
            foreach (var row in b.FindLive(table, ("entity_type", "citation"), ("entity_id", from)))
                if (!existing.Any(kept => SameValue(kept[same], row[same]) ||
                    (table == "note_ref" && SameNote(b, kept, row))))
                    b.Update(table, row["id"], "entity_id", Ids.ToBytes(to));
        }
    }

    /// <summary>
    /// Byte arrays such as ids are compared by content and everything else with Equals, so two
    /// nulls count as the same.
    /// </summary>
    static bool SameValue(object? a, object? b) => a is byte[] x && b is byte[] y ? x.AsSpan().SequenceEqual(y) : Equals(a, b);

    // Two notes: the same when they say the same thing.
    static bool SameNote(ChangeBuilder b, IReadOnlyDictionary<string, object?> keptRef, IReadOnlyDictionary<string, object?> mergedRef)
    {
        // Both notes are looked up; if either is missing the two count as different.
        var kept = b.Get("note", keptRef["note_id"]!);
        var merged = b.Get("note", mergedRef["note_id"]!);
        // Text is compared after trimming, with ordinal case-sensitive comparison.
        return kept != null && merged != null
            && Equals(kept["note_type"], merged["note_type"]) && Equals(kept["format"], merged["format"])
            && string.Equals((kept["text"] as string)?.Trim(), (merged["text"] as string)?.Trim(), StringComparison.Ordinal);
    }

    // ----------------------------------------------------------------------
    // The facts a citation supports
    // ----------------------------------------------------------------------

    /// <summary>Point a citation at a fact, under its analysis.</summary>
    public static Guid Cite(ChangeBuilder b, string entityType, Guid entityId, FactCitationInput input)
    {
        RequireFact(b, entityType, entityId);
        // Without a CitationId a new citation is made from input.Citation; with neither,
        // ChooseCitation is thrown.
        var citationId = input.CitationId
            ?? Add(b, input.Citation ?? throw new InvalidOperationException(Texts.SourceMessages.ChooseCitation));
        // When both are given, the existing citation is edited first.
        if (input.CitationId != null && input.Citation is { } edit)
            Update(b, citationId, edit);
        RequireCitation(b, citationId);

        // A citation may support a fact as a whole only once; references carrying a field do not
        // block this.
        if (b.FindLive("citation_ref",
                ("citation_id", citationId), ("entity_type", entityType), ("entity_id", entityId))
            .Any(l => l["field"] == null))
            throw new InvalidOperationException(Texts.SourceMessages.AlreadySupports);

        var existing = b.FindLive("citation_ref", ("entity_type", entityType), ("entity_id", entityId));
        var values = Analysis(input.Analysis);
        values["citation_id"] = citationId;
        values["entity_type"] = entityType;
        values["entity_id"] = entityId;
        // The new reference goes last, one past the highest sort_order among every reference on
        // the fact, field ones included: orders 0, 1 and 4 give 5, and none gives 0.
        values["sort_order"] = existing.Count == 0 ? 0 : existing.Max(o => (long)o["sort_order"]!) + 1;
        // Marked subjects follow the insert, for the citation and for the fact with the people it
        // shows.
        var id = b.Insert("citation_ref", values);
        b.AddSubject("citation", citationId);
        Subjects(b, entityType, entityId);
        return id;
    }

    /// <summary>
    /// Set a fact's citations, each with its own analysis: keep, add and edit, and let go
    /// the rest.
    /// </summary>
    public static void Sync(ChangeBuilder b, string entityType, Guid entityId, IReadOnlyList<FactCitationInput> citations)
    {
        // Only whole-fact references are gathered, keyed by their own id; references with a field
        // are neither edited nor dropped here.
        var current = b.FindLive("citation_ref", ("entity_type", entityType), ("entity_id", entityId))
            .Where(l => l["field"] == null).ToDictionary(l => Ids.FromBytes((byte[])l["id"]!));
        var ordered = new List<Guid>();
        foreach (var input in citations)
        {
            // An input with a LinkId edits an existing reference; one without goes through Cite
            // and gets a new one.
            if (input.LinkId is { } linkId)
            {
                // A LinkId that is not among the fact's current whole-fact references throws
                // NoLongerOnFact.
                if (!current.TryGetValue(linkId, out var reference))
                    throw new InvalidOperationException(Texts.SourceMessages.NoLongerOnFact);
                // The analysis is overwritten whole, so a null value clears that column.
                b.Update("citation_ref", linkId, Analysis(input.Analysis));
                if (input.Citation is { } edit)
                    Update(b, Ids.FromBytes((byte[])reference["citation_id"]!), edit);
                ordered.Add(linkId);
            }
            else
                ordered.Add(Cite(b, entityType, entityId, input));
        }
        // References the input no longer names are deleted.
        var dropped = current.Keys.Where(id => !ordered.Contains(id)).ToList();
        foreach (var id in dropped)
            b.Delete("citation_ref", id);
        // sort_order is rewritten 0 to n-1 in input order, replacing the order Cite gave new
        // references.
        for (var i = 0; i < ordered.Count; i++)
            b.Update("citation_ref", ordered[i], "sort_order", (long)i);
        // Cite already marks the fact for each added reference; a drop is marked here.
        if (dropped.Count > 0)
            Subjects(b, entityType, entityId);
    }

    static Guid SourceOf(ChangeBuilder b, CitationInput input)
    {
        // A new source in the input wins over SourceId; with neither, ChooseSource is thrown.
        if (input.NewSource is { } source)
            return SourceEditor.Add(b, source);
        if (input.SourceId is not { } sourceId)
            throw new InvalidOperationException(Texts.SourceMessages.ChooseSource);
        SourceEditor.RequireSource(b, sourceId);
        return sourceId;
    }

    static Dictionary<string, object?> Analysis(CitationAnalysis analysis)
    {
        // Each given value must be in its list of known values; a null passes through as null, and
        // quality is stored as a long.
        if (analysis.Quality is { } quality && !CitationQualities.All.Contains(quality))
            throw new InvalidOperationException(Texts.SourceMessages.NoQuality(quality));
        if (analysis.InformationType is { } info && !InformationTypes.All.Contains(info))
            throw new InvalidOperationException(Texts.SourceMessages.NoInformationType(info));
        if (analysis.EvidenceType is { } evidence && !EvidenceTypes.All.Contains(evidence))
            throw new InvalidOperationException(Texts.SourceMessages.NoEvidenceType(evidence));
        return new Dictionary<string, object?>
        {
            ["quality"] = analysis.Quality is { } q ? (long)q : null,
            ["information_type"] = analysis.InformationType,
            ["evidence_type"] = analysis.EvidenceType,
        };
    }

    static string? Accessed(string? text)
    {
        // Blank text cleans to null and is stored as null; otherwise it must be a four-digit year,
        // two-digit month and two-digit day joined by hyphens, so a one-digit month fails. The
        // text is stored as given.
        var value = EditorText.Clean(text);
        return value == null ? null
            : DateOnly.TryParseExact(value, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out _) ? value
            : throw new InvalidOperationException(Texts.SourceMessages.NotADay(value));
    }

    static Guid? Informant(ChangeBuilder b, Guid? personId)
    {
        if (personId is not { } id)
            return null;
        // The informant must be a live person row whose kind is person; any other kind throws
        // InformantGone.
        var person = b.Get("person", id);
        if (person == null || person["deleted_at"] != null || person["kind"] as string != "person")
            throw new InvalidOperationException(Texts.SourceMessages.InformantGone);
        return id;
    }

    /// <summary>
    /// Stored as 1, 0 or null.
    /// </summary>
    static object? Contemporary(bool? value) => value switch { true => 1L, false => 0L, _ => null };

    static IReadOnlyDictionary<string, object?> RequireCitation(ChangeBuilder b, Guid citationId)
    {
        // A missing row and a soft-deleted one both throw CitationGone.
        var row = b.Get("citation", citationId);
        return row is { } && row["deleted_at"] == null
            ? row : throw new InvalidOperationException(Texts.SourceMessages.CitationGone);
    }

    static void RequireFact(ChangeBuilder b, string entityType, Guid entityId)
    {
        // The type is checked before the row is read, so an unknown type never reaches b.Get.
        if (!Facts.Contains(entityType))
            throw new InvalidOperationException($"A citation cannot support a {entityType}.");
        var row = b.Get(entityType, entityId);
        // A missing or soft-deleted fact throws FactGone.
        if (row == null || row["deleted_at"] != null)
            throw new InvalidOperationException(Texts.SourceMessages.FactGone);
    }

    // A citation about a row given a piece of history alters the biography it shows.
    static void Subjects(ChangeBuilder b, string entityType, Guid entityId)
    {
        // The fact itself is always marked; person, couple, association and sibling_group add
        // nothing further.
        b.AddSubject(entityType, entityId);
        switch (entityType)
        {
            case "event":
            {
                // Everyone taking part in the event, and both partners of a couple in it.
                foreach (var participant in b.FindLive("event_participant", "event_id", entityId))
                {
                    if (participant["person_id"] is byte[] person)
                        b.AddSubject("person", Ids.FromBytes(person));
                    if (participant["couple_id"] is byte[] couple)
                    {
                        b.AddSubject("couple", Ids.FromBytes(couple));
                        // The couple row is read only when it exists, and missing partner ids are
                        // skipped.
                        if (b.Get("couple", couple) is { } pair)
                            foreach (var id in new[] { pair["partner1_id"], pair["partner2_id"] }.OfType<byte[]>())
                                b.AddSubject("person", Ids.FromBytes(id));
                    }
                }
                break;
            }
            case "person_name":
            {
                // A name marks the person it belongs to.
                var name = b.Get("person_name", entityId);
                if (name?["person_id"] is byte[] person)
                    b.AddSubject("person", Ids.FromBytes(person));
                break;
            }
            case "parent_child":
            {
                // A parent-child link marks both the parent and the child.
                var link = b.Get("parent_child", entityId);
                if (link != null)
                {
                    b.AddSubject("person", Ids.FromBytes((byte[])link["parent_id"]!));
                    b.AddSubject("person", Ids.FromBytes((byte[])link["child_id"]!));
                }
                break;
            }
            case "event_participant":
            {
                // A participant marks its person; its couple is not marked here.
                var participant = b.Get("event_participant", entityId);
                if (participant?["person_id"] is byte[] who)
                    b.AddSubject("person", Ids.FromBytes(who));
                break;
            }
        }
    }

    /// <summary>
    /// Used by Update to mark every fact that the edited citation supports.
    /// </summary>
    static void SubjectFacts(ChangeBuilder b, Guid citationId)
    {
        foreach (var reference in b.FindLive("citation_ref", "citation_id", citationId))
            Subjects(b, (string)reference["entity_type"]!, Ids.FromBytes((byte[])reference["entity_id"]!));
    }
}

/*
 * Merges one person record into another inside a ChangeBuilder. Both people are validated first
 * and the facts needed by the final checks are captured. The kept person's own fields are updated,
 * and the dependent rows handled here are re-pointed from the other person to the kept one:
 * couples, event participations, names, parent links, sibling groups, associations, persona links,
 * research goals, not-same marks, citations, generic references and the picture. The other person
 * is then deleted. Wherever a moved row would duplicate a row the kept person already has, its
 * references are moved onto the existing row and the moved row is deleted instead. Several steps
 * depend on earlier ones, so the order of calls in Merge matters.
 */
using Solnolio.Core;
using Solnolio.Core.Dates;
using Solnolio.Core.Names;
using Solnolio.Core.Records;
using Solnolio.Data.Changes;
using Solnolio.Core.Localization;

namespace Solnolio.Data.Records;

public static class PersonMerger
{
    public static void Merge(ChangeBuilder b, PersonMergeChoices choices)
    {
        var keep = choices.KeepId;
        var other = choices.OtherId;
        // Merging a person with itself is refused before anything is written.
        if (keep == other) throw new InvalidOperationException(Texts.Merge.MergeSelf);
        RequireEditable(b, keep);
        RequireEditable(b, other);
        // The sex choice must be one of the values in Sexes.All.
        if (!Sexes.All.Contains(choices.Sex))
            throw new InvalidOperationException($"There is no sex '{choices.Sex}'.");
        // Refused when the two people are partners in a live couple, since the merged person would
        // be partnered with itself.
        if (CouplesOf(b, keep).Any(c => PartnerOf(c, keep) == other))
            throw new InvalidOperationException(Texts.Merge.RefusedPartners);
        // Refused if either person is an ancestor of the other, checked in both directions,
        // because merging would make the person their own ancestor.
        if (RelationshipEditor.IsAncestor(b, keep, other) || RelationshipEditor.IsAncestor(b, other, keep))
            throw new InvalidOperationException(Texts.Merge.RefusedAncestor);

        // Relative facts for both people, taken before any change; Check uses them so that parent
        // counts already present before the merge are tolerated.
        var before = new[] { RelationshipEditor.ReadFacts(b, keep), RelationshipEditor.ReadFacts(b, other) };
        // Both names are read now, while each person still has their own name rows; DisproveLinks
        // and Check use them after the names have moved.
        var keepName = NameOf(b, keep);
        var otherName = NameOf(b, other);
        // The kept person's current primary picture, read before media references move; it is the
        // fallback when no picture is chosen.
        var oldPicture = Picture(b, keep);

        b.AddSubject("person", keep);
        b.AddSubject("person", other);

        // The living choice is a nullable bool stored as 1, 0 or null.
        b.Update("person", keep, new Dictionary<string, object?>
        {
            ["sex"] = choices.Sex,
            ["living"] = choices.Living is null ? null : choices.Living.Value ? 1L : 0L,
            ["privacy"] = choices.Privacy,
        });

        // Couples move before events are applied, so CouplesOf(keep) inside ApplyEvent already
        // includes couples taken over from the other person.
        MoveCouples(b, keep, other);
        // Participations move before ApplyEvent, so the other person's events already carry the
        // kept person as principal when OwnPart looks for them.
        MoveParticipations(b, keep, other);
        foreach (var decision in choices.Events) ApplyEvent(b, keep, decision);
        MoveNames(b, keep, other, choices);
        MoveParentLinks(b, keep, other, choices);
        DisproveLinks(b, choices.DisproveLinks, keepName, otherName);
        MoveSiblingGroups(b, keep, other);
        MoveAssociations(b, keep, other);
        MoveRows(b, keep, other);
        MoveReferences(b, "person", Ids.ToBytes(other), Ids.ToBytes(keep));
        // ChoosePicture only acts if the chosen media is among the kept person's live media
        // references at this point.
        ChoosePicture(b, keep, choices.PictureMediaId ?? oldPicture);
        // The other person is deleted only after all of their dependent rows have been moved.
        RecordDeletion.DeleteRecord(b, "person", Ids.ToBytes(other));
        // Each not-same pair is marked only when both people are live persons and distinct.
        foreach (var (first, second) in choices.NotSame)
            if (IsLivePerson(b, first) && IsLivePerson(b, second) && first != second)
                DuplicateEditor.MarkNotSame(b, first, second);
        // Runs after all moves and throws if the merged person ends up as their own ancestor or
        // with more parents than allowed.
        Check(b, keep, keepName, before);
    }

    /// <summary>
    /// For each couple of the other person, the couple is folded into an existing couple of the
    /// kept person with the same partner. If there is none, the column holding the other person is
    /// re-pointed to the kept one. Example: when partner1_id is the other person, partner1_id is
    /// set to keep, otherwise partner2_id is. A couple with no second partner is never combined.
    /// CouplesOf(keep) is read again on every pass, so couples moved earlier in the loop can also
    /// be matched.
    /// </summary>
    private static void MoveCouples(ChangeBuilder b, Guid keep, Guid other)
    {
        foreach (var couple in CouplesOf(b, other))
        {
            var kept = (byte[])couple["id"]!;
            b.AddSubject("couple", Ids.FromBytes(kept));
            var partner = PartnerOf(couple, other);
            if (partner is not null) b.AddSubject("person", partner.Value);
            var duplicate = partner is null
                ? null
                : CouplesOf(b, keep).FirstOrDefault(c => PartnerOf(c, keep) == partner);
            if (duplicate is not null) { CombineCouples(b, (byte[])duplicate["id"]!, couple); continue; }
            var first = couple["partner1_id"] as byte[];
            var column = first is not null && Ids.FromBytes(first) == other ? "partner1_id" : "partner2_id";
            b.Update("couple", kept, column, keep);
        }
    }

    /// <summary>
    /// Folds couple into keptId. Event participations move across, and one that would repeat the
    /// same event and role is merged into the existing row. References are moved, couple_type is
    /// filled only when the kept couple's type is "unknown" and the other's is a known type, status
    /// is filled only when the kept couple's status is null, and the second couple is deleted.
    /// </summary>
    private static void CombineCouples(ChangeBuilder b, byte[] keptId, IReadOnlyDictionary<string, object?> couple)
    {
        var couple2 = (byte[])couple["id"]!;
        b.AddSubject("couple", Ids.FromBytes(keptId));
        foreach (var participant in b.FindLive("event_participant", "couple_id", couple2))
        {
            var existing = b.FindLive("event_participant",
                ("event_id", participant["event_id"]!), ("couple_id", keptId), ("role", participant["role"]!)).FirstOrDefault();
            if (existing is not null)
            {
                MoveReferences(b, "event_participant", (byte[])participant["id"]!, (byte[])existing["id"]!);
                RecordDeletion.DeleteRecord(b, "event_participant", participant["id"]!);
            }
            else b.Update("event_participant", participant["id"]!, "couple_id", keptId);
        }
        MoveReferences(b, "couple", couple2, keptId);
        // The kept row is read again from the builder, so the values compared are the current
        // ones.
        if (b.Get("couple", keptId)!["couple_type"] as string == "unknown" && couple["couple_type"] as string is { } type and not "unknown")
            b.Update("couple", keptId, "couple_type", type);
        if (b.Get("couple", keptId)!["status"] is null && couple["status"] as string is { } status)
            b.Update("couple", keptId, "status", status);
        RecordDeletion.DeleteRecord(b, "couple", couple2);
    }

    /// <summary>
    /// Moves the other person's event participations to the kept person. When the kept person
    /// already has a participation in the same event with the same role, references move to that
    /// row and the duplicate is deleted.
    /// </summary>
    private static void MoveParticipations(ChangeBuilder b, Guid keep, Guid other)
    {
        foreach (var participant in b.FindLive("event_participant", "person_id", other))
        {
            SubjectParticipants(b, (byte[])participant["event_id"]!);
            var existing = b.FindLive("event_participant",
                ("event_id", participant["event_id"]!), ("person_id", keep), ("role", participant["role"]!)).FirstOrDefault();
            if (existing is not null)
            {
                MoveReferences(b, "event_participant", (byte[])participant["id"]!, (byte[])existing["id"]!);
                RecordDeletion.DeleteRecord(b, "event_participant", participant["id"]!);
            }
            else b.Update("event_participant", participant["id"]!, "person_id", keep);
        }
    }

    /// <summary>
    /// Does nothing when either event is no longer live, for example because an earlier decision
    /// already combined or dropped it.
    /// </summary>
    private static void ApplyEvent(ChangeBuilder b, Guid keep, MergeEventChoice choice)
    {
        var keepEvent = Ids.ToBytes(choice.KeepEventId);
        var otherEvent = Ids.ToBytes(choice.OtherEventId);
        if (!RecordDeletion.IsLive(b, "event", keepEvent) ||
            !RecordDeletion.IsLive(b, "event", otherEvent)) return;
        var couples = CouplesOf(b, keep).Select(c => (byte[])c["id"]!).ToList();
        switch (choice.Action)
        {
            case MergeEventAction.Combine:
                CombineEvents(b, keep, couples, keepEvent, otherEvent);
                break;
            // Both events stay; the kept person's principal participation in one event is marked
            // preferred and the one in the other event is marked not preferred.
            case MergeEventAction.KeepBothPreferKeep:
            case MergeEventAction.KeepBothPreferOther:
                var preferKeep = choice.Action == MergeEventAction.KeepBothPreferKeep;
                var keptPart = OwnPart(b, keepEvent, keep, couples);
                if (keptPart is not null)
                    b.Update("event_participant", keptPart["id"]!, "is_preferred", preferKeep ? 1L : 0L);
                var droppedPart = OwnPart(b, otherEvent, keep, couples);
                if (droppedPart is not null)
                    b.Update("event_participant", droppedPart["id"]!, "is_preferred", preferKeep ? 0L : 1L);
                break;
            // OnlyKeep drops the other event and OnlyOther drops the kept event, each through
            // DropEvent.
            case MergeEventAction.OnlyKeep:
                DropEvent(b, keep, couples, otherEvent);
                break;
            case MergeEventAction.OnlyOther:
                DropEvent(b, keep, couples, keepEvent);
                break;
        }
    }

    /// <summary>
    /// Needs the kept person's principal participation, held either directly or through one of
    /// their couples, in both events; otherwise it does nothing.
    /// </summary>
    private static void CombineEvents(ChangeBuilder b, Guid keep, List<byte[]> couples, byte[] keepEvent, byte[] otherEvent)
    {
        var keptPart = OwnPart(b, keepEvent, keep, couples);
        var droppedPart = OwnPart(b, otherEvent, keep, couples);
        if (keptPart is null || droppedPart is null) return;
        SubjectParticipants(b, keepEvent);
        SubjectParticipants(b, otherEvent);
        MoveReferences(b, "event_participant", (byte[])droppedPart["id"]!, (byte[])keptPart["id"]!);
        // Age and household position are copied onto the kept participation only where it has
        // none.
        foreach (var (column, value) in new[] { ("age", droppedPart["age"] as string), ("household_position", droppedPart["household_position"] as string) })
            if (keptPart[column] is null && value is not null) b.Update("event_participant", keptPart["id"]!, column, value);
        var participants = b.FindLive("event_participant", "event_id", otherEvent);
        // When the other event has another principal, the event belongs to someone else too, so
        // only the kept person's participation is removed and the event is left intact.
        if (participants.Any(p => p["role"] as string == "_PRIN" && !Same(p["id"], droppedPart["id"]!)))
        {
            RecordDeletion.DeleteRecord(b, "event_participant", droppedPart["id"]!);
            return;
        }
        var keepRow = b.Get("event", keepEvent)!;
        var otherRow = b.Get("event", otherEvent)!;
        // Descriptive columns are copied only where the kept event's value is blank and the
        // other's is not.
        foreach (var column in new[] { "value", "descriptor", "description", "address", "cause", "agency", "religion" })
            if (IsBlank(keepRow[column]) && !IsBlank(otherRow[column])) b.Update("event", keepEvent, column, otherRow[column]);
        // The three place columns are taken together, and only when the kept event has neither a
        // place id nor a recorded place, so place parts from the two events are never mixed.
        if (keepRow["place_id"] is null && IsBlank(keepRow["place_recorded"]) &&
            (otherRow["place_id"] is not null || !IsBlank(otherRow["place_recorded"])))
            b.Update("event", keepEvent, new Dictionary<string, object?>
            {
                ["place_id"] = otherRow["place_id"],
                ["place_recorded"] = otherRow["place_recorded"],
                ["place_detail"] = otherRow["place_detail"],
            });
        if (PersonMergePlanner.TakesOtherDate(Date(keepRow), Date(otherRow)))
            b.SetDate("event", keepEvent, Date(otherRow), "date");
        MoveReferences(b, "event", otherEvent, keepEvent);
        // The remaining participants move to the kept event. A participant matching an existing
        // one on person or couple and role is merged into it rather than moved.
        foreach (var participant in participants.Where(p => !Same(p["id"], droppedPart["id"]!)))
        {
            var target = participant["person_id"] as byte[] is { } person
                ? ("person_id", (object)person)
                : ("couple_id", participant["couple_id"]!);
            var existing = b.FindLive("event_participant",
                ("event_id", keepEvent), target, ("role", participant["role"]!)).FirstOrDefault();
            if (existing is not null)
            {
                MoveReferences(b, "event_participant", (byte[])participant["id"]!, (byte[])existing["id"]!);
                RecordDeletion.DeleteRecord(b, "event_participant", participant["id"]!);
            }
            else b.Update("event_participant", participant["id"]!, "event_id", keepEvent);
        }
        // The dropped participation and the other event are deleted after their references and
        // participants have moved.
        RecordDeletion.DeleteRecord(b, "event_participant", droppedPart["id"]!);
        RecordDeletion.DeleteRecord(b, "event", otherEvent);
    }

    /// <summary>
    /// Removes the kept person's principal participation from an event. The whole event, with all
    /// its participants, is deleted only when no other principal takes part in it.
    /// </summary>
    private static void DropEvent(ChangeBuilder b, Guid keep, List<byte[]> couples, byte[] eventId)
    {
        var own = OwnPart(b, eventId, keep, couples);
        if (own is null) return;
        SubjectParticipants(b, eventId);
        var participants = b.FindLive("event_participant", "event_id", eventId);
        if (participants.Any(p => p["role"] as string == "_PRIN" && !Same(p["id"], own["id"]!)))
        {
            RecordDeletion.DeleteRecord(b, "event_participant", own["id"]!);
            return;
        }
        foreach (var participant in participants) RecordDeletion.DeleteRecord(b, "event_participant", participant["id"]!);
        RecordDeletion.DeleteRecord(b, "event", eventId);
    }

    /// <summary>
    /// Finds the "_PRIN" participation of an event that belongs to the kept person, either directly
    /// by person_id or through any of the given couple ids, compared byte by byte.
    /// </summary>
    private static IReadOnlyDictionary<string, object?>? OwnPart(ChangeBuilder b, byte[] eventId, Guid keep, List<byte[]> couples)
        => b.FindLive("event_participant", "event_id", eventId).FirstOrDefault(p =>
            p["role"] as string == "_PRIN" &&
            (p["person_id"] is byte[] person && Ids.FromBytes(person) == keep ||
             p["couple_id"] is byte[] couple && couples.Any(c => c.AsSpan().SequenceEqual(couple))));

    /// <summary>
    /// Registers the event and every person taking part in it as subjects of the change.
    /// </summary>
    private static void SubjectParticipants(ChangeBuilder b, byte[] eventId)
    {
        b.AddSubject("event", Ids.FromBytes(eventId));
        foreach (var participant in b.FindLive("event_participant", "event_id", eventId))
            if (participant["person_id"] is byte[] person)
                b.AddSubject("person", Ids.FromBytes(person));
    }

    /// <summary>
    /// Builds DateColumns from an event row's date columns.
    /// </summary>
    private static DateColumns Date(IReadOnlyDictionary<string, object?> row)
        => new(row["date_value"] as string, row["date_phrase"] as string, row["date_kind"] as string,
            row["date_precision"] as string, Int(row["date_sort"]), Int(row["date_min"]), Int(row["date_max"]));

    /// <summary>
    /// Only values held as long become numbers; anything else becomes null.
    /// </summary>
    private static int? Int(object? value) => value is long number ? (int)number : null;

    /// <summary>
    /// Each requested name pair is combined only if the duplicate is a live name of the other
    /// person and the kept name is still live. The remaining names of the other person are then
    /// appended after the kept person's names, the preferred name is moved to the front, and
    /// sort_order is renumbered from 0. Example: kept names A and B, other name C, preferred C
    /// gives C, A, B with sort_order 0, 1, 2.
    /// </summary>
    private static void MoveNames(ChangeBuilder b, Guid keep, Guid other, PersonMergeChoices choices)
    {
        foreach (var (kept, duplicate) in choices.CombineNames)
        {
            var row = b.Get("person_name", duplicate);
            if (row is not null && row["deleted_at"] is null && Same(row["person_id"], Ids.ToBytes(other)) &&
                RecordDeletion.IsLive(b, "person_name", Ids.ToBytes(kept)))
            {
                MoveReferences(b, "person_name", Ids.ToBytes(duplicate), Ids.ToBytes(kept));
                RecordDeletion.DeleteRecord(b, "person_name", Ids.ToBytes(duplicate));
            }
        }
        var order = NamesInOrder(b, keep);
        // FindLive runs after the combine step above, so names deleted there are not moved.
        foreach (var moved in NamesInOrder(b, other))
        {
            b.Update("person_name", moved, "person_id", keep);
            order.Add(moved);
        }
        if (choices.PreferredNameId is { } preferred)
        {
            var index = order.FindIndex(id => id.AsSpan().SequenceEqual(Ids.ToBytes(preferred)));
            // An index of 0 or -1 means the name is already first or not found, so the order is
            // left as it is.
            if (index > 0) { var row = order[index]; order.RemoveAt(index); order.Insert(0, row); }
        }
        for (var i = 0; i < order.Count; i++) b.Update("person_name", order[i], "sort_order", (long)i);
    }

    /// <summary>
    /// Sorts by sort_order, then creation time, then id, so ties resolve the same way every time.
    /// </summary>
    private static List<byte[]> NamesInOrder(ChangeBuilder b, Guid personId)
        => b.FindLive("person_name", "person_id", personId)
          .OrderBy(n => (long)n["sort_order"]!).ThenBy(n => (long)n["created_at"]!).ThenBy(n => Ids.FromBytes((byte[])n["id"]!))
          .Select(n => (byte[])n["id"]!).ToList();

    /// <summary>
    /// Two passes: links where the other person is the child, then links where they are the parent.
    /// A link to a relative the kept person is already linked to in the same role is combined with
    /// that link; any other link is re-pointed.
    /// </summary>
    private static void MoveParentLinks(ChangeBuilder b, Guid keep, Guid other, PersonMergeChoices choices)
    {
        foreach (var (me, partner) in new[] { ("child_id", "parent_id"), ("parent_id", "child_id") })
        {
            foreach (var link in b.FindLive("parent_child", me, other))
            {
                var relative = Ids.FromBytes((byte[])link[partner]!);
                b.AddSubject("person", relative);
                var existing = b.FindLive("parent_child", (me, keep), (partner, relative)).FirstOrDefault();
                if (existing is not null) CombineLinks(b, existing, link, choices.UseOtherLinkFor.Contains(relative));
                else b.Update("parent_child", link["id"]!, me, keep);
            }
        }
    }

    /// <summary>
    /// When useOther is true, pedigree, pedigree phrase and status are copied from the other link
    /// as a group, nulls included. A missing child order is filled in, references are moved, and
    /// the other link is deleted.
    /// </summary>
    private static void CombineLinks(ChangeBuilder b, IReadOnlyDictionary<string, object?> kept, IReadOnlyDictionary<string, object?> link, bool useOther)
    {
        var keptId = (byte[])kept["id"]!;
        if (useOther) b.Update("parent_child", keptId, new Dictionary<string, object?>
        {
            ["pedigree"] = link["pedigree"],
            ["pedigree_phrase"] = link["pedigree_phrase"],
            ["status"] = link["status"],
        });
        if (kept["child_order"] is null && link["child_order"] is long order) b.Update("parent_child", keptId, "child_order", order);
        MoveReferences(b, "parent_child", (byte[])link["id"]!, keptId);
        RecordDeletion.DeleteRecord(b, "parent_child", link["id"]!);
    }

    /// <summary>
    /// Links that are missing, deleted or already DISPROVEN are skipped. Each remaining link is set
    /// to DISPROVEN and gets an analysis note naming both people by their names from before the
    /// merge.
    /// </summary>
    private static void DisproveLinks(ChangeBuilder b, IReadOnlyList<Guid> links, string keepName, string otherName)
    {
        foreach (var id in links)
        {
            var link = b.Get("parent_child", id);
            if (link is null || link["deleted_at"] is not null || link["status"] as string == "DISPROVEN") continue;
            b.Update("parent_child", id, "status", "DISPROVEN");
            NoteEditor.Add(b, "parent_child", id, new NoteInput("analysis",
                Texts.Merge.DisprovenNote(keepName, otherName), null));
        }
    }

    /// <summary>
    /// Each of the other person's sibling group rows is re-pointed unless the kept person is
    /// already in that group. In that case the other's membership is deleted, and a group left with
    /// fewer than two members is dissolved. Example: a group of just the two people becomes a group
    /// of one, so the last member row and the group are both deleted.
    /// </summary>
    private static void MoveSiblingGroups(ChangeBuilder b, Guid keep, Guid other)
    {
        foreach (var member in b.FindLive("sibling_group_member", "person_id", other))
        {
            var groupId = (byte[])member["group_id"]!;
            foreach (var group in b.FindLive("sibling_group_member", "group_id", groupId))
                b.AddSubject("person", Ids.FromBytes((byte[])group["person_id"]!));
            if (b.FindLive("sibling_group_member", ("group_id", groupId), ("person_id", keep)).Count == 0)
            {
                b.Update("sibling_group_member", member["id"]!, "person_id", keep);
            }
            else
            {
                RecordDeletion.DeleteIfLive(b, "sibling_group_member", member["id"]!);
                var rows = b.FindLive("sibling_group_member", "group_id", groupId);
                if (rows.Count < 2)
                {
                    foreach (var row in rows) RecordDeletion.DeleteIfLive(b, "sibling_group_member", row["id"]!);
                    RecordDeletion.DeleteRecord(b, "sibling_group", groupId);
                }
            }
        }
    }

    private static void MoveAssociations(ChangeBuilder b, Guid keep, Guid other)
    {
        foreach (var (me, partner) in new[] { ("person_id", "associate_id"), ("associate_id", "person_id") })
        {
            foreach (var association in b.FindLive("association", me, other))
            {
                var target = Ids.FromBytes((byte[])association[partner]!);
                b.AddSubject("person", target);
                // An association between the two people would become a self-association, so it is
                // deleted instead of re-pointed.
                if (target == keep) RecordDeletion.DeleteRecord(b, "association", association["id"]!);
                else b.Update("association", association["id"]!, me, keep);
            }
        }
    }

    /// <summary>
    /// Moves the remaining per-person rows. Persona links are deduplicated by persona. A research
    /// goal task moves unless the kept person already has one with the same goal key; otherwise the
    /// other's row is deleted and the task gains a person reference to the kept person if it has
    /// none.
    /// </summary>
    private static void MoveRows(ChangeBuilder b, Guid keep, Guid other)
    {
        foreach (var link in b.FindLive("persona_link", "person_id", other))
        {
            var existing = b.FindLive("persona_link", ("person_id", keep), ("persona_id", link["persona_id"]!)).FirstOrDefault();
            if (existing is not null)
            {
                MoveReferences(b, "persona_link", (byte[])link["id"]!, (byte[])existing["id"]!);
                RecordDeletion.DeleteRecord(b, "persona_link", link["id"]!);
            }
            else b.Update("persona_link", link["id"]!, "person_id", keep);
        }
        foreach (var row in b.FindLive("research_goal_task", "person_id", other))
        {
            if (b.FindLive("research_goal_task", ("person_id", keep), ("goal_key", row["goal_key"]!)).Count == 0)
            {
                b.Update("research_goal_task", row["id"]!, "person_id", keep);
                continue;
            }
            var taskId = (byte[])row["task_id"]!;
            RecordDeletion.DeleteIfLive(b, "research_goal_task", row["id"]!);
            if (b.FindLive("research_task_ref", ("task_id", taskId),
                    ("entity_type", "person"), ("entity_id", Ids.ToBytes(keep))).Count == 0)
                b.Insert("research_task_ref", new Dictionary<string, object?>
                {
                    ["task_id"] = taskId,
                    ["entity_type"] = "person",
                    ["entity_id"] = keep,
                });
        }
        // Each not-same mark of the other person is deleted and recreated against the kept person.
        // It is not recreated when the partner is the kept person, which would be a self-mark, or
        // when the partner is no longer a live person.
        foreach (var link in b.FindLive("person_not_same", "person_id", other).Concat(b.FindLive("person_not_same", "other_id", other)))
        {
            var person = Ids.FromBytes((byte[])link["person_id"]!);
            var row = Ids.FromBytes((byte[])link["other_id"]!);
            var partner = person == other ? row : person;
            RecordDeletion.DeleteIfLive(b, "person_not_same", link["id"]!);
            if (partner != keep && IsLivePerson(b, partner)) DuplicateEditor.MarkNotSame(b, keep, partner);
        }
        // Citations naming the other person as informant are re-pointed to the kept person.
        foreach (var citation in b.FindLive("citation", "informant_person_id", other))
            b.Update("citation", citation["id"]!, "informant_person_id", keep);
    }

    private static void MoveReferences(ChangeBuilder b, string entityType, byte[] fromId, byte[] toId)
        => RecordReferences.Move(b, entityType, fromId, toId);

    /// <summary>
    /// Media id of the first primary person media reference, or null when there is none.
    /// </summary>
    private static Guid? Picture(ChangeBuilder b, Guid personId)
        => b.FindLive("media_ref", ("entity_type", "person"), ("entity_id", Ids.ToBytes(personId)))
            .Where(r => r["is_primary"] is long v && v == 1)
            .Select(r => (Guid?)Ids.FromBytes((byte[])r["media_id"]!)).FirstOrDefault();

    /// <summary>
    /// Does nothing when no picture is given or the chosen media is not linked to the kept person.
    /// Otherwise it makes that media primary and every other media reference non-primary, writing
    /// only rows whose flag changes.
    /// </summary>
    private static void ChoosePicture(ChangeBuilder b, Guid keep, Guid? mediaId)
    {
        if (mediaId is not { } chosen) return;
        var refs = b.FindLive("media_ref", ("entity_type", "person"), ("entity_id", Ids.ToBytes(keep)));
        if (!refs.Any(r => Ids.FromBytes((byte[])r["media_id"]!) == chosen)) return;
        foreach (var reference in refs)
        {
            var primary = Ids.FromBytes((byte[])reference["media_id"]!) == chosen;
            if ((reference["is_primary"] is long was && was == 1) != primary)
                b.Update("media_ref", reference["id"]!, "is_primary", primary ? 1L : 0L);
        }
    }

    /// <summary>
    /// Limits come from the larger of the two pre-merge counts, so a state that already existed is
    /// not refused. Example: each person had one different father; afterwards there are two fathers
    /// against a limit of max(1, 1) = 1, so the merge is refused.
    /// </summary>
    private static void Check(ChangeBuilder b, Guid keep, string keepName, RelativeFacts[] before)
    {
        int Most(Func<IReadOnlyList<RelativeParent>, int> count) => before.Max(f => count(f.BirthParents));
        if (RelationshipEditor.IsAncestor(b, keep, keep))
            throw new InvalidOperationException(Texts.Merge.OwnAncestor(keepName));
        var parents = RelationshipEditor.ReadFacts(b, keep).BirthParents;
        if (parents.Count > Math.Max(2, Most(p => p.Count)))
            throw new InvalidOperationException(Texts.Merge.MoreThanTwoParents(keepName));
        foreach (var (sex, refusal) in new[] { ("M", (Func<object, string>)Texts.Merge.TwoFathersRefused), ("F", Texts.Merge.TwoMothersRefused) })
            if (parents.Count(p => p.Sex == sex) > Math.Max(1, Most(p => p.Count(x => x.Sex == sex))))
                throw new InvalidOperationException(refusal(keepName));
    }

    /// <summary>
    /// Throws unless the person exists, is not deleted, has kind "person" and is not locked.
    /// </summary>
    private static void RequireEditable(ChangeBuilder b, Guid personId)
    {
        var row = b.Get("person", personId);
        if (row is null || row["deleted_at"] is not null || row["kind"] as string != "person")
            throw new InvalidOperationException(Texts.Merge.NotInDatabase);
        if (row["locked"] is long locked && locked == 1) throw new InvalidOperationException(Texts.Merge.PersonLocked);
    }

    /// <summary>
    /// Same test as RequireEditable without the lock check, returning false instead of throwing.
    /// </summary>
    private static bool IsLivePerson(ChangeBuilder b, Guid personId)
    {
        var row = b.Get("person", personId);
        return row is not null && row["deleted_at"] is null && row["kind"] as string == "person";
    }

    /// <summary>
    /// Couples in which the person is either partner.
    /// </summary>
    private static List<IReadOnlyDictionary<string, object?>> CouplesOf(ChangeBuilder b, Guid personId)
        => b.FindLive("couple", "partner1_id", personId).Concat(b.FindLive("couple", "partner2_id", personId)).ToList();

    /// <summary>
    /// Returns partner2 when the person is partner1 (null if partner2 is empty); in every other
    /// case it returns partner1.
    /// </summary>
    private static Guid? PartnerOf(IReadOnlyDictionary<string, object?> couple, Guid personId)
    {
        var a = couple["partner1_id"] as byte[] is { } left ? (Guid?)Ids.FromBytes(left) : null;
        var b2 = couple["partner2_id"] as byte[] is { } right ? (Guid?)Ids.FromBytes(right) : null;
        return a == personId ? b2 : a;
    }

    /// <summary>
    /// Compares id bytes; false unless both values are byte arrays.
    /// </summary>
    private static bool Same(object? a, object? b) => a is byte[] x && b is byte[] y && x.AsSpan().SequenceEqual(y);
    /// <summary>
    /// Non-string values that are not null are never blank.
    /// </summary>
    private static bool IsBlank(object? value) => value is null || value is string text && string.IsNullOrWhiteSpace(text);
    /// <summary>
    /// Uses the first live name by sort_order, rendered in full with the given name first. It falls
    /// back to the stored name text and then to the generic ThePerson text.
    /// </summary>
    private static string NameOf(ChangeBuilder b, Guid personId)
    {
        var name = b.FindLive("person_name", "person_id", personId).OrderBy(n => (long)n["sort_order"]!).FirstOrDefault();
        if (name is null) return Texts.Merge.ThePerson;
        var rendered = NameTruncator.Render(new NameParts(name["name_prefix"] as string, name["given"] as string, name["nickname"] as string,
            name["surname_prefix"] as string, name["surname"] as string, name["name_suffix"] as string),
            NameTruncationLevel.Full, NameOrder.GivenFirst);
        return rendered.Length > 0 ? rendered : name["name_text"] as string ?? Texts.Merge.ThePerson;
    }
}

using Solnolio.Core.Localization;
using Solnolio.Core.Names;
using Solnolio.Core.Places;
using Solnolio.Core.Records;
using Solnolio.Data.Changes;
using static Solnolio.Core.Ids;
using Row = System.Collections.Generic.IReadOnlyDictionary<string, object?>;

namespace Solnolio.Data.Records;

/// <summary>Creates, edits and deletes persons, carrying dependent records along where one goes.</summary>
public static class PersonEditor
{
    public static Guid Add(ChangeBuilder b, PersonInput input, Gazetteer? places = null)
    {
        RequireSex(input.Sex);
        var id = b.Insert("person", new Dictionary<string, object?>
        {
            ["kind"] = "person",
            ["sex"] = input.Sex,
            ["living"] = Living(input.Living)
        });
        // The first name of a new person is always made preferred, whatever the input says.
        NameEditor.Add(b, id, input.Name with { MakePreferred = true });
        foreach (var ev in input.Events ?? [])
        {
            // A new person cannot yet belong to a couple, so family events are refused; this
            // throws midway, after the person and any earlier events were added to the builder.
            if (ev.CoupleId != null || ev.PartnerId != null)
                throw new InvalidOperationException(Texts.Edit.NewPersonFamilyEvents);
            EventEditor.Add(b, id, ev, places);
        }
        if (!string.IsNullOrWhiteSpace(input.Note))
            NoteEditor.Add(b, "person", id, new NoteInput("general", input.Note, null));
        RelationshipEditor.Add(b, id, input.Relations ?? []);
        b.AddSubject("person", id);
        return id;
    }

    public static void SetLiving(ChangeBuilder b, Guid personId, bool? living)
    {
        RequireEditable(b, personId);
        b.Update("person", personId, new Dictionary<string, object?> { ["living"] = Living(living) });
        b.AddSubject("person", personId);
    }

    public static void SetPrivate(ChangeBuilder b, Guid personId, bool isPrivate)
    {
        RequireEditable(b, personId);
        b.Update("person", personId,
            new Dictionary<string, object?> { ["privacy"] = isPrivate ? "private" : "default" });
        b.AddSubject("person", personId);
    }

    /// <summary>
    /// Locks or unlocks the person. A locked person can be neither edited nor deleted; the flag is
    /// the person's own column (person.locked).
    /// </summary>
    public static void SetLocked(ChangeBuilder b, Guid personId, bool locked)
    {
        // Only presence is required here, not editability, so a locked person can still be
        // unlocked.
        RequirePerson(b, personId);
        b.Update("person", personId, new Dictionary<string, object?> { ["locked"] = locked ? 1L : 0L });
        b.AddSubject("person", personId);
    }

    public static void Update(ChangeBuilder b, Guid personId, PersonUpdate update)
    {
        RequireEditable(b, personId);
        RequireSex(update.Sex);
        b.Update("person", personId,
            new Dictionary<string, object?> { ["sex"] = update.Sex, ["living"] = Living(update.Living) });
        b.AddSubject("person", personId);
    }

    /// <summary>
    /// Deletes the person with their names, persona links, research-goal tasks and duplicate marks,
    /// and takes them out of events (an event goes when they were its last principal), couples,
    /// parent-child links, sibling groups and associations. Citations that named them as informant
    /// keep their preferred name as text. A locked person is refused.
    /// </summary>
    public static void Delete(ChangeBuilder b, Guid personId)
    {
        var person = RequireEditable(b, personId);
        // The name is read before the person_name rows are deleted further down, so it is still
        // there to copy onto citations.
        var name = PreferredName(b, personId);
        b.AddSubject("person", personId);

        foreach (var part in b.FindLive("event_participant", "person_id", personId))
            RemoveParticipation(b, part);
        foreach (var couple in CouplesOf(b, personId))
            RemoveFromCouple(b, couple, personId);
        foreach (var link in b.FindLive("parent_child", "parent_id", personId)
                     .Concat(b.FindLive("parent_child", "child_id", personId)))
        {
            // Both ends are passed; SubjectOthers drops the person being deleted and marks only
            // the other side.
            SubjectOthers(b, personId, link["parent_id"], link["child_id"]);
            RecordDeletion.DeleteRecord(b, "parent_child", link["id"]);
        }
        foreach (var member in b.FindLive("sibling_group_member", "person_id", personId))
            RemoveFromSiblingGroup(b, member);
        foreach (var assoc in b.FindLive("association", "person_id", personId)
                     .Concat(b.FindLive("association", "associate_id", personId)))
        {
            SubjectOthers(b, personId, assoc["person_id"], assoc["associate_id"]);
            RecordDeletion.DeleteRecord(b, "association", assoc["id"]);
        }
        foreach (var link in b.FindLive("persona_link", "person_id", personId))
            RecordDeletion.DeleteRecord(b, "persona_link", link["id"]);
        foreach (var task in b.FindLive("research_goal_task", "person_id", personId))
        {
            RecordDeletion.DeleteIfLive(b, "research_goal_task", task["id"]);
            // The shared task is removed only when no other research_goal_task still points at it.
            RecordDeletion.DeleteTaskIfUnused(b, (byte[])task["task_id"]!);
        }
        DuplicateEditor.DeleteMarksOf(b, personId);
        foreach (var citation in b.FindLive("citation", "informant_person_id", personId))
        {
            // The citation keeps the informant's name as text once the link is gone.
            if (string.IsNullOrWhiteSpace(citation["informant_name"] as string) && name != null)
                b.Update("citation", citation["id"]!, "informant_name", name);
            // The link is cleared even when no name could be found to copy.
            b.Update("citation", citation["id"]!, "informant_person_id", null);
        }
        foreach (var nameRow in b.FindLive("person_name", "person_id", personId))
            RecordDeletion.DeleteRecord(b, "person_name", nameRow["id"]);
        // The person row goes last, after everything that refers to it has been removed or
        // unlinked.
        RecordDeletion.DeleteRecord(b, "person", person["id"]);
    }

    /// <summary>
    /// Removes a participant from an event; when they were its last principal, the event goes
    /// together with all its participants.
    /// </summary>
    internal static void RemoveParticipation(ChangeBuilder b, Row part)
    {
        var partId = (byte[])part["id"]!;
        // An earlier step in the same delete may already have removed this row, for example when a
        // couple's event went with all its participants.
        if (!RecordDeletion.IsLive(b, "event_participant", partId)) return;
        var eventId = (byte[])part["event_id"]!;
        // The list is read before any deletion, so every co-participant, including the one
        // leaving, is marked as a subject.
        var others = b.FindLive("event_participant", "event_id", eventId);
        foreach (var other in others)
        {
            if (other["person_id"] is byte[] otherId)
                b.AddSubject("person", FromBytes(otherId));
        }
        // Counts principals other than this participant; if another remains, only this participant
        // row goes and the event survives.
        var hasPrincipal = others.Any(p => p["role"] as string == "_PRIN"
                                           && !Same(p["id"], partId));
        // A non-principal leaving never deletes the event, even when no principal would remain.
        if (part["role"] as string == "_PRIN" && !hasPrincipal)
        {
            foreach (var other in others)
                RecordDeletion.DeleteRecord(b, "event_participant", other["id"]!);
            RecordDeletion.DeleteRecord(b, "event", eventId);
        }
        else
            RecordDeletion.DeleteRecord(b, "event_participant", partId);
    }

    /// <summary>
    /// Takes the person out of a couple: while a partner remains and events or references hang on
    /// the couple, only their side is cleared; otherwise the couple and its events go.
    /// </summary>
    private static void RemoveFromCouple(ChangeBuilder b, Row couple, Guid personId)
    {
        var coupleId = (byte[])couple["id"]!;
        // True when the person is partner1, so partner1_id is the side to clear and partner2 is
        // the one who remains.
        var leaveSecond = couple["partner1_id"] is byte[] p1 && FromBytes(p1) == personId;
        var otherId = leaveSecond
            ? couple["partner2_id"] as byte[]
            : couple["partner1_id"] as byte[];
        b.AddSubject("couple", FromBytes(coupleId));
        var participants = b.FindLive("event_participant", "couple_id", coupleId);
        if (otherId != null)
        {
            b.AddSubject("person", FromBytes(otherId));
            // Clearing one side only when something hangs on the couple keeps those events and
            // references; a couple with nothing attached is simply deleted.
            if (participants.Count > 0 || RecordDeletion.HasReferences(b, "couple", coupleId))
            {
                // What hangs on the couple stays with the remaining partner.
                b.Update("couple", coupleId, leaveSecond ? "partner1_id" : "partner2_id", null);
                return;
            }
        }
        // With no partner left, or nothing attached, the couple's events go through the same
        // last-principal rule as individual participations.
        foreach (var participant in participants)
            RemoveParticipation(b, participant);
        RecordDeletion.DeleteRecord(b, "couple", coupleId);
    }

    /// <summary>
    /// Takes the person out of a sibling group, deleting the group when fewer than two members
    /// remain.
    /// </summary>
    private static void RemoveFromSiblingGroup(ChangeBuilder b, Row member)
    {
        // DeleteIfLive tolerates a member row already removed earlier in this change.
        RecordDeletion.DeleteIfLive(b, "sibling_group_member", member["id"]);
        var groupId = (byte[])member["group_id"]!;
        // Read after this member's removal, so the count excludes the departing person; with one
        // member left (for example three down to two, then one), the group and its last member are
        // deleted.
        var remaining = b.FindLive("sibling_group_member", "group_id", groupId);
        foreach (var other in remaining)
            b.AddSubject("person", FromBytes((byte[])other["person_id"]!));
        if (remaining.Count >= 2)
            return;
        // A group needs at least two members.
        foreach (var other in remaining)
            RecordDeletion.DeleteIfLive(b, "sibling_group_member", other["id"]);
        RecordDeletion.DeleteRecord(b, "sibling_group", groupId);
    }

    /// <summary>Marks the other persons involved as subjects of the change.</summary>
    private static void SubjectOthers(ChangeBuilder b, Guid personId, object? a, object? c)
    {
        foreach (var id in new[] { a, c }.OfType<byte[]>().Select(bytes => FromBytes(bytes)).Where(id => id != personId))
            b.AddSubject("person", id);
    }

    private static List<Row> CouplesOf(ChangeBuilder b, Guid personId)
    {
        // A person recorded as both partners of one couple would appear twice here.
        return b.FindLive("couple", "partner1_id", personId)
            .Concat(b.FindLive("couple", "partner2_id", personId))
            .ToList();
    }

    private static bool Same(object? a, byte[] b) =>
        a is byte[] bytes && bytes.AsSpan().SequenceEqual(b);

    /// <summary>
    /// The live person record, or an error when it is missing, deleted or not a person.
    /// </summary>
    private static Row RequirePerson(ChangeBuilder b, Guid personId)
    {
        var row = b.Get("person", personId);
        if (row == null || row["deleted_at"] != null || row["kind"] as string != "person")
            throw new InvalidOperationException(Texts.Edit.PersonGone);
        return row;
    }

    private static Row RequireEditable(ChangeBuilder b, Guid personId)
    {
        var row = RequirePerson(b, personId);
        // Only the value 1 counts as locked; a null or other value leaves the person editable.
        if (row["locked"] is long l && l == 1)
            throw new InvalidOperationException(Texts.Edit.PersonLocked);
        return row;
    }

    private static void RequireSex(string sex)
    {
        if (!Sexes.All.Contains(sex))
            throw new InvalidOperationException(
                $"There is no sex '{sex}'.");
    }

    /// <summary>
    /// Three states: null for unknown, 1 for living, 0 for not living.
    /// </summary>
    private static long? Living(bool? living) => living == null ? null : living.Value ? 1L : 0L;

    private static string? PreferredName(ChangeBuilder b, Guid personId)
    {
        var name = b.FindLive("person_name", "person_id", personId)
            .OrderBy(n => (long)n["sort_order"]!)
            .FirstOrDefault();
        if (name == null) return null;
        var rendered = NameTruncator.Render(new NameParts(
            name["name_prefix"] as string, name["given"] as string, name["nickname"] as string,
            name["surname_prefix"] as string, name["surname"] as string, name["name_suffix"] as string),
            NameTruncationLevel.Full, NameOrder.SurnameFirst);
        // Falls back to the stored free text when the parts render to an empty string; may still
        // return null.
        return rendered.Length > 0 ? rendered : name["name_text"] as string;
    }
}

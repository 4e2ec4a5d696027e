using System.Data;

using Microsoft.Data.Sqlite;

using Solnolio.Core;
using Solnolio.Core.Dates;
using Solnolio.Core.Localization;
using Solnolio.Core.Maps;
using Solnolio.Core.Places;
using Solnolio.Core.Records;
using Solnolio.Data.Changes;

namespace Solnolio.Data.Records;

/// <summary>
/// Creates, changes, and removes events, and who they involve.
///
/// An event is what happened — a birth, a divorce, a land purchase, an illness.
/// Its place and its date are held on the event itself.
///
/// An event's participants are held in one ordered set with a role on each. The
/// principal comes first: a person, or for a couple event the couple. An
/// individual event has no participant besides its principal.
///
/// <para><b>Every record is someone's.</b> Change, date and remove all say whose
/// record they are working in and refuse unless that person is one of its
/// principals, or a partner of its principal couple — so a guessed or stale
/// identifier belonging to some other person's event changes nothing.</para>
///
/// <para>The principal is set when the event is created;
/// <see cref="MakePrincipal"/> changes it later.</para>
///
/// <para>Deleting an event from a person's record removes only their part while
/// another principal still has it; otherwise the event goes with every part in
/// it.</para>
/// </summary>
public static class EventEditor
{
    /// <summary>
    /// Record an event, who it belongs to, and of whom it is told.
    ///
    /// <para><paramref name="personId"/> is whose record it goes in. A couple
    /// event needs the couple, or a partner to make it with, and is refused
    /// without one; any other event refuses both. Every other participant needs
    /// a role the type allows. A type that calls for a descriptor is refused
    /// without one.</para></summary>
    public static Guid Add(
        ChangeBuilder b,
        Guid personId,
        EventInput input,
        Gazetteer? places = null)
    {
        RequirePerson(b, personId);
        var type = RequireType(b, input.Type);

        Guid? coupleId = null;
        if (type.IsCouple)
        {
            if (input.CoupleId is Guid existingId)
            {
                RequireCoupleOf(b, existingId, personId);
                coupleId = existingId;
            }
            else
            {
                // The partner is found in this order: an existing partner id, then a new person
                // created from the input. If neither is given, the event is refused with a message
                // naming the event type.
                var partnerId = input.PartnerId
                    ?? (input.NewPartner is { } person ? (Guid?)PersonEditor.Add(b, person, places) : null)
                    ?? throw new InvalidOperationException(Texts.Events.ChooseWhose(Word(type)));
                // A couple is found or made between the two people. A marriage event makes the
                // relationship "married"; any other couple type leaves it "unknown".
                coupleId = CoupleWith(b, personId, partnerId, type);
            }
        }
        else if (input.CoupleId is not null || input.PartnerId is not null || input.NewPartner is not null)
        {
            throw new InvalidOperationException(Texts.Events.NotFamilyEvent(BuiltInNames.EventType(type.Code, type.Name)));
        }

        RequireDescriptor(type, input);

        // With no date given, the empty date columns are stored, so every date column is always
        // written.
        var date = input.Date ?? DateColumns.Empty;
        var placeId = PlaceOf(b, input, places);
        var id = b.Insert("event", new Dictionary<string, object?>
        {
            ["event_type"] = type.Code,
            ["occurred"] = input.Occurred,
            ["value"] = Clean(input.Value),
            ["descriptor"] = Clean(input.Descriptor),
            ["description"] = Clean(input.Description),
            ["date_value"] = date.Value,
            ["date_phrase"] = date.Phrase,
            ["date_kind"] = date.Kind,
            ["date_precision"] = date.Precision,
            ["date_sort"] = date.Sort,
            ["date_min"] = date.Min,
            ["date_max"] = date.Max,
            ["place_recorded"] = input.SetPlace ? Clean(input.Place) : null,
            ["place_id"] = placeId,
            ["place_detail"] = Clean(input.PlaceDetail),
            ["cause"] = Clean(input.Cause)
        });
        // Coordinates are set only when a place record was resolved. A place held only as recorded
        // text gets none.
        SetPlaceCoordinates(b, placeId, input);

        // For a couple event, the principal is the couple, so person, age and household position
        // are left null. Otherwise the principal is the person, with age and position.
        var principal = b.Insert("event_participant", new Dictionary<string, object?>
        {
            ["event_id"] = id,
            ["person_id"] = type.IsCouple ? null : personId,
            ["couple_id"] = coupleId,
            ["role"] = "_PRIN",
            ["age"] = type.IsCouple ? null : Clean(input.Age),
            ["household_position"] = type.IsCouple ? null : Clean(input.Position)
        });

        if (input.Others?.Count > 0)
        {
            SetOthers(b, type, id, principal, Excluded(b, personId, coupleId), input.Others, places);
        }

        if (input.Citations is { } citations)
        {
            CitationEditor.Sync(b, "event", id, citations);
        }

        if (input.Media is { } media)
        {
            MediaEditor.SyncLinks(b, new MediaLinkTarget("event", id), media);
        }

        // Subjects are read back from the live rows, so participants added by SetOthers are
        // included as well as the principal.
        AddSubjects(b, b.FindLive("event_participant", "event_id", id));
        return id;
    }

    /// <summary>
    /// Replace an event's own fields and its cast. Each
    /// <c>Set…</c> flag separates "leave it" from "clear it", so a form that does
    /// not show a field cannot wipe what it does not know about.
    /// A participant's own edits — their age, their household position — only
    /// ever reach the part of the person whose record is being worked in.</summary>
    public static void Update(
        ChangeBuilder b,
        Guid personId,
        Guid eventId,
        EventInput input,
        Gazetteer? places = null)
    {
        var participants = RequireEvent(b, eventId);
        var own = OwnPart(b, participants, personId)
            ?? throw NotOwn();

        // An event counts as a family event by whether its own principal row names a couple, not
        // by its type. The type check that follows keeps that fixed across an update.
        var wasCouple = own["couple_id"] is not null;
        var type = RequireType(b, input.Type);
        if (type.IsCouple != wasCouple)
        {
            throw new InvalidOperationException(wasCouple
                ? Texts.Events.FamilyStaysFamily
                : Texts.Events.PersonalStaysPersonal);
        }

        // A couple id given on update may only name the couple the event already has. Any other
        // couple, or a couple on a personal event, is refused rather than moving the event.
        if (input.CoupleId is Guid coupleId
            && (!wasCouple || Ids.FromBytes((byte[])own["couple_id"]!) != coupleId))
        {
            throw new InvalidOperationException(Texts.Events.CannotMoveToCouple);
        }

        RequireDescriptor(type, input);

        b.Update("event", eventId, new Dictionary<string, object?>
        {
            ["event_type"] = type.Code,
            ["occurred"] = input.Occurred,
            ["value"] = Clean(input.Value),
            ["descriptor"] = Clean(input.Descriptor),
            ["description"] = Clean(input.Description),
            ["place_detail"] = Clean(input.PlaceDetail),
            ["cause"] = Clean(input.Cause)
        });

        if (input.Date is { } date)
        {
            b.SetDate("event", eventId, date, "date");
        }

        if (input.SetPlace)
        {
            b.Update("event", eventId, "place_recorded", Clean(input.Place));
            b.Update("event", eventId, "place_id", PlaceOf(b, input, places));
        }
        // The place id is read back after the optional place change, so coordinates reach
        // whichever place the event now has, even when the place itself was left unchanged.
        SetPlaceCoordinates(b,
            b.Get("event", eventId)?["place_id"] is byte[] present ? Ids.FromBytes(present) : null,
            input);

        // Age and position belong to a person's principal row. A couple's row has neither, so they
        // are not written for a couple event.
        if (!wasCouple)
        {
            b.Update("event_participant", own["id"], "age", Clean(input.Age));
            b.Update("event_participant", own["id"], "household_position", Clean(input.Position));
        }

        // A null Others leaves the cast as it is. An empty list removes every other participant.
        if (input.Others is { } others)
        {
            SetOthers(b, type, eventId,
                Ids.FromBytes((byte[])own["id"]!),
                Excluded(b, personId, wasCouple ? Ids.FromBytes((byte[])own["couple_id"]!) : null),
                others, places);
        }

        if (input.Citations is { } citations)
        {
            CitationEditor.Sync(b, "event", eventId, citations);
        }

        if (input.Media is { } media)
        {
            MediaEditor.SyncLinks(b, new MediaLinkTarget("event", eventId), media);
        }

        // Subjects are taken from the rows as they were before the edit and as they are after it,
        // so people who were dropped from the cast and people who were added are both marked.
        AddSubjects(b, participants.Concat(b.FindLive("event_participant", "event_id", eventId)));
    }

    /// <summary>
    /// Change when an event happened.
    /// <para>Whoever's record the event is in may correct its date.</para></summary>
    public static void SetDate(ChangeBuilder b, Guid personId, Guid eventId, DateColumns date)
    {
        var participants = RequireEvent(b, eventId);
        _ = OwnPart(b, participants, personId) ?? throw NotOwn();
        b.SetDate("event", eventId, date, "date");
        AddSubjects(b, participants);
    }

    /// <summary>
    /// Remove an event from a person's record.
    /// <para>While another principal still has the event, only this person's own
    /// part goes and the event stays among theirs. Otherwise the event goes, with
    /// every part in it.</para></summary>
    public static void Delete(ChangeBuilder b, Guid personId, Guid eventId)
    {
        var participants = RequireEvent(b, eventId);
        var own = OwnPart(b, participants, personId)
            ?? throw NotOwn();
        // Subjects are gathered before anything is deleted, because afterwards the removed rows no
        // longer turn up among the live participants.
        AddSubjects(b, participants);

        var ownId = (byte[])own["id"]!;
        // Another live principal row keeps the event, so only this person's own row goes. Row ids
        // are compared as bytes because the rows hold them as raw byte arrays.
        if (participants.Any(p => IsPrincipal(p)
            && !((byte[])p["id"]!).AsSpan().SequenceEqual(ownId)))
        {
            // Someone else keeps this event. This person's part goes; the event
            // and the others' parts in it stay.
            b.Delete("event_participant", ownId);
            return;
        }

        // This is the last principal, so every live participant row is deleted before the event
        // itself. Participant rows are never left pointing at a deleted event.
        foreach (var p in participants)
        {
            b.Delete("event_participant", p["id"]);
        }
        b.Delete("event", eventId);
    }

    /// <summary>Make a participant the principal of their event.
    ///
    /// <para>Where the same person already stands in the event as a principal, the
    /// participant's part is merged into that one. A household position given
    /// fills the principal's own only where it is blank.</para></summary>
    public static void MakePrincipal(ChangeBuilder b, Guid participantId, string? position)
    {
        var part = b.Get("event_participant", participantId);
        // Only a live row for a person can be promoted. A couple's row has no person id and is
        // refused here.
        if (part is null || part["deleted_at"] is not null || part["person_id"] is not byte[] person)
        {
            throw new InvalidOperationException(Texts.Events.ParticipantGone);
        }

        var participants = RequireEvent(b, Ids.FromBytes((byte[])part["event_id"]!));

        // This looks for the same person already standing as principal in this event, in a row
        // other than the one being promoted.
        var existing = participants.FirstOrDefault(p =>
            IsPrincipal(p)
            && Ids.FromBytes((byte[])p["id"]!) != participantId
            && p["person_id"] is byte[] other
            && other.AsSpan().SequenceEqual(person));

        if (existing is null)
        {
            // None of this event's principals is them. Their own part is simply
            // made the principal: there is nobody here to merge it with.
            b.Update("event_participant", participantId, "role", "_PRIN");
            existing = part;
        }
        else
        {
            // They already stand in this event as principal, so whatever points
            // at this part moves to that one, and this part goes.
            RecordReferences.Move(b, "event_participant", Ids.ToBytes(participantId), (byte[])existing["id"]!);
            RecordDeletion.DeleteRecord(b, "event_participant", participantId);
        }

        // The position only fills a blank. An existing position on the principal is never
        // overwritten.
        if (existing["household_position"] is null)
        {
            var clean = Clean(position);
            if (clean is not null)
            {
                b.Update("event_participant", existing["id"], "household_position", clean);
            }
        }

        AddSubjects(b, participants);
    }

    // -- reading back -----------------------------------------------------

    /// <summary>
    /// Everyone (or the single couple) an event involves, in the order they were
    /// written, each with the role they played. A participant whose person has
    /// been removed is left out.
    /// </summary>
    public static IReadOnlyList<EventParticipantRecord> ReadParticipants(
        SqliteConnection connection, Guid eventId)
    {
        using var command = connection.CreateCommand();
        // The left join keeps couple rows, which have no person. Rows whose person is removed or
        // is not of kind 'person' are dropped. Created time and then id make the order stable when
        // sort_order values tie.
        command.CommandText = """
            SELECT ep.id, ep.person_id, ep.couple_id, ep.role, ep.household_position
            FROM event_participant ep
            LEFT JOIN person p ON p.id = ep.person_id
            WHERE ep.event_id = $event AND ep.deleted_at IS NULL
              AND (ep.person_id IS NULL OR (p.deleted_at IS NULL AND p.kind = 'person'))
            ORDER BY ep.sort_order, ep.created_at, ep.id;
            """;
        command.Parameters.AddWithValue("$event", Ids.ToBytes(eventId));

        using var reader = command.ExecuteReader();
        var results = new List<EventParticipantRecord>();
        while (reader.Read())
        {
            results.Add(new EventParticipantRecord(
                Ids.FromBytes((byte[])reader.GetValue(0)),
                reader.IsDBNull(1) ? null : Ids.FromBytes((byte[])reader.GetValue(1)),
                reader.IsDBNull(2) ? null : Ids.FromBytes((byte[])reader.GetValue(2)),
                reader.GetString(3),
                reader.IsDBNull(4) ? null : reader.GetString(4)));
        }

        return results;
    }

    /// <summary>The roles a participant may be given.</summary>
    public static IReadOnlyList<RoleTypeRecord> ReadRoles(SqliteConnection connection)
    {
        using var command = connection.CreateCommand();
        command.CommandText = """
            SELECT code, name, is_builtin, sort_order FROM role_type ORDER BY sort_order, name, code;
            """;

        using var reader = command.ExecuteReader();
        var results = new List<RoleTypeRecord>();
        while (reader.Read())
        {
            results.Add(new RoleTypeRecord(
                reader.GetString(0),
                BuiltInNames.Role(reader.GetString(0), reader.GetString(1)),
                reader.GetInt64(2) == 1,
                reader.GetInt32(3)));
        }

        return results;
    }

    // -- event types ------------------------------------------------------

    /// <summary>Every event type there is to choose from, each with its display
    /// name.</summary>
    public static IReadOnlyList<EventTypeRecord> ReadTypes(SqliteConnection connection)
    {
        using var command = connection.CreateCommand();
        command.CommandText = """
            SELECT code, name, kind, category, participation_mode, is_builtin, sort_order
            FROM event_type
            ORDER BY sort_order, name, code;
            """;

        using var reader = command.ExecuteReader();
        var results = new List<EventTypeRecord>();
        while (reader.Read())
        {
            results.Add(new EventTypeRecord(
                reader.GetString(0),
                BuiltInNames.EventType(reader.GetString(0), reader.GetString(1)),
                reader.GetString(2) == "attribute",
                reader.GetString(3),
                reader.GetString(4),
                reader.GetInt64(5) == 1,
                reader.GetInt32(6)));
        }

        return results;
    }

    /// <summary>How many live events use each event type.</summary>
    public static IReadOnlyDictionary<string, int> ReadTypeUses(SqliteConnection connection)
    {
        using var command = connection.CreateCommand();
        command.CommandText = """
            SELECT event_type, count(*) FROM event NOT INDEXED WHERE deleted_at IS NULL GROUP BY event_type;
            """;

        using var reader = command.ExecuteReader();
        var results = new Dictionary<string, int>(StringComparer.Ordinal);
        while (reader.Read())
        {
            // A type with no live events has no key here, and callers should read a missing key as
            // zero.
            results[reader.GetString(0)] = reader.GetInt32(1);
        }

        return results;
    }

    private static void RequirePerson(ChangeBuilder b, Guid personId, string? message = null)
    {
        var existing = b.Get("person", personId);
        if (existing is null || existing["deleted_at"] is not null
            || existing["kind"] as string != "person")
        {
            throw new InvalidOperationException(message ?? Texts.Edit.PersonGone);
        }
    }

    /// <summary>The event type's display name in lower case, for messages.</summary>
    private static string Word(EventTypeRecord type) =>
        BuiltInNames.EventType(type.Code, type.Name).ToLowerInvariant();

    /// <summary>Reads an event type from its table; a code that is not there is
    /// refused.</summary>
    private static EventTypeRecord RequireType(ChangeBuilder b, string code)
    {
        // A blank code is refused without a lookup, and the message quotes the code just as it was
        // given.
        var row = string.IsNullOrWhiteSpace(code) ? null : b.Get("event_type", code);
        if (row is null)
        {
            throw new InvalidOperationException($"There is no event type '{code}'.");
        }

        var name = (string)row["name"]!;
        var attribute = row["kind"] as string == "attribute";
        return new EventTypeRecord(
            code,
            name,
            attribute,
            (string)row["category"]!,
            (string)row["participation_mode"]!,
            row["is_builtin"] is long n && n == 1,
            Convert.ToInt32(row["sort_order"], System.Globalization.CultureInfo.InvariantCulture));
    }

    private static void RequireCoupleOf(ChangeBuilder b, Guid coupleId, Guid personId)
    {
        var couple = b.Get("couple", coupleId);
        if (couple is null || couple["deleted_at"] is not null || !IsPartner(couple, personId))
        {
            throw new InvalidOperationException(Texts.Events.NotPartnerInCouple);
        }
    }

    private static Guid CoupleWith(ChangeBuilder b, Guid personId, Guid partnerId,
        EventTypeRecord type)
    {
        if (partnerId == personId)
        {
            throw new InvalidOperationException(Texts.Relations.OwnPartner);
        }

        RequirePerson(b, partnerId, Texts.Events.PartnerGone);

        return RelationshipEditor.Couple(
            b, personId, partnerId, type.Code == "MARR" ? "married" : "unknown");
    }

    /// <summary>Who an event already includes, and so may not be listed a second time
    /// in it: the principal, whether on their own behalf or as a partner of the
    /// couple the event names.</summary>
    private static HashSet<Guid> Excluded(ChangeBuilder b, Guid personId, Guid? coupleId)
    {
        // The person whose record this is, is always excluded, even for a couple event. The
        // couple's partners are added when the couple record can be read.
        var excluded = new HashSet<Guid> { personId };
        if (coupleId is Guid cid)
        {
            var couple = b.Get("couple", cid);
            if (couple is not null)
            {
                foreach (var id in new[] { couple["partner1_id"], couple["partner2_id"] }.OfType<byte[]>())
                {
                    excluded.Add(Ids.FromBytes(id));
                }
            }
        }

        return excluded;
    }

    /// <summary>The rest of an event's participants — everyone but the principal,
    /// who is always put first. For an individual event there are none to give.</summary>
    private static void SetOthers(
        ChangeBuilder b,
        EventTypeRecord type,
        Guid eventId,
        Guid ownId,
        HashSet<Guid> excluded,
        IReadOnlyList<EventParticipantInput> others,
        Gazetteer? places)
    {
        if (type.IsIndividual && others.Count > 0)
        {
            throw new InvalidOperationException(Texts.Events.OnlyOneTakesPart(Word(type)));
        }

        // A new person given with a participant is added first.
        others = others
            .Select(o => o.NewPerson is { } person
                ? o with { PersonId = PersonEditor.Add(b, person, places), NewPerson = null }
                : o)
            .ToList();

        // Duplicates are keyed on person and role together. The same person may appear twice in
        // different roles, but not twice in the same role.
        var seen = new HashSet<(Guid Person, string Role)>();
        foreach (var other in others)
        {
            if (b.Get("role_type", other.Role) is null)
            {
                throw new InvalidOperationException($"There is no role '{other.Role}'.");
            }

            // Only a group type may have more than one principal.
            if (other.Role == "_PRIN" && !type.IsGroup)
            {
                throw new InvalidOperationException(Texts.Events.OnlyOnePrincipal(Word(type)));
            }

            if (!GroupRoles.Allows(type, other.Role))
            {
                throw new InvalidOperationException(Texts.Events.NoRelationshipRoles(Word(type)));
            }

            // The principal, or either partner of the principal couple, may not be listed again as
            // another participant.
            if (excluded.Contains(other.PersonId))
            {
                throw new InvalidOperationException(Texts.Events.ListedTwice);
            }

            RequirePerson(b, other.PersonId, Texts.Events.ParticipantGone);

            if (!seen.Add((other.PersonId, other.Role)))
            {
                throw new InvalidOperationException(Texts.Events.ListedTwiceSameRole);
            }
        }

        var own = Ids.ToBytes(ownId);
        // Existing rows that may be reused: live rows with a person, other than the principal's
        // own row and other than anyone excluded. Rows whose person has been removed are left out,
        // so they are never matched and never deleted here.
        var remaining = b.FindLive("event_participant", "event_id", eventId)
            .Where(p =>
            {
                if (p["person_id"] is not byte[] personId)
                {
                    return false;
                }
                return !((byte[])p["id"]!).AsSpan().SequenceEqual(own)
                    && !excluded.Contains(Ids.FromBytes(personId))
                    && IsShown(b, personId);
            })
            .ToList();

        // Order is the entry's place in the full list counting from 1, taken before any matching,
        // so a new row keeps its place among the reused ones. For others [A, B, C] where only B is
        // new, B is inserted with sort_order 2.
        var remainingPositions = others
            .Select((other, index) => (Item: other, Order: index + 1))
            .ToList();

        // A person already listed in the same role keeps their row rather than
        // being recorded a second time.
        foreach (var item in remainingPositions.ToList())
        {
            var match = remaining.FirstOrDefault(
                p => PersonOf(p) == item.Item.PersonId && p["role"] as string == item.Item.Role);
            if (match is not null)
            {
                b.Update("event_participant", match["id"], "household_position",
                    Clean(item.Item.Position));
                remaining.Remove(match);
                remainingPositions.Remove(item);
            }
        }

        // A person listed in another role keeps their row and takes the new role.
        foreach (var item in remainingPositions.ToList())
        {
            var match = remaining.FirstOrDefault(p => PersonOf(p) == item.Item.PersonId);
            if (match is not null)
            {
                b.Update("event_participant", match["id"], "role", item.Item.Role);
                b.Update("event_participant", match["id"], "household_position",
                    Clean(item.Item.Position));
                remaining.Remove(match);
                remainingPositions.Remove(item);
            }
        }

        // Whoever is left over is removed; whoever is new is added in the order
        // given.
        foreach (var leftover in remaining)
        {
            b.Delete("event_participant", leftover["id"]);
        }

        foreach (var (other, order) in remainingPositions)
        {
            b.Insert("event_participant", new Dictionary<string, object?>
            {
                ["event_id"] = eventId,
                ["person_id"] = other.PersonId,
                ["role"] = other.Role,
                ["age"] = Clean(other.Age),
                ["household_position"] = Clean(other.Position),
                ["sort_order"] = order
            });
        }
    }

    private static Guid PersonOf(IReadOnlyDictionary<string, object?> participant) =>
        Ids.FromBytes((byte[])participant["person_id"]!);

    /// <summary>Whether the person is a live, not removed, person record.</summary>
    private static bool IsShown(ChangeBuilder b, byte[] personId)
    {
        var person = b.Get("person", personId);
        return person is { } current
            && current["deleted_at"] is null
            && current["kind"] as string == "person";
    }

    /// <summary>A type that needs a descriptor must be given one.</summary>
    private static void RequireDescriptor(EventTypeRecord type, EventInput input)
    {
        if (type.NeedsDescriptor && Clean(input.Descriptor) is null)
        {
            throw new InvalidOperationException(Texts.Events.SayWhatKind(Word(type)));
        }
    }

    /// <summary>If the event is gone, whoever touched it gets "gone", not somebody
    /// else's "not yours". Returns the event's live participants.</summary>
    private static IReadOnlyList<IReadOnlyDictionary<string, object?>> RequireEvent(ChangeBuilder b, Guid eventId)
    {
        var e = b.Get("event", eventId);
        if (e is null || e["deleted_at"] is not null)
        {
            throw new InvalidOperationException(Texts.Events.EventGone);
        }

        return b.FindLive("event_participant", "event_id", eventId);
    }

    /// <summary>The part of an event belonging to the one person whose record is
    /// being worked in: their own principal part, or — for a family event — the
    /// principal part of a live couple they are a partner in. Where there is
    /// neither, there is no part at all.</summary>
    private static IReadOnlyDictionary<string, object?>? OwnPart(
        ChangeBuilder b, IReadOnlyList<IReadOnlyDictionary<string, object?>> participants, Guid personId)
    {
        var principals = participants.Where(IsPrincipal).ToList();
        // A person's own principal row is preferred. A live couple they are a partner in is tried
        // only after that, so a removed couple grants no access.
        return principals.FirstOrDefault(p =>
                   p["person_id"] is byte[] person && Ids.FromBytes(person) == personId)
               ?? principals.FirstOrDefault(p =>
                   p["couple_id"] is byte[] coupleId
                   && b.Get("couple", coupleId) is { } couple
                   && couple["deleted_at"] is null
                   && IsPartner(couple, personId));
    }

    private static InvalidOperationException NotOwn() =>
        new(Texts.Events.NotOwnEvent);

    private static bool IsPrincipal(IReadOnlyDictionary<string, object?> participant) =>
        participant["role"] as string == "_PRIN";

    /// <summary>Whether <paramref name="personId"/> is one of the couple's two
    /// people.</summary>
    private static bool IsPartner(IReadOnlyDictionary<string, object?> couple, Guid personId) =>
        (couple["partner1_id"] is byte[] a && Ids.FromBytes(a) == personId)
        || (couple["partner2_id"] is byte[] b && Ids.FromBytes(b) == personId);

    /// <summary>Every person an event includes, individually or by reason of a
    /// couple, and every couple it names, is marked as a subject of the change.</summary>
    private static void AddSubjects(ChangeBuilder b, IEnumerable<IReadOnlyDictionary<string, object?>> participants)
    {
        foreach (var p in participants)
        {
            if (p["person_id"] is byte[] person)
            {
                b.AddSubject("person", Ids.FromBytes(person));
            }

            if (p["couple_id"] is byte[] couple)
            {
                b.AddSubject("couple", Ids.FromBytes(couple));
                if (b.Get("couple", couple) is { } record)
                {
                    foreach (var partner in new[] { record["partner1_id"], record["partner2_id"] }.OfType<byte[]>())
                    {
                        b.AddSubject("person", Ids.FromBytes(partner));
                    }
                }
            }
        }
    }

    /// <summary>The event's place record, resolved from an explicit place reading
    /// when one is given along with a gazetteer.</summary>
    private static Guid? PlaceOf(ChangeBuilder b, EventInput input, Gazetteer? places)
    {
        // A place is resolved only when it is being set, its text is not blank, and both a reading
        // and a gazetteer are given. Otherwise the event keeps no place id.
        if (!input.SetPlace || Clean(input.Place) is null || input.PlaceReading is not { } reading || places is null)
        {
            return null;
        }

        return PlaceEditor.Resolve(b, reading, places);
    }

    private static void SetPlaceCoordinates(ChangeBuilder b, Guid? placeId, EventInput input)
    {
        if (placeId is not Guid id || input.PlaceCoordinates is not GeoPoint point)
        {
            return;
        }

        PlaceEditor.SetCoordinates(b, id, point);
    }

    /// <summary>
    /// Whitespace-only text is stored as null rather than as an empty string. Any other text is
    /// trimmed.
    /// </summary>
    private static string? Clean(string? text) => string.IsNullOrWhiteSpace(text) ? null : text.Trim();
}

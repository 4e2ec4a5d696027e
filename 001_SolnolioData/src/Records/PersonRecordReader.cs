/*
 * Builds everything a person card shows for one person id from a SQLite database: the person row,
 * names, events taken part in directly or through a couple, the other people on those events,
 * places with their parent chains, citations with their sources, notes, tags, research tasks and
 * citation counts on child links. Read opens one deferred transaction and passes the same
 * connection and transaction to each private reader, so all queries see one state of the database.
 * It then joins the readers' dictionaries by event, participant, place, name and citation id.
 * Lookups over lists of ids go through TreeDetailsReader.Batches with an IN ({0}) placeholder, and
 * rows with a deleted_at value are filtered out query by query.
 */
using Solnolio.Core;
using Solnolio.Core.Names;
using Solnolio.Core.Places;
using Solnolio.Core.Places.Packs;
using Solnolio.Core.Records;
using Solnolio.Data.Tree;
using Microsoft.Data.Sqlite;

namespace Solnolio.Data.Records;

/// <summary>Reads everything the person card shows in one read connection, all queries in one transaction so the picture is a single instant.</summary>
public static class PersonRecordReader
{
    /// <summary>
    /// Returns null as soon as the person row is not found, before any other query runs. Otherwise
    /// the order of reads matters: couples come before participations because couple ids pull in
    /// couple events, and participations come before principals, others, places and citations,
    /// whose id lists are all taken from the participation rows.
    /// </summary>
    public static PersonRecord? Read(SqliteConnection connection, Guid personId, CancellationToken cancellationToken = default)
    {
        // A deferred SQLite transaction takes its read snapshot at the first statement, so every
        // later query sees that same state. If an exception leaves the using block before Commit,
        // disposal rolls the transaction back, which changes nothing since only reads are made.
        using var transaction = connection.BeginTransaction(deferred: true);
        var person = ReadPerson(connection, transaction, personId);
        if (person is null)
        {
            return null;
        }
        // Cancellation is checked here and inside the batched readers; ReadPerson, ReadNames,
        // ReadCouples and ReadNotes run without checking it.
        cancellationToken.ThrowIfCancellationRequested();
        var nameRows = ReadNames(connection, transaction, personId);
        var couples = ReadCouples(connection, transaction, personId);
        // Passing the couple ids adds events where only the couple takes part, such as a marriage,
        // to the person's own participations.
        var rows = ReadParticipations(connection, transaction, personId, couples.Keys.ToList(), cancellationToken);
        // Principals are fetched only for events where this person is not a principal, for example
        // the baptized child on a baptism the person witnessed. On the person's own principal
        // events, GetValueOrDefault finds no entry and the principal list ends up empty.
        var principals = ReadPrincipals(connection, transaction, rows.Where(p => p.Role != "_PRIN").Select(p => p.EventId).ToList(), cancellationToken);
        // Others are fetched only for events where this person is a principal; they become the
        // attending list, with the person and partner removed.
        var others = ReadOthers(connection, transaction, rows.Where(p => p.Role == "_PRIN").Select(p => p.EventId).Distinct().ToList(), cancellationToken);
        // One name lookup covers every person id the card links to: principals, named partners and
        // other participants. Couples with no named partner are dropped here.
        var people = TreeDetailsReader.ReadNames(
            connection,
            transaction,
            principals.Values.SelectMany(p => p).Concat(couples.Values.Where(p => p is not null).Select(p => p!.Value)).Concat(others.Values.SelectMany(p => p)).Distinct().ToList(),
            cancellationToken);
        var places = ReadPlaces(
            connection,
            transaction,
            rows.Where(p => p.PlaceId is not null).Select(p => p.PlaceId!.Value).Distinct().ToList(),
            cancellationToken);
        // Countries are found for places that have one; for other rows the country falls back to
        // parsing the recorded place text with the default country.
        var countries = PlaceCountries.Of(
            connection,
            transaction,
            rows.Where(p => p.PlaceId is not null).Select(p => p.PlaceId!.Value).ToList(),
            cancellationToken);
        var defaultCountry = PlaceCountries.DefaultCountry(connection, transaction);
        var livingRule = LivingRules.Read(connection, transaction);
        var placeLines = PlaceCountries.Lines(
            connection,
            transaction,
            rows.Where(p => p.PlaceId is not null).Select(p => p.PlaceId!.Value).ToList(),
            cancellationToken);
        // Citations come in at three levels: on the event, on this participant row and on each
        // name. The event and participant sets are merged per event by Union, so a citation
        // attached at both levels is counted once.
        var eventCitations = CitationsPer(connection, transaction, "event", rows.Select(p => p.EventId).ToList(), cancellationToken);
        var participantCitations = CitationsPer(connection, transaction, "event_participant", rows.Select(p => p.ParticipantId).ToList(), cancellationToken);
        var nameCitations = CitationsPer(connection, transaction, "person_name", nameRows.Select(n => n.Id).ToList(), cancellationToken);
        var events = rows.Select(p =>
        {
            // A place id whose place was deleted or not found yields a null place;
            // PlaceDisplay.Show still receives the id and the recorded text.
            var place = p.PlaceId is { } pid ? places.GetValueOrDefault(pid) : null;
            var display = PlaceDisplay.Show(place, p.PlaceId, p.PlaceRecorded, p.DateMin, p.DateMax, null, null);
            // The partner is set only on couple participations, and only when ReadCouples kept a
            // live named partner for that couple.
            var partnerId = p.CoupleId is { } coupleId ? couples.GetValueOrDefault(coupleId) : null;
            // Attending is built only on principal rows and leaves out this person and the
            // partner. An empty result becomes null when the record is built, so the card gets
            // either people or nothing.
            var attending = p.Role == "_PRIN" && others.GetValueOrDefault(p.EventId) is { } ids
                ? ids.Where(id => id != personId && id != partnerId).Distinct().Select(id => new RecordPerson(id, Name(people, id))).ToList()
                : null;
            // The citation count is the size of the union of event and participant citations.
            // Example: event citations {A, B} and participant citations {B, C} give 3.
            return new PersonEventRecord(
                p.EventId,
                p.Type,
                p.TypeName,
                p.TypeOrder,
                p.IsAttribute,
                p.Occurred,
                p.Value,
                p.Descriptor,
                p.Description,
                p.DateValue,
                p.DatePhrase,
                p.DateSort,
                PlaceDisplay.Style.Linked(display.Linked, p.PlaceRecorded),
                p.PlaceRecorded,
                p.PlaceDetail,
                p.Role,
                p.RoleName,
                p.RolePhrase,
                p.Age,
                p.IsPreferred,
                p.CoupleId,
                partnerId is { } partner ? new RecordPerson(partner, Name(people, partner)) : null,
                principals.GetValueOrDefault(p.EventId)?.Where(id => id != personId).Select(id => new RecordPerson(id, Name(people, id))).ToList() ?? [],
                p.Cause,
                p.Confidence,
                Union(eventCitations.GetValueOrDefault(p.EventId), participantCitations.GetValueOrDefault(p.ParticipantId)).Count,
                place?.Latitude,
                place?.Longitude,
                attending is { Count: > 0 } ? attending : null,
                display.Second,
                display.Note,
                display.Union,
                p.PlaceId is { } placeId && countries.GetValueOrDefault(placeId) is { } country
                    ? country
                    : PlaceCountries.OfText(p.PlaceRecorded, p.DateMin, p.DateMax, defaultCountry),
                p.PlaceId is { } key ? placeLines.GetValueOrDefault(key) : null,
                p.Position);
        }).ToList();
        // Fills in the empty lists ReadPerson left. Participant citations are reported as event
        // facts. rows.First finds the row that owns each participant id, and it always finds one,
        // because CitationsPer only returns keys from the ids it was given, and those came from
        // rows.
        var record = person with
        {
            Names = nameRows.Select(n => n with { Citations = nameCitations.GetValueOrDefault(n.Id)?.Count ?? 0 }).ToList(),
            Events = PersonEventRecord.InLifeOrder(events),
            Sources = ReadSources(
            connection,
            transaction,
            personId,
            nameRows.Select(n => n.Id).ToList(),
            couples.Keys.ToList(),
            [.. eventCitations.Select(c => (new CitedPersonFact("event", c.Key), c.Value)),
             .. participantCitations.Select(c => (new CitedPersonFact("event", rows.First(r => r.ParticipantId == c.Key).EventId), c.Value)),
             .. nameCitations.Select(c => (new CitedPersonFact("person_name", c.Key), c.Value))],
            cancellationToken),
            Notes = ReadNotes(connection, transaction, "person", personId),
            Tags = ReadTags(connection, transaction, personId),
            Tasks = ReadTasks(connection, transaction, personId),
            ChildLinkCitations = ReadChildLinkCitations(connection, transaction, personId, cancellationToken),
            LivingRule = livingRule,
        };
        // Committing ends the read transaction; nothing was written.
        transaction.Commit();
        return record;
    }

    /// <summary>How many live citations back each of this person's links to a child, keyed by the child; links without any are left out.</summary>
    private static Dictionary<Guid, int> ReadChildLinkCitations(SqliteConnection connection, SqliteTransaction transaction, Guid personId, CancellationToken cancellationToken)
    {
        // Maps each live parent_child row id to the child it links, because citations are stored
        // against the link row, not the child.
        var children = new Dictionary<Guid, Guid>();
        using (var command = Command(connection, transaction, "SELECT id, child_id FROM parent_child WHERE parent_id = $id AND deleted_at IS NULL;", personId))
        using (var reader = command.ExecuteReader())
        {
            while (reader.Read())
            {
                children[Id(reader, 0)] = Id(reader, 1);
            }
        }
        // Rekeys the counts from link row to child. Example: link L1 to child C cited by X and Y
        // gives C → 2.
        return CitationsPer(connection, transaction, "parent_child", children.Keys.ToList(), cancellationToken)
            .Where(c => c.Value.Count > 0)
            .ToDictionary(c => children[c.Key], c => c.Value.Count);
    }

    /// <summary>The person row itself with every list still empty; null when the person is missing, deleted or not a person.</summary>
    private static PersonRecord? ReadPerson(SqliteConnection connection, SqliteTransaction transaction, Guid personId)
    {
        // The kind = 'person' filter makes rows of other kinds in the person table read as not
        // found.
        using var command = Command(
            connection,
            transaction,
            """
            SELECT sex, living, privacy, locked FROM person
            WHERE id = $id AND kind = 'person' AND deleted_at IS NULL;
            """,
            personId);
        using var reader = command.ExecuteReader();
        if (!reader.Read())
        {
            return null;
        }
        // Living is three-valued: NULL gives null, 1 gives true and any other number gives false.
        // Locked is true only for 1. The six empty lists are filled later by Read.
        return new PersonRecord(
            personId,
            reader.GetString(0),
            reader.IsDBNull(1) ? null : reader.GetInt64(1) == 1,
            reader.GetString(2),
            reader.GetInt64(3) == 1,
            [],
            [],
            [],
            [],
            [],
            []);
    }

    /// <summary>Preferred name first — sort order, with the creation time deciding exact ties (the name editor never leaves one).</summary>
    private static List<PersonNameRecord> ReadNames(SqliteConnection connection, SqliteTransaction transaction, Guid personId)
    {
        // Ordering by sort_order, then created_at, then id makes the order fully determined, so
        // the first name is the same on every read.
        using var command = Command(
            connection,
            transaction,
            """
            SELECT id, name_type, name_type_phrase, name_form, sort_order,
                   name_prefix, given, nickname, surname_prefix, surname, name_suffix,
                   name_text, date_value, date_phrase, language
            FROM person_name
            WHERE person_id = $id AND deleted_at IS NULL
            -- The first is the preferred name; ties (never left by the name editor) go to the earliest created, as on cards.
            ORDER BY sort_order, created_at, id;
            """,
            personId);
        using var reader = command.ExecuteReader();
        var rows = new List<PersonNameRecord>();
        while (reader.Read())
        {
            var displayed = Text(reader, 11);
            var parts = new NameParts(
                Text(reader, 5), Text(reader, 6), Text(reader, 7), Text(reader, 8), Text(reader, 9), Text(reader, 10));
            // When neither given name nor surname was stored but a display text was, the slashes
            // are removed and the text is parsed. Example: "Ann /Lee/" is parsed as "Ann Lee".
            if (parts.Given is null && parts.Surname is null && displayed is not null)
            {
                // Legacy slash form kept as the whole name; the card parses it for display.
                parts = NameParts.ParseDisplayName(displayed.Replace("/", "", StringComparison.Ordinal));
            }
            // Citations starts at 0; Read replaces it with the count from nameCitations.
            rows.Add(new PersonNameRecord(
                Id(reader, 0),
                reader.GetString(1),
                Text(reader, 2),
                reader.GetString(3),
                reader.GetInt32(4),
                parts,
                displayed,
                Text(reader, 12),
                Text(reader, 13),
                Text(reader, 14),
                Citations: 0));
        }
        return rows;
    }

    /// <summary>This person's own couple rows with the other partner's id (null for an unnamed partner) — live rows only.</summary>
    private static Dictionary<Guid, Guid?> ReadCouples(SqliteConnection connection, SqliteTransaction transaction, Guid personId)
    {
        // The CASE picks whichever partner column is not this person, so the value is the other
        // partner whichever slot this person holds.
        using var command = Command(
            connection,
            transaction,
            """
            SELECT c.id, CASE WHEN c.partner1_id = $id THEN c.partner2_id ELSE c.partner1_id END
            FROM couple c
            WHERE (c.partner1_id = $id OR c.partner2_id = $id) AND c.deleted_at IS NULL;
            """,
            personId);
        using var reader = command.ExecuteReader();
        var result = new Dictionary<Guid, Guid?>();
        while (reader.Read())
        {
            result[Id(reader, 0)] = reader.IsDBNull(1) ? null : Id(reader, 1);
        }
        // A partner row whose person has since been deleted would show the card an unopenable link.
        var named = result.Values.Where(p => p is not null).Select(p => p!.Value).Distinct().ToList();
        var live = new HashSet<Guid>();
        // Collects the partner ids that are still live persons; this check runs with
        // CancellationToken.None, so it cannot be cancelled.
        TreeDetailsReader.Batches(connection, transaction, named, CancellationToken.None, "SELECT id FROM person WHERE deleted_at IS NULL AND kind = 'person' AND id IN ({0});", r => live.Add(Id(r, 0)));
        // Loops over a copy so that values in the dictionary can be set inside the loop.
        foreach (var (couple, partner) in result.ToList())
        {
            if (partner is { } p && !live.Contains(p))
            {
                // A partner who was deleted or is not of kind person becomes null, and the card
                // treats the couple as having an unnamed partner.
                result[couple] = null;
            }
        }
        return result;
    }

    /// <summary>
    /// Reads two sets of rows with the same column list: rows naming the person directly, and rows
    /// for any of the person's couples. It then keeps one row per event.
    /// </summary>
    private static List<Participation> ReadParticipations(
        SqliteConnection connection,
        SqliteTransaction transaction,
        Guid personId,
        List<Guid> couples,
        CancellationToken cancellationToken)
    {
        // Shared by both queries so that Participation.From reads both result sets with the same
        // ordinals.
        const string columns =
            """
            SELECT ep.id, ep.event_id, ep.couple_id, ep.role, coalesce(rt.name, ep.role), ep.role_phrase, ep.age, ep.is_preferred,
                   e.event_type, et.name, et.kind, et.sort_order, e.occurred, e.value, e.descriptor, e.description,
                   e.date_value, e.date_phrase, e.date_sort, e.place_id, e.place_recorded, e.place_detail,
                   e.cause, e.confidence, e.date_min, e.date_max, ep.household_position
            """;
        var rows = new List<Participation>();
        // In SQLite, CROSS JOIN keeps the written table order, so event_participant is the outer
        // loop. The inner join to event_type drops events whose type code has no event_type row.
        // The left join to role_type lets coalesce fall back to the role code as its name.
        using (var command = Command(
            connection,
            transaction,
            columns + """

            FROM event_participant ep
            CROSS JOIN event e ON e.id = ep.event_id
            JOIN event_type et ON et.code = e.event_type
            LEFT JOIN role_type rt ON rt.code = ep.role
            WHERE ep.person_id = $id AND ep.deleted_at IS NULL AND e.deleted_at IS NULL;
            """,
            personId))
        using (var reader = command.ExecuteReader())
        {
            while (reader.Read())
            {
                rows.Add(Participation.From(reader));
            }
        }
        // Events the person takes part in through one of their couples (a marriage and the like);
        // each event is kept once, preferring the principal role.
        TreeDetailsReader.Batches(
            connection,
            transaction,
            couples,
            cancellationToken,
            columns + """

            FROM event_participant ep
            CROSS JOIN event e ON e.id = ep.event_id
            JOIN event_type et ON et.code = e.event_type
            LEFT JOIN role_type rt ON rt.code = ep.role
            WHERE ep.couple_id IN ({0}) AND ep.deleted_at IS NULL AND e.deleted_at IS NULL;
            """,
            reader => rows.Add(Participation.From(reader)));
        // One row per event, with a principal row first. OrderBy is stable, so among equal rows
        // the direct ones, added first, win over couple ones. Example: a person who is a witness
        // at a wedding where their own couple is principal keeps the couple's principal row.
        return rows
            .GroupBy(r => r.EventId)
            .Select(g => g.OrderBy(r => r.Role == "_PRIN" ? 0 : 1).ThenBy(r => r.TypeOrder).First())
            .ToList();
    }

    /// <summary>Every live person taking part in each of these events, in participant order.</summary>
    private static Dictionary<Guid, List<Guid>> ReadOthers(SqliteConnection connection, SqliteTransaction transaction, List<Guid> events, CancellationToken cancellationToken)
    {
        // Each tuple carries the event, the participant person, the participant sort order and the
        // creation time used to break ties.
        var rows = new List<(Guid EventId, Guid PersonId, long Order, long Added)>();
        // The join to person keeps only live participants of kind person; rows for couples alone
        // have no person_id and so never match. This person's own row is included and is removed
        // later in Read.
        TreeDetailsReader.Batches(
            connection,
            transaction,
            events,
            cancellationToken,
            """
            SELECT ep.event_id, ep.person_id, ep.sort_order, ep.created_at
            FROM event_participant ep
            JOIN person p ON p.id = ep.person_id AND p.deleted_at IS NULL AND p.kind = 'person'
            WHERE ep.event_id IN ({0}) AND ep.deleted_at IS NULL;
            """,
            reader => rows.Add((Id(reader, 0), Id(reader, 1), reader.GetInt64(2), reader.GetInt64(3))));
        // Sorting before GroupBy carries the order into each group, since GroupBy keeps the source
        // order inside groups. Events with no live person participant get no entry.
        return rows.OrderBy(r => r.Order).ThenBy(r => r.Added).GroupBy(r => r.EventId).ToDictionary(g => g.Key, g => g.Select(r => r.PersonId).ToList());
    }

    /// <summary>The principals of each event: a principal person, or both partners of a principal couple.</summary>
    private static Dictionary<Guid, List<Guid>> ReadPrincipals(SqliteConnection connection, SqliteTransaction transaction, List<Guid> events, CancellationToken cancellationToken)
    {
        var result = new Dictionary<Guid, List<Guid>>();
        // A principal row names either a person or a couple. p1 is the person, or else partner1 of
        // a live couple, and p2 is partner2. Rows where neither resolves to a live person are left
        // out.
        TreeDetailsReader.Batches(
            connection,
            transaction,
            events,
            cancellationToken,
            """
            SELECT ep.event_id, p1.id, p2.id
            FROM event_participant ep
            LEFT JOIN couple c ON c.id = ep.couple_id AND c.deleted_at IS NULL
            LEFT JOIN person p1 ON p1.id = coalesce(ep.person_id, c.partner1_id) AND p1.deleted_at IS NULL
            LEFT JOIN person p2 ON p2.id = c.partner2_id AND p2.deleted_at IS NULL
            WHERE ep.event_id IN ({0}) AND ep.role = '_PRIN' AND ep.deleted_at IS NULL
              AND (p1.id IS NOT NULL OR p2.id IS NOT NULL);
            """,
            reader =>
            {
                var eventId = Id(reader, 0);
                // An event has several principal rows when, for example, a person and a couple are
                // both principals; their ids are merged into one list.
                if (!result.TryGetValue(eventId, out var ids))
                {
                    result[eventId] = ids = [];
                }
                foreach (var column in new[] { 1, 2 })
                {
                    if (!reader.IsDBNull(column))
                    {
                        var id = Id(reader, column);
                        // Keeps each id once per event. Example: person A as a principal and
                        // couple (A, B) as a principal give [A, B].
                        if (!ids.Contains(id))
                        {
                            ids.Add(id);
                        }
                    }
                }
            });
        return result;
    }

    /// <summary>A place's formatted name, its coordinates, and every place node read along its chain.</summary>
    internal sealed record PlaceText(string Text, double? Latitude, double? Longitude, IReadOnlyDictionary<Guid, PlaceNode> Nodes);

    /// <summary>
    /// Walks up the place hierarchy one level per pass, for at most 20 passes. Each pass reads the
    /// current ids' place rows, their historical names and their dated parents. The next ids are
    /// the primary and dated parents not yet read. A place that is deleted or not found never
    /// enters known.
    /// </summary>
    internal static Dictionary<Guid, PlaceText> ReadPlaces(SqliteConnection connection, SqliteTransaction transaction, List<Guid> placeIds, CancellationToken cancellationToken)
    {
        var known = new Dictionary<Guid, (string Name, Guid? Parent, double? Latitude, double? Longitude, string Ref)>();
        var names = new Dictionary<Guid, List<DatedName>>();
        var parents = new Dictionary<Guid, List<DatedParent>>();
        var ids = placeIds;
        // 20 levels is more than any real place chain
        for (var depth = 0; depth < 20 && ids.Count > 0; depth++)
        {
            // pack_ref is read with the null-forgiving operator and handed to PackRef.Parse later
            // on.
            TreeDetailsReader.Batches(connection, transaction, ids, cancellationToken, "SELECT id, name, parent_id, latitude, longitude, pack_ref FROM place WHERE deleted_at IS NULL AND id IN ({0});",
                reader => known[Id(reader, 0)] = (reader.GetString(1), reader.IsDBNull(2) ? null : Id(reader, 2), reader.IsDBNull(3) ? null : reader.GetDouble(3), reader.IsDBNull(4) ? null : reader.GetDouble(4), Text(reader, 5)!));
            // Only live historical names, and only layerings whose parent is still live.
            TreeDetailsReader.Batches(connection, transaction, ids, cancellationToken, """
                SELECT place_id, name, date_min, date_max FROM place_name
                WHERE deleted_at IS NULL AND name_kind = 'historical' AND place_id IN ({0});
                """, reader => Add(names, Id(reader, 0), new DatedName(reader.GetString(1), Int(reader, 2), Int(reader, 3))));
            TreeDetailsReader.Batches(connection, transaction, ids, cancellationToken, """
                SELECT pp.place_id, pp.parent_id, pp.date_min, pp.date_max FROM place_parent pp
                JOIN place p ON p.id = pp.parent_id AND p.deleted_at IS NULL
                WHERE pp.deleted_at IS NULL AND pp.place_id IN ({0});
                """, reader => Add(parents, Id(reader, 0), new DatedParent(Id(reader, 1), Int(reader, 2), Int(reader, 3))));
            // Gathers the primary parents and dated parents of every place read so far, leaving
            // out ids already in known.
            ids = [.. known.Values.Select(p => p.Parent).OfType<Guid>().Concat(parents.Values.SelectMany(l => l).Select(p => p.ParentId)).Where(id => !known.ContainsKey(id)).Distinct()];
        }
        // Builds a PlaceNode for every place read, with empty name and parent lists when it has
        // none.
        var nodes = known.ToDictionary(
            p => p.Key,
            p => new PlaceNode(p.Key, p.Value.Name, PackRef.Parse(p.Value.Ref), p.Value.Parent, names.GetValueOrDefault(p.Key) ?? [], parents.GetValueOrDefault(p.Key) ?? []));
        var formatter = PlaceDisplay.Formatter;
        var result = new Dictionary<Guid, PlaceText>();
        // Builds the display text only from the primary parent chain, from the place up to the
        // root, one name per level.
        foreach (var place in placeIds)
        {
            var lines = new List<PlaceLink>();
            var seen = new HashSet<Guid>();
            Guid? id = place;
            // Stops at the root, at a parent that was not read, or when an id repeats, so a parent
            // cycle cannot loop forever.
            while (id is { } current && seen.Add(current) && known.TryGetValue(current, out var entry))
            {
                lines.Add(new PlaceLink(entry.Name, PackRef.Parse(entry.Ref)));
                id = entry.Parent;
            }
            // When the place itself was not read, it gets no entry and Read sees a null place for
            // it.
            if (lines.Count > 0)
            {
                var entry = known[place];
                // Without a formatter the names are joined from the place upward. Example: town,
                // county and state give "Town, County, State".
                var text = formatter?.Modern(lines).Text ?? string.Join(", ", lines.Select(l => l.Name));
                result[place] = new PlaceText(text, entry.Latitude, entry.Longitude, nodes);
            }
        }
        return result;
    }

    /// <summary>Distinct live citations behind each entity of the given type.</summary>
    internal static Dictionary<Guid, HashSet<Guid>> CitationsPer(SqliteConnection connection, SqliteTransaction transaction, string entityType, List<Guid> ids, CancellationToken cancellationToken)
    {
        // Only entities with at least one live citation get an entry, and each set holds a
        // citation id once, even if several refs point to it.
        var result = new Dictionary<Guid, HashSet<Guid>>();
        // The entity type is written into the SQL as a string literal with its single quotes
        // doubled; {{0}} in the interpolated string leaves a literal {0} for Batches to fill.
        var quotedType = entityType?.Replace("'", "''", StringComparison.Ordinal);
        TreeDetailsReader.Batches(
            connection,
            transaction,
            ids.Distinct().ToList(),
            cancellationToken,
            "SELECT cr.entity_id, cr.citation_id\n" +
            "FROM citation_ref cr\n" +
            $"JOIN citation c ON c.id = cr.citation_id AND c.deleted_at IS NULL\nWHERE cr.entity_type = '{quotedType}' AND cr.entity_id IN ({{0}}) AND cr.deleted_at IS NULL;",
            reader =>
            {
                var entity = Id(reader, 0);
                if (!result.TryGetValue(entity, out var citations))
                {
                    result[entity] = citations = [];
                }
                citations.Add(Id(reader, 1));
            });
        return result;
    }

    /// <summary>
    /// A null side counts as empty; the result is a new set, so neither input changes.
    /// </summary>
    private static HashSet<Guid> Union(HashSet<Guid>? a, HashSet<Guid>? b)
    {
        var result = new HashSet<Guid>(a ?? []);
        result.UnionWith(b ?? []);
        return result;
    }

    /// <summary>
    /// Each distinct live citation behind the card's facts — events, names, the person, the couples, the
    /// parent links — once, with every fact that cites it.
    /// </summary>
    private static List<CitedSourceRecord> ReadSources(
        SqliteConnection connection,
        SqliteTransaction transaction,
        Guid personId,
        List<Guid> names,
        List<Guid> couples,
        IEnumerable<(CitedPersonFact Fact, HashSet<Guid> Citations)> known,
        CancellationToken cancellationToken)
    {
        // Maps each citation id to the facts on the card that cite it.
        var facts = new Dictionary<Guid, List<CitedPersonFact>>();
        void Link(CitedPersonFact fact, HashSet<Guid> citations)
        {
            foreach (var citation in citations)
            {
                if (!facts.TryGetValue(citation, out var list))
                {
                    facts[citation] = list = [];
                }
                // A fact already listed for a citation is not added again, so a citation reached
                // through several rows shows each fact once.
                if (!list.Contains(fact))
                {
                    list.Add(fact);
                }
            }
        }
        // rowParents adds a third value to each fact; for parent_child links it is the parent's
        // id.
        void LinkRows(string kind, Dictionary<Guid, HashSet<Guid>> perRow, Dictionary<Guid, Guid>? rowParents = null)
        {
            foreach (var (row, citations) in perRow)
            {
                Link(new CitedPersonFact(kind, row, rowParents?.GetValueOrDefault(row)), citations);
            }
        }
        foreach (var (fact, citations) in known)
        {
            Link(fact, citations);
        }
        var relatives = new Dictionary<Guid, Guid>();
        // Links from this person to their parents, keyed by link row with the parent's id, so a
        // cited parent link can name the parent.
        using (var command = Command(connection, transaction, "SELECT id, parent_id FROM parent_child WHERE child_id = $id AND deleted_at IS NULL;", personId))
        using (var reader = command.ExecuteReader())
        {
            while (reader.Read())
            {
                relatives[Id(reader, 0)] = Id(reader, 1);
            }
        }
        LinkRows("person", CitationsPer(connection, transaction, "person", [personId], cancellationToken));
        LinkRows("couple", CitationsPer(connection, transaction, "couple", couples, cancellationToken));
        LinkRows("parent_child", CitationsPer(connection, transaction, "parent_child", relatives.Keys.ToList(), cancellationToken), relatives);
        var sources = new List<CitedSourceRecord>();
        // Loads each cited citation whose source is still live. Citations under a deleted source
        // drop out here along with their facts. facts[id] always finds an entry because the ids
        // were taken from facts.
        TreeDetailsReader.Batches(
            connection,
            transaction,
            facts.Keys.ToList(),
            cancellationToken,
            """
            SELECT c.id, c.source_id, s.title, c.page, c.date_value, c.date_phrase
            FROM citation c
            JOIN source s ON s.id = c.source_id AND s.deleted_at IS NULL
            WHERE c.id IN ({0}) AND c.deleted_at IS NULL;
            """,
            reader => {
                var id = Id(reader, 0);
                sources.Add(new CitedSourceRecord(id, Id(reader, 1), reader.GetString(2), Text(reader, 3), Text(reader, 4), Text(reader, 5), facts[id]));
            });
        // Each citation's web links, in their sort order.
        var links = new Dictionary<Guid, List<WebLinkRecord>>();
        // Web links are looked up only for citations that survived the source check.
        TreeDetailsReader.Batches(
            connection,
            transaction,
            sources.Select(s => s.CitationId).ToList(),
            cancellationToken,
            """
            SELECT entity_id, id, url, link_type, label FROM web_link
            WHERE entity_type = 'citation' AND deleted_at IS NULL AND entity_id IN ({0})
            ORDER BY sort_order, id;
            """,
            reader =>
            {
                var citation = Id(reader, 0);
                if (!links.TryGetValue(citation, out var list))
                {
                    links[citation] = list = [];
                }
                list.Add(new WebLinkRecord(Id(reader, 1), reader.GetString(2), reader.GetString(3), Text(reader, 4)));
            });
        // Sources with no links keep their record unchanged.
        sources = [.. sources.Select(s => links.TryGetValue(s.CitationId, out var ls) ? s with { Links = ls } : s)];
        // Sorted by title, then page, both case-insensitive in the current culture, with the
        // citation id last so equal titles and pages still sort the same way each time.
        return [.. sources.OrderBy(s => s.Title, StringComparer.CurrentCultureIgnoreCase).ThenBy(s => s.Page, StringComparer.CurrentCultureIgnoreCase).ThenBy(s => s.CitationId)];
    }

    /// <summary>The record's own notes in screen order: note, format, text, how many other records share it, and the research tasks each one is also on.</summary>
    internal static List<NoteRecord> ReadNotes(SqliteConnection connection, SqliteTransaction transaction, string entityType, Guid entityId)
    {
        // Maps each note on this entity to the live research tasks that also reference it. o.id <>
        // r.id leaves out the entity's own ref when the entity is itself a research task.
        var others = new Dictionary<Guid, List<Guid>>();
        using (
            var command = Command(
                connection,
                transaction,
                """
                SELECT o.note_id, o.entity_id
                FROM note_ref r
                JOIN note_ref o ON o.note_id = r.note_id AND o.entity_type = 'research_task' AND o.deleted_at IS NULL AND o.id <> r.id
                JOIN research_task t ON t.id = o.entity_id AND t.deleted_at IS NULL
                WHERE r.entity_type = $type AND r.entity_id = $id AND r.deleted_at IS NULL
                ORDER BY o.created_at, o.id;
                """,
                entityId
            )
        )
        {
            // $type is bound here because Command binds only $id.
            command.Parameters.AddWithValue("$type", entityType);
            using var reader = command.ExecuteReader();
            while (reader.Read())
            {
                var noteId = Id(reader, 0);
                if (!others.TryGetValue(noteId, out var list))
                {
                    others[noteId] = list = [];
                }
                list.Add(Id(reader, 1));
            }
        }
        // The count is other live refs to the same note. When the entity is not a research task,
        // refs from tasks are left out of the count, since those tasks are returned as a list
        // instead. Example: a note on this person, another person and one task gives count 1 with
        // that task listed.
        using (
            var command = Command(
                connection,
                transaction,
                """
                SELECT n.id, n.note_type, n.format, n.text,
                       (SELECT count(*) FROM note_ref o
                        WHERE o.note_id = n.id AND o.deleted_at IS NULL AND o.id <> r.id
                          AND ($type = 'research_task' OR o.entity_type <> 'research_task'))
                FROM note_ref r
                JOIN note n ON n.id = r.note_id AND n.deleted_at IS NULL
                WHERE r.entity_type = $type AND r.entity_id = $id AND r.deleted_at IS NULL
                ORDER BY r.sort_order, n.id;
                """,
                entityId
            )
        )
        {
            command.Parameters.AddWithValue("$type", entityType);
            using var reader = command.ExecuteReader();
            var rows = new List<NoteRecord>();
            while (reader.Read())
            {
                var id = Id(reader, 0);
                rows.Add(
                    new NoteRecord(
                        id,
                        reader.GetString(1),
                        reader.GetString(2),
                        reader.GetString(3),
                        reader.GetInt32(4),
                        others.GetValueOrDefault(id)
                    )
                );
            }
            return rows;
        }
    }

    /// <summary>The tags on this person in their own order — name, then id.</summary>
    private static List<TagRecord> ReadTags(SqliteConnection connection, SqliteTransaction transaction, Guid personId)
    {
        // Tags are ordered by name with SQLite's default binary collation, then by id for equal
        // names. Color may be null.
        using var command = Command(
            connection,
            transaction,
            """
            SELECT t.id, t.name, t.color
            FROM tag_ref r
            JOIN tag t ON t.id = r.tag_id AND t.deleted_at IS NULL
            WHERE r.entity_type = 'person' AND r.entity_id = $id AND r.deleted_at IS NULL
            ORDER BY t.name, t.id;
            """,
            personId
        );
        using var reader = command.ExecuteReader();
        var rows = new List<TagRecord>();
        while (reader.Read())
        {
            rows.Add(new TagRecord(Id(reader, 0), reader.GetString(1), Text(reader, 2)));
        }
        return rows;
    }

    /// <summary>The person's research tasks, open ones first, then in creation order, each with the goal it serves if any.</summary>
    private static List<ResearchTaskRecord> ReadTasks(SqliteConnection connection, SqliteTransaction transaction, Guid personId)
    {
        // The boolean ORDER BY term is 0 for open tasks and 1 for done or cancelled ones, so open
        // tasks come first. goal_key is null when no live goal links the task to this person.
        using var command = Command(
            connection,
            transaction,
            """
            SELECT t.id, t.title, t.status, t.priority, g.goal_key
            FROM research_task_ref r
            JOIN research_task t ON t.id = r.task_id AND t.deleted_at IS NULL
            LEFT JOIN research_goal_task g ON g.task_id = t.id AND g.person_id = r.entity_id AND g.deleted_at IS NULL
            WHERE r.entity_type = 'person' AND r.entity_id = $id AND r.deleted_at IS NULL
            ORDER BY t.status IN ('done', 'cancelled'), t.created_at, t.id;
            """,
            personId
        );
        using var reader = command.ExecuteReader();
        var rows = new List<ResearchTaskRecord>();
        while (reader.Read())
        {
            rows.Add(new ResearchTaskRecord(Id(reader, 0), reader.GetString(1), reader.GetString(2), reader.GetString(3), Text(reader, 4)));
        }
        return rows;
    }

    /// <summary>A person's name parts, or empty ones when the name was not read.</summary>
    private static NameParts Name(Dictionary<Guid, NameParts> names, Guid id) =>
        names.GetValueOrDefault(id) ?? new NameParts(null, null, null, null, null, null);

    /// <summary>A command in the read transaction with the id bound as $id.</summary>
    private static SqliteCommand Command(SqliteConnection connection, SqliteTransaction transaction, string sql, Guid id)
    {
        // Ids are stored as blobs, so $id is bound as the bytes from Ids.ToBytes; Id turns them
        // back with Ids.FromBytes.
        var command = connection.CreateCommand();
        command.Transaction = transaction;
        command.CommandText = sql;
        command.Parameters.AddWithValue("$id", Ids.ToBytes(id));
        return command;
    }

    /// <summary>
    /// Throws on a NULL column because the value is cast to byte[]; callers check IsDBNull first
    /// for nullable id columns.
    /// </summary>
    private static Guid Id(SqliteDataReader reader, int ordinal) =>
        Ids.FromBytes((byte[])reader.GetValue(ordinal));

    private static string? Text(SqliteDataReader reader, int ordinal) => TreeDetailsReader.Text(reader, ordinal);

    /// <summary>
    /// Appends to a per-key list, creating the list the first time a key appears.
    /// </summary>
    private static void Add<T>(Dictionary<Guid, List<T>> map, Guid key, T value)
    {
        if (!map.TryGetValue(key, out var list))
        {
            map[key] = list = [];
        }
        list.Add(value);
    }

    /// <summary>
    /// NULL gives null; any other value is read as a 32-bit integer.
    /// </summary>
    private static int? Int(SqliteDataReader reader, int ordinal) => reader.IsDBNull(ordinal) ? null : reader.GetInt32(ordinal);

    /// <summary>One event the person takes part in, joined with its type, the role and the place.</summary>
    private sealed record Participation(Guid ParticipantId, Guid EventId, Guid? CoupleId, string Role, string RoleName, string? RolePhrase, string? Age, bool IsPreferred, string Type, string TypeName, bool IsAttribute, int TypeOrder, bool Occurred, string? Value, string? Descriptor, string? Description, string? DateValue, string? DatePhrase, int? DateSort, Guid? PlaceId, string? PlaceRecorded, string? PlaceDetail, string? Cause, string? Confidence, int? DateMin, int? DateMax, string? Position)
    {
        /// <summary>
        /// The ordinals follow the shared column list in ReadParticipations. Role and event type
        /// names go through BuiltInNames with both the code and the stored name. IsAttribute is
        /// true only for kind "attribute", and the flag columns are true only for 1.
        /// </summary>
        public static Participation From(SqliteDataReader r) =>
            new(
                Id(r, 0),
                Id(r, 1),
                r.IsDBNull(2) ? null : Id(r, 2),
                r.GetString(3),
                BuiltInNames.Role(r.GetString(3), r.GetString(4)),
                Text(r, 5),
                Text(r, 6),
                r.GetInt64(7) == 1,
                r.GetString(8),
                BuiltInNames.EventType(r.GetString(8), r.GetString(9)),
                r.GetString(10) == "attribute",
                r.GetInt32(11),
                r.GetInt64(12) == 1,
                Text(r, 13),
                Text(r, 14),
                Text(r, 15),
                Text(r, 16),
                Text(r, 17),
                r.IsDBNull(18) ? null : r.GetInt32(18),
                r.IsDBNull(19) ? null : Id(r, 19),
                Text(r, 20),
                Text(r, 21),
                Text(r, 22),
                Text(r, 23),
                r.IsDBNull(24) ? null : r.GetInt32(24),
                r.IsDBNull(25) ? null : r.GetInt32(25),
                Text(r, 26)
            );
    }
}

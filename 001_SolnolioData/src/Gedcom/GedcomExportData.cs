/*
 * Reads a whole family tree from a sqlite connection into one in-memory object, so the GEDCOM
 * exporter can walk it without running any more queries. Tree settings, the submitter id and the
 * living rule are read first. A deferred transaction is then opened and each table is queried in
 * turn; every row becomes a nested record stored in a list or in a dictionary keyed by id or by an
 * (entity type, entity id) pair. Persons must load before every query that checks liveness against
 * PersonById, and events and couples before participants. Place ids are gathered last, from
 * events, media and source events.
 */
using Solnolio.Core;
using Solnolio.Core.Media;
using Solnolio.Core.Records;
using Solnolio.Data.Records;
using Solnolio.Data.Tree;
using Microsoft.Data.Sqlite;

namespace Solnolio.Data.Gedcom;

/// <summary>
/// Data projection for the GEDCOM exporter: a single transaction-pinned snapshot
/// of everything a GEDCOM tree needs, already converted from sqlite BLOB id columns
/// to typed <see cref="Guid"/>s.
/// </summary>
internal sealed class GedcomExportData
{
    /// <summary>
    /// Reads a consistent snapshot of the whole tree (one transaction, so every
    /// query sees the same data). Soft-deleted live rows are omitted; names,
    /// parent-child links, sibling members, associations and participants are
    /// dropped where a person they point at did not survive.
    /// </summary>
    public static GedcomExportData Read(SqliteConnection connection, CancellationToken cancellationToken)
    {
        // The properties have private setters or are get-only collections, so Read is the only
        // code that fills this instance.
        var data = new GedcomExportData();

        // These four tree-level reads run on the connection before the transaction below is
        // opened, so they are not part of the queries passed that transaction.
        var tree = TreeInfoEditor.Read(connection);
        data.TreeSubmitter = TreeInfoEditor.SubmitterId(connection);
        data.Language = tree.Language;
        data.Copyright = tree.Copyright;
        data.LivingRule = LivingRules.Read(connection);

        // A deferred transaction takes its lock at the first statement rather than at BEGIN. Every
        // query below is given this transaction, so all of them read inside it until the Commit at
        // the end.
        using var transaction = connection.BeginTransaction(deferred: true);
        // Local helper that captures the connection, transaction and token, so each call below
        // supplies only its SQL and a per-row callback for TreeDetailsReader.Query.
        void Query(string sql, Action<SqliteDataReader> row) =>
            TreeDetailsReader.Query(connection, transaction, cancellationToken, sql, row);

        // The assignment expression stores the person in PersonById and passes the same instance
        // to Persons, so the list, in id order, and the index hold identical objects. A NULL
        // living column stays null (unknown) rather than false; for example, 0 gives false and
        // NULL gives null.
        Query("SELECT id, sex, living, privacy, locked, created_at, updated_at FROM person WHERE kind = 'person' " +
              "AND deleted_at IS NULL ORDER BY id;",
              r => data.Persons.Add(data.PersonById[Id(r, 0)] = new Person(
                  Id(r, 0), r.GetString(1),
                  r.IsDBNull(2) ? null : r.GetInt64(2) == 1,
                  IsPrivate(r, 3), r.GetInt64(4) == 1, r.GetInt64(5), r.GetInt64(6))));
        // Liveness means presence in PersonById, so a row with another kind or a soft-deleted
        // person counts as gone. It is only meaningful after the persons query above has run.
        bool LivePerson(Guid id) => data.PersonById.ContainsKey(id);

        Query("""
              SELECT id, person_id, name_type, name_type_phrase, name_form, name_prefix, given, nickname, surname_prefix, surname, name_suffix,
                     name_text, language, date_value, date_phrase, privacy
              FROM person_name WHERE deleted_at IS NULL ORDER BY person_id, sort_order, created_at, id;
              """,
              r =>
              {
                  // Columns 2 (type) and 4 (form) are read as required strings; the other text
                  // columns go through Text and may be null.
                  var name = new Name(Id(r, 0), Id(r, 1), r.GetString(2),
                      Text(r, 3), r.GetString(4), Text(r, 5), Text(r, 6), Text(r, 7), Text(r, 8), Text(r, 9),
                      Text(r, 10), Text(r, 11), Text(r, 12), Text(r, 13), Text(r, 14), IsPrivate(r, 15));
                  // Names of persons that did not survive are dropped. Each person's list keeps
                  // the query order of sort_order, created_at and id.
                  if (LivePerson(name.PersonId)) Add(data.Names, name.PersonId, name);
              });

        // Couples are kept by id whatever the state of their partners, and either partner id may
        // be null.
        Query("""
              SELECT id, partner1_id, partner2_id, couple_type, partner1_order, partner2_order, privacy, locked, created_at, updated_at, status
              FROM couple WHERE deleted_at IS NULL;
              """,
              r => data.Couples[Id(r, 0)] = new Couple(Id(r, 0), OptionalId(r, 1), OptionalId(r, 2),
                  r.GetString(3), r.GetInt32(4), r.GetInt32(5), IsPrivate(r, 6), r.GetInt64(7) == 1, r.GetInt64(8), r.GetInt64(9), Text(r, 10)));

        // Rows are keyed by the (parent, child) pair. If two live rows share a pair, the one read
        // later replaces the earlier, and this query has no ORDER BY.
        Query("SELECT id, parent_id, child_id, pedigree, pedigree_phrase, status, child_order, privacy FROM parent_child WHERE deleted_at IS NULL;",
              r =>
              {
                  var link = new ParentChild(Id(r, 0), Id(r, 1), Id(r, 2), r.GetString(3), Text(r, 4), Text(r, 5),
                      r.IsDBNull(6) ? null : r.GetInt32(6), IsPrivate(r, 7));
                  // Both ends must be live; a link to a missing parent or child is skipped rather
                  // than kept half-empty.
                  if (LivePerson(link.Parent) && LivePerson(link.Child))
                      data.ParentLinks[(link.Parent, link.Child)] = link;
              });

        // Temporary map from group id to its kind and member list, filled by the two queries below
        // before the groups are published.
        var groups = new Dictionary<Guid, (string Kind, List<Guid> Members)>();
        Query("SELECT id, sibling_kind FROM sibling_group WHERE deleted_at IS NULL ORDER BY id;",
              r => groups[Id(r, 0)] = (r.GetString(1), new List<Guid>()));
        Query("SELECT group_id, person_id FROM sibling_group_member WHERE deleted_at IS NULL ORDER BY group_id, sort_order, id;",
              r =>
              {
                  // A member row is skipped when its group is not live or its person is not live;
                  // members are appended in sort_order, id order.
                  if (groups.TryGetValue(Id(r, 0), out var group) && LivePerson(Id(r, 1)))
                      group.Members.Add(Id(r, 1));
              });
        // Groups left with no surviving members are omitted. For example, a group whose three
        // members were all deleted produces no SiblingGroup.
        data.SiblingGroups.AddRange(groups.Where(g => g.Value.Members.Count > 0)
            .Select(g => new SiblingGroup(g.Key, g.Value.Kind, g.Value.Members)));

        Query("SELECT id, person_id, associate_id, role, role_phrase, privacy FROM association WHERE deleted_at IS NULL ORDER BY created_at, id;",
              r =>
              {
                  var assoc = new Association(Id(r, 0), Id(r, 1), Id(r, 2), r.GetString(3), Text(r, 4), IsPrivate(r, 5));
                  // Both the person and the associate must be live, and the list is keyed by the
                  // first person only.
                  if (LivePerson(assoc.PersonId) && LivePerson(assoc.AssociateId))
                      Add(data.Associations, assoc.PersonId, assoc);
              });

        // There is no deleted_at filter here. IsAttribute is true only when kind is exactly
        // "attribute"; any other kind gives false.
        Query("SELECT code, name, kind, is_builtin, sort_order FROM event_type;",
              r => data.EventTypes[r.GetString(0)] = new EventType(r.GetString(0), r.GetString(1),
                  r.GetString(2) == "attribute", r.GetInt64(3) == 1, r.GetInt32(4)));
        // Maps each role code to its display name.
        Query("SELECT code, name FROM role_type;", r => data.RoleNames[r.GetString(0)] = r.GetString(1));

        // Events are kept by id regardless of participants; the place id may be null and feeds the
        // place lookup at the end.
        Query("""
              SELECT id, event_type, occurred, value, descriptor, description, date_value, date_phrase, date_sort, date_min, date_max, place_id,
                     place_recorded, place_detail, address, cause, agency, religion, confidence, privacy, locked
              FROM event WHERE deleted_at IS NULL;
              """,
              r => data.Events[Id(r, 0)] = new Event(Id(r, 0), r.GetString(1), r.GetInt64(2) == 1,
                  Text(r, 3), Text(r, 4), Text(r, 5), Text(r, 6), Text(r, 7), Int(r, 8), Int(r, 9), Int(r, 10),
                  OptionalId(r, 11), Text(r, 12), Text(r, 13), Text(r, 14), Text(r, 15), Text(r, 16), Text(r, 17),
                  Text(r, 18), IsPrivate(r, 19), r.GetInt64(20) == 1));

        Query("""
              SELECT id, event_id, person_id, couple_id, role, role_phrase, age, is_preferred, sort_order, household_position
              FROM event_participant WHERE deleted_at IS NULL ORDER BY event_id, sort_order, created_at, id;
              """,
              r =>
              {
                  var participant = new Participant(Id(r, 0), Id(r, 1), OptionalId(r, 2), OptionalId(r, 3),
                      r.GetString(4), Text(r, 5), Text(r, 6), r.GetInt64(7) == 1, r.GetInt32(8), Text(r, 9));
                  // The event must be live. When PersonId is set, only that person's liveness
                  // counts, even if a couple id is also present. Only when PersonId is null is the
                  // couple checked against Couples; with neither id set, the row is dropped.
                  if (data.Events.ContainsKey(participant.EventId) &&
                      (participant.PersonId is { } person
                          ? LivePerson(person)
                          : participant.CoupleId is { } couple && data.Couples.ContainsKey(couple)))
                      Add(data.ParticipantsOfEvent, participant.EventId, participant);
              });

        // Repositories are listed in id order.
        Query("SELECT id, name, repository_type, address, phone, email, description, created_at, updated_at FROM repository WHERE deleted_at IS NULL ORDER BY id;",
              r => data.Repositories.Add(new Repository(Id(r, 0), r.GetString(1), Text(r, 2), Text(r, 3), Text(r, 4), Text(r, 5), Text(r, 6), r.GetInt64(7), r.GetInt64(8))));

        // Sources are listed in id order; IsPrivate maps the privacy column.
        Query("""
              SELECT id, title, abbreviation, author, publisher, publication, source_type, classification, agency, privacy, created_at, updated_at
              FROM source WHERE deleted_at IS NULL ORDER BY id;
              """,
              r => data.Sources.Add(new Source(Id(r, 0), r.GetString(1), Text(r, 2), Text(r, 3), Text(r, 4), Text(r, 5), Text(r, 6), Text(r, 7), Text(r, 8), IsPrivate(r, 9), r.GetInt64(10), r.GetInt64(11))));

        // Grouped by source id in sort order; neither the source nor the repository is checked
        // against the lists above.
        Query("""
              SELECT source_id, repository_id, call_number, medium, medium_phrase FROM source_repository
              WHERE deleted_at IS NULL ORDER BY source_id, sort_order, id;
              """,
              r => Add(data.SourceRepositories, Id(r, 0), new SourceRepository(Id(r, 0), Id(r, 1), Text(r, 2), Text(r, 3), Text(r, 4))));

        // Grouped by source id; event_types stays the raw stored text, and the place id is
        // collected for the place lookup.
        Query("""
              SELECT source_id, event_types, date_value, date_phrase, date_min, date_max, place_recorded, place_id FROM source_event
              WHERE deleted_at IS NULL ORDER BY source_id, sort_order, id;
              """,
              r => Add(data.SourceEvents, Id(r, 0), new SourceEvent(Id(r, 0), Text(r, 1), Text(r, 2), Text(r, 3), Int(r, 4), Int(r, 5), Text(r, 6), OptionalId(r, 7))));

        Query("""
              SELECT id, source_id, page, date_value, date_phrase, transcription, accessed_date, informant_person_id, informant_name,
                     informant_relation, is_contemporary, privacy
              FROM citation WHERE deleted_at IS NULL;
              """,
              r =>
              {
                  // The citation itself is always kept, but an informant pointing at a person who
                  // did not survive becomes null, while the informant name and relation text stay
                  // as stored.
                  var informant = OptionalId(r, 7);
                  data.Citations[Id(r, 0)] = new Citation(Id(r, 0), Id(r, 1), Text(r, 2), Text(r, 3), Text(r, 4), Text(r, 5), Text(r, 6),
                      informant is { } value && LivePerson(value) ? value : null, Text(r, 8), Text(r, 9),
                      r.IsDBNull(10) ? null : r.GetInt64(10) == 1, IsPrivate(r, 11));
              });

        // Grouped by (entity_type, entity_id), with no check that the referenced entity is live.
        Query("""
              SELECT id, citation_id, entity_type, entity_id, field, quality, information_type, evidence_type FROM citation_ref
              WHERE deleted_at IS NULL ORDER BY entity_id, sort_order, created_at, id;
              """,
              r => Add(data.CitationRefs, (r.GetString(2), Id(r, 3)), new CitationRef(Id(r, 0), Id(r, 1), Text(r, 4), Int(r, 5), Text(r, 6), Text(r, 7))));

        // Notes are keyed by id; text and note_type are required columns.
        Query("SELECT id, note_type, text, language, privacy, created_at, updated_at FROM note WHERE deleted_at IS NULL;",
              r => data.Notes[Id(r, 0)] = new Note(Id(r, 0), r.GetString(1), r.GetString(2), Text(r, 3), IsPrivate(r, 4), r.GetInt64(5), r.GetInt64(6)));
        // Place-note links are only counted; a citation-linked note counts twice.
        Query("SELECT note_id, entity_type, entity_id FROM note_ref WHERE deleted_at IS NULL ORDER BY entity_id, sort_order, created_at, id;",
              r =>
              {
                  var noteId = Id(r, 0);
                  var entityType = r.GetString(1);
                  // The early return keeps place links out of both NoteRefs and NoteUses.
                  if (entityType == "place") { data.PlaceNotes++; return; }
                  Add(data.NoteRefs, (entityType, Id(r, 2)), noteId);
                  // GetValueOrDefault starts a note at 0. A note linked once to a person and once
                  // to a citation ends at 1 + 2 = 3.
                  data.NoteUses[noteId] = data.NoteUses.GetValueOrDefault(noteId) +
                                          (entityType is "citation" or "citation_ref" ? 2 : 1);
              });

        // Media items are listed in id order.
        Query("""
              SELECT id, media_type, title, description, date_value, date_phrase, date_min, date_max, place_id, place_recorded, privacy, locked,
                     created_at, updated_at
              FROM media WHERE deleted_at IS NULL ORDER BY id;
              """,
              r => data.MediaItems.Add(new Media(Id(r, 0), r.GetString(1), Text(r, 2), Text(r, 3), Text(r, 4), Text(r, 5),
                  Int(r, 6), Int(r, 7), OptionalId(r, 8), Text(r, 9), IsPrivate(r, 10), r.GetInt64(11) == 1, r.GetInt64(12), r.GetInt64(13))));
        // Orientation (column 7) is passed both to MediaFile and to MediaDisplay. A crop is built
        // only when all four crop columns are non-null; one NULL gives no crop. Rotation,
        // brightness and contrast are read as non-null doubles.
        Query("""
              SELECT media_id, content_hash, original_filename, mime_type, title, width_px, height_px, orientation, id, rotation_fine,
                     crop_x, crop_y, crop_width, crop_height, tone, brightness, contrast
              FROM media_file
              WHERE deleted_at IS NULL ORDER BY media_id, sort_order, id;
              """,
              r => Add(data.MediaFiles, Id(r, 0), new MediaFile(Id(r, 0), r.GetString(1), r.GetString(2), Text(r, 3), Text(r, 4), Int(r, 5), Int(r, 6),
                  r.GetInt32(7), Id(r, 8), new MediaDisplay(r.GetInt32(7), r.GetDouble(9),
                      Double(r, 10) is { } cx && Double(r, 11) is { } cy && Double(r, 12) is { } cw && Double(r, 13) is { } ch
                          ? new MediaCrop(cx, cy, cw, ch) : null,
                      PictureTones.FromCode(r.GetString(14)), r.GetDouble(15), r.GetDouble(16)))));
        // Media refs are grouped by (entity_type, entity_id) in sort order.
        Query("""
              SELECT media_id, entity_type, entity_id, caption, crop_x, crop_y, crop_width, crop_height, is_primary FROM media_ref
              WHERE deleted_at IS NULL ORDER BY entity_id, sort_order, created_at, id;
              """,
              r =>
              {
                  // Added for every ref row; the HashSet removes repeats, and the media id is not
                  // checked against MediaItems.
                  data.LinkedMedia.Add(Id(r, 0));
                  Add(data.MediaRefs, (r.GetString(1), Id(r, 2)), new MediaRef(
                  Id(r, 0), Text(r, 3), Double(r, 4), Double(r, 5), Double(r, 6), Double(r, 7),
                  r.GetInt64(8) == 1));
              });

        // Tags are ordered by name, then id.
        Query("SELECT id, name, color FROM tag WHERE deleted_at IS NULL ORDER BY name, id;",
              r => data.Tags.Add(new Tag(Id(r, 0), r.GetString(1), Text(r, 2))));
        // Stores tag ids per (entity type, entity id) in creation order.
        Query("SELECT tag_id, entity_type, entity_id FROM tag_ref WHERE deleted_at IS NULL ORDER BY created_at, id;",
              r => Add(data.TagRefs, (r.GetString(1), Id(r, 2)), Id(r, 0)));

        // Temporary map from collection id to its fields and an item list filled by the next
        // query.
        var collections = new Dictionary<Guid, (string Type, string Name, string? Description, List<Guid> Items)>();
        Query("SELECT id, collection_type, name, description FROM collection WHERE deleted_at IS NULL ORDER BY collection_type, sort_order, id;",
              r => collections[Id(r, 0)] = (r.GetString(1), r.GetString(2), Text(r, 3), new List<Guid>()));
        Query("SELECT collection_id, entity_id FROM collection_item WHERE deleted_at IS NULL ORDER BY collection_id, sort_order, id;",
              r =>
              {
                  // Items of unknown or deleted collections are skipped; item entity ids are not
                  // checked.
                  if (collections.TryGetValue(Id(r, 0), out var collection)) collection.Items.Add(Id(r, 1));
              });
        // Unlike sibling groups, collections with no items are still published.
        data.Collections.AddRange(collections.Select(c => new Collection(c.Key, c.Value.Type, c.Value.Name, c.Value.Description, c.Value.Items)));

        // The last column is a SQL boolean, which SQLite returns as 1 or 0. It is 1 when either
        // completed_at or resolution_citation_id is set, and it becomes HasMore.
        Query("""
              SELECT id, title, description, status, priority, resolution, completed_at IS NOT NULL OR resolution_citation_id IS NOT NULL
              FROM research_task WHERE deleted_at IS NULL ORDER BY id;
              """,
              r => data.Tasks.Add(new ResearchTask(Id(r, 0), r.GetString(1), Text(r, 2), r.GetString(3),
                  r.GetString(4), Text(r, 5), r.GetInt64(6) == 1)));

        // Ordered by date_sort then id, although date_sort itself is not kept in the record.
        Query("""
              SELECT id, title, description, date_value, date_phrase, date_min, date_max, place_id, place_recorded, region
              FROM historical_event WHERE deleted_at IS NULL ORDER BY date_sort, id;
              """,
              r => data.History.Add(new OwnHistory(Id(r, 0), r.GetString(1), Text(r, 2), Text(r, 3), Text(r, 4),
                  Int(r, 5), Int(r, 6), OptionalId(r, 7), Text(r, 8), Text(r, 9))));

        // year_margin is read as a 64-bit value and narrowed to int.
        Query("""
              SELECT name, template, year_margin, encoding, hidden, shipped_id, shipped_template
              FROM online_search WHERE deleted_at IS NULL ORDER BY name, id;
              """,
              r => data.Searches.Add(new OnlineSearch(r.GetString(0), r.GetString(1), (int)r.GetInt64(2),
                  r.GetString(3), r.GetInt64(4) == 1, Text(r, 5), Text(r, 6))));

        Query("SELECT task_id, entity_type, entity_id FROM research_task_ref WHERE deleted_at IS NULL ORDER BY created_at, id;",
              r =>
              {
                  // Records that the task has at least one live link row, whether or not the
                  // linked entity survived.
                  data.TasksWithRefs.Add(Id(r, 0));
                  // Stores task ids per (entity type, entity id) in creation order.
                  Add(data.TaskRefs, (r.GetString(1), Id(r, 2)), Id(r, 0));
              });

        // Rows of kind '_XREF' are excluded in SQL, so they never reach Identifiers.
        Query("SELECT entity_type, entity_id, kind, value, id_type FROM identifier WHERE deleted_at IS NULL AND kind <> '_XREF' ORDER BY created_at, id;",
              r => Add(data.Identifiers, (r.GetString(0), Id(r, 1)),
                  new Identifier(r.GetString(2), r.GetString(3), Text(r, 4))));
        // Each link is kept as a (url, link_type) pair per entity; both columns are read with
        // GetString.
        Query("SELECT entity_type, entity_id, url, link_type FROM web_link WHERE deleted_at IS NULL ORDER BY entity_id, sort_order, created_at, id;",
              r => Add(data.WebLinks, (r.GetString(0), Id(r, 1)), (r.GetString(2), r.GetString(3))));
        // Raw stored GEDCOM text per entity, in creation order.
        Query("SELECT entity_type, entity_id, gedcom FROM gedcom_extra WHERE deleted_at IS NULL ORDER BY created_at, id;",
              r => Add(data.Extras, (r.GetString(0), Id(r, 1)), r.GetString(2)));

        // Submitters are listed in creation order.
        Query("SELECT id, name, address, phone, email, language, created_at, updated_at FROM submitter WHERE deleted_at IS NULL ORDER BY created_at, id;",
              r => data.Submitters.Add(new Submitter(Id(r, 0), r.GetString(1), Text(r, 2), Text(r, 3), Text(r, 4), Text(r, 5), r.GetInt64(6), r.GetInt64(7))));

        // OfType<Guid> discards null place ids and Distinct removes repeats, so each place is
        // requested once. This must run after the events, media and source-event queries.
        var placeIds = data.Events.Values.Select(e => e.PlaceId)
            .Concat(data.MediaItems.Select(m => m.PlaceId))
            .Concat(data.SourceEvents.Values.SelectMany(s => s).Select(s => s.PlaceId))
            .OfType<Guid>().Distinct().ToList();
        // Places are read with the same transaction and replace the empty default dictionary.
        data.Places = PersonRecordReader.ReadPlaces(connection, transaction, placeIds, cancellationToken);

        // Commit ends the read transaction. If any query throws first, the using declaration
        // disposes the transaction and no data is returned.
        transaction.Commit();
        return data;
    }

    /// <summary>
    /// Appends to the list stored under the key, creating that list on first use, so every list in
    /// a map has at least one entry.
    /// </summary>
    private static void Add<TKey, T>(Dictionary<TKey, List<T>> map, TKey key, T value)
        where TKey : notnull
    {
        if (!map.TryGetValue(key, out var list)) map[key] = list = new List<T>();
        list.Add(value);
    }

    /// <summary>
    /// The column must hold a BLOB; the value is cast to byte[] and converted by Ids.FromBytes.
    /// </summary>
    private static Guid Id(SqliteDataReader r, int ordinal) => Solnolio.Core.Ids.FromBytes((byte[])r.GetValue(ordinal));
    /// <summary>
    /// NULL becomes null; any other value goes through Id.
    /// </summary>
    private static Guid? OptionalId(SqliteDataReader r, int ordinal) => r.IsDBNull(ordinal) ? null : Id(r, ordinal);
    private static string? Text(SqliteDataReader r, int ordinal) => TreeDetailsReader.Text(r, ordinal);
    /// <summary>
    /// Int and Double map NULL to null instead of throwing.
    /// </summary>
    private static int? Int(SqliteDataReader r, int ordinal) => r.IsDBNull(ordinal) ? null : r.GetInt32(ordinal);
    private static double? Double(SqliteDataReader r, int ordinal) => r.IsDBNull(ordinal) ? null : r.GetDouble(ordinal);
    /// <summary>
    /// Only the exact string "private" counts; any other value, including a different case, reads
    /// as public.
    /// </summary>
    private static bool IsPrivate(SqliteDataReader r, int ordinal) => r.GetString(ordinal) == "private";

    /// <summary>
    /// Live persons in id order; the same objects are indexed in PersonById.
    /// </summary>
    public List<Person> Persons { get; } = new();
    /// <summary>
    /// Index used by LivePerson to decide which links, names and participants survive.
    /// </summary>
    public Dictionary<Guid, Person> PersonById { get; } = new();
    /// <summary>
    /// Names per person id, in the query's sort order.
    /// </summary>
    public Dictionary<Guid, List<Name>> Names { get; } = new();
    public Dictionary<Guid, Couple> Couples { get; } = new();
    /// <summary>
    /// At most one link per (parent, child) pair.
    /// </summary>
    public Dictionary<(Guid Parent, Guid Child), ParentChild> ParentLinks { get; } = new();
    public List<SiblingGroup> SiblingGroups { get; } = new();
    public Dictionary<Guid, List<Association>> Associations { get; } = new();
    public Dictionary<Guid, Event> Events { get; } = new();
    /// <summary>
    /// Participants per event id, in sort_order, created_at, id order.
    /// </summary>
    public Dictionary<Guid, List<Participant>> ParticipantsOfEvent { get; } = new();
    /// <summary>
    /// Ordinal comparison makes event type codes case-sensitive.
    /// </summary>
    public Dictionary<string, EventType> EventTypes { get; } = new(StringComparer.Ordinal);
    public Dictionary<string, string> RoleNames { get; } = new(StringComparer.Ordinal);
    public List<Repository> Repositories { get; } = new();
    public List<Source> Sources { get; } = new();
    public Dictionary<Guid, List<SourceRepository>> SourceRepositories { get; } = new();
    public Dictionary<Guid, List<SourceEvent>> SourceEvents { get; } = new();
    public Dictionary<Guid, Citation> Citations { get; } = new();
    /// <summary>
    /// Citation refs grouped by the entity they annotate.
    /// </summary>
    public Dictionary<(string EntityType, Guid EntityId), List<CitationRef>> CitationRefs { get; } = new();
    public Dictionary<Guid, Note> Notes { get; } = new();
    /// <summary>
    /// Note ids per entity; place links are never stored here.
    /// </summary>
    public Dictionary<(string EntityType, Guid EntityId), List<Guid>> NoteRefs { get; } = new();
    /// <summary>Pointer uses per note, citations counted double (see the notes query above).</summary>
    public Dictionary<Guid, int> NoteUses { get; } = new();
    public List<Media> MediaItems { get; } = new();
    /// <summary>
    /// Files per media id, in sort order.
    /// </summary>
    public Dictionary<Guid, List<MediaFile>> MediaFiles { get; } = new();
    public Dictionary<(string EntityType, Guid EntityId), List<MediaRef>> MediaRefs { get; } = new();
    /// <summary>Media with at least one live link row.</summary>
    public HashSet<Guid> LinkedMedia { get; } = new();
    /// <summary>Place-note links, counted but not kept.</summary>
    public int PlaceNotes { get; private set; }
    public List<Tag> Tags { get; } = new();
    public Dictionary<(string EntityType, Guid EntityId), List<Guid>> TagRefs { get; } = new();
    public List<Collection> Collections { get; } = new();
    public List<ResearchTask> Tasks { get; } = new();
    public List<OwnHistory> History { get; } = new();
    public List<OnlineSearch> Searches { get; } = new();
    public Dictionary<(string EntityType, Guid EntityId), List<Guid>> TaskRefs { get; } = new();
    /// <summary>Tasks with at least one live link row.</summary>
    public HashSet<Guid> TasksWithRefs { get; } = new();
    /// <summary>
    /// Identifiers per entity, in creation order and without '_XREF' kinds.
    /// </summary>
    public Dictionary<(string EntityType, Guid EntityId), List<Identifier>> Identifiers { get; } = new();
    public Dictionary<(string EntityType, Guid EntityId), List<(string Url, string? Type)>> WebLinks { get; } = new();
    public Dictionary<(string EntityType, Guid EntityId), List<string>> Extras { get; } = new();
    public List<Submitter> Submitters { get; } = new();
    /// <summary>
    /// Set from TreeInfoEditor.SubmitterId before the transaction opens; it may be null.
    /// </summary>
    public Guid? TreeSubmitter { get; private set; }
    /// <summary>
    /// Holds LivingRule.Default until Read replaces it with the stored rule.
    /// </summary>
    public LivingRule LivingRule { get; private set; } = LivingRule.Default;
    public string? Language { get; private set; }
    public string? Copyright { get; private set; }
    /// <summary>
    /// Starts empty and is replaced once by the place read at the end of Read.
    /// </summary>
    public Dictionary<Guid, PersonRecordReader.PlaceText> Places { get; private set; } = new();

    /// <summary>
    /// Read never passes Status, so it stays null for persons loaded here.
    /// </summary>
    public sealed record Person(Guid Id, string Sex, bool? Living, bool Private, bool Locked, long Created, long Updated, string? Status = null);
    public sealed record Name(Guid Id, Guid PersonId, string Type, string? TypePhrase, string Form, string? Prefix,
        string? Given, string? Nickname, string? SurnamePrefix, string? Surname, string? Suffix, string? Text, string? Language,
        string? DateValue, string? DatePhrase, bool Private);
    /// <summary>
    /// Status is read from the last column of the couple query.
    /// </summary>
    public sealed record Couple(Guid Id, Guid? Partner1, Guid? Partner2, string Type, int Partner1Order, int Partner2Order,
        bool Private, bool Locked, long Created, long Updated, string? Status = null);
    public sealed record ParentChild(Guid Id, Guid Parent, Guid Child, string Pedigree, string? Phrase, string? Status, int? ChildOrder, bool Private);
    /// <summary>
    /// Members are only live persons, and a group is never published empty.
    /// </summary>
    public sealed record SiblingGroup(Guid Id, string Kind, IReadOnlyList<Guid> Members);
    public sealed record Association(Guid Id, Guid PersonId, Guid AssociateId, string Role, string? RolePhrase, bool Private);
    public sealed record Event(Guid Id, string Type, bool Occurred, string? Value, string? Descriptor, string? Description,
        string? DateValue, string? DatePhrase, int? DateSort, int? DateMin, int? DateMax, Guid? PlaceId, string? PlaceRecorded, string? PlaceDetail,
        string? Address, string? Cause, string? Agency, string? Religion, string? Confidence, bool Private, bool Locked);
    public sealed record Participant(Guid Id, Guid EventId, Guid? PersonId, Guid? CoupleId, string Role, string? RolePhrase,
        string? Age, bool IsPreferred, int SortOrder, string? Position);
    /// <summary>
    /// SortOrder defaults to 0, but Read always supplies the stored value.
    /// </summary>
    public sealed record EventType(string Code, string Name, bool IsAttribute, bool IsBuiltin, int SortOrder = 0);
    public sealed record Repository(Guid Id, string Name, string? Type, string? Address, string? Phone, string? Email, string? Description, long Created, long Updated);
    public sealed record Source(Guid Id, string Title, string? Abbreviation, string? Author, string? Publisher, string? Publication,
        string? Type, string? Classification, string? Agency, bool Private, long Created, long Updated);
    public sealed record SourceRepository(Guid SourceId, Guid RepositoryId, string? CallNumber, string? Medium, string? MediumPhrase);
    public sealed record SourceEvent(Guid SourceId, string? EventTypes, string? DateValue, string? DatePhrase, int? DateMin, int? DateMax, string? PlaceRecorded, Guid? PlaceId);
    public sealed record Citation(Guid Id, Guid SourceId, string? Page, string? DateValue, string? DatePhrase, string? Transcription,
        string? Accessed, Guid? InformantPerson, string? InformantName, string? InformantRelation, bool? Contemporary, bool Private);
    public sealed record CitationRef(Guid Id, Guid CitationId, string Field, int? Quality, string? InformationType, string? EvidenceType);
    public sealed record Note(Guid Id, string Type, string Text, string? Language, bool Private, long Created, long Updated);
    public sealed record Media(Guid Id, string Type, string? Title, string? Description, string? DateValue, string? DatePhrase,
        int? DateMin, int? DateMax, Guid? PlaceId, string? PlaceRecorded, bool Private, bool Locked, long Created, long Updated);
    /// <summary>
    /// Read always supplies Id and Display; the defaults apply only to other callers.
    /// </summary>
    public sealed record MediaFile(Guid MediaId, string Hash, string FileName, string? MimeType, string? Title, int? Width, int? Height, int Orientation,
        Guid Id = default, MediaDisplay? Display = null);
    public sealed record MediaRef(Guid MediaId, string? Caption, double? CropX, double? CropY, double? CropWidth, double? CropHeight, bool IsPrimary);
    public sealed record Tag(Guid Id, string Name, string? Color);
    public sealed record Collection(Guid Id, string Type, string Name, string? Description, IReadOnlyList<Guid> Items);
    public sealed record OwnHistory(Guid Id, string Title, string? Description, string? DateValue, string? DatePhrase,
        int? DateMin, int? DateMax, Guid? PlaceId, string? PlaceRecorded, string? Region);
    public sealed record OnlineSearch(string Name, string Template, int YearMargin, string Encoding, bool Hidden, string? ShippedId, string? ShippedTemplate);
    /// <summary>
    /// HasMore carries the completed-or-resolved flag computed in the task query.
    /// </summary>
    public sealed record ResearchTask(Guid Id, string Title, string? Description, string Status, string Priority, string? Resolution, bool HasMore);
    public sealed record Identifier(string Kind, string Value, string? Type);
    public sealed record Submitter(Guid Id, string Name, string? Address, string? Phone, string? Email, string? Language, long Created, long Updated);
}

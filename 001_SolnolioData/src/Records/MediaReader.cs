/*
 * Reads the pictures of a tree out of a SQLite database and shapes them into five results: a
 * catalog, one full record, resolved links, the pictures shown for events, and each person's
 * chosen picture. The public readers each open a deferred transaction, so all of their queries
 * read one consistent state of the database. ReadEntries builds the list entries that ReadAll,
 * ReadLinked and ReadEventImages share. Describe fills each link with facts about what it points
 * at and gathers the names of the persons it reaches. Query runs one command with an optional $id
 * parameter, and Batched or TreeDetailsReader.Batches expand lists of ids into IN clauses.
 */
using System.Globalization;
using Solnolio.Core.Media;
using Solnolio.Core.Names;
using Solnolio.Core.Places;
using Solnolio.Core.Records;
using Solnolio.Data.Tree;
using Microsoft.Data.Sqlite;

namespace Solnolio.Data.Records;

/// <summary>
/// Reads the pictures of a tree: the catalog list, their files, their links.
/// </summary>
public static class MediaReader
{
	/// <summary>The lightweight list, newest first, with each entry's display string joined in.</summary>
	public static MediaCatalog ReadAll(SqliteConnection connection, CancellationToken cancellationToken = default)
	{
		// The transaction is only read from and is disposed without a commit; it exists so the
		// entries and the collection counts come from the same state.
		using var transaction = connection.BeginTransaction(deferred: true);
		// A null id list makes ReadEntries read every live picture.
		var (rows, memberOf) = ReadEntries(connection, transaction, null, cancellationToken);

		// Counts the live pictures in each media collection. For example, picture A in collections
		// X and Y and picture B in X give X=2 and Y=1.
		var counts = new Dictionary<Guid, int>();
		foreach (var row in rows)
		{
			// Pictures that belong to no collection are absent from memberOf, hence the empty
			// fallback.
			foreach (var collection in memberOf.GetValueOrDefault(row.Id) ?? [])
				counts[collection] = counts.GetValueOrDefault(collection) + 1;
		}
		// Collections that no picture belongs to still appear, with a count of 0 from
		// GetValueOrDefault.
		return new MediaCatalog(rows, ReadCollections(connection, transaction, cancellationToken, counts));
	}

	/// <summary>A picture in full: its files, its links and their display names, its collections.</summary>
	public static MediaRecord? Read(SqliteConnection connection, Guid mediaId,
		CancellationToken cancellationToken = default)
	{
		using var transaction = connection.BeginTransaction(deferred: true);
		(string Type, string? Title, string? Description, string? Date, string? Phrase, string? Recorded,
			Guid? PlaceId, long CreatedAt, bool Locked)? row = null;
		// The row stays null when no live media row has this id. Should several rows match, the
		// callback keeps the last one. The locked column is stored as an integer, and only 1
		// counts as locked.
		Query(connection, transaction, cancellationToken,
"""
SELECT media_type, title, description, date_value, date_phrase, place_recorded, place_id, created_at, locked
FROM media WHERE id = $id AND deleted_at IS NULL;
""", mediaId,
			r => row = ((string)r["media_type"], Text(r, 1), Text(r, 2), Text(r, 3), Text(r, 4), Text(r, 5),
				r.IsDBNull(6) ? null : Id(r, 6), (long)r["created_at"], (long)r["locked"] == 1));
		// Unwraps the nullable tuple, so an unknown or deleted id returns null instead of
		// throwing.
		if (row is not { } found)
			return null;

		// Only this query selects exif_data, as column 17, which File reads when exif is true.
		var files = new List<MediaFileRecord>();
		Query(connection, transaction, cancellationToken,
"""
SELECT id, content_hash, original_filename, mime_type, title, width_px, height_px, size_bytes, orientation,
       rotation_fine, crop_x, crop_y, crop_width, crop_height, tone, brightness, contrast, exif_data
FROM media_file WHERE media_id = $id AND deleted_at IS NULL
ORDER BY sort_order, created_at;
""", mediaId, r => files.Add(File(r, 0, exif: true)));

		// The entity's display fields stay null here for Describe to fill. Crop reads the link's
		// own crop from columns 5 to 8.
		var links = new List<MediaLinkRecord>();
		Query(connection, transaction, cancellationToken,
"""
SELECT id, entity_type, entity_id, caption, is_primary, crop_x, crop_y, crop_width, crop_height
FROM media_ref WHERE media_id = $id AND deleted_at IS NULL
ORDER BY sort_order, created_at;
""", mediaId, r => links.Add(new MediaLinkRecord(Id(r, 0), (string)r["entity_type"], Id(r, 2),
			Text(r, 3), (long)r["is_primary"] == 1, null, null, null, null, null, null, null, Crop(r, 5))));

		// Describe keeps the order of links, and it returns names for every person that the links
		// reach.
		var (described, persons) = Describe(connection, transaction, links, cancellationToken);

		var style = PlaceDisplay.Style;
		// A linked place gives its resolved display text. Without a place_id, only the free-text
		// place_recorded is left for Pick.
		string? recorded = found.PlaceId is { } rid
			? PersonRecordReader.ReadPlaces(connection, transaction, [rid], cancellationToken).GetValueOrDefault(rid)?.Text
			: null;
		var place = style.Pick(recorded, found.Recorded);

		// The per-collection count is not computed for a single picture, so it is always 0 here.
		var collections = new List<MediaCollectionRecord>();
		Query(connection, transaction, cancellationToken,
"""
SELECT c.id, c.name, c.description
FROM collection_item ci
JOIN collection c ON c.id = ci.collection_id AND c.deleted_at IS NULL AND c.collection_type = 'media'
WHERE ci.entity_type = 'media' AND ci.entity_id = $id AND ci.deleted_at IS NULL
ORDER BY c.sort_order, c.name;
""", mediaId, r => collections.Add(new MediaCollectionRecord(Id(r, 0), (string)r["name"], Text(r, 2), 0)));

		// found.Recorded is passed as well as the picked place, so the raw recorded text stays
		// available next to the display choice.
		return new MediaRecord(mediaId, found.Type, found.Title, found.Description, found.Date, found.Phrase,
			place, files, described, found.CreatedAt, found.Locked,
			collections, persons, found.Recorded);
	}

	/// <summary>The requested links, resolved to their picture and display string.</summary>
	public static LinkedMediaList ReadLinked(SqliteConnection connection, IReadOnlyList<MediaLinkTarget> records,
		CancellationToken cancellationToken = default)
	{
		using var transaction = connection.BeginTransaction(deferred: true);

		// Each link is only as durable as the picture behind it, so the join keeps the picture's own rules.
		var pairs = new List<(Guid Media, MediaLinkRecord Link)>();
		// Distinct uses MediaLinkTarget's equality, so an equal request is queried only once.
		foreach (var request in records.Distinct())
		{
			// Each request runs its own command. The join to media drops links whose picture is
			// deleted.
			using var command = connection.CreateCommand();
			command.Transaction = transaction;
			command.CommandText =
"""
SELECT r.media_id, r.id, r.caption, r.is_primary, r.crop_x, r.crop_y, r.crop_width, r.crop_height
FROM media_ref r JOIN media m ON m.id = r.media_id AND m.deleted_at IS NULL
WHERE r.entity_type = $type AND r.entity_id = $id AND r.deleted_at IS NULL
ORDER BY r.sort_order, r.created_at;
""";
			command.Parameters.AddWithValue("$type", request.EntityType);
			// Ids are stored as bytes from Ids.ToBytes, which is the form Id reads back with
			// Ids.FromBytes.
			command.Parameters.AddWithValue("$id", Solnolio.Core.Ids.ToBytes(request.EntityId));
			// Cancellation is checked between requests. Query registers command.Cancel, but this
			// command does not.
			cancellationToken.ThrowIfCancellationRequested();
			using var reader = command.ExecuteReader();
			while (reader.Read())
			{
				// The link takes its entity type and id from the request rather than from the row,
				// since the WHERE clause already fixes them.
				pairs.Add((Id(reader, 0), new MediaLinkRecord(
					Id(reader, 1), request.EntityType, request.EntityId, Text(reader, 2),
					(long)reader["is_primary"] == 1,
					null, null, null, null, null, null, null, Crop(reader, 4))));
			}
		}

		// With no links, no media or names are read at all.
		if (pairs.Count == 0)
			return LinkedMediaList.Empty;

		// The catalog's own query, so a link's media carries exactly its list's facts.
		var media = ReadEntries(connection, transaction, [.. pairs.Select(p => p.Media).Distinct()],
			cancellationToken).Rows.ToDictionary(e => e.Id);
		// described[i] corresponds to pairs[i], because Describe returns one link per input link,
		// in order.
		var (described, names) = Describe(connection, transaction, [.. pairs.Select(p => p.Link)],
			cancellationToken);

		// A picture that ReadEntries did not return is skipped, and its described link is dropped
		// with it.
		var linked = new List<LinkedMedia>();
		for (var i = 0; i < pairs.Count; i++)
		{
			if (media.TryGetValue(pairs[i].Media, out var entry))
				linked.Add(new LinkedMedia(entry, described[i]));
		}
		// The names cover the persons of every described link, including any whose picture was
		// skipped.
		return new LinkedMediaList(linked, names);
	}

	/// <summary>
	/// The pictures of the given events: the event's own pictures, and the pictures of its citations,
	/// in this order — the event's own, then the ones of citations on the event itself, then those of
	/// citations on its participants, each by position, duplicates once.
	/// </summary>
	public static IReadOnlyList<EventImage> ReadEventImages(SqliteConnection connection,
		IReadOnlyList<Guid> eventIds, CancellationToken cancellationToken = default)
	{
		// Distinct keeps the first occurrence of each id, and the result lists events in this
		// order.
		var ids = eventIds.Distinct().ToList();
		// An empty request returns before any transaction is opened.
		if (ids.Count == 0)
			return [];

		// Every query below runs inside this one transaction.
		using var transaction = connection.BeginTransaction(deferred: true);

		// The event's own pictures.
		var direct = new Dictionary<Guid, List<(Guid Media, long Sort, long Created)>>();
		// Batches fills {0} with the ids, batch by batch. Deleted pictures are not filtered here;
		// ReadEntries drops them later.
		TreeDetailsReader.Batches(connection, transaction, ids, cancellationToken,
"""
SELECT r.entity_id, r.media_id, r.sort_order, r.created_at
FROM media_ref r
WHERE r.entity_type = 'event' AND r.entity_id IN ({0}) AND r.deleted_at IS NULL;
""", r => Add(direct, Id(r, 0), (Id(r, 1), (long)r["sort_order"], (long)r["created_at"])));

		// Where each citation is cited: directly on the event, or on one of its participants.
		var cited = new Dictionary<Guid, List<(Guid Citation, int Relation, long Sort, long Created)>>();
		// Relation 0 marks a citation placed on the event itself. It sorts ahead of participant
		// citations.
		TreeDetailsReader.Batches(connection, transaction, ids, cancellationToken,
"""
SELECT cr.entity_id, cr.citation_id, cr.sort_order, cr.created_at
FROM citation_ref cr
WHERE cr.entity_type = 'event' AND cr.entity_id IN ({0}) AND cr.deleted_at IS NULL;
""", r => Add(cited, Id(r, 0), (Id(r, 1), 0, (long)r["sort_order"], (long)r["created_at"])));
		// Relation 1 marks a citation on one of the event's live participants. The CROSS JOIN acts
		// as an inner join through its WHERE conditions.
		TreeDetailsReader.Batches(connection, transaction, ids, cancellationToken,
"""
SELECT p.event_id, cr.citation_id, cr.sort_order, cr.created_at
FROM event_participant p
CROSS JOIN citation_ref cr
WHERE p.event_id IN ({0}) AND p.deleted_at IS NULL
  AND cr.entity_type = 'event_participant' AND cr.entity_id = p.id AND cr.deleted_at IS NULL;
""", r => Add(cited, Id(r, 0), (Id(r, 1), 1, (long)r["sort_order"], (long)r["created_at"])));

		// The cited sources' titles and pages, and the pictures on those citations.
		var citations = new Dictionary<Guid, (string? Title, string? Page)>();
		// Maps a citation id to its pictures, with their sort keys.
		var citationMedia = new Dictionary<Guid, List<(Guid Media, long Sort, long Created)>>();
		// Gathers citation ids from both relations, once each.
		var citationIds = cited.Values.SelectMany(c => c).Select(c => c.Citation).Distinct().ToList();
		// Without citations, the two queries on citations are skipped, and citation lookups below
		// find nothing.
		if (citationIds.Count > 0)
		{
			// Citations that are deleted are absent from this map and are skipped when the result
			// is built.
			TreeDetailsReader.Batches(connection, transaction, citationIds, cancellationToken,
"""
SELECT c.id, s.title, c.page
FROM citation c JOIN source s ON s.id = c.source_id
WHERE c.id IN ({0}) AND c.deleted_at IS NULL;
""", r => citations[Id(r, 0)] = (Text(r, 1), Text(r, 2)));

			TreeDetailsReader.Batches(connection, transaction, citationIds, cancellationToken,
"""
SELECT r.entity_id, r.media_id, r.sort_order, r.created_at
FROM media_ref r
WHERE r.entity_type = 'citation' AND r.entity_id IN ({0}) AND r.deleted_at IS NULL;
""", r => Add(citationMedia, Id(r, 0), (Id(r, 1), (long)r["sort_order"], (long)r["created_at"])));
		}

		// Picture ids come from both the event links and the citation links.
		var mediaIds = direct.Values.Concat(citationMedia.Values).SelectMany(m => m)
			.Select(m => m.Media).Distinct().ToList();
		// No linked pictures means no images, and ReadEntries is not called.
		if (mediaIds.Count == 0)
			return [];

		// ReadEntries drops deleted media. IsPicture then judges each entry by its type and by its
		// first live file's MIME type, which is null when it has no files.
		var pictures = ReadEntries(connection, transaction, mediaIds, cancellationToken).Rows
			.Where(e => MediaTypes.IsPicture(e.Type, e.File?.MimeType))
			.ToDictionary(e => e.Id);

		var result = new List<EventImage>();
		foreach (var eventId in ids)
		{
			// Duplicates are removed per event, so one picture can still appear under several
			// events.
			var shown = new HashSet<Guid>();
			foreach (var link in (direct.GetValueOrDefault(eventId) ?? [])
				.OrderBy(l => l.Sort).ThenBy(l => l.Created))
			{
				// The event's own pictures come first, ordered by sort_order and then by
				// created_at.
				if (pictures.TryGetValue(link.Media, out var media) && shown.Add(media.Id))
					result.Add(new EventImage(eventId, media, null, null, null));
			}
			// Distinct keeps a citation's first position. A citation on both the event and a
			// participant is therefore placed with relation 0.
			foreach (var mention in (cited.GetValueOrDefault(eventId) ?? [])
				.OrderBy(c => c.Relation).ThenBy(c => c.Sort).ThenBy(c => c.Created)
				.Select(c => c.Citation).Distinct())
			{
				// Citations that are deleted or were never read are skipped, and so are their
				// pictures.
				if (!citations.TryGetValue(mention, out var citation))
					continue;
				foreach (var link in (citationMedia.GetValueOrDefault(mention) ?? [])
					.OrderBy(l => l.Sort).ThenBy(l => l.Created))
				{
					// A picture already shown directly, or through an earlier citation, is not
					// added again. This keeps the first citation that led to it.
					if (pictures.TryGetValue(link.Media, out var media) && shown.Add(media.Id))
						result.Add(new EventImage(eventId, media, mention, citation.Title, citation.Page));
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Creates the list for a key the first time that key is seen.
	/// </summary>
	private static void Add<T>(Dictionary<Guid, List<T>> lists, Guid key, T value)
	{
		if (!lists.TryGetValue(key, out var list))
			lists[key] = list = [];
		list.Add(value);
	}

	/// <summary>
	/// Each person's chosen picture, in one pass instead of one query per person.
	/// </summary>
	internal static Dictionary<Guid, PersonPicture> ReadPersonPictures(SqliteConnection connection,
		SqliteTransaction transaction, IReadOnlyList<Guid> persons, CancellationToken cancellationToken)
	{
		// For each person, keeps the primary link with the smallest (sort_order, created_at). The
		// comparison is strict, so later file rows of the same link never replace its first file.
		// For example, if link B (sort 1) arrives first, link A (sort 0) replaces it.
		var pictures = new Dictionary<Guid, (long Sort, long Created, PersonPicture Picture)>();
		TreeDetailsReader.Batches(connection, transaction, persons, cancellationToken,
"""
SELECT r.entity_id, r.media_id, r.id, r.crop_x, r.crop_y, r.crop_width, r.crop_height, r.sort_order, r.created_at,
       f.id, f.content_hash, f.original_filename, f.mime_type, f.title, f.width_px, f.height_px, f.size_bytes, f.orientation,
       f.rotation_fine, f.crop_x, f.crop_y, f.crop_width, f.crop_height, f.tone, f.brightness, f.contrast
FROM media_ref r
CROSS JOIN media m
CROSS JOIN media_file f
WHERE r.entity_type = 'person' AND r.entity_id IN ({0}) AND r.is_primary = 1 AND r.deleted_at IS NULL
  AND m.id = r.media_id AND m.deleted_at IS NULL
  AND f.media_id = r.media_id AND f.deleted_at IS NULL
ORDER BY f.sort_order, f.created_at;
""", r =>
		{
			// Reads the person's id and the link's sort keys for this row.
			var person = Id(r, 0);
			var sort = (long)r["sort_order"];
			var created = (long)r["created_at"];
			// The files are read back in their order; the first of them is the picture.
			if (!pictures.TryGetValue(person, out var found)
				|| (found.Sort, found.Created).CompareTo((sort, created)) > 0)
			{
				// File columns start at ordinal 9, and the link's own crop is at ordinals 3 to 6.
				pictures[person] = (sort, created,
					new PersonPicture(Id(r, 1), Id(r, 2), File(r, 9, exif: false), Crop(r, 3)));
			}
		});

		// Drops the sort keys and keeps only the pictures.
		return pictures.ToDictionary(p => p.Key, p => p.Value.Picture);
	}

	/// <summary>What each link is of, and who it reaches. Caller holds the transaction.</summary>
	internal static (List<MediaLinkRecord> Links, Dictionary<Guid, NameParts> Names) Describe(
		SqliteConnection connection, SqliteTransaction transaction, IReadOnlyList<MediaLinkRecord> links,
		CancellationToken cancellationToken)
	{
		// A couple reaches both its partners, an event its principals.
		var described = new List<MediaLinkRecord>(links.Count);
		// The set merges persons across links, so names are read once even when several links
		// reach the same person.
		var persons = new HashSet<Guid>();
		foreach (var link in links)
		{
			// A source gets its title, which is null if the source is deleted. A citation gets its
			// details. Other entity types pass through unchanged, with no persons.
			var extended = link.EntityType switch
			{
				"person" => link with { Persons = [link.EntityId] },
				"couple" => link with { Persons = Partners(connection, transaction, link.EntityId) },
				"event" => Event(connection, transaction, link),
				"source" => link with { Title = Scalar(connection, transaction,
					"SELECT title FROM source WHERE id = $id AND deleted_at IS NULL;", link.EntityId) },
				"citation" => Citation(connection, transaction, link),
				_ => link,
			};
			// Persons stays null for links that reach no one.
			persons.UnionWith(extended.Persons ?? []);
			described.Add(extended);
		}

		// The names query is skipped when no link reaches a person.
		var names = persons.Count == 0
			? new Dictionary<Guid, NameParts>()
			: TreeDetailsReader.ReadNames(connection, transaction, [.. persons], cancellationToken);
		return (described, names);
	}

	private static List<Guid> Partners(SqliteConnection connection, SqliteTransaction? transaction, Guid coupleId)
	{
		var partners = new List<Guid>();
		// This lookup runs without a cancellation token. A couple that is missing or deleted
		// yields an empty list, and null partners are skipped.
		Query(connection, transaction, CancellationToken.None,
			"SELECT partner1_id, partner2_id FROM couple WHERE id = $id AND deleted_at IS NULL;",
			coupleId, r =>
			{
				for (var i = 0; i < 2; i++)
				{
					if (!r.IsDBNull(i))
						partners.Add(Id(r, i));
				}
			});
		return partners;
	}

	private static MediaLinkRecord Event(SqliteConnection connection, SqliteTransaction? transaction,
		MediaLinkRecord link)
	{
		// If the event is missing or deleted, the link keeps its original fields, and only Persons
		// is set.
		var described = link;
		Query(connection, transaction, CancellationToken.None,
"""
SELECT event_type, date_value, date_phrase FROM event WHERE id = $id AND deleted_at IS NULL;
""", link.EntityId, r => described = link with
		{
			EventType = (string)r["event_type"],
			DateValue = Text(r, 1),
			DatePhrase = Text(r, 2),
		});

		var principals = new List<Guid>();
		// A principal with a person_id counts only when that person is live and of kind 'person'.
		// A row that names only a couple expands into that couple's partners.
		Query(connection, transaction, CancellationToken.None,
"""
SELECT p.person_id, p.couple_id FROM event_participant p
LEFT JOIN person ps ON ps.id = p.person_id
WHERE p.event_id = $id AND p.role = '_PRIN' AND p.deleted_at IS NULL
  AND (p.person_id IS NULL OR (ps.deleted_at IS NULL AND ps.kind = 'person'))
ORDER BY p.sort_order, p.created_at;
""", link.EntityId, r =>
		{
			if (!r.IsDBNull(0))
				principals.Add(Id(r, 0));
			else if (!r.IsDBNull(1))
				principals.AddRange(Partners(connection, transaction, Id(r, 1)));
		});

		// Distinct keeps each person once, at their first position. This covers a person who is a
		// principal both alone and through a couple.
		return described with { Persons = principals.Distinct().ToList() };
	}

	private static MediaLinkRecord Citation(SqliteConnection connection, SqliteTransaction? transaction,
		MediaLinkRecord link)
	{
		// A missing or deleted citation leaves the link unchanged.
		var described = link;
		Query(connection, transaction, CancellationToken.None,
"""
SELECT s.title, c.page, c.date_value, c.date_phrase, c.source_id
FROM citation c JOIN source s ON s.id = c.source_id
WHERE c.id = $id AND c.deleted_at IS NULL;
""", link.EntityId, r => described = link with
		{
			Title = (string)r["title"],
			Detail = Text(r, 1),
			DateValue = Text(r, 2),
			DatePhrase = Text(r, 3),
			SourceId = Id(r, 4),
		});
		return described;
	}

	private static string? Scalar(SqliteConnection connection, SqliteTransaction? transaction,
		string sql, Guid id)
	{
		using var command = connection.CreateCommand();
		command.Transaction = transaction;
		command.CommandText = sql;
		command.Parameters.AddWithValue("$id", Solnolio.Core.Ids.ToBytes(id));
		// ExecuteScalar gives null for no row and DBNull for a NULL column. The `as string` turns
		// both into null.
		return command.ExecuteScalar() as string;
	}

	private static (List<MediaListEntry> Rows, Dictionary<Guid, List<Guid>> MemberOf) ReadEntries(
		SqliteConnection connection, SqliteTransaction? transaction, IReadOnlyList<Guid>? ids,
		CancellationToken cancellationToken)
	{
		// The live files of these pictures, in their order: the first of them, and how many there are.
		var files = new Dictionary<Guid, (MediaFileRecord File, int Count)>();
		// Rows arrive in file order, so the first row per picture fixes its file, and later rows
		// only add to the count. Three files give the first file and a count of 3.
		Batched("""
SELECT f.media_id, f.id, f.content_hash, f.original_filename, f.mime_type, f.title, f.width_px, f.height_px, f.size_bytes, f.orientation,
       f.rotation_fine, f.crop_x, f.crop_y, f.crop_width, f.crop_height, f.tone, f.brightness, f.contrast
FROM media_file f
WHERE f.deleted_at IS NULL {0}
ORDER BY f.sort_order, f.created_at;
""", "AND f.media_id IN ({0})", r =>
		{
			var media = Id(r, 0);
			files[media] = files.TryGetValue(media, out var found)
				? (found.File, found.Count + 1)
				: (File(r, 1, exif: false), 1);
		});

		// Counts the live link rows of each picture, whatever they point at.
		var links = new Dictionary<Guid, int>();
		Batched("""
SELECT media_id, count(*) FROM media_ref WHERE deleted_at IS NULL {0} GROUP BY media_id;
""", "AND media_id IN ({0})", r => links[Id(r, 0)] = (int)(long)r["count(*)"]);

		// Their collections, in the order the collections are listed.
		var memberOf = new Dictionary<Guid, List<Guid>>();
		// Lists each picture's collections in the order the collections themselves are listed.
		Batched("""
SELECT ci.entity_id, ci.collection_id
FROM collection_item ci
JOIN collection c ON c.id = ci.collection_id AND c.deleted_at IS NULL AND c.collection_type = 'media'
WHERE ci.entity_type = 'media' AND ci.deleted_at IS NULL {0}
ORDER BY c.sort_order, c.name;
""", "AND ci.entity_id IN ({0})", r =>
		{
			var media = Id(r, 0);
			if (!memberOf.TryGetValue(media, out var collections))
				memberOf[media] = collections = [];
			collections.Add(Id(r, 1));
		});

		// The pictures themselves, newest first.
		var rows = new List<(Guid Id, string Type, string? Title, string? Description, string? Date,
			string? Phrase, int? SortDate, (string? Recorded, Guid? PlaceId, long CreatedAt))>();
		// Rows come newest first, with ties broken by id.
		Batched("""
SELECT id, media_type, title, description, date_value, date_phrase, date_sort, place_recorded, place_id, created_at
FROM media WHERE deleted_at IS NULL {0}
ORDER BY created_at DESC, id DESC;
""", "AND id IN ({0})", r => rows.Add((Id(r, 0), (string)r["media_type"], Text(r, 2), Text(r, 3), Text(r, 4),
			Text(r, 5), r.IsDBNull(6) ? null : (int)(long)r["date_sort"], (Text(r, 7), r.IsDBNull(8) ? null : Id(r, 8),
				(long)r["created_at"]))));
		// Several batches each carry their own order, so the combined list is sorted again by
		// CreatedAt, then by Id.
		if (ids != null)
			rows = [.. rows.OrderByDescending(x => x.Item8.CreatedAt).ThenByDescending(x => x.Id)];

		// Their places, read in one pass.
		var places = PersonRecordReader.ReadPlaces(connection, transaction,
			[.. rows.Where(r => r.Item8.PlaceId is not null).Select(r => r.Item8.PlaceId!.Value).Distinct()],
			cancellationToken);

		// A picture without live files gets a default tuple, which means a null file and a count
		// of 0. A picture without links gets a link count of 0.
		var entries = rows.Select(r =>
		{
			var file = files.GetValueOrDefault(r.Id);
			var style = PlaceDisplay.Style;
			string? recorded = r.Item8.PlaceId is { } placeId ? places.GetValueOrDefault(placeId)?.Text : null;
			return new MediaListEntry(r.Id, r.Type, r.Title, r.Description, r.Date, r.Phrase, r.SortDate,
				style.Pick(recorded, r.Item8.Recorded),
				file.File, file.Count, links.GetValueOrDefault(r.Id), r.Item8.CreatedAt,
				memberOf.GetValueOrDefault(r.Id) ?? []);
		}).ToList();
		return (entries, memberOf);

		// With null ids, {0} becomes empty and one query reads the whole table. Otherwise the
		// where clause replaces {0}, for example "AND id IN ({0})", and Batches fills the new {0}
		// with ids.
		void Batched(string sql, string where, Action<SqliteDataReader> row)
		{
			if (ids == null)
			{
				Query(connection, transaction, cancellationToken,
					string.Format(CultureInfo.InvariantCulture, sql, ""), null, row);
				return;
			}
			TreeDetailsReader.Batches(connection, transaction, ids, cancellationToken,
				string.Format(CultureInfo.InvariantCulture, sql, where), row);
		}
	}

	/// <summary>
	/// Lists every live media collection with its count from counts, and 0 when it has none.
	/// </summary>
	private static List<MediaCollectionRecord> ReadCollections(SqliteConnection connection,
		SqliteTransaction? transaction, CancellationToken cancellationToken, Dictionary<Guid, int> counts)
	{
		var collections = new List<MediaCollectionRecord>();
		Query(connection, transaction, cancellationToken,
"""
SELECT id, name, description FROM collection
WHERE collection_type = 'media' AND deleted_at IS NULL
ORDER BY sort_order, name;
""", null, r =>
		{
			var id = Id(r, 0);
			collections.Add(new MediaCollectionRecord(id, (string)r["name"], Text(r, 2),
				counts.GetValueOrDefault(id)));
		});
		return collections;
	}

	/// <summary>
	/// Columns relative to first: id, hash, filename, MIME type, title, width, height, size,
	/// orientation at +8, rotation at +9, crop at +10 to +13, tone at +14, brightness at +15,
	/// contrast at +16 and exif at +17. The crop is set only when all four of its values are
	/// present.
	/// </summary>
	private static MediaFileRecord File(SqliteDataReader r, int first, bool exif) =>
		new(Id(r, first), (string)r[first + 1], (string)r[first + 2], Text(r, first + 3), Text(r, first + 4),
			r.IsDBNull(first + 5) ? null : r.GetInt32(first + 5), r.IsDBNull(first + 6) ? null : r.GetInt32(first + 6),
			r.IsDBNull(first + 7) ? null : r.GetInt64(first + 7), (int)(long)r[first + 8],
			exif ? Text(r, first + 17) : null, r.GetDouble(first + 9),
			r.IsDBNull(first + 10) || r.IsDBNull(first + 11) || r.IsDBNull(first + 12) || r.IsDBNull(first + 13)
				? null : new MediaCrop(r.GetDouble(first + 10), r.GetDouble(first + 11), r.GetDouble(first + 12), r.GetDouble(first + 13)),
			PictureTones.FromCode((string)r[first + 14]), r.GetDouble(first + 15), r.GetDouble(first + 16));

	/// <summary>
	/// A crop is all or nothing: one NULL among the four columns gives null.
	/// </summary>
	private static MediaCrop? Crop(SqliteDataReader r, int first) =>
		r.IsDBNull(first) || r.IsDBNull(first + 1) || r.IsDBNull(first + 2) || r.IsDBNull(first + 3)
			? null : new MediaCrop(r.GetDouble(first), r.GetDouble(first + 1), r.GetDouble(first + 2), r.GetDouble(first + 3));

	/// <summary>
	/// Checks cancellation before the command starts, and cancels the running command if the token
	/// fires while rows are read. Each row is handed to the callback while the reader is open.
	/// </summary>
	private static void Query(
		SqliteConnection connection, SqliteTransaction? transaction, CancellationToken cancellationToken,
		string sql, Guid? id, Action<SqliteDataReader> row)
	{
		cancellationToken.ThrowIfCancellationRequested();
		using var command = connection.CreateCommand();
		command.Transaction = transaction;
		command.CommandText = sql;
		if (id is { } value)
			command.Parameters.AddWithValue("$id", Solnolio.Core.Ids.ToBytes(value));
		using var registration = cancellationToken.Register(command.Cancel);
		using var reader = command.ExecuteReader();
		while (reader.Read())
			row(reader);
	}

	/// <summary>
	/// Ids are stored as byte blobs and turned back into Guids by Ids.FromBytes.
	/// </summary>
	private static Guid Id(SqliteDataReader reader, int ordinal) => Solnolio.Core.Ids.FromBytes((byte[])reader.GetValue(ordinal));

	private static string? Text(SqliteDataReader reader, int ordinal) => TreeDetailsReader.Text(reader, ordinal);
}

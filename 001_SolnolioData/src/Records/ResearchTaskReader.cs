using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Solnolio.Core;
using Solnolio.Core.Records;
using Solnolio.Data.Tree;
using Microsoft.Data.Sqlite;

namespace Solnolio.Data.Records
{
    /// <summary>
    /// Builds research task catalogs from SQLite by running a fixed sequence of queries, each
    /// filling a dictionary that later queries use, then assembling task entries and one batch of
    /// person names.
    /// </summary>
    public static class ResearchTaskReader
    {
        /// <summary>
        /// Passing a null task id turns every query's "$task IS NULL" test true, so all live tasks
        /// are read.
        /// </summary>
        public static ResearchTaskCatalog ReadAll(SqliteConnection connection, CancellationToken cancellationToken = default) => Read(connection, null, cancellationToken);
        /// <summary>
        /// If the id matches no undeleted task, the task query returns no rows and the catalog
        /// holds no tasks.
        /// </summary>
        public static ResearchTaskCatalog ReadOne(SqliteConnection connection, Guid taskId, CancellationToken cancellationToken = default) => Read(connection, taskId, cancellationToken);

        private static ResearchTaskCatalog Read(SqliteConnection connection, Guid? task, CancellationToken cancellationToken)
        {
            // Every query below runs inside this one transaction, so they all read from the same
            // database state.
            using var tx = connection.BeginTransaction(deferred: true);
            var goals = new Dictionary<Guid, (string, Guid)>();
            // Keyed by task id; if a task has several live goal rows, the last row read overwrites
            // the earlier ones.
            Query(connection, tx, task, cancellationToken, "SELECT task_id, goal_key, person_id FROM research_goal_task WHERE deleted_at IS NULL AND ($task IS NULL OR task_id = $task);",
                r => goals[Id(r, 0)] = (r.GetString(1), Id(r, 2)));
            var persons = new HashSet<Guid>();
            // Only referenced persons whose person row is not deleted are kept, so links to
            // deleted persons are dropped later.
            Query(connection, tx, task, cancellationToken, "SELECT r.entity_id FROM research_task_ref r\nJOIN person p ON p.id = r.entity_id AND p.deleted_at IS NULL\nWHERE r.entity_type = 'person' AND r.deleted_at IS NULL AND ($task IS NULL OR r.task_id = $task);",
                r => persons.Add(Id(r, 0)));
            var couples = new Dictionary<Guid, List<Guid>>();
            // Must run before the event query, which looks up couple ids here. Couples come from
            // direct references or as participants of referenced events. A null partner is
            // filtered out, so a couple with only partner1 yields a one-element list.
            Query(connection, tx, task, cancellationToken, "SELECT id, partner1_id, partner2_id FROM couple\nWHERE deleted_at IS NULL AND id IN (\n    SELECT entity_id FROM research_task_ref WHERE entity_type = 'couple' AND deleted_at IS NULL AND ($task IS NULL OR task_id = $task)\n    UNION\n    SELECT p.couple_id FROM research_task_ref r\n    JOIN event_participant p ON p.event_id = r.entity_id AND p.deleted_at IS NULL\n    WHERE r.entity_type = 'event' AND r.deleted_at IS NULL AND ($task IS NULL OR r.task_id = $task) AND p.couple_id IS NOT NULL);",
                r => couples[Id(r, 0)] = new[] { OptionalId(r, 1), OptionalId(r, 2) }.OfType<Guid>().ToList());
            var events = new Dictionary<Guid, (string Type, List<Guid> Couples)>();
            // The LEFT JOIN keeps referenced events that have no '_PRIN' participant, giving them
            // an empty list. Rows arrive in participant sort order, and each row adds either its
            // person or the partners of its couple. A couple not loaded above adds nothing.
            Query(connection, tx, task, cancellationToken, "SELECT e.id, e.event_type, p.person_id, p.couple_id\nFROM research_task_ref r\nJOIN event e ON e.id = r.entity_id AND e.deleted_at IS NULL\nLEFT JOIN event_participant p ON p.event_id = e.id AND p.deleted_at IS NULL AND p.role = '_PRIN'\nWHERE r.entity_type = 'event' AND r.deleted_at IS NULL AND ($task IS NULL OR r.task_id = $task)\nORDER BY p.sort_order;",
                r => { var e = Id(r, 0); if (!events.TryGetValue(e, out var item)) events[e] = item = (r.GetString(1), new()); var person = OptionalId(r, 2); if (person is { } p) item.Couples.Add(p); else if (OptionalId(r, 3) is { } cid && couples.TryGetValue(cid, out var cs)) item.Couples.AddRange(cs); });
            var parentLinks = new Dictionary<Guid, (Guid ChildId, Guid ParentId)>();
            // Maps each referenced parent_child row id to its child and parent ids.
            Query(connection, tx, task, cancellationToken, "SELECT pc.id, pc.child_id, pc.parent_id FROM research_task_ref r\nJOIN parent_child pc ON pc.id = r.entity_id AND pc.deleted_at IS NULL\nWHERE r.entity_type = 'parent_child' AND r.deleted_at IS NULL AND ($task IS NULL OR r.task_id = $task);",
                r => parentLinks[Id(r, 0)] = (Id(r, 1), Id(r, 2)));
            var titles = new Dictionary<(string Type, Guid Id), string>();
            // Citation titles join the source title with the page when the page is non-empty:
            // "Census" with page "12" gives "Census, 12". An empty or null page gives just
            // "Census".
            Query(connection, tx, task, cancellationToken, "SELECT 'source', s.id, s.title FROM research_task_ref r\nJOIN source s ON s.id = r.entity_id AND s.deleted_at IS NULL\nWHERE r.entity_type = 'source' AND r.deleted_at IS NULL AND ($task IS NULL OR r.task_id = $task)\nUNION ALL\nSELECT 'repository', x.id, x.name FROM research_task_ref r\nJOIN repository x ON x.id = r.entity_id AND x.deleted_at IS NULL\nWHERE r.entity_type = 'repository' AND r.deleted_at IS NULL AND ($task IS NULL OR r.task_id = $task)\nUNION ALL\nSELECT 'place', x.id, x.name FROM research_task_ref r\nJOIN place x ON x.id = r.entity_id AND x.deleted_at IS NULL\nWHERE r.entity_type = 'place' AND r.deleted_at IS NULL AND ($task IS NULL OR r.task_id = $task)\nUNION ALL\nSELECT 'media', x.id, x.title FROM research_task_ref r\nJOIN media x ON x.id = r.entity_id AND x.deleted_at IS NULL\nWHERE r.entity_type = 'media' AND r.deleted_at IS NULL AND ($task IS NULL OR r.task_id = $task)\nUNION ALL\nSELECT 'citation', c.id, s.title || coalesce(', ' || nullif(c.page, ''), '') FROM research_task_ref r\nJOIN citation c ON c.id = r.entity_id AND c.deleted_at IS NULL\nJOIN source s ON s.id = c.source_id\nWHERE r.entity_type = 'citation' AND r.deleted_at IS NULL AND ($task IS NULL OR r.task_id = $task);",
                r => titles[(r.GetString(0), Id(r, 1))] = TreeDetailsReader.Text(r, 2));
            var webLinks = new Dictionary<(string Type, Guid Id), List<WebLinkRecord>>();
            var citationSources = new Dictionary<Guid, Guid>();
            // Maps each referenced citation to its source, so a citation can fall back to the
            // source's web links.
            Query(connection, tx, task, cancellationToken, "SELECT r.entity_id, c.source_id FROM research_task_ref r\nJOIN citation c ON c.id = r.entity_id AND c.deleted_at IS NULL\nWHERE r.entity_type = 'citation' AND r.deleted_at IS NULL AND ($task IS NULL OR r.task_id = $task);",
                r => citationSources[Id(r, 0)] = Id(r, 1));
            // Links are read for referenced sources, sources of referenced citations, and
            // referenced citations, ordered by sort_order then id. Rows with a blank URL are
            // skipped, and URLs are trimmed.
            Query(connection, tx, task, cancellationToken, "SELECT w.entity_type, w.entity_id, w.id, w.url, w.link_type, w.label, w.sort_order FROM web_link w\nWHERE w.entity_type = 'source' AND w.deleted_at IS NULL AND w.entity_id IN (\n    SELECT entity_id FROM research_task_ref WHERE entity_type = 'source' AND deleted_at IS NULL AND ($task IS NULL OR task_id = $task)\n    UNION\n    SELECT c.source_id FROM research_task_ref r JOIN citation c ON c.id = r.entity_id\n    WHERE r.entity_type = 'citation' AND r.deleted_at IS NULL AND ($task IS NULL OR r.task_id = $task))\nUNION ALL\nSELECT w.entity_type, w.entity_id, w.id, w.url, w.link_type, w.label, w.sort_order FROM web_link w\nWHERE w.entity_type = 'citation' AND w.deleted_at IS NULL AND w.entity_id IN (\n    SELECT entity_id FROM research_task_ref WHERE entity_type = 'citation' AND deleted_at IS NULL AND ($task IS NULL OR task_id = $task))\nORDER BY 7, 3;",
                r => { if (!string.IsNullOrWhiteSpace(r.GetString(3))) { var key = (r.GetString(0), Id(r, 1)); if (!webLinks.TryGetValue(key, out var list)) webLinks[key] = list = new(); list.Add(new(Id(r, 2), r.GetString(3).Trim(), r.GetString(4), TreeDetailsReader.Text(r, 5))); } });
            // A citation's own links win. Only when it has none does it take its source's links,
            // otherwise the result is null.
            IReadOnlyList<WebLinkRecord>? Links(string type, Guid id) => webLinks.GetValueOrDefault((type, id)) ?? (type == "citation" && citationSources.TryGetValue(id, out var sid) ? webLinks.GetValueOrDefault(("source", sid)) : null);
            var links = new Dictionary<Guid, List<ResearchTaskLink>>();
            // Rows arrive oldest first. A link is built only when its entity was found by an
            // earlier query, so references to deleted or missing entities vanish. The persons list
            // is the id itself for a person, both partners for a couple, and the distinct
            // principals for an event. A parent_child link lists the child, then the parent. Other
            // types carry a title and web links but no persons.
            Query(connection, tx, task, cancellationToken, "SELECT task_id, entity_type, entity_id FROM research_task_ref\nWHERE deleted_at IS NULL AND ($task IS NULL OR task_id = $task)\nORDER BY created_at, id;",
                r => { var type = r.GetString(1); var id = Id(r, 2); ResearchTaskLink? link = type switch { "person" when persons.Contains(id) => new(type, id, [id], null, null, null), "couple" when couples.TryGetValue(id, out var partners) => new(type, id, partners, null, null, null), "event" when events.TryGetValue(id, out var item) => new(type, id, item.Couples.Distinct().ToList(), item.Type, null, null), "parent_child" when parentLinks.TryGetValue(id, out var pc) => new(type, id, new[] { pc.ChildId, pc.ParentId }, null, null, null), _ when titles.TryGetValue((type, id), out var title) => new(type, id, Array.Empty<Guid>(), null, title, Links(type, id)), _ => null }; if (link is not null) List(links, Id(r, 0)).Add(link); });
            var notes = new Dictionary<Guid, List<NoteRecord>>();
            // The last column counts other live references to the same note, excluding this one,
            // which shows how widely the note is shared.
            Query(connection, tx, task, cancellationToken, "SELECT r.entity_id, n.id, n.note_type, n.format, n.text,\n       (SELECT count(*) FROM note_ref o WHERE o.note_id = n.id AND o.deleted_at IS NULL AND o.id <> r.id)\nFROM note_ref r\nJOIN note n ON n.id = r.note_id AND n.deleted_at IS NULL\nWHERE r.entity_type = 'research_task' AND r.deleted_at IS NULL AND ($task IS NULL OR r.entity_id = $task)\nORDER BY r.sort_order, n.id;",
                r => List(notes, Id(r, 0)).Add(new(Id(r, 1), r.GetString(2), r.GetString(3), r.GetString(4), r.GetInt32(5), null)));
            var tasks = new List<ResearchTaskEntry>();
            // Links are sorted by the position of their type in ResearchTaskLinkTypes.All. The
            // sort is stable, so links of the same type keep their creation order. A type not in
            // that list gets index -1 and sorts first. The resolution is set only when both the
            // citation and its source are present.
            Query(connection, tx, task, cancellationToken, "SELECT t.id, t.title, t.description, t.status, t.priority, t.resolution, t.created_at, t.updated_at, t.completed_at,\n       c.id, s.id, s.title, c.page\nFROM research_task t\nLEFT JOIN citation c ON c.id = t.resolution_citation_id AND c.deleted_at IS NULL\nLEFT JOIN source s ON s.id = c.source_id\nWHERE t.deleted_at IS NULL AND ($task IS NULL OR t.id = $task);",
                r => { var id = Id(r, 0); var taskLinks = links.TryGetValue(id, out var found) ? found.OrderBy(l => ResearchTaskLinkTypes.All.ToList().IndexOf(l.EntityType)).ToList() : new(); tasks.Add(new(id, r.GetString(1), TreeDetailsReader.Text(r, 2), r.GetString(3), r.GetString(4), TreeDetailsReader.Text(r, 5), Time(r.GetInt64(6)), Time(r.GetInt64(7)), r.IsDBNull(8) ? null : Time(r.GetInt64(8)), taskLinks, goals.TryGetValue(id, out var g) ? g.Item1 : null, goals.TryGetValue(id, out g) ? g.Item2 : null, r.IsDBNull(9) || r.IsDBNull(10) ? null : new(Id(r, 9), Id(r, 10), r.GetString(11), TreeDetailsReader.Text(r, 12)), notes.GetValueOrDefault(id))); });
            // Gathers every person named by a link or a goal, removes duplicates, and looks up all
            // their names in one call.
            var ids = tasks.SelectMany(t => t.Links).SelectMany(l => l.Persons).Concat(tasks.Select(t => t.GoalPersonId).OfType<Guid>()).Distinct().ToList();
            var names = TreeDetailsReader.ReadNames(connection, tx, ids, cancellationToken);
            return new ResearchTaskCatalog(tasks, names);
        }

        private static void Query(SqliteConnection connection, SqliteTransaction transaction, Guid? task, CancellationToken cancellationToken, string sql, Action<SqliteDataReader> row)
        {
            // Checked before each query, so a cancelled token stops the sequence between queries
            // as well as during one.
            cancellationToken.ThrowIfCancellationRequested();
            using var command = connection.CreateCommand();
            // The task id is bound once per command. A null id becomes DBNull, which satisfies the
            // "$task IS NULL" branch of each filter.
            command.Transaction = transaction; command.CommandText = sql; command.Parameters.AddWithValue("$task", task is { } id ? Ids.ToBytes(id) : DBNull.Value);
            // Cancelling the token during execution cancels the running command. The registration
            // is disposed with the command.
            using var cancellation = cancellationToken.Register(command.Cancel);
            // Each row is handed to the callback while the reader is still positioned on it, so
            // callbacks must read their columns immediately.
            using var reader = command.ExecuteReader(); while (reader.Read()) row(reader);
        }
        /// <summary>
        /// Returns the list for a key, creating and storing an empty list the first time, so rows
        /// for one task accumulate in one list.
        /// </summary>
        private static List<T> List<T>(Dictionary<Guid, List<T>> lists, Guid key) { if (!lists.TryGetValue(key, out var list)) lists[key] = list = new(); return list; }
        /// <summary>
        /// Stored times are milliseconds since the Unix epoch, returned with a zero offset.
        /// </summary>
        private static DateTimeOffset Time(long unixMs) => DateTimeOffset.FromUnixTimeMilliseconds(unixMs);
        /// <summary>
        /// The column must hold a blob, otherwise the cast to byte[] throws.
        /// </summary>
        private static Guid Id(SqliteDataReader reader, int ordinal) => Ids.FromBytes((byte[])reader.GetValue(ordinal));
        /// <summary>
        /// Maps a NULL column to a null id instead of attempting the blob cast.
        /// </summary>
        private static Guid? OptionalId(SqliteDataReader reader, int ordinal) => reader.IsDBNull(ordinal) ? null : Id(reader, ordinal);
    }
}

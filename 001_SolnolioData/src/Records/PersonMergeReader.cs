/*
 * Collects what a comparison of two person records needs before a merge. Read loads both records
 * and then, inside one deferred transaction, gathers each side's parent and child links, couples,
 * primary picture and attachment counts through ReadSide. It then loads the persons related to
 * either side and the not-same marks stored for them. After commit it asks the in-memory graph
 * whether one person is an ancestor of the other. Every query passes its id list to
 * TreeDetailsReader.Batches and has an IN ({0}) placeholder for those ids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Solnolio.Core;
using Solnolio.Core.Localization;
using Solnolio.Core.Records;
using Solnolio.Data.Tree;
using Solnolio.Graph;
using Microsoft.Data.Sqlite;

namespace Solnolio.Data.Records;

public static class PersonMergeReader
{
    public static PersonMergeFacts? Read(SqliteConnection connection, FamilyGraph graph,
        Guid firstId, Guid secondId, CancellationToken cancellationToken = default)
    {
        // A person cannot be merged with itself, so this is rejected before any database read.
        if (firstId == secondId)
            throw new InvalidOperationException(Texts.Merge.MergeSelf);

        var first = PersonRecordReader.Read(connection, firstId, cancellationToken);
        // A null result means one of the two records could not be read, not that there is nothing
        // to compare.
        if (first == null)
            return null;
        var second = PersonRecordReader.Read(connection, secondId, cancellationToken);
        if (second == null)
            return null;

        using var transaction = connection.BeginTransaction(deferred: true);
        var firstSide = ReadSide(connection, transaction, first, cancellationToken);
        var secondSide = ReadSide(connection, transaction, second, cancellationToken);

        // Takes the parent, child and partner ids from both sides. OfType<Guid> drops couples
        // whose PartnerId is null. Distinct makes sure a relative shared by both sides, such as a
        // common parent, is loaded only once.
        var related = new[] { firstSide, secondSide }
            .SelectMany(s => s.Parents.Concat(s.Children).Select(l => l.RelativeId)
                .Concat(s.Couples.Select(c => c.PartnerId).OfType<Guid>()))
            .Distinct()
            .ToList();
        var (facts, persons) = DuplicateReader.ReadPersons(connection, transaction, graph, related, cancellationToken);

        var marked = new List<(Guid, Guid)>();
        // Only marks whose person_id is one of the related ids are read, and each pair keeps the
        // column order it has in the table.
        TreeDetailsReader.Batches(connection, transaction, related, cancellationToken,
            "SELECT person_id, other_id FROM person_not_same WHERE deleted_at IS NULL AND person_id IN ({0});",
            r => marked.Add((Id(r, 0), Id(r, 1))));

        transaction.Commit();
        // The answer is false, not an error, when either id is missing from the graph.
        var sameLine = graph.Contains(firstId) && graph.Contains(secondId)
            && (graph.IsAncestorOf(firstId, secondId) || graph.IsAncestorOf(secondId, firstId));
        return new PersonMergeFacts(firstSide, secondSide, facts, persons, marked, sameLine);
    }

    /// <summary>
    /// Builds one side of the comparison from the already loaded record, with every query scoped to
    /// that single person's id.
    /// </summary>
    private static MergeSide ReadSide(SqliteConnection connection, SqliteTransaction transaction,
        PersonRecord record, CancellationToken cancellationToken)
    {
        // Batches takes a list of ids, so the single id is wrapped in a list.
        List<Guid> person = [record.Id];
        var parents = new List<MergeLink>();
        var children = new List<MergeLink>();

        // Only live links to parents that are live persons of kind 'person' are read. Deleted
        // links and non-person rows are skipped.
        TreeDetailsReader.Batches(connection, transaction, person, cancellationToken,
            """
            SELECT l.id, l.parent_id, l.pedigree, l.status
            FROM parent_child l
            JOIN person p ON p.id = l.parent_id AND p.kind = 'person' AND p.deleted_at IS NULL
            WHERE l.child_id IN ({0}) AND l.deleted_at IS NULL;
            """, r => parents.Add(new MergeLink(Id(r, 0), Id(r, 1), r.GetString(2), TreeDetailsReader.Text(r, 3))));
        TreeDetailsReader.Batches(connection, transaction, person, cancellationToken,
            """
            SELECT l.id, l.child_id, l.pedigree, l.status
            FROM parent_child l
            JOIN person p ON p.id = l.child_id AND p.kind = 'person' AND p.deleted_at IS NULL
            WHERE l.parent_id IN ({0}) AND l.deleted_at IS NULL;
            """, r => children.Add(new MergeLink(Id(r, 0), Id(r, 1), r.GetString(2), TreeDetailsReader.Text(r, 3))));

        var couples = new List<MergeCouple>();
        // The couple query runs twice: once with the person in partner1_id, reading partner2_id,
        // and once the other way round. This finds every couple whichever slot the person holds.
        foreach (var (side, other) in new[] { ("partner1_id", "partner2_id"), ("partner2_id", "partner1_id") })
            TreeDetailsReader.Batches(connection, transaction, person, cancellationToken,
                $$"""
                SELECT c.id, c.{{other}}, c.couple_type,
                       (SELECT 1 FROM person p WHERE p.id = c.{{other}} AND p.kind = 'person' AND p.deleted_at IS NULL)
                FROM couple c
                WHERE c.{{side}} IN ({0}) AND c.deleted_at IS NULL;
                """,
                r => couples.Add(new MergeCouple(Id(r, 0),
                    !r.IsDBNull(1) && !r.IsDBNull(3) ? Id(r, 1) : null, r.GetString(2))));

        Guid? picture = null;
        // When more than one primary media row matches, the last row read is kept.
        TreeDetailsReader.Batches(connection, transaction, person, cancellationToken,
            """
            SELECT media_id FROM media_ref
            WHERE entity_type = 'person' AND entity_id IN ({0}) AND is_primary = 1 AND deleted_at IS NULL;
            """, r => picture = Id(r, 0));

        // Keeps the value of the last row read, which is the single count(*) row for the one
        // person id.
        int Count(string sql)
        {
            int count = 0;
            TreeDetailsReader.Batches(connection, transaction, person, cancellationToken, sql,
                r => count = r.GetInt32(0));
            return count;
        }

        int siblingGroups = Count(
            """
            SELECT count(*) FROM sibling_group_member WHERE person_id IN ({0}) AND deleted_at IS NULL;
            """);

        var attachments = new MergeAttachments(
            Count("SELECT count(*) FROM media_ref WHERE entity_type = 'person' AND entity_id IN ({0}) AND deleted_at IS NULL;"),
            Count("SELECT count(*) FROM association WHERE person_id IN ({0}) AND deleted_at IS NULL;")
                + Count("SELECT count(*) FROM association WHERE associate_id IN ({0}) AND deleted_at IS NULL;"),
            Count("SELECT count(*) FROM persona_link WHERE person_id IN ({0}) AND deleted_at IS NULL;"),
            record.Events.Count(e => !e.IsPrincipal),
            Count("SELECT count(*) FROM identifier WHERE entity_type = 'person' AND entity_id IN ({0}) AND deleted_at IS NULL;"),
            Count("SELECT count(*) FROM web_link WHERE entity_type = 'person' AND entity_id IN ({0}) AND deleted_at IS NULL;"));

        return new MergeSide(record, parents, children, couples, picture, siblingGroups, attachments);
    }

    /// <summary>
    /// Ids are stored as byte blobs and turned into a Guid through Ids.FromBytes.
    /// </summary>
    private static Guid Id(SqliteDataReader reader, int ordinal) => Ids.FromBytes((byte[])reader.GetValue(ordinal));
}

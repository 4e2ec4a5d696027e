/*
 * Mirrors the live relationship rows of a SQLite database into a GraphEditor. LoadAll reads every
 * live row of five tables inside the caller's transaction and applies each one. Refresh re-reads a
 * single row by id and returns a deferred edit that either reapplies the row or removes the entity
 * when no live row remains. Both paths share Sql for the queries and Apply for turning a row into
 * an editor call, so a table has to be added to Tables, Sql and Apply together.
 */
using Solnolio.Core;
using Solnolio.Graph;
using Microsoft.Data.Sqlite;

namespace Solnolio.Data.Relationships;

internal static class GraphRows
{
    public static readonly IReadOnlySet<string> Tables = new HashSet<string>(StringComparer.Ordinal)
    {
        "person", "parent_child", "couple", "sibling_group", "sibling_group_member"
    };

    public static void LoadAll(SqliteConnection connection, SqliteTransaction transaction, GraphEditor editor, CancellationToken cancellationToken)
    {
        // Tables are visited in HashSet enumeration order, which is not defined by the order they
        // are listed in.
        foreach (var table in Tables)
        {
            using var command = connection.CreateCommand();
            command.Transaction = transaction;
            command.CommandText = Sql(table) + ";";
            using var reader = command.ExecuteReader();
            var count = 0;
            while (reader.Read())
            {
                Apply(table, reader, editor);
                // The count restarts for each table, so cancellation is checked only after rows
                // 10,000, 20,000 and so on of the current table, and a smaller table is read to
                // the end without a check.
                if (++count % 10_000 == 0) cancellationToken.ThrowIfCancellationRequested();
            }
        }
    }

    public static Action<GraphEditor> Refresh(SqliteConnection connection, string table, Guid id)
    {
        using var command = connection.CreateCommand();
        // This appends to the WHERE clause that every Sql query already has. Soft-deleted rows,
        // and person rows of another kind, therefore read as missing.
        command.CommandText = Sql(table) + " AND id = $id;";
        command.Parameters.AddWithValue("$id", Ids.ToBytes(id));
        using var reader = command.ExecuteReader();
        // For a missing row, a person is kept with Unknown sex and the flag set to false, while
        // the other tables have the entity removed from the graph.
        if (!reader.Read())
            return table switch
            {
                "person" => editor => editor.SetPerson(id, Sex.Unknown, false),
                "parent_child" => editor => editor.RemoveParentLink(id),
                "couple" => editor => editor.RemoveCouple(id),
                "sibling_group" => editor => editor.RemoveSiblingGroup(id),
                "sibling_group_member" => editor => editor.RemoveSiblingGroupMember(id),
                _ => throw new ArgumentException($"{table} is not part of the relationship graph.", nameof(table)),
            };
        // The values are copied out now because the reader and command are disposed when this
        // method returns, and the returned delegate runs later.
        var row = Snapshot(reader);
        return editor => Apply(table, row, editor);
    }

    private static string Sql(string table) => table switch
    {
        "person" => "SELECT id, sex FROM person WHERE kind = 'person' AND deleted_at IS NULL",
        "parent_child" => "SELECT id, parent_id, child_id, pedigree, status FROM parent_child WHERE deleted_at IS NULL",
        "couple" => "SELECT id, partner1_id, partner2_id FROM couple WHERE deleted_at IS NULL",
        "sibling_group" => "SELECT id, sibling_kind FROM sibling_group WHERE deleted_at IS NULL",
        "sibling_group_member" => "SELECT id, group_id, person_id FROM sibling_group_member WHERE deleted_at IS NULL",
        _ => throw new ArgumentException($"{table} is not part of the relationship graph.", nameof(table)),
    };

    private static object?[] Snapshot(SqliteDataReader reader)
    {
        var row = new object?[reader.FieldCount];
        // DBNull becomes null, which is what OptionalId checks for.
        for (var i = 0; i < row.Length; i++) row[i] = reader.IsDBNull(i) ? null : reader.GetValue(i);
        return row;
    }

    private static void Apply(string table, SqliteDataReader reader, GraphEditor editor)
    {
        Apply(table, Snapshot(reader), editor);
    }

    /// <summary>
    /// Column indexes follow the SELECT order in Sql for each table.
    /// </summary>
    private static void Apply(string table, object?[] row, GraphEditor editor)
    {
        switch (table)
        {
            case "person":
                // The flag is true here and false in Refresh's missing-row path.
                editor.SetPerson(Id(row[0]), ParseSex((string)row[1]!), true);
                break;
            case "parent_child":
                editor.SetParentLink(Id(row[0]), Id(row[1]), Id(row[2]), ParsePedigree((string)row[3]!), ParseStatus((string)row[4]!));
                break;
            case "couple":
                editor.SetCouple(Id(row[0]), OptionalId(row[1]), OptionalId(row[2]));
                break;
            case "sibling_group":
                editor.SetSiblingGroup(Id(row[0]), ParseSiblingKind((string)row[1]!));
                break;
            case "sibling_group_member":
                editor.SetSiblingGroupMember(Id(row[0]), Id(row[1]), Id(row[2]));
                break;
        }
    }

    private static Guid Id(object? value) => Ids.FromBytes((byte[])value!);
    /// <summary>
    /// Any value that is not a byte array, including null, gives no id.
    /// </summary>
    private static Guid? OptionalId(object? value) => value is byte[] bytes ? Ids.FromBytes(bytes) : null;

    /// <summary>
    /// Matching is case-sensitive, and any unrecognised or missing code maps to Unknown (a pedigree
    /// to Other) rather than failing. ParseStatus falls back to NotAssessed instead.
    /// </summary>
    internal static Sex ParseSex(string value) => value switch { "M" => Sex.Male, "F" => Sex.Female, "X" => Sex.Other, _ => Sex.Unknown };
    /// <summary>
    /// The underscore-prefixed codes are matched literally, so "STEP" without the underscore falls
    /// through to Other.
    /// </summary>
    internal static Pedigree ParsePedigree(string value)
        => value switch { "BIRTH" => Pedigree.Birth, "ADOPTED" => Pedigree.Adopted, "FOSTER" => Pedigree.Foster, "SEALING" => Pedigree.Sealing, "_STEP" => Pedigree.Step, "_GUARDIAN" => Pedigree.Guardian, _ => Pedigree.Other };
    internal static LinkStatus ParseStatus(string value) => value switch { "PROVEN" => LinkStatus.Proven, "CHALLENGED" => LinkStatus.Challenged, "DISPROVEN" => LinkStatus.Disproven, _ => LinkStatus.NotAssessed };
    internal static SiblingKind ParseSiblingKind(string value) => value switch { "full" => SiblingKind.Full, "half" => SiblingKind.Half, _ => SiblingKind.Unknown };
}

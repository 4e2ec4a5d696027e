using System.Collections.Generic;
using System.Linq;
using Solnolio.Core;
using Solnolio.Core.Localization;
using Solnolio.Core.Records;
using Solnolio.Data.Changes;
using Microsoft.Data.Sqlite;

namespace Solnolio.Data.Records;

/// <summary>
/// Reads and writes the description of the tree -- who submitted it, what
/// language it is written in, and what is said about using it.
///
/// The description is kept in three <c>db_info</c> rows -- the submitter's
/// id, the language and the copyright -- and in the submitter row the first
/// of them points at.
/// </summary>
public static class TreeInfoEditor
{
    /// <summary>
    /// What the tree is described as. The submitter is the one
    /// <see cref="SubmitterId(SqliteConnection)"/> finds. Nothing here is
    /// required, so an empty tree reads as an empty description.
    /// </summary>
    public static TreeInfo Read(SqliteConnection connection)
    {
        var info = ReadInfo(connection);
        SubmitterInfo? submitter = null;
        // The stored pointer may be missing, unparseable or stale. SubmitterId falls back to the
        // first live submitter in each of these cases.
        if (SubmitterId(connection, info.GetValueOrDefault("submitter_id")) is { } id)
            using (var command = connection.CreateCommand())
            {
                command.CommandText = "SELECT name, address, email, phone FROM submitter WHERE id = $id;";
                command.Parameters.AddWithValue("$id", Ids.ToBytes(id));
                using var reader = command.ExecuteReader();
                if (reader.Read())
                    submitter = new SubmitterInfo(reader.GetString(0), Text(reader, 1), Text(reader, 2), Text(reader, 3));
            }
        return new TreeInfo(submitter, info.GetValueOrDefault("language"), info.GetValueOrDefault("copyright"));
    }

    /// <summary>The live submitter the pointer names, or else the first live one.</summary>
    public static Guid? SubmitterId(SqliteConnection connection) =>
        SubmitterId(connection, ReadInfo(connection).GetValueOrDefault("submitter_id"));

    /// <summary>The submitter, changed, created or removed; then the language and the copyright.</summary>
    public static void Save(ChangeBuilder b, TreeInfo info)
    {
        // The current submitter is found before anything is written, so that an update reuses the
        // same row instead of inserting a second one.
        var existing = CurrentSubmitter(b);
        var name = EditorText.Clean(info.Submitter?.Name);
        if (name is null)
        {
            // There is nothing to point at once it is gone, and a pointer to a
            // removed row is text somebody has to then work out is wrong.
            if (existing is { } previous)
            {
                // The submitter is added as a subject before it is deleted, so the change still
                // records which row it affected.
                b.AddSubject("submitter", previous);
                RecordDeletion.DeleteRecord(b, "submitter", previous);
            }
            // If no db_info row exists, setting a null value creates nothing, so an empty
            // description leaves no empty row behind.
            SetInfo(b, "submitter_id", null);
        }
        else
        {
            var values = new Dictionary<string, object?>
            {
                ["name"] = name,
                ["address"] = EditorText.Clean(info.Submitter?.Address),
                ["email"] = EditorText.Clean(info.Submitter?.Email),
                ["phone"] = EditorText.Clean(info.Submitter?.Phone),
            };
            Guid found;
            if (existing is { } previous)
            {
                found = previous;
                b.Update("submitter", found, values);
            }
            else found = b.Insert("submitter", values);
            b.AddSubject("submitter", found);
            // db_info.value is TEXT, so the id is stored as its string.
            SetInfo(b, "submitter_id", found.ToString("D"));
        }
        // A known language is stored as its code, anything else as typed.
        SetInfo(b, "language", TreeLanguages.Find(info.Language)?.Code ?? EditorText.Clean(info.Language));
        SetInfo(b, "copyright", EditorText.Clean(info.Copyright));
    }

    /// <summary>
    /// A <c>db_info</c> row, set when it exists, and created when it does not
    /// and there is a value to put in it.
    /// </summary>
    internal static void SetInfo(ChangeBuilder b, string key, string? value)
    {
        // A row that already exists is updated even to null. A missing row is created only when
        // there is a value to put in it.
        if (b.Get("db_info", key) is null)
        {
            if (value is not null) b.InsertWithKey("db_info", key, new Dictionary<string, object?> { ["value"] = value });
        }
        else b.Update("db_info", key, "value", value);
    }

    /// <summary>
    /// The live submitter <c>db_info</c> points at, or else the oldest live
    /// one. A deleted submitter is never picked, so saving does not revive it.
    /// </summary>
    private static Guid? CurrentSubmitter(ChangeBuilder b)
    {
        // Only a pointer that parses as a Guid and names a live submitter is trusted. Anything
        // else falls back to the oldest live submitter.
        if (b.Get("db_info", "submitter_id")?["value"] is string stored &&
            Guid.TryParse(stored, out var live) &&
            RecordDeletion.IsLive(b, "submitter", live)) return live;
        var row = b.FindLiveWhereNull("submitter", "deleted_at").OrderBy(r => (long)r["created_at"]!).FirstOrDefault();
        return row is null ? null : Ids.FromBytes((byte[])row["id"]!);
    }

    /// <summary>
    /// The live submitter <paramref name="stored"/> names, or else the first
    /// live one by creation. A tree need not point at one, and a deleted
    /// submitter is never picked.
    /// </summary>
    private static Guid? SubmitterId(SqliteConnection connection, string? stored)
    {
        using var command = connection.CreateCommand();
        command.CommandText = """
            SELECT id FROM submitter WHERE deleted_at IS NULL
            ORDER BY CASE WHEN id = $id THEN 0 ELSE 1 END, created_at, id LIMIT 1;
            """;
        command.Parameters.AddWithValue("$id", stored is not null && Guid.TryParse(stored, out var id) ? Ids.ToBytes(id) : DBNull.Value);
        return command.ExecuteScalar() is byte[] bytes ? Ids.FromBytes(bytes) : null;
    }

    private static Dictionary<string, string> ReadInfo(SqliteConnection connection)
    {
        var result = new Dictionary<string, string>(StringComparer.Ordinal);
        using var command = connection.CreateCommand();
        // Rows whose value is NULL are skipped, so a cleared key reads the same as a missing one.
        command.CommandText = "SELECT key, value FROM db_info WHERE key IN ($submitter, $language, $copyright) AND value IS NOT NULL;";
        command.Parameters.AddWithValue("$submitter", "submitter_id");
        command.Parameters.AddWithValue("$language", "language");
        command.Parameters.AddWithValue("$copyright", "copyright");
        using var reader = command.ExecuteReader();
        while (reader.Read()) result[reader.GetString(0)] = reader.GetString(1);
        return result;
    }

    private static string? Text(SqliteDataReader reader, int ordinal) => reader.IsDBNull(ordinal) ? null : reader.GetString(ordinal);
}

/// What ChangeWriter is allowed to write to, learned from the database itself.
///
/// The columns and keys of each logged table are read from pragma_table_info when the
/// schema is loaded, so the day a column is added it is covered by the mechanism without
/// anyone remembering to update a list. Adding a table is one migration and one entry in
/// the list of logged tables.
namespace Solnolio.Data.Changes;

using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Data.Sqlite;

/// <summary>One table that is change-logged, as read from the live schema.</summary>
public sealed class TableInfo
{
    /// <summary>All columns, in schema order.</summary>
    private readonly IReadOnlyList<string> _columns;

    internal TableInfo(string name, string keyColumn, IReadOnlyList<string> columns)
    {
        Name = name;
        KeyColumn = keyColumn;
        _columns = columns;
        // The list keeps schema order for callers that need it, and the set gives constant-time
        // checks in Has.
        ColumnSet = columns.ToHashSet(StringComparer.Ordinal);
    }

    /// <summary>The table name.</summary>
    public string Name { get; }

    /// <summary>Its single-column key.</summary>
    public string KeyColumn { get; }

    /// <summary>The column names, for lookup.</summary>
    internal HashSet<string> ColumnSet { get; }

    /// <summary>Whether the table has a column with this name (used to validate generic updates).</summary>
    public bool Has(string column) => ColumnSet.Contains(column);

    /// <summary>Whether it has a <c>deleted_at</c> column, and so can be retired rather than removed.</summary>
    public bool HasSoftDelete => Has("deleted_at");
}

/// <summary>
/// Reads the logged tables and their columns out of the live database, so writes never
/// hard-code a column list.
///
/// <para>Adding a logged table is one migration plus one entry in <see cref="LoggedTables"/> — no
/// per-table forwarding method. Column and table names can never be bound as parameters, so a
/// generic write validates every supplied column name against the set read here.</para>
/// </summary>
public sealed class TableSchema
{
    /// <summary>
    /// The set of tables that are logged. Deliberately small and explicit: this is a
    /// statement about which tables are worth undoing, not a prediction about this database.
    /// </summary>
    public static readonly IReadOnlySet<string> LoggedTables = new HashSet<string>(StringComparer.Ordinal)
    {
        // Genealogical facts.
        "submitter", "person", "person_name", "person_not_same", "couple", "parent_child",
        "association", "place", "place_name", "place_parent", "event_type", "event", "event_participant",
        "repository", "source", "source_repository", "source_event", "citation", "citation_ref",
        "note", "note_ref", "media", "media_file", "media_ref", "collection", "collection_item",
        "tag", "tag_ref", "research_task", "research_task_ref", "research_goal_task", "identifier",
        "web_link", "gedcom_extra", "db_info", "sibling_group", "sibling_group_member",
        "persona_link", "role_type",
        // Working information.
        "favorite", "suggestion", "suggestion_entry", "suggestion_subject", "historical_event", "online_search",
    };

    /// <summary>
    /// Only tables with exactly one key column are held here. A listed table with a composite key
    /// or no key is absent, so Get rejects it.
    /// </summary>
    private readonly Dictionary<string, TableInfo> _tables;

    private TableSchema(Dictionary<string, TableInfo> tables) => _tables = tables;

    /// <summary>
    /// Reads the live schema from a connection. Throws if a logged table is missing; a table
    /// without a single-column key is left out.
    /// </summary>
    public static TableSchema Load(SqliteConnection connection)
    {
        // A fresh schema is built on every call, so it reflects columns added since the last Load.
        Dictionary<string, TableInfo> tables = new(StringComparer.Ordinal);

        foreach (string name in LoggedTables)
        {
            List<string> columns = new();
            List<string> keyColumns = new();

            using (SqliteCommand cmd = connection.CreateCommand())
            {
                // The table name goes through a parameter, so a listed name is never spliced into
                // SQL. Ordering by cid keeps the columns in declaration order.
                cmd.CommandText = "SELECT name, pk FROM pragma_table_info($table) ORDER BY cid;";
                cmd.Parameters.AddWithValue("$table", name);
                using SqliteDataReader reader = cmd.ExecuteReader();
                while (reader.Read())
                {
                    columns.Add(reader.GetString(0));
                    // pk is the 1-based position within the primary key and 0 for other columns.
                    // Any value above 0 therefore marks a key column.
                    if (reader.GetInt64(1) > 0) keyColumns.Add(reader.GetString(0));
                }
            }

            if (columns.Count == 0) throw new InvalidOperationException($"Logged table '{name}' does not exist in the database.");
            // Composite keys would need key arithmetic here; such tables are left out.
            if (keyColumns.Count == 1)
            {
                tables[name] = new TableInfo(name, keyColumns[0], columns);
            }
        }

        return new TableSchema(tables);
    }

    /// <summary>All logged tables.</summary>
    public IEnumerable<TableInfo> All => _tables.Values;

    /// <summary>Returns one logged table, or throws for a name that is not on the allow-list.</summary>
    public TableInfo Get(string table)
    {
        // Names are compared ordinally, so "Person" is not "person".
        if (!_tables.TryGetValue(table, out TableInfo? info))
        {
            throw new ArgumentException($"'{table}' is not a table that can be written through the change log.", nameof(table));
        }
        return info;
    }

    /// <summary>Validates a column name supplied by a caller before it is used to build SQL.</summary>
    public static string Column(TableInfo table, string column)
    {
        // This is the only check standing between a caller's column name and text built into SQL.
        // It must run before any identifier is concatenated.
        if (!table.Has(column)) throw new ArgumentException($"Table '{table.Name}' has no column '{column}'.", nameof(column));
        return column;
    }
}

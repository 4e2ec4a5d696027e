using Solnolio.Core.Records;
using Solnolio.Data.Changes;
using Microsoft.Data.Sqlite;

namespace Solnolio.Data.Records;

/// <summary>
/// The living-person rule's home (<see cref="LivingRule" />): the two keys a tree's
/// <c>db_info</c> holds (<c>living_years</c>, <c>living_undecided</c>), read from the file and written through a change builder.
/// </summary>
public static class LivingRules
{
    /// <summary>The tree's rule (<c>110</c> years and undecided persons counted living when the file holds neither key).</summary>
    public static LivingRule Read(SqliteConnection connection, SqliteTransaction? transaction = null)
    {
        using var command = connection.CreateCommand();
        command.Transaction = transaction;
        // Only these two keys can come back, so any row that is not living_years must be
        // living_undecided.
        command.CommandText = "SELECT key, value FROM db_info WHERE key IN ($years, $undecided);";
        command.Parameters.AddWithValue("$years", "living_years");
        command.Parameters.AddWithValue("$undecided", "living_undecided");
        string? years = null, undecided = null;
        using var reader = command.ExecuteReader();
        while (reader.Read())
        {
            var value = reader.IsDBNull(1) ? null : reader.GetString(1);
            if (reader.GetString(0) == "living_years") years = value;
            else undecided = value;
        }
        return Parse(years, undecided);
    }

    /// <summary>Writes each rule key whose value differs from the builder's current one.</summary>
    public static void Set(ChangeBuilder builder, LivingRule rule)
    {
        // The range is checked before anything is written, so an out-of-range rule leaves the
        // builder unchanged.
        if (rule.Years is < 70 or > 150)
            throw new InvalidOperationException("The living-person rule takes 70 to 150 years.");
        // Comparing against the builder's current values, including edits not yet committed, skips
        // writing a key whose value is already in place.
        var current = Parse(Value(builder, "living_years"), Value(builder, "living_undecided"));
        if (rule.Years != current.Years) TreeInfoEditor.SetInfo(builder, "living_years", rule.Years.ToString(System.Globalization.CultureInfo.InvariantCulture));
        // The value is stored as text, "living" or "deceased". Parse treats only "deceased" as
        // false.
        if (rule.UndecidedLiving != current.UndecidedLiving) TreeInfoEditor.SetInfo(builder, "living_undecided", rule.UndecidedLiving ? "living" : "deceased");
    }

    /// <summary>Whether a committed transaction wrote either rule key (the views' refresh on a change).</summary>
    public static bool Changes(CommittedTransaction transaction) => transaction.Changes.Any(c => c.EntityType == "db_info" && c.Key as string is "living_years" or "living_undecided");

    /// <summary>
    /// NumberStyles.None rejects signs, spaces and separators. Missing or unparsable years fall
    /// back to 110, so " 90" and "-90" both become 110. A missing or unrecognized undecided value
    /// counts as living.
    /// </summary>
    private static LivingRule Parse(string? years, string? undecided) => LivingRule.Of(
        int.TryParse(years, System.Globalization.NumberStyles.None, System.Globalization.CultureInfo.InvariantCulture, out var y) ? y : 110,
        undecided != "deceased");

    private static string? Value(ChangeBuilder builder, string key) => builder.Get("db_info", key)?.GetValueOrDefault("value") as string;
}

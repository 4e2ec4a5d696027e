/*
 * Adds, changes and deletes the tree's own historical events through a ChangeBuilder, and lists
 * the live ones. Add and Update first build the column values, which demand a title and settle
 * place against region. They then set a date that must not be empty and register the row with
 * AddSubject. Update and Delete first check that the row is still live. Read runs one query in its
 * own read transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Solnolio.Core;
using Solnolio.Core.History;
using Solnolio.Core.Places;
using Solnolio.Data.Changes;
using Solnolio.Data.Tree;
using Microsoft.Data.Sqlite;

namespace Solnolio.Data.Records;

/// <summary>Writes and reads events the tree owns.</summary>
public static class HistoricalEventEditor
{
    public static Guid Add(ChangeBuilder builder, OwnHistoricalEventInput input, Gazetteer? places = null)
    {
        // Values runs before the insert, so a blank title or unknown region throws before any row
        // is added; the date is checked only after.
        var id = builder.Insert("historical_event", Values(builder, input, places));
        builder.SetDate("historical_event", id, RequireDate(input), "date");
        builder.AddSubject("historical_event", id);
        return id;
    }

    public static void Update(ChangeBuilder builder, Guid id, OwnHistoricalEventInput input, Gazetteer? places = null)
    {
        // An id that is deleted or was never stored throws the event-gone text instead of being
        // written.
        Require(builder, id);
        builder.Update("historical_event", id, Values(builder, input, places));
        builder.SetDate("historical_event", id, RequireDate(input), "date");
        builder.AddSubject("historical_event", id);
    }

    public static void Delete(ChangeBuilder builder, Guid id)
    {
        Require(builder, id);
        builder.Delete("historical_event", id);
        builder.AddSubject("historical_event", id);
    }

    /// <summary>The events the tree owns, in date order.</summary>
    public static IReadOnlyList<OwnHistoricalEvent> Read(SqliteConnection connection, System.Threading.CancellationToken cancellationToken = default)
    {
        var result = new List<OwnHistoricalEvent>();
        using var transaction = connection.BeginTransaction(true);
        // The left join keeps events whose place is absent or deleted, with a null place name.
        TreeDetailsReader.Query(connection, transaction, cancellationToken,
            """
            SELECT h.id, h.title, h.description, h.date_value, h.date_phrase, h.place_id, h.place_recorded, p.name, h.region
            FROM historical_event h
            LEFT JOIN place p ON p.id = h.place_id AND p.deleted_at IS NULL
            WHERE h.deleted_at IS NULL
            ORDER BY h.date_sort, h.title;
            """,
            r => result.Add(new OwnHistoricalEvent(Ids.FromBytes((byte[])r.GetValue(0)), r.GetString(1), TreeDetailsReader.Text(r, 2), TreeDetailsReader.Text(r, 3),
                TreeDetailsReader.Text(r, 4), r.IsDBNull(5) ? null : Ids.FromBytes((byte[])r.GetValue(5)), TreeDetailsReader.Text(r, 6), TreeDetailsReader.Text(r, 7), TreeDetailsReader.Text(r, 8))));
        transaction.Commit();
        return result;
    }

    private static Dictionary<string, object?> Values(ChangeBuilder builder, OwnHistoricalEventInput input, Gazetteer? places)
    {
        var title = Clean(input.Title) ?? throw new InvalidOperationException(Core.Localization.Texts.Historical.NeedsTitle);
        var place = Clean(input.Place);
        // A region is kept only when there is no place text, and defaults to "world"; place "
        // Paris " with region "europe" stores place Paris and no region.
        var region = place is null ? input.Region ?? "world" : null;
        if (region is not null && !HistoricalRegions.All.Contains(region))
            throw new InvalidOperationException($"There is no region '{region}'.");

        // place_id is resolved only when there is place text, a reading and a gazetteer; otherwise
        // only the typed text is stored.
        return new Dictionary<string, object?>
        {
            ["title"] = title,
            ["description"] = Clean(input.Description),
            ["place_recorded"] = place,
            ["place_id"] = place is not null && input.PlaceReading is { } reading && places is not null ? PlaceEditor.Resolve(builder, reading, places) : null,
            ["region"] = region
        };
    }

    private static Core.Dates.DateColumns RequireDate(OwnHistoricalEventInput input)
    {
        var date = input.Date;
        if (date is null || date.IsEmpty) throw new InvalidOperationException(Core.Localization.Texts.Historical.NeedsDate);
        return date;
    }

    private static void Require(ChangeBuilder builder, Guid id)
    {
        if (!RecordDeletion.IsLive(builder, "historical_event", id))
            throw new InvalidOperationException(Core.Localization.Texts.Historical.EventGone);
    }

    /// <summary>
    /// Whitespace-only text becomes null; other text is trimmed, so " Rome " becomes Rome.
    /// </summary>
    private static string? Clean(string? text) => string.IsNullOrWhiteSpace(text) ? null : text.Trim();
}

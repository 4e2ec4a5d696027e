using Microsoft.Data.Sqlite;
using Solnolio.Core.OnlineSearches;
using Solnolio.Data.Changes;
using Solnolio.Data.Tree;
using L = Solnolio.Core.Localization.Texts.OnlineSearches;

namespace Solnolio.Data.Records;

/// <summary>Saving and removing one online search for one reader.</summary>
public static class OnlineSearchEditor
{
    /// <summary>Saves what the reader typed.</summary>
    public static Guid Save(ChangeBuilder b, OnlineSearch? existing, OnlineSearchInput input)
    {
        // Order matters: a search with an own id is checked first, so a reader's copy of a shipped
        // search is changed in place and never copied again.
        switch (existing)
        {
            // Already theirs: they change it in place.
            case { OwnId: { } id }:
                Update(b, id, input);
                return id;

            // Shipped: the first change makes it theirs.
            case not null:
                // Here OwnId is null, so the search exists only as shipped and has no row of its
                // own yet.
                return ChangeShipped(b, existing.ShippedId, input);

            // New: a search of their own.
            default:
                return Add(b, input);
        }
    }

    /// <summary>Adds a search the reader made themselves.</summary>
    public static Guid Add(ChangeBuilder b, OnlineSearchInput input)
    {
        var id = b.Insert("online_search", Values(input));

        b.AddSubject("online_search", id);
        return id;
    }

    /// <summary>Saves the reader's own change to one of their searches.</summary>
    public static void Update(ChangeBuilder b, Guid id, OnlineSearchInput input)
    {
        Require(b, id);
        b.Update("online_search", id, Values(input));
        b.AddSubject("online_search", id);
    }

    /// <summary>
    /// Makes the reader their own copy of a shipped search the first time
    /// they change it. A later change to that copy is not copied again.
    /// </summary>
    public static Guid ChangeShipped(ChangeBuilder b, string? shippedId, OnlineSearchInput input)
    {
        // A live copy already made for this shipped id takes the change, so a second change never
        // adds a second row.
        if (LiveCopy(b, shippedId) is Guid copy)
        {
            Update(b, copy, input);
            return copy;
        }

        // A shipped id no longer in the shipped list cannot be copied, so the save stops here.
        var shipped = OnlineSearchList.Find(shippedId)
                      ?? throw new InvalidOperationException(L.SearchGone);
        var values = Values(input);

        // The first change keeps the shipped template as it was, so the
        // reader sees how far they have moved from it.
        values["shipped_id"] = shipped.Id;
        // The shipped template is stored beside the reader's template, so a later shipped change
        // can be told apart from the reader's own.
        values["shipped_template"] = shipped.Template;
        var id = b.Insert("online_search", values);

        b.AddSubject("online_search", id);
        return id;
    }

    /// <summary>
    /// Hides the search from the menu the user runs, whether it is shipped
    /// or their own. Showing it again is making it visible again.
    /// </summary>
    public static void SetHidden(ChangeBuilder b, OnlineSearch search, bool hidden)
    {
        // Showing a shipped search that has no copy matches neither case and changes nothing,
        // since it is already visible.
        switch (search.OwnId)
        {
            // Already theirs.
            case { } own:
                Require(b, own);
                b.Update("online_search", own, "hidden", hidden ? 1L : 0L);
                b.AddSubject("online_search", own);
                break;

            // Hiding a shipped search makes it theirs to hide.
            case null when search.ShippedId is { } shippedId && hidden:
                // The copy carries the shipped values unchanged; only its hidden flag differs.
                var copy = ChangeShipped(b, shippedId,
                    new OnlineSearchInput(search.Name, search.Template, search.YearMargin,
                        search.Encoding));

                // ChangeShipped already marked the copy as a subject, so only the flag is set
                // here.
                b.Update("online_search", copy, "hidden", 1L);
                break;
        }
    }

    /// <summary>
    /// Brings the reader's copy in line with what is shipped now, or only
    /// marks the shipped template of this moment as seen.
    /// </summary>
    public static void FollowShipped(ChangeBuilder b, Guid id, bool takeShipped)
    {
        // Only rows made from a shipped search have a shipped id; for a row of the reader's own,
        // Find gets null.
        var row = Require(b, id);
        var shipped = OnlineSearchList.Find(row["shipped_id"] as string)
                      ?? throw new InvalidOperationException(L.SearchGone);

        // Without takeShipped, what they changed stays put; only the mark
        // of the shipped template is moved.
        if (takeShipped)
        {
            b.Update("online_search", id, new Dictionary<string, object?>
            {
                ["template"] = shipped.Template,
                ["year_margin"] = (long)shipped.YearMargin,
                ["encoding"] = shipped.Encoding
            });
        }

        // This runs in both branches, so the stored shipped template always matches the shipped
        // one afterwards and the same difference is not flagged again.
        b.Update("online_search", id, "shipped_template", shipped.Template);
        b.AddSubject("online_search", id);
    }

    public static void Delete(ChangeBuilder b, Guid id)
    {
        Require(b, id);
        b.Delete("online_search", id);

        b.AddSubject("online_search", id);
    }

    /// <summary>Everything the reader can search from, for view and editor.</summary>
    public static IReadOnlyList<OwnOnlineSearch> Read(SqliteConnection connection,
                                                      CancellationToken cancellationToken = default)
    {
        var rows = new List<OwnOnlineSearch>();

        // One deferred transaction gives the query a single consistent snapshot of the rows.
        using var t = connection.BeginTransaction(deferred: true);
        TreeDetailsReader.Query(connection, t, cancellationToken, """
            SELECT id, shipped_id, name, template, year_margin, encoding, hidden, shipped_template, updated_at
            FROM online_search
            WHERE deleted_at IS NULL
            ORDER BY name, id;
            """, r => rows.Add(new OwnOnlineSearch(
            Core.Ids.FromBytes((byte[])r.GetValue(0)),
            TreeDetailsReader.Text(r, 1),
            r.GetString(2),
            r.GetString(3),
            (int)r.GetInt64(4),
            r.GetString(5),
            r.GetInt64(6) == 1,
            TreeDetailsReader.Text(r, 7),
            r.GetInt64(8)
        )));
        t.Commit();
        return rows;
    }

    /// <summary>What the reader sees: shipped searches and their own searches.</summary>
    public static IReadOnlyList<OnlineSearch> ReadAll(SqliteConnection connection,
                                                      CancellationToken cancellationToken = default)
        => OnlineSearchRules.Merge(OnlineSearchList.All, Read(connection, cancellationToken));

    private static Dictionary<string, object?> Values(OnlineSearchInput input)
    {
        // Blank or whitespace-only names count as missing; a kept name is trimmed.
        var name = Clean(input.Name) ?? throw new InvalidOperationException(L.NeedsName);
        var template = Clean(input.Template);
        // The template is checked after trimming, so surrounding spaces do not decide whether it
        // passes.
        if (!OnlineSearchTemplate.IsWebAddress(template))
            throw new InvalidOperationException(L.NeedsAddress);

        // The margin of years must lie from 0 to 10 inclusive, and the encoding must be one of the
        // known encodings.
        if (input.YearMargin is < 0 or > 10
            || !OnlineSearchEncodings.All.Contains(input.Encoding))
        {
            throw new ArgumentException(
                "The margin of years or the encoding is not one a search can have.",
                nameof(input));
        }

        return new Dictionary<string, object?>
        {
            ["name"] = name,
            ["template"] = template,
            ["year_margin"] = (long)input.YearMargin,
            ["encoding"] = input.Encoding
        };
    }

    /// <summary>
    /// The reader's own copy of a shipped search, if they have changed or
    /// hidden it. Several can exist if they re-added a shipped name, so the
    /// latest one is used.
    /// </summary>
    private static Guid? LiveCopy(ChangeBuilder b, string? shippedId)
        => b.FindLive("online_search", "shipped_id", shippedId)
            .OrderByDescending(r => (long)r["updated_at"]!)
            .ThenByDescending(r => Core.Ids.FromBytes((byte[])r["id"]!))
            .Select(r => (Guid?)Core.Ids.FromBytes((byte[])r["id"]!))
            .FirstOrDefault();

    /// <summary>
    /// A row that is soft-deleted counts as gone, just like one that does not exist.
    /// </summary>
    private static IReadOnlyDictionary<string, object?> Require(ChangeBuilder b, Guid id)
    {
        var row = b.Get("online_search", id);
        if (row is null || row["deleted_at"] != null)
            throw new InvalidOperationException(L.SearchGone);

        return row;
    }

    /// <summary>
    /// For example, "  Parish records " becomes "Parish records", and "   " becomes null.
    /// </summary>
    private static string? Clean(string? text) => string.IsNullOrWhiteSpace(text) ? null : text.Trim();
}

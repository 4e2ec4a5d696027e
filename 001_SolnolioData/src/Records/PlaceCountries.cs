using Solnolio.Core;
using Solnolio.Core.Places;
using Solnolio.Core.Places.Packs;
using Solnolio.Data.Tree;
using Microsoft.Data.Sqlite;

namespace Solnolio.Data.Records;

/// <summary>
/// The country of each place. It comes from the place's pack reference, else
/// from its own country code, else, for a top place only, from a country its
/// name spells. A place with none of these takes the nearest reading up its
/// lineage.
/// </summary>
internal static class PlaceCountries
{
    private static readonly Lazy<Dictionary<string, string>> CountryNames = new(() =>
    {
        Dictionary<string, string> names = new(StringComparer.Ordinal);

        foreach (CountryInfo country in Countries.All)
        {
            foreach (string name in country.AllNames)
            {
                string key = PlaceNames.Fold(name);
                // A name spelled by two different countries maps to null, so an ambiguous name
                // never picks a country; a repeat for the same country keeps its code.
                names[key] = names.TryGetValue(key, out string previous) && previous != country.Code ? null : country.Code;
            }
        }

        return names;
    });

    /// <summary>Every live place, to its country.</summary>
    public static Dictionary<Guid, string> All
        (SqliteConnection connection, SqliteTransaction transaction, CancellationToken cancellationToken)
    {
        Dictionary<Guid, (Guid? Parent, string Own)> places = [];

        TreeDetailsReader.Query
            (connection, transaction, cancellationToken,
             "SELECT id, parent_id, pack_ref, country_code, name FROM place WHERE deleted_at IS NULL;",
             reader =>
             {
                 Guid? parent = reader.IsDBNull(1) ? null : Id(reader, 1);
                 // Only a place with no parent may be read from its name, so a town that shares a
                 // country's name is not taken for that country.
                 places[Id(reader, 0)] = (parent, Own(reader, 2, !parent.HasValue));
             });

        // Each lineage once, however many places stand in it: to the first reading
        // on its way up.
        Dictionary<Guid, string> country = [];

        foreach (Guid start in places.Keys)
        {
            List<Guid> line = [];
            string found = null;

            // The walk stops after 30 steps, so a parent cycle or a very deep lineage ends without
            // a country rather than looping.
            for (Guid? walk = start; walk.HasValue && line.Count < 30; )
            {
                Guid at = walk.Value;

                // A parent that is deleted or missing ends the walk; the places below it take no
                // country from above.
                if (!places.TryGetValue(at, out (Guid? Parent, string Own) node)) break;
                // A place already settled by an earlier lineage gives its country at once, so each
                // chain is climbed only once however many places share it.
                if (country.TryGetValue(at, out string known)) { found = known; break; }

                line.Add(at);
                if (node.Own is not null) { found = node.Own; break; }

                walk = node.Parent;
            }

            // Every place passed on the way takes the country found; when none is found they stay
            // absent, and a later start walks the same chain again.
            if (found is not null)
                foreach (Guid id in line)
                    country[id] = found;
        }

        return country;
    }

    /// <summary>Each place's country: its own reading, else the nearest one up its lineage.</summary>
    public static Dictionary<Guid, string> Of
        (SqliteConnection connection, SqliteTransaction transaction,
         IReadOnlyCollection<Guid> placeIds, CancellationToken cancellationToken)
    {
        Dictionary<Guid, List<(int Depth, string Country)>> lines = [];

        // The recursive query yields one row per step up each lineage, to depth 30, so a parent
        // cycle still ends.
        TreeDetailsReader.Batches
            (connection, transaction, [.. placeIds.Distinct()], cancellationToken,
             $"""
              WITH RECURSIVE up(start, id, depth) AS (
                  SELECT id, id, 0 FROM place WHERE id IN ({"{0}"}) AND deleted_at IS NULL
                  UNION ALL
                  SELECT up.start, p.parent_id, up.depth + 1 FROM up
                  CROSS JOIN place p ON p.id = up.id
                  WHERE p.parent_id IS NOT NULL AND up.depth < {30}
              )
              SELECT up.start, up.depth, p.pack_ref, p.country_code, p.name, p.parent_id IS NULL
              FROM up CROSS JOIN place p ON p.id = up.id AND p.deleted_at IS NULL;
              """,
             reader =>
             {
                 Guid start = Id(reader, 0);

                 if (!lines.TryGetValue(start, out List<(int Depth, string Country)> value)) lines[start] = value = [];

                 value.Add((reader.GetInt32(1), Own(reader, 2, reader.GetInt64(5) == 1)));
             });

        // The deepest place that can be read: an old lineage names the country it was read as.
        Dictionary<Guid, string> countries = [];

        foreach ((Guid start, List<(int Depth, string Country)> found) in lines)
        {
            // The lowest depth with a reading wins: the place's own reading first, then its
            // nearest ancestor that has one.
            string country = found.OrderBy(line => line.Depth).Select(line => line.Country)
                                  .FirstOrDefault(value => value is not null);

            // A place whose whole lineage gives no reading is left out of the result rather than
            // mapped to null.
            if (country is not null) countries[start] = country;
        }

        return countries;
    }

    /// <summary>Each place's lineage, the place itself first, then upwards.</summary>
    public static Dictionary<Guid, IReadOnlyList<Guid>> Lines
        (SqliteConnection connection, SqliteTransaction transaction,
         IReadOnlyCollection<Guid> placeIds, CancellationToken cancellationToken)
    {
        Dictionary<Guid, List<(int Depth, Guid Id)>> lines = [];

        TreeDetailsReader.Batches
            (connection, transaction, [.. placeIds.Distinct()], cancellationToken,
             $"""
              WITH RECURSIVE up(start, id, depth) AS (
                  SELECT id, id, 0 FROM place WHERE id IN ({"{0}"}) AND deleted_at IS NULL
                  UNION ALL
                  SELECT up.start, p.parent_id, up.depth + 1 FROM up
                  CROSS JOIN place p ON p.id = up.id
                  WHERE p.parent_id IS NOT NULL AND up.depth < {30}
              )
              SELECT up.start, up.depth, up.id FROM up;
              """,
             reader =>
             {
                 Guid start = Id(reader, 0);

                 if (!lines.TryGetValue(start, out List<(int Depth, Guid Id)> value)) lines[start] = value = [];

                 value.Add((reader.GetInt32(1), Id(reader, 2)));
             });

        // Distinct keeps the first appearance, so a lineage that loops back lists each place once,
        // nearest first.
        return lines.ToDictionary(line => line.Key,
                                  line => (IReadOnlyList<Guid>)
                                      new List<Guid>(line.Value.OrderBy(place => place.Depth)
                                                             .Select(place => place.Id).Distinct()));
    }

    private static Guid Id(SqliteDataReader reader, int ordinal)
        => Ids.FromBytes((byte[])reader.GetValue(ordinal));

    /// <summary>
    /// The order is pack reference, then country code in upper case, then, for a top place only,
    /// the folded name.
    /// </summary>
    private static string Own(SqliteDataReader reader, int ordinal, bool isTop)
        => PackRef.Parse(TreeDetailsReader.Text(reader, ordinal))?.Country
           ?? TreeDetailsReader.Text(reader, ordinal + 1)?.ToUpperInvariant()
           ?? (isTop ? CountryNames.Value.GetValueOrDefault(PlaceNames.Fold(reader.GetString(ordinal + 2))) : null);

    /// <summary>A place read as free text, to the country it names.</summary>
    /// <remarks>
    /// With places loaded, the full parser reads the text against the dates and the
    /// default country, and the first part of the best reading that names a country
    /// answers. Without them, the whole text is looked up as a country name.
    /// </remarks>
    public static string OfText(string text, int? dateMin, int? dateMax, string defaultCountry)
    {
        if (string.IsNullOrWhiteSpace(text)) return null;

        Gazetteer places = PlaceDisplay.Places;

        if (places is not null)
        {
            PlaceReading best = new PlaceParser(places).Parse(text, new PlaceContext(dateMin, dateMax, defaultCountry)).Best;

            // Parts are taken in order, and the first that names a country answers; no best
            // reading gives null.
            return best?.Parts.Select(part => part.Ref?.Country).FirstOrDefault(value => value is not null);
        }

        // The fallback looks up the whole trimmed text, so a text naming a town and its country
        // finds nothing here.
        return CountryNames.Value.GetValueOrDefault(PlaceNames.Fold(text.Trim()));
    }

    /// <summary>The record's default country, where one is set.</summary>
    public static string DefaultCountry(SqliteConnection connection, SqliteTransaction transaction)
    {
        using SqliteCommand command = connection.CreateCommand();

        command.Transaction = transaction;
        command.CommandText = "SELECT value FROM db_info WHERE key = 'default_country';";

        // A missing row or a non-text value both give null.
        return command.ExecuteScalar() as string;
    }
}

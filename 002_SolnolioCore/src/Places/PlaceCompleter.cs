/*
 * Builds sorted name indexes of the user's place records and shares one division index per
 * gazetteer, then answers typed text by binary-searching both for names that start with it. Each
 * match becomes a key naming a record or a division, a division linked by a record folds into that
 * record's key, and each key keeps its best rank. Keys are ordered, written into display text
 * through the formatter under the current style, and the first eight distinct texts are returned.
 * Again writes a saved suggestion anew through the same writing path.
 */
namespace Solnolio.Core.Places;

using System.Runtime.CompilerServices;
using Solnolio.Core.Places.Packs;

/// <summary>
/// Suggests a place while a place name is being typed, drawn from the user's own
/// place records and from the gazetteer's divisions. Names fold the way the reader
/// folds them; a typed text shorter than three letters must match a name exactly.
/// Records and division entries come from one list, so a division already linked by
/// a record suggests that record.
/// </summary>
public sealed class PlaceCompleter
{
    /// <summary>
    /// Keyed weakly by gazetteer, so completers built over the same gazetteer reuse one division
    /// index, and that index can be freed with its gazetteer.
    /// </summary>
    private static readonly ConditionalWeakTable<Gazetteer, PackIndex> PackIndexes = new();

    private readonly Gazetteer _gazetteer;
    private readonly PlaceFormatter _formatter;
    private readonly PlaceStyle _style;
    private readonly Dictionary<Guid, PlaceRecord> _byId;
    private readonly Dictionary<Guid, PlaceNode> _nodes;
    private readonly Entry[] _byFolded;
    private readonly Entry[] _byLoose;
    private readonly PackIndex _pack;
    /// <summary>
    /// Maps a pack reference to the first record that links it; TryAdd keeps the earliest record
    /// when several link the same division.
    /// </summary>
    private readonly Dictionary<PackRef, Guid> _linked = new();

    public PlaceCompleter(
        IReadOnlyList<PlaceRecord> places,
        Gazetteer gazetteer,
        PlaceFormatter formatter,
        PlaceStyle style)
    {
        _gazetteer = gazetteer;
        _formatter = formatter;
        _style = style;
        _byId = places.ToDictionary(p => p.Id);
        _nodes = places.ToDictionary(p => p.Id, p => p.ToNode());

        var entries = new List<Entry>();
        foreach (PlaceRecord record in places)
        {
            if (record.Pack is { } pack)
            {
                _linked.TryAdd(pack, record.Id);
                // A record linked to a whole country adds no name entries, so typing its names
                // never finds it, though it still sits in _linked.
                if (pack.IsCountry) continue;
            }

            // The record name and its other names become entries, each spelling once; different
            // spellings that fold alike only give repeat hits on one key.
            foreach (string name in record.OtherNames.Select(n => n.Name).Prepend(record.Name).Distinct(StringComparer.Ordinal))
                entries.Add(new Entry(PlaceNames.Fold(name), PlaceNames.Loose(name), record.Id, null));
        }
        // Both arrays hold the same entries, each sorted ordinally by one key, which the binary
        // search in Starting relies on.
        _byFolded = entries.OrderBy(e => e.Folded, StringComparer.Ordinal).ToArray();
        _byLoose = entries.OrderBy(e => e.Loose, StringComparer.Ordinal).ToArray();

        _pack = PackIndexes.GetValue(gazetteer, g => new PackIndex(g));
    }

    public IReadOnlyList<PlaceCompletion> Suggest(string text, PlaceContext? context = null)
    {
        context ??= new PlaceContext(null, null, null);
        // Text holding a comma gets no suggestions.
        if (string.IsNullOrWhiteSpace(text) || text.Contains(',', StringComparison.Ordinal))
            return Array.Empty<PlaceCompletion>();

        string typed = PlaceNames.Fold(text);
        string looseTyped = PlaceNames.Loose(text);
        // One folded letter gives nothing; two letters give exact name matches only, since prefix
        // hits need three.
        if (typed.Length < 2)
            return Array.Empty<PlaceCompletion>();

        var found = new Dictionary<Key, int>();
        // Keeps the lowest rank per key across all four scans, so a later scan can only improve a
        // key's rank.
        void Scan(Entry[] entries, Func<Entry, string> key, string search, int exactRank, int prefixRank)
        {
            foreach (Entry entry in Starting(entries, key, search))
            {
                // Every entry from Starting begins with search, so equal length means the whole
                // name was typed.
                bool exact = key(entry).Length == search.Length;
                if (!exact && search.Length < 3) continue;
                // A division that a record links resolves to that record's key, so the record and
                // its division merge into one suggestion.
                Key k = entry.Division is { } d && _linked.TryGetValue(d, out Guid id)
                    ? new Key(id, null)
                    : new Key(entry.Place, entry.Division);
                int rank = exact ? exactRank : prefixRank;
                if (!found.TryGetValue(k, out int seen) || rank < seen) found[k] = rank;
            }
        }

        // Folded hits rank 0 when exact and 1 as a prefix; loose hits rank 2 either way, so a
        // place reached only through its loose form sorts after every folded hit.
        Scan(_byFolded, e => e.Folded, typed, 0, 1);
        Scan(_pack.ByFolded, e => e.Folded, typed, 0, 1);
        // With an empty loose search only entries whose loose form is empty could count as exact,
        // so both loose scans are skipped.
        if (looseTyped.Length > 0)
        {
            Scan(_byLoose, e => e.Loose, looseTyped, 2, 2);
            Scan(_pack.ByLoose, e => e.Loose, looseTyped, 2, 2);
        }

        var results = new List<PlaceCompletion>();
        // Orders by rank, then records before divisions, then records with more Uses, then
        // divisions that still have a current form; only the first 40 keys are written.
        foreach ((Key k, int _) in found
                     .Select(f => (Key: f.Key, Rank: f.Value))
                     .OrderBy(f => f.Rank)
                     .ThenBy(f => f.Key.Place is null)
                     .ThenByDescending(f => f.Key.Place is { } id ? _byId[id].Uses : 0)
                     .ThenBy(f => f.Key.Division is { } d && _gazetteer.Division(d)?.Current is null)
                     .Take(40)
                     .ToList())
        {
            PlaceCompletion? suggestion = Write(k, context);
            // A suggestion whose text folds to exactly what was typed would change nothing, so it
            // is dropped.
            if (suggestion is null || PlaceNames.Fold(suggestion.Text) == typed) continue;
            int slot = results.FindIndex(s => s.Text == suggestion.Text);
            if (slot >= 0)
            {
                // Two keys can word one thing; the linked word replaces the plain one.
                if (!IsLinkedAtFirst(results[slot]) && IsLinkedAtFirst(suggestion))
                    results[slot] = suggestion;
                continue;
            }
            results.Add(suggestion);
            // Keys beyond the eighth distinct text are never written.
            if (results.Count == 8) break;
        }

        return results;
    }

    /// <summary>
    /// One suggestion written again under the current settings.
    /// </summary>
    public PlaceCompletion? Again(PlaceCompletion suggestion, PlaceContext? context = null) =>
        Write(new Key(suggestion.PlaceId, suggestion.Division), context ?? new PlaceContext(null, null, null));

    /// <summary>
    /// Place keys are written from the record's parent chain, division keys from the gazetteer with
    /// their country as the only parent; null means the record or division is not found.
    /// </summary>
    private PlaceCompletion? Write(Key key, PlaceContext context)
    {
        if (key.Place is { } id)
        {
            if (!_byId.ContainsKey(id)) return null;
            var latest = new PlaceReading(Chain(id));
            var links = latest.ToLinks();
            string today = _formatter.Modern(links).Text;
            return new PlaceCompletion(
                Text(latest, today, () => _formatter.Historical(id, _nodes, context.DateMin, context.DateMax)),
                today, latest, id);
        }

        // A reference without a division names a whole country and is not written here.
        if (key.Division is not { } division || division.Division is null)
            return null;
        PackDivision? found = _gazetteer.Division(division);
        if (found is null) return null;
        CountryInfo? country = Countries.Find(division.Country);
        var reading = new PlaceReading(
        [
            new PlacePart(found.Latest.Name, found.Latest.Name, division, found.Latest.Type),
            new PlacePart("", country?.Local ?? division.Country, new PackRef(division.Country, null), "country"),
        ]);
        string now = _formatter.Modern(reading).Text;
        return new PlaceCompletion(
            Text(reading, now, () => _formatter.Historical(
                Guid.Empty,
                new Dictionary<Guid, PlaceNode> { [Guid.Empty] = new(Guid.Empty, found.Latest.Name, division, null, [], []) },
                context.DateMin, context.DateMax)),
            now, reading, null) { Division = division };
    }

    /// <summary>
    /// The historical delegate runs only when the style asks for the historical form, so its work
    /// is skipped otherwise.
    /// </summary>
    private string Text(PlaceReading reading, string today, Func<HistoricalPlace> historical)
    {
        // Modern returns the text already formed; any other form asks the formatter for the latest
        // reading.
        string In(PlaceForm form) => form == PlaceForm.Modern ? today : _formatter.Latest(reading).Text;

        return _style.Form switch
        {
            PlaceForm.Historical => historical().Place?.Text ?? In(_style.Fallback == PlaceForm.Historical ? PlaceForm.Modern : _style.Fallback),
            _ => In(_style.Form),
        };
    }

    /// <summary>The place and each parent, each under its own record name.</summary>
    private List<PlacePart> Chain(Guid id)
    {
        var parts = new List<PlacePart>();
        var seen = new HashSet<Guid>();
        // Follows ParentId upward and stops at a missing parent or one already seen, so a cycle
        // ends the chain instead of looping; parts run from the place to its topmost ancestor.
        for (PlaceRecord? place = _byId.GetValueOrDefault(id); place is not null && seen.Add(place.Id);
             place = place.ParentId is { } parent ? _byId.GetValueOrDefault(parent) : null)
            parts.Add(new PlacePart(place.Name, place.Name, place.Pack,
                place.Pack is { IsCountry: true } ? "country" : place.Type));
        return parts;
    }

    /// <summary>
    /// Parts[0] is the place itself in both kinds of reading.
    /// </summary>
    private static bool IsLinkedAtFirst(PlaceCompletion suggestion) => suggestion.Reading.Parts[0].IsLinked;

    private static IEnumerable<Entry> Starting(Entry[] entries, Func<Entry, string> key, string typed)
    {
        // Lower-bound search: left ends at the first key not ordinally less than typed. For keys
        // "par","pari","paris","perth" and typed "pari", left ends at 1.
        int left = 0, right = entries.Length;
        while (left < right)
        {
            int middle = (left + right) / 2;
            if (string.CompareOrdinal(key(entries[middle]), typed) < 0) left = middle + 1;
            else right = middle;
        }
        // Keys starting with typed sit together from left, so the scan stops at the first that
        // does not; in the example it yields "pari" and "paris" and stops at "perth".
        for (int i = left; i < entries.Length && key(entries[i]).StartsWith(typed, StringComparison.Ordinal); i++)
            yield return entries[i];
    }

    /// <summary>One place or one division of one pack, ready to write.</summary>
    private readonly record struct Key(Guid? Place, PackRef? Division);

    /// <summary>Every shown division of the gazetteer's packs, indexed once per gazetteer.</summary>
    private sealed class PackIndex
    {
        public PackIndex(Gazetteer gazetteer)
        {
            var entries = new List<Entry>();
            foreach (PlacePack pack in gazetteer.Packs)
                foreach (PackDivision division in pack.Divisions)
                {
                    PackType? type = gazetteer.Type(pack.Country, division.Latest.Type);
                    // Divisions whose latest type is in the church hierarchy or marked not shown
                    // are left out; a division whose type is not found stays in.
                    if (type?.Hierarchy == "church" || type?.Shown == false) continue;
                    var reference = new PackRef(pack.Country, division.Id);
                    // Names come from every period and every other name of the division, each
                    // spelling once.
                    foreach (string name in division.Periods.Select(p => p.Name).Concat(division.OtherNames.Select(n => n.Name))
                                 .Distinct(StringComparer.Ordinal))
                        entries.Add(new Entry(PlaceNames.Fold(name), PlaceNames.Loose(name), null, reference));
                }
            ByFolded = entries.OrderBy(e => e.Folded, StringComparer.Ordinal).ToArray();
            ByLoose = entries.OrderBy(e => e.Loose, StringComparer.Ordinal).ToArray();
        }

        public Entry[] ByFolded { get; }

        public Entry[] ByLoose { get; }
    }

    /// <summary>
    /// Place is set for record entries and Division for gazetteer entries.
    /// </summary>
    private sealed record Entry(string Folded, string Loose, Guid? Place, PackRef? Division);
}

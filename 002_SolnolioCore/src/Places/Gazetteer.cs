using Solnolio.Core.Localization;
using Solnolio.Core.Maps;
using Solnolio.Core.Places.Packs;

namespace Solnolio.Core.Places;

/// <summary>
/// Every division pack, indexed for lookup by name and by nesting, and every country, known before
/// a pack only names it.
///
/// <para>Divisions are matched in any of their names, so past spellings find the present one and
/// other names find it too. For display a division is named in the wanted language where it has a
/// name in it, and by its latest name otherwise.</para>
/// </summary>
public sealed class Gazetteer
{
    private readonly Dictionary<string, PackIndex> _packs = new(StringComparer.OrdinalIgnoreCase);
    private readonly Dictionary<string, List<CountryInfo>> _countries = new(StringComparer.Ordinal);
    private readonly Dictionary<string, List<CountryInfo>> _countriesLoose = new(StringComparer.Ordinal);
    private readonly Dictionary<string, IReadOnlyList<BoundarySet>> _boundaries = new(StringComparer.OrdinalIgnoreCase);

    /// <summary>A gazetteer with no packs at all.</summary>
    public static Gazetteer Empty { get; } = new([], null);

    /// <summary>Every pack in the gazetteer, one per country.</summary>
    public IEnumerable<PlacePack> Packs => _packs.Values.Select(p => p.Pack);

    /// <summary>
    /// Built from already-parsed packs and, optionally, the boundary maps of each country.
    /// </summary>
    public Gazetteer(IEnumerable<PlacePack> packs, IReadOnlyDictionary<string, IReadOnlyList<BoundarySet>>? boundaries = null)
    {
        // Newest boundary map first.
        foreach (var (country, sets) in boundaries ?? new Dictionary<string, IReadOnlyList<BoundarySet>>())
            _boundaries[country] = [.. sets.OrderByDescending(s => s.Date)];

        // Countries, under every name they go by.
        foreach (var country in Countries.All)
            foreach (var name in country.AllNames)
            {
                // A name can go by more than one country, so each key holds a list. AddTo drops
                // empty keys and duplicates.
                AddTo(_countries, PlaceNames.Fold(name), country);
                AddTo(_countriesLoose, PlaceNames.Loose(name), country);
            }

        // All packs have to be indexed before any cross-pack link is made, because Abroad resolves
        // references only against packs already in _packs. A later pack with the same country
        // replaces an earlier one.
        foreach (var pack in packs)
            _packs[pack.Country] = new PackIndex(pack);

        // Links across packs land on both sides.
        foreach (var pack in _packs.Values)
            foreach (var division in pack.Pack.Divisions)
            {
                var here = new CountryDivision(pack.Pack.Country, division);

                // Successors abroad, of the division and of its gaps.
                IReadOnlyList<string> thens = [.. division.SuccessorsAbroad, .. division.Gaps.SelectMany(g => g.SuccessorsAbroad)];
                // Each link is stored from both ends, so Before and After agree whichever pack
                // listed it. Inside a pack this is done by PackIndex; across packs it is done
                // here, once every pack is indexed.
                foreach (var (otherPack, other) in Abroad(thens))
                {
                    // This division's successor abroad goes into its After list, and this division
                    // goes into the successor's Before list.
                    pack.Link(division.Id, other, after: true);
                    otherPack.Link(other.Division.Id, here, after: false);
                }

                // Origins abroad: this division comes after each of them.
                foreach (var (otherPack, other) in Abroad(division.OriginsAbroad))
                {
                    // An origin abroad comes before this division, and this division comes after
                    // the origin.
                    pack.Link(division.Id, other, after: false);
                    otherPack.Link(other.Division.Id, here, after: true);
                }
            }
    }

    /// <summary>Resolves pack references into their pack and division, skipping any that don't resolve.</summary>
    private IEnumerable<(PackIndex Pack, CountryDivision Division)> Abroad(IReadOnlyList<string> links)
    {
        // References with no division id, an unknown country or an unknown id are skipped
        // silently.
        foreach (var link in links)
            if (PackRef.Parse(link) is { Division: { } id } reference && _packs.TryGetValue(reference.Country, out var pack)
                && pack.Division(id) is { } division)
                yield return (pack, new(pack.Pack.Country, division));
    }

    // ----- loading -----

    /// <summary>
    /// The built-in packs and boundary maps, read once in the background on first use.
    /// </summary>
    public static Task<Gazetteer> BuiltInAsync() => BuiltIn.Value;

    /// <summary>
    /// Lazy over a Task means the load runs only once, even when many callers ask at the same time.
    /// A failed load stays cached as a faulted task.
    /// </summary>
    private static readonly Lazy<Task<Gazetteer>> BuiltIn = new(() => Task.Run(() => new Gazetteer(
        PlacePack.ReadBuiltIn(), PlaceBoundaries.ReadBuiltIn())));

    // ----- lookup -----

    /// <summary>The pack of <paramref name="country"/>, if there is one.</summary>
    public PlacePack? Pack(string? country) =>
        country is not null && _packs.TryGetValue(country, out var index) ? index.Pack : null;

    /// <summary>The division a reference points at, if it resolves.</summary>
    public PackDivision? Division(PackRef reference) =>
        reference.Division is { } id && _packs.TryGetValue(reference.Country, out var index) ? index.Division(id) : null;

    public PackType? Type(string country, string typeId) =>
        _packs.TryGetValue(country, out var index) ? index.Type(typeId) : null;

    /// <summary>Countries going by <paramref name="written"/> — exact folded wording before loose.</summary>
    public IReadOnlyList<CountryInfo> CountriesNamed(string written) =>
        _countries.GetValueOrDefault(PlaceNames.Fold(written))
        ?? _countriesLoose.GetValueOrDefault(PlaceNames.Loose(written))
        ?? [];

    /// <summary>Divisions of <paramref name="country"/> named <paramref name="written"/>; see
    /// <see cref="PackIndex.Named"/>.</summary>
    public IReadOnlyList<DivisionMatch> DivisionsNamed(string country, string written, out string? typeWord)
    {
        typeWord = null;
        return _packs.TryGetValue(country, out var index) ? index.Named(written, out typeWord) : [];
    }

    /// <summary>
    /// Divisions whose names match <paramref name="text"/>: exact names first, then names starting
    /// with it, then loose names starting with it; within each, current divisions before past ones,
    /// then by latest name.
    /// </summary>
    public IReadOnlyList<(PlacePack Pack, PackDivision Division)> Search(string text, string? country = null, int max = 50)
    {
        var folded = PlaceNames.Fold(text);
        var loose = PlaceNames.Loose(text);
        // An empty folded text would be a prefix of every name, so it returns nothing instead of
        // every division.
        if (folded.Length == 0) return [];

        var found = new List<(PlacePack Pack, PackDivision Division, int Rank)>();
        foreach (var index in _packs.Values.Where(p => country is null
                     || string.Equals(p.Pack.Country, country, StringComparison.OrdinalIgnoreCase)))
            foreach (var division in index.Pack.Divisions)
            {
                var names = division.Periods.Select(p => p.Name)
                    .Concat(division.OtherNames.Select(n => n.Name)).ToList();
                // Rank 0 is an exact folded match, 1 a folded prefix and 2 a loose prefix; a
                // division keeps only its best rank, since the checks stop at the first that
                // holds.
                var rank = names.Any(n => PlaceNames.Fold(n) == folded) ? 0
                    : names.Any(n => PlaceNames.Fold(n).StartsWith(folded, StringComparison.Ordinal)) ? 1
                    : names.Any(n => PlaceNames.Loose(n).StartsWith(loose, StringComparison.Ordinal)) ? 2
                    : -1;
                // Each match tier takes two rank slots so that current divisions sort ahead of
                // past ones without leaving their tier: an exact match of a past division gets 1,
                // a folded prefix of a current one gets 2.
                if (rank >= 0)
                    found.Add((index.Pack, division, rank * 2 + (division.Current is null ? 1 : 0)));
            }

        // Ties within a rank are ordered by latest name in the current culture, so the order of
        // results can change with the culture the process runs under.
        return found
            .OrderBy(f => f.Rank)
            .ThenBy(f => f.Division.Latest.Name, StringComparer.CurrentCulture)
            .Take(max)
            .Select(f => (f.Pack, f.Division))
            .ToList();
    }

    /// <summary>Every division <paramref name="division"/> came from.</summary>
    public IReadOnlyList<CountryDivision> Before(string country, PackDivision division) =>
        _packs.TryGetValue(country, out var index) ? index.Before(division.Id) : [];

    /// <summary>Every division <paramref name="division"/> went on into.</summary>
    public IReadOnlyList<CountryDivision> After(string country, PackDivision division) =>
        _packs.TryGetValue(country, out var index) ? index.After(division.Id) : [];

    /// <summary>The year from which the pack covers divisions of <paramref name="type"/> completely.</summary>
    public int? CoverageFrom(string country, string type) =>
        Pack(country)?.Coverage.FirstOrDefault(c => c.Type == type)?.CompleteFrom;

    /// <summary>The union the country was part of over the whole of <paramref name="min"/> to
    /// <paramref name="max"/>, if any.</summary>
    public PackUnion? UnionDuring(string country, int min, int max) =>
        Pack(country)?.Unions.FirstOrDefault(u => u.Start <= min && (u.End is null || u.End >= max));

    /// <summary>The country's boundary maps, newest first.</summary>
    public IReadOnlyList<BoundarySet> Boundaries(string country) =>
        _boundaries.GetValueOrDefault(country) ?? [];

    /// <summary>The division's area on the newest boundary map that has it.</summary>
    public DivisionArea? AreaOf(PackRef reference)
    {
        // A reference to a country without a division has no area.
        if (reference.Division is not { } id) return null;
        return Boundaries(reference.Country)
            .Select(s => s.Areas.GetValueOrDefault(id))
            .FirstOrDefault(a => a is not null);
    }

    /// <summary>Where the division is: its own coordinates, else its area's label point.</summary>
    public GeoPoint? PointOf(PackRef reference)
    {
        // A division needs both coordinates for them to be used; otherwise the label point of its
        // area is used.
        if (Division(reference) is { Latitude: { } latitude, Longitude: { } longitude })
            return new GeoPoint(latitude, longitude);
        return AreaOf(reference)?.Label;
    }

    /// <summary>
    /// The divisions whose areas contain <paramref name="point"/> on the newest boundary map — or,
    /// given <paramref name="before"/>, the newest one dated before it.
    /// </summary>
    public (BoundarySet? Set, IReadOnlyList<PackDivision> Divisions) Containing(string country, GeoPoint point, int? before = null)
    {
        // Sets are ordered newest first, so the first set dated strictly before the given value is
        // the latest one before it. If none is older, the result is a null set with no divisions.
        var set = Boundaries(country).FirstOrDefault(s => before is null || s.Date < before);
        if (set is null) return (null, Array.Empty<PackDivision>());

        // Areas whose id is not in the pack are dropped instead of producing nulls.
        return (set, set.Areas
            .Where(a => a.Value.Contains(point))
            .Select(a => Division(new PackRef(country, a.Key)))
            .OfType<PackDivision>()
            .ToList());
    }

    public IReadOnlySet<string> TypesOfWord(string country, string word) =>
        _packs.TryGetValue(country, out var index) ? index.TypesOfWord(word) : new HashSet<string>();

    /// <summary>Whether <paramref name="divisionId"/> ever lay within <paramref name="ancestorId"/>.</summary>
    public bool IsWithin(string country, string divisionId, string ancestorId) =>
        _packs.TryGetValue(country, out var index) && index.Ancestors(divisionId).Contains(ancestorId);

    /// <summary>
    /// A division whose latest type is not in the pack counts as level 1.
    /// </summary>
    public int Level(string country, PackDivision division) =>
        Type(country, division.Latest.Type)?.Level ?? 1;

    /// <summary>
    /// The current division a past one became, followed through its single successor each step,
    /// across packs too; null where the trail splits, ends or runs too long.
    /// </summary>
    public CountryDivision? Modern(string country, PackDivision division)
    {
        if (!_packs.TryGetValue(country, out var index)) return null;

        var current = new CountryDivision(country, division);
        // Twenty steps is the limit, so a loop of successors ends in null instead of running
        // forever.
        for (var step = 0; step < 20; step++)
        {
            if (current.Division.Current is not null) return current;

            // A period with no end counts as running forever, so a foreign successor with a dated
            // start never qualifies after it; only successors inside the pack can be followed from
            // such a period.
            var end = current.Division.Latest.End ?? int.MaxValue;
            // Successors inside the pack are taken as listed, while linked divisions in other
            // packs count only when one of their periods starts at or after this one ends. Links
            // back to a predecessor abroad are kept out that way.
            var next = current.Division.Successors
                .Select(index.Division).OfType<PackDivision>()
                .Select(d => new CountryDivision(index.Pack.Country, d))
                .Concat(index.After(current.Division.Id).Where(d =>
                    !string.Equals(d.Country, index.Pack.Country, StringComparison.OrdinalIgnoreCase)
                    && d.Division.Periods.Any(p => p.Start >= end)))
                .Distinct()
                .ToList();

            // Two or more candidates make the trail split, and none makes it end; either way no
            // single modern division can be named.
            if (next.Count != 1 || !_packs.TryGetValue(next[0].Country, out var nextIndex)) return null;
            current = next[0];
            index = nextIndex;
        }
        return null;
    }

    /// <summary>
    /// The division's name in <paramref name="language"/> — its latest name where that's the
    /// country's own language or none is asked for, else a name in that language if it has one.
    /// </summary>
    public static string NameOf(string country, PackDivision division, PlaceLanguage language)
    {
        var code = language switch
        {
            PlaceLanguage.English => "en",
            PlaceLanguage.App => TextCatalog.Language.Split('-')[0],
            _ => null,
        };
        // Only the primary subtag is compared. When the country's language is unknown, the lookup
        // below runs instead of returning early.
        if (code is null || SameLanguage(code, Countries.Find(country)?.Language))
            return division.Latest.Name;

        // The Norwegian codes nb, no and nn stand in for one another, so any of them finds a name
        // written under another, trying nb first.
        string[] codes = IsNorwegian(code) ? ["nb", "no", "nn"] : [code];
        foreach (var candidate in codes)
            if (division.OtherNames.FirstOrDefault(n =>
                    string.Equals(n.Language, candidate, StringComparison.OrdinalIgnoreCase)) is { } name)
                return name.Name;

        return division.Latest.Name;
    }

    private static bool IsNorwegian(string code) => code is "nb" or "nn" or "no";

    private static bool SameLanguage(string a, string? b) =>
        b is not null && (string.Equals(a, b, StringComparison.OrdinalIgnoreCase) || IsNorwegian(a) && IsNorwegian(b));

    // ----- packs -----

    /// <summary>One country's pack, indexed by id, by name and by type word, with the links between
    /// its divisions and those of other packs.</summary>
    private sealed class PackIndex
    {
        private readonly Dictionary<string, PackDivision> _byId = new(StringComparer.Ordinal);
        private readonly Dictionary<string, PackType> _types = new(StringComparer.Ordinal);
        private readonly Dictionary<string, HashSet<string>> _words = new(StringComparer.Ordinal);
        private readonly Dictionary<string, List<Entry>> _exact = new(StringComparer.Ordinal);
        private readonly Dictionary<string, List<Entry>> _loose = new(StringComparer.Ordinal);

        /// <summary>Every division each one ever lay within — parents and containers, followed all
        /// the way up, so that containment is a lookup rather than a walk.</summary>
        private readonly Dictionary<string, HashSet<string>> _ancestors = new(StringComparer.Ordinal);

        /// <summary>Every type word of the pack, for taking one off a name.</summary>
        private readonly HashSet<string> _wordSet = new(StringComparer.Ordinal);

        private readonly Dictionary<string, List<CountryDivision>> _before = new(StringComparer.Ordinal);
        private readonly Dictionary<string, List<CountryDivision>> _after = new(StringComparer.Ordinal);

        public PackIndex(PlacePack pack)
        {
            Pack = pack;

            foreach (var type in pack.Types)
            {
                _types[type.Id] = type;
                // A type is found by its own words, by its folded label, and by its folded English
                // label where it has one. One word can stand for several types.
                foreach (var word in type.Words.Append(PlaceNames.Fold(type.Label))
                             .Concat(type.English is { } english ? [PlaceNames.Fold(english)] : []))
                {
                    if (!_words.TryGetValue(word, out var ids)) _words[word] = ids = new(StringComparer.Ordinal);
                    ids.Add(type.Id);
                    _wordSet.Add(word);
                }
            }

            foreach (var division in pack.Divisions) _byId[division.Id] = division;
            foreach (var division in pack.Divisions)
            {
                _ancestors[division.Id] = FindAncestors(division.Id);

                // Origins within the pack: linked both ways.
                foreach (var other in division.Origins.Select(Division).OfType<PackDivision>())
                {
                    AddTo(_before, division.Id, Here(other));
                    AddTo(_after, other.Id, Here(division));
                }

                // Successors within the pack, of the division and of its gaps: linked both ways.
                foreach (var other in (division.Successors.Concat(division.Gaps.SelectMany(g => g.Successors)))
                             .Select(Division).OfType<PackDivision>())
                {
                    AddTo(_after, division.Id, Here(other));
                    AddTo(_before, other.Id, Here(division));
                }
            }

            foreach (var division in pack.Divisions)
            {
                for (var period = 0; period < division.Periods.Count; period++)
                {
                    var row = division.Periods[period];
                    // The last period's name names the division exactly; every earlier one as a former name.
                    var match = period == division.Periods.Count - 1 ? NameMatch.Current : NameMatch.Former;
                    Index(division, row.Name, match, row.Type);
                    // Each name is also indexed without its trailing type word, so a search for
                    // the bare name still finds it.
                    if (PlaceNames.WithoutTypeWord(PlaceNames.Fold(row.Name), _wordSet) is (var bare, _))
                        Index(division, bare, match, row.Type);
                }

                // Other names carry no type, so a match through one adds nothing to the types of
                // the match.
                foreach (var other in division.OtherNames)
                    Index(division, other.Name, NameMatch.Other, null);
            }
        }

        public PlacePack Pack { get; }

        /// <summary>One division by id.</summary>
        public PackDivision? Division(string id) => _byId.GetValueOrDefault(id);

        public PackType? Type(string id) => _types.GetValueOrDefault(id);

        /// <summary>Every type a word is written for.</summary>
        public IReadOnlySet<string> TypesOfWord(string word) => _words.GetValueOrDefault(word) ?? [];

        /// <summary>
        /// The divisions named <paramref name="written"/> — exact folded wording before loose, each
        /// division at its best match. Where the name ends in a type word, that word comes out in
        /// <paramref name="typeWord"/>, and the name without it is looked up when the whole name
        /// found nothing.
        /// </summary>
        public IReadOnlyList<DivisionMatch> Named(string written, out string? typeWord)
        {
            typeWord = null;
            var folded = PlaceNames.Fold(written);

            // A hit on the whole name takes priority, and the bare name is looked up only when the
            // whole name finds nothing. Either way, the stripped type word is still reported.
            var result = Lookup(folded);

            // The type word is reported either way; the bare name is only a fallback.
            if (PlaceNames.WithoutTypeWord(folded, _wordSet) is (var bare, var word))
            {
                typeWord = word;
                if (result.Count == 0)
                    result = Lookup(bare);
            }

            return result;
        }

        private List<DivisionMatch> Lookup(string folded)
        {
            var result = new Dictionary<string, DivisionMatch>(StringComparer.Ordinal);
            foreach (var entry in _exact.GetValueOrDefault(folded) ?? [])
                Merge(result, entry, entry.How);
            // Loose keys are used only when no exact key matched. Every loose hit is marked Loose,
            // whatever its indexed match kind.
            if (result.Count == 0)
                foreach (var entry in _loose.GetValueOrDefault(PlaceNames.Loose(folded)) ?? [])
                    Merge(result, entry, NameMatch.Loose);

            return [.. result.Values];
        }

        /// <summary>One match per division: the best match among its entries, with the types of all
        /// of them.</summary>
        private void Merge(Dictionary<string, DivisionMatch> result, Entry entry, NameMatch how)
        {
            var types = new HashSet<string>(StringComparer.Ordinal);
            if (entry.Type is { } type) types.Add(type);
            if (result.TryGetValue(entry.Division.Id, out var found))
            {
                types.UnionWith(found.Types);
                // The lower NameMatch value wins, so the order of the enum's members decides which
                // match counts as best.
                how = (NameMatch)Math.Min((int)how, (int)found.How);
            }
            result[entry.Division.Id] = new(Pack, entry.Division, how, types);
        }

        /// <summary>Indexes a name of a division, folded for exact lookup and loosened for loose
        /// lookup, with how it matches and the type of the period it names (none for other names).</summary>
        private void Index(PackDivision division, string name, NameMatch how, string? type)
        {
            AddTo(_exact, PlaceNames.Fold(name), new(division, how, type));
            AddTo(_loose, PlaceNames.Loose(name), new(division, how, type));
        }

        /// <summary>One division a name answers to, how it matches, and the type of its period.</summary>
        private sealed record Entry(PackDivision Division, NameMatch How, string? Type);

        /// <summary>Every division this one came from.</summary>
        public IReadOnlyList<CountryDivision> Before(string id) => _before.GetValueOrDefault(id) ?? [];

        /// <summary>Every division this one went on into — the other end of <see cref="Before"/>.</summary>
        public IReadOnlyList<CountryDivision> After(string id) => _after.GetValueOrDefault(id) ?? [];

        public void Link(string id, CountryDivision other, bool after) =>
            AddTo(after ? _after : _before, id, other);

        /// <summary>This pack's division, as a country-qualified <see cref="CountryDivision"/>.</summary>
        private CountryDivision Here(PackDivision division) => new(Pack.Country, division);

        /// <summary>Every division this one ever lay within, itself excluded.</summary>
        public IReadOnlySet<string> Ancestors(string id) => _ancestors.GetValueOrDefault(id) ?? [];

        private HashSet<string> FindAncestors(string id)
        {
            var found = new HashSet<string>(StringComparer.Ordinal);
            var pending = new Queue<string>([id]);
            while (pending.Count > 0)
            {
                // Ids that are not in the pack are still recorded as ancestors, but the search
                // does not continue past them.
                if (_byId.GetValueOrDefault(pending.Dequeue()) is not { } division) continue;
                foreach (var next in division.Periods.Select(p => p.Parent).OfType<string>()
                             .Concat(division.Periods.SelectMany(p => p.Within)))
                    if (next != id && found.Add(next)) pending.Enqueue(next);
            }
            return found;
        }
    }

    /// <summary>Adds <paramref name="value"/> under <paramref name="key"/> once, skipping empty keys.</summary>
    private static void AddTo<T>(Dictionary<string, List<T>> map, string key, T value)
    {
        if (key.Length == 0) return;
        if (!map.TryGetValue(key, out var list)) map[key] = list = [];
        // Contains uses the element type's equality, so duplicates are dropped by value only where
        // that type compares by value.
        if (!list.Contains(value)) list.Add(value);
    }
}

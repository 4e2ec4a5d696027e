using Solnolio.Core.Places.Packs;

namespace Solnolio.Core.Places;

/// <summary>
/// Turns stored place readings into the text shown on a card back.
///
/// Shown parts are read up the division chain, most specific first. Divisions whose type is not
/// shown are skipped, and the country name closes the list.
/// </summary>
public sealed class PlaceFormatter
{
    private Gazetteer gazetteer;

    private PlaceLanguage language;


    public PlaceFormatter(Gazetteer gazetteer, PlaceLanguage language = PlaceLanguage.Own)
    {
        this.gazetteer = gazetteer;
        this.language = language;
    }


    public PlaceLanguage Language => language;


    /// <summary>This place as it stands today.</summary>
    public ShownPlace Modern(IReadOnlyList<PlaceLink> chain)
    {
        var parts = new List<string>();

        for (int index = 0; index < chain.Count; index++)
        {
            var link = chain[index];

            if (link.Ref is not PackRef reference)
            {
                parts.Add(link.Name);
                continue;
            }

            if (reference.IsCountry)
            {
                parts.Add(CountryName(reference.Country, link.Name));
                return new ShownPlace(parts, false);
            }

            var division = gazetteer.Division(reference);

            if (division == null)
            {
                // The division is missing from the pack, so the rest of the chain is printed as
                // typed, with country links still resolved to their country names.
                parts.AddRange(chain.Skip(index).Select(linkInPack => linkInPack.Ref is PackRef remaining && remaining.IsCountry ? CountryName(remaining.Country, linkInPack.Name) : linkInPack.Name));
                return new ShownPlace(parts, false);
            }

            var modern = gazetteer.Modern(reference.Country, division);

            if (modern == null)
            {
                // No modern equivalent is known, so the remaining typed names are printed and the
                // result is marked uncertain.
                parts.AddRange(chain.Skip(index).Select(linkInPack => linkInPack.Ref is PackRef remaining && remaining.IsCountry ? CountryName(remaining.Country, linkInPack.Name) : linkInPack.Name));
                return new ShownPlace(parts, true);
            }

            // The first linked division replaces every later link: the modern chain and country
            // come from the gazetteer, not from the stored names.
            parts.AddRange(TodayUp(modern.Country, modern.Division));
            parts.Add(CountryName(modern.Country, null));
            return new ShownPlace(parts, false);
        }

        // Reached only when no link refers to the pack, including an empty chain, which gives no
        // parts.
        return new ShownPlace(parts, false);
    }


    public ShownPlace Modern(PlaceReading reading)
    {
        return Modern(reading.ToLinks());
    }


    /// <summary>A place as it was named over the given years, walking its parents up; where a name or a parent changes inside that range the place is reported as ambiguous, and a place from a polity pack is handed on to the pack.</summary>
    public HistoricalPlace Historical(Guid placeId, IReadOnlyDictionary<Guid, PlaceNode> nodes, int? min, int? max)
    {
        // With both years missing no range can be tested, so the place is reported as not known.
        if (min == null && max == null)
        {
            return new HistoricalPlace(null, [], new HistoricalGap(HistoricalGapKind.NotKnown, null, [], null));
        }

        // A single bound stands for a one-year range, so min 1850 with no max asks about 1850 to
        // 1850.
        var from = min ?? max!.Value;
        var to = max ?? min!.Value;
        var parts = new List<string>();
        var path = new HashSet<Guid>();
        var node = nodes.GetValueOrDefault(placeId);

        // Path records visited nodes so a parent cycle ends the walk instead of looping; an
        // unknown id ends it too.
        while (node != null && path.Add(node.Id))
        {
            if (node.Ref is PackRef division)
            {
                return InPack(parts, division, from, to);
            }

            // A name or parent valid for only part of the range means the place changed inside it,
            // so no single reading is given.
            if (node.Names.Any(named => Overlaps(named.From, named.To, from, to) && !Covers(named.From, named.To, from, to)) || node.Parents.Any(parent => Overlaps(parent.From, parent.To, from, to) && !Covers(parent.From, parent.To, from, to)))
            {
                return new HistoricalPlace(null, [], new HistoricalGap(HistoricalGapKind.Ambiguous, node.Name, [], null));
            }

            // The own name is the fallback for years no dated name covers.
            parts.Add(node.Names.FirstOrDefault(named => Covers(named.From, named.To, from, to))?.Name ?? node.Name);
            // Spans that do not touch the range are ignored, so an uncovered range falls back to
            // the undated ParentId.
            var parent = node.Parents.FirstOrDefault(candidate => Covers(candidate.From, candidate.To, from, to));

            // A node with no parent is the top of the chain, and the parts so far are returned.
            if ((parent == null ? node.ParentId : parent.ParentId) is not Guid parentId)
            {
                break;
            }

            node = nodes.GetValueOrDefault(parentId);
        }

        return new HistoricalPlace(new ShownPlace(parts, false), [], null);
    }


    /// <summary>The historical place inside a polity pack, walking its divisions up from `reference` as they stood over the years and ending with the country name and any union it was part of; it stops with a gap at the first division that cannot be placed for those years.</summary>
    private HistoricalPlace InPack(List<string> parts, PackRef reference, int from, int to)
    {
        var code = reference.Country;

        if (!reference.IsCountry)
        {
            var division = gazetteer.Division(reference);

            if (division == null)
            {
                return new HistoricalPlace(null, [], new HistoricalGap(HistoricalGapKind.NotKnown, null, [], null));
            }

            var current = division;

            while (current != null)
            {
                // This walk has no repeat guard, so a cycle among the historical Above links would
                // not end.
                var (placeDivision, gap) = HistoricalDivisions.At(gazetteer, code, current, from, to);

                if (placeDivision == null)
                {
                    return new HistoricalPlace(null, [], gap);
                }

                // A division may have stood under another country during these years, so later
                // lookups and the country name follow the returned code.
                code = placeDivision.Country;

                if (Shown(code, placeDivision.Period.Type))
                {
                    parts.Add(placeDivision.Period.Name);
                }

                var above = placeDivision.Period.Above;
                current = above != null ? gazetteer.Division(new PackRef(code, above)) : null;
            }
        }

        // A country reference skips the division walk and yields only its own country name.
        parts.Add(CountryName(code, null));
        var coupled = gazetteer.UnionDuring(code, from, to);
        // Unions active during the range are listed beside the place; none gives an empty list.
        return new HistoricalPlace(new ShownPlace(parts, false), coupled?.With ?? [], null);
    }


    /// <summary>True when the span from start to end holds every year from `from` to `to`; a missing bound is open.</summary>
    private static bool Covers(int? start, int? end, int from, int to)
    {
        // A span 1800 to 1900 covers 1850 to 1860 but not 1850 to 1910.
        return (start == null || start <= from) && (end == null || end >= to);
    }


    /// <summary>True when the span from start to end shares at least one year with `from` to `to`; a missing bound is open.</summary>
    private static bool Overlaps(int? start, int? end, int from, int to)
    {
        // A span 1800 to 1900 overlaps 1890 to 1910 but not 1901 to 1910.
        return (start == null || start <= to) && (end == null || end >= from);
    }


    /// <summary>This place read up its latest divisions, ending with the country name.</summary>
    public ShownPlace Latest(PlaceReading reading)
    {
        var parts = new List<string>();

        for (int index = 0; index < reading.Parts.Count; index++)
        {
            var part = reading.Parts[index];

            // Free-text parts before the first pack reference are kept as typed.
            if (part.Ref is not PackRef reference)
            {
                parts.Add(part.Name);
                continue;
            }

            if (!reference.IsCountry)
            {
                var division = gazetteer.Division(reference);

                if (division != null)
                {
                    var seen = new HashSet<string>(StringComparer.Ordinal);
                    var current = division;

                    while (current != null && seen.Add(current.Id))
                    {
                        if (Shown(reference.Country, current.Latest.Type))
                        {
                            parts.Add(Gazetteer.NameOf(reference.Country, current, language));
                        }

                        var above = current.Latest.Above;
                        current = above != null ? gazetteer.Division(new PackRef(reference.Country, above)) : null;
                    }
                }
            }

            parts.Add(CountryName(reference.Country, null));
            // Only the first pack reference is read; any parts after it are dropped, since its own
            // chain already reaches the country.
            break;
        }

        return new ShownPlace(parts, false);
    }


    public string CountryName(string code, string? fallback)
    {
        var country = Countries.Find(code)?.Name(language);
        // Falls back to the stored name, then to the bare code, when the country list has no name
        // for the code.
        return country ?? fallback ?? code;
    }


    /// <summary>True when this division type is printed; types the pack does not know are printed.</summary>
    private bool Shown(string country, string? type)
    {
        return gazetteer.Type(country, type)?.Shown ?? true;
    }


    /// <summary>The names along one division's current chain, most specific first,
    /// skipping divisions whose latest type is not shown and stopping at a repeated division.</summary>
    private List<string> TodayUp(string country, PackDivision division)
    {
        var parts = new List<string>();
        var seen = new HashSet<string>(StringComparer.Ordinal);
        var current = division;

        while (current != null && seen.Add(current.Id))
        {
            if (Shown(country, current.Latest.Type))
            {
                parts.Add(Gazetteer.NameOf(country, current, language));
            }

            // The shown test reads the latest period but the walk up follows the current one; a
            // division with no current period ends the chain.
            var above = current.Current?.Above;
            current = above != null ? gazetteer.Division(new PackRef(country, above)) : null;
        }

        return parts;
    }
}

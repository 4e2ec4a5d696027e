using Solnolio.Core.Places.Packs;

namespace Solnolio.Core.Places;

/// <summary>
/// Works out what a written place name names, out of the name and what is known about it.
/// </summary>
/// <remarks>
/// The name is read from its last part, the country, inward through the country's divisions.
/// The readings found in the gazetteer are returned best first, followed by the name as written.
/// </remarks>
public sealed class PlaceParser
{
    /// <summary>
    /// The score a reading starts with when its country is named rather than assumed.
    /// </summary>
    private const int ParticipantPriorWeight = 4;

    private readonly Gazetteer _gazetteer;

    /// <summary>Creates a parser over the gazetteer.</summary>
    /// <param name="gazetteer">The gazetteer.</param>
    public PlaceParser(Gazetteer gazetteer)
    {
        _gazetteer = gazetteer;
    }

    /// <summary>
    /// Reads the place that the phrase names.
    /// </summary>
    public PlaceParseResult Parse(string? text, PlaceContext? context = null)
    {
        context ??= new PlaceContext();
        var parts = PlaceNames.Split(text);
        if (parts.Count == 0)
        {
            return new PlaceParseResult(text ?? "", []);
        }

        List<PlaceReading> readings = [];

        // The last part may name a country; the parts before it are then read within that country.
        var countries = _gazetteer.CountriesNamed(parts[^1]);
        foreach (var country in countries)
        {
            var countryPart = new PlacePart(
                parts[^1], country.Local, new PackRef(country.Code, null), "country");
            readings.AddRange(Within(
                country, Enumerable.Take(parts, parts.Count - 1).ToList(), countryPart, false, context));
        }

        // When no country is named, the whole phrase is read within the context's default country,
        // keeping only readings that link at least one part.
        if (countries.Count == 0)
        {
            if (Countries.Find(context.DefaultCountry) is { } assumed)
            {
                var countryPart = new PlacePart("", assumed.Local, new PackRef(assumed.Code, null), "country");
                // With an assumed country, a reading counts only if some part other than the
                // country is linked, so an assumption alone cannot beat the name as written.
                readings.AddRange(Within(assumed, parts, countryPart, true, context)
                    .Where(r => r.Parts.Any(p => p.IsLinked && !p.IsAssumed)));
            }
        }

        // The phrase as written: every part taken as its own name, but for a named country.
        var asWritten = new PlaceReading(
            countries.Count > 0
                ? Enumerable.Take(parts, parts.Count - 1).Select(Own)
                    .Append(new PlacePart(parts[^1], countries[0].Local, new PackRef(countries[0].Code, null), "country"))
                    .ToList()
                : parts.Select(Own).ToList(),
            false,
            int.MinValue);

        // Drop readings that differ from another only by a division of the same name within it.
        readings.RemoveAll(r => readings.Any(other => !ReferenceEquals(other, r) && WithinSameName(other, r)));

        // At most seven distinct readings, best first, then the reading as written.
        List<PlaceReading> result = [];
        foreach (var reading in readings.OrderByDescending(r => r.Score))
        {
            // A reading that names the same places as the one as written is skipped, since that
            // reading is always added last.
            if (result.Count < 7 && !reading.SamePlacesAs(asWritten) && !result.Any(r =>
                r.SamePlacesAs(reading) || Continues(r, reading)))
            {
                result.Add(reading);
            }
        }

        result.Add(asWritten);
        return new PlaceParseResult(text ?? "", result);
    }

    /// <summary>
    /// Whether the two readings are the same but for parts of the same name whose divisions
    /// succeed one another.
    /// </summary>
    private bool Continues(PlaceReading kept, PlaceReading other)
    {
        if (kept.Parts.Count != other.Parts.Count)
        {
            return false;
        }

        var equal = false;
        foreach (var (a, b) in kept.Parts.Zip(other.Parts))
        {
            if (!Equals(a.Ref, b.Ref))
            {
                if (a.Ref is not { Division: not null } aRef || b.Ref is not { Division: not null } bRef
                    || aRef.Country != bRef.Country || a.Name != b.Name)
                {
                    return false;
                }

                var aDiv = _gazetteer.Division(aRef);
                var bDiv = aDiv is null ? null : _gazetteer.Division(bRef);
                // Succession is tried in both directions, since either reading may name the
                // earlier division of the two.
                if (bDiv is null || !(Succeeds(aRef.Country, aDiv!, bDiv.Id) || Succeeds(aRef.Country, bDiv, aDiv!.Id)))
                {
                    return false;
                }

                equal = true;
            }
        }

        // Readings equal in every part are not reported as continuing, so identical readings are
        // left to the same-places check.
        return equal;
    }

    /// <summary>
    /// Whether the two readings differ in one part only, where the smaller one's division of
    /// the same name lies within the larger one's.
    /// </summary>
    private bool WithinSameName(PlaceReading smaller, PlaceReading larger)
    {
        if (smaller.Parts.Count != larger.Parts.Count)
        {
            return false;
        }

        var differing = smaller.Parts.Zip(larger.Parts).Where(p => !Equals(p.First.Ref, p.Second.Ref)).ToList();
        // Only one part may differ, and the names are compared folded, so spellings that fold
        // alike count as the same name.
        return differing.Count == 1 && differing[0].First is { Ref: { Division: { } part } partRef, Name: var name }
            && differing[0].Second is { Ref: { Division: { } division } divisionRef, Name: var name2 }
            && partRef.Country == divisionRef.Country
            && PlaceNames.Fold(name) == PlaceNames.Fold(name2)
            && _gazetteer.IsWithin(partRef.Country, part, division);
    }

    /// <summary>
    /// Whether the division is followed, through a chain of single successors, by the one
    /// named by <paramref name="laterId"/>.
    /// </summary>
    private bool Succeeds(string country, PackDivision division, string laterId)
    {
        var part = division;
        // Following stops after ten steps or where a division splits or ends, so a cycle in the
        // successors cannot loop forever.
        for (var step = 0; step < 10 && part.Successors.Count == 1; step++)
        {
            if (part.Successors[0] == laterId)
            {
                return true;
            }

            var later = _gazetteer.Division(new PackRef(country, part.Successors[0]));
            if (later is null)
            {
                return false;
            }

            part = later;
        }

        return false;
    }

    /// <summary>
    /// A part taken as its own name, linked to nothing in the gazetteer.
    /// </summary>
    private static PlacePart Own(string written) => new(written, written, null, null);

    /// <summary>
    /// The readings of the parts within the country's divisions, with the country part last.
    /// </summary>
    private List<PlaceReading> Within(
        CountryInfo country,
        IReadOnlyList<string> parts,
        PlacePart countryPart,
        bool assumed,
        PlaceContext context)
    {
        const int maxStates = 16;
        var prior = assumed ? 0 : ParticipantPriorWeight;
        if (_gazetteer.Pack(country.Code) is null || parts.Count == 0)
        {
            // Without a pack for the country, or with no parts before it, the one reading takes
            // every part as written.
            return [new PlaceReading([.. parts.Select(Own), countryPart], assumed, prior)];
        }

        // The parts are read from the last to the first; each match must lie at a deeper level
        // than, and within, the one matched before it. A state may also stop matching.
        List<State> states = [new State(null, 0, [], prior, false)];
        for (var i = parts.Count - 1; i >= 0; i--)
        {
            List<State> next = [];
            foreach (var state in states)
            {
                if (state.Done)
                {
                    next.Add(state);
                    continue;
                }

                // Every state also carries on unchanged as finished, so parts before the first
                // that fails to match are kept as written rather than the whole reading being
                // lost.
                next.Add(state with { Done = true });
                foreach (var match in _gazetteer.DivisionsNamed(
                             country.Code, parts[i], out var typeWord).Where(m => Fits(country.Code, m, typeWord)))
                {
                    var level = _gazetteer.Level(country.Code, match.Division);
                    if (level <= state.Level)
                    {
                        continue;
                    }

                    if (state.Anchor is { } anchor && !_gazetteer.IsWithin(country.Code, match.Division.Id, anchor.Id))
                    {
                        continue;
                    }

                    // Each level skipped between two matches costs one point, so a match directly
                    // beneath the one before outscores one that jumps over levels, for example
                    // level 1 to level 4 costs 2.
                    var skipped = level - state.Level - 1;
                    var score = Score(country.Code, match, typeWord, skipped, context);
                    next.Add(new State(
                        match.Division,
                        level,
                        [.. state.Matched, (i, match.Division)],
                        state.Score + score,
                        false));
                }
            }

            // Only the sixteen best states survive each part, which keeps the search from growing
            // with every name that matches many divisions; a reading cut here cannot come back.
            states = next.OrderByDescending(s => s.Score).Take(maxStates).ToList();
        }

        return states.Select(s => ToReading(country.Code, parts, s, countryPart, assumed)).ToList();
    }

    /// <summary>How plausible a matched name is.</summary>
    private int Score(string country, DivisionMatch match, string? typeWord, int skipped, PlaceContext context)
    {
        var score = match.How switch
        {
            NameMatch.Current => 10,
            NameMatch.Former => 9,
            NameMatch.Other => 8,
            _ => 5,
        };

        if (typeWord is not null)
        {
            score += 2;
        }
        else if (_gazetteer.Type(country, match.Division.Latest.Type)?.Hierarchy == "church")
        {
            // A church division matched without a type word is less likely.
            score -= 2;
        }

        if (context.HasDate)
        {
            // A known date outweighs whether the division still exists: a division outside the
            // dates loses 3 points, while one that merely still exists gains only 1 when no date
            // is known.
            score += match.Division.ExistedDuring(context.DateMin, context.DateMax) ? 2 : -3;
        }
        else if (match.Division.Current is not null)
        {
            score++;
        }

        // As an example, a current name with a type word, in a dated story during which the
        // division existed, over one skipped level scores 10 + 2 + 2 - 1 = 13.
        return score - skipped;
    }

    /// <summary>Whether the division can be the one the word names, out of the kinds called by the type word.</summary>
    private bool Fits(string country, DivisionMatch match, string? typeWord)
    {
        if (typeWord is null)
        {
            // Without a type word, only divisions of a shown type match.
            var type = _gazetteer.Type(country, match.Division.Latest.Type);
            // A division whose type the gazetteer does not know is let through rather than
            // dropped.
            return type?.Shown ?? true;
        }

        // With a type word, the division's types must overlap the types the word stands for.
        var types = match.Types.Count > 0
            ? match.Types
            : match.Division.Periods.Select(p => p.Type).ToHashSet(StringComparer.Ordinal);
        return types.Overlaps(_gazetteer.TypesOfWord(country, typeWord));
    }

    /// <summary>The reading the state stands for.</summary>
    private static PlaceReading ToReading(
        string country,
        IReadOnlyList<string> parts,
        State state,
        PlacePart countryPart,
        bool assumed)
    {
        List<PlacePart> readingParts = [];
        for (var i = 0; i < parts.Count; i++)
        {
            // Parts the state never matched take the default tuple, whose Division is null, and so
            // are kept as written.
            var match = state.Matched.FirstOrDefault(m => m.Part == i);
            readingParts.Add(match.Division is { } division
                ? new PlacePart(parts[i], division.Latest.Name, new PackRef(country, division.Id), division.Latest.Type)
                : Own(parts[i]));
        }

        readingParts.Add(countryPart);
        return new PlaceReading(readingParts, assumed, state.Score);
    }

    private sealed record State(
        PackDivision? Anchor,
        int Level,
        List<(int Part, PackDivision Division)> Matched,
        int Score,
        bool Done);
}

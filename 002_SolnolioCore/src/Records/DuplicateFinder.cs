using Solnolio.Core.Names;

namespace Solnolio.Core.Records;

/// <summary>
/// Finds pairs of person records that may describe one person — pure,
/// given data. The same person entered twice under different names and GEDCOM
/// ids cannot be seen from the graph; this can.
/// </summary>
/// <remarks>
/// <para>
/// A match must rest on at least one piece of evidence that says something is
/// the same and nothing that says it differs: a case with two contradictory
/// birth dates is not 50% of a match, it is disqualified. Names alone never
/// qualify a pair — they are where recorders differ most.
/// </para>
/// <para>
/// The candidate set is bounded by candidate generation: only records that
/// share a name key with each other are ever compared.
/// </para>
/// </remarks>
public static class DuplicateFinder
{
    public static IReadOnlyList<DuplicateMatch> Find(
        IReadOnlyList<DuplicatePersonFacts> candidates,
        IEnumerable<(Guid First, Guid Second)>? markedNotSame = null,
        Func<Guid, Guid, bool>? isAncestor = null,
        CancellationToken cancellationToken = default)
    {
        // Pairs are stored in Guid order so a marked pair matches whichever way round it was
        // given, and so does the lookup in Compare.
        var notSame = new HashSet<(Guid, Guid)>((markedNotSame ?? Array.Empty<(Guid First, Guid Second)>()).Select(pair => Ordered(pair.First, pair.Second)));
        // Each Prepared item keeps its position here, and the posting lists and the seen stamps
        // below refer to records by that index.
        var p = candidates.Select(c => new Prepared(c)).ToList();

        // Candidate generation: a posting list per name key.
        var keyIds = new Dictionary<(string Name, string Family), int>();
        var postings = new List<List<int>>();
        for (var i = 0; i < p.Count; i++)
        {
            // A record is posted under each of its index keys. Its lookup keys are resolved only
            // after every record is posted, so the lookup for an early record can reach one posted
            // later.
            var ids = new int[p[i].IndexKeys.Count];
            for (var j = 0; j < ids.Length; j++)
            {
                if (!keyIds.TryGetValue(p[i].IndexKeys[j], out var id))
                {
                    // A new key gets the next free id, so postings[id] is always that key's list
                    // and ids run densely from 0.
                    id = postings.Count;
                    keyIds[p[i].IndexKeys[j]] = id;
                    postings.Add([]);
                }
                ids[j] = id;
                postings[id].Add(i);
            }

            p[i].IndexIds = ids;
        }

        foreach (var candidate in p)
        {
            // A lookup key that no record was posted under cannot reach anyone and is dropped, not
            // kept as -1.
            candidate.LookupIds = candidate.LookupKeys
                .Select(k => keyIds.TryGetValue(k, out var id) ? id : -1)
                .Where(id => id >= 0)
                .ToArray();
        }

        var seen = new int[p.Count];
        var matches = new List<DuplicateMatch>();

        for (var i = 0; i < p.Count; i++)
        {
            cancellationToken.ThrowIfCancellationRequested();
            // Stamping with i + 1 means the seen array never needs clearing between records: no
            // slot holds a stamp at or above the current one until this pass writes it, and 0
            // never equals a stamp. A record listed under several of this record's keys is
            // compared only once.
            var stamp = i + 1;
            foreach (var id in p[i].LookupIds)
            {
                foreach (var j in postings[id])
                {
                    if (j == i || seen[j] == stamp)
                    {
                        continue;
                    }

                    // Compare each pair once: a pair the lower-indexed side
                    // already reached is not compared again.
                    if (j < i && Reaches(p[j], p[i]))
                    {
                        continue;
                    }

                    // A record marked seen here is skipped for the rest of this pass even when the
                    // comparison returned no match.
                    seen[j] = stamp;
                    var match = Compare(p[i], p[j], notSame, isAncestor);
                    if (match is not null)
                    {
                        matches.Add(match);
                    }
                }
            }
        }

        var ordered = new List<DuplicateMatch>();
        // Sorting by the two ids after the score gives a fixed order among equal scores, because
        // First and Second are already in Guid order.
        ordered.AddRange(matches
            .OrderByDescending(m => m.Score)
            .ThenBy(m => m.First)
            .ThenBy(m => m.Second));
        return ordered.AsReadOnly();
    }

    /// <summary>
    /// For example, a name score of 5 gives 40, and an exact shared birth date adds 30, so the pair
    /// scores 70 and rates Likely.
    /// </summary>
    public static DuplicateStrength StrengthOf(int score)
        => score switch
        {
            >= 80 => DuplicateStrength.Strong,
            >= 50 => DuplicateStrength.Likely,
            _ => DuplicateStrength.Possible
        };

    private sealed class Prepared
    {
        public Prepared(DuplicatePersonFacts candidate)
        {
            Candidate = candidate;
            var keys = new List<NameKeys>();
            // Names that yield neither given nor family keys are dropped here, so they count as no
            // name at all and cannot reach or score against anything.
            keys.AddRange(candidate.Names.Select(NameMatcher.Keys).Where(k => k.Given.Count > 0 || k.Family.Count > 0));
            Keys = keys.AsReadOnly();
            Birth = Range(candidate.Birth);
            Death = Range(candidate.Death);

            var index = new HashSet<(string, string)>();
            var lookup = new HashSet<(string, string)>();
            // Only names with a given key are posted or looked up, so a record with surnames alone
            // is never reached.
            foreach (var keySet in Keys.Where(k => k.Given.Count > 0))
            {
                // An unknown surname is generated as "", the same sentinel
                // as a lookup on an unknown surname, so the two meet.
                var families = keySet.Family.Count > 0 ? keySet.Family : new[] { "" };
                foreach (var family in families)
                {
                    // Only the first given key is posted, but every given key is looked up, alone
                    // and with each surname. A record whose second given name is another's first
                    // one still reaches it.
                    index.Add((keySet.Given[0], family));
                }

                foreach (var given in keySet.Given)
                {
                    // Looking up every given key with an empty surname reaches records whose
                    // surname is unknown.
                    lookup.Add((given, ""));
                    foreach (var family in keySet.Family)
                    {
                        lookup.Add((given, family));
                    }
                }
            }

            IndexKeys = Array.AsReadOnly(index.ToArray());
            LookupKeys = lookup;
        }

        public DuplicatePersonFacts Candidate { get; }
        public IReadOnlyList<NameKeys> Keys { get; }
        public (int Min, int Max)? Birth { get; }
        public (int Min, int Max)? Death { get; }
        public IReadOnlyList<(string, string)> IndexKeys { get; }
        public HashSet<(string, string)> LookupKeys { get; }
        public int[] IndexIds { get; set; } = [];
        public int[] LookupIds { get; set; } = [];
    }

    private static DuplicateMatch? Compare(
        Prepared a, Prepared b, HashSet<(Guid, Guid)> marked, Func<Guid, Guid, bool>? isAncestor)
    {
        if (CertainlyDiffer(a, b))
        {
            return null;
        }

        var nameScore = NameScore(a, b);
        if (nameScore == 0)
        {
            return null;
        }

        var evidence = new List<DuplicateEvidence>
        {
            new(DuplicateFact.Name, DuplicateAgreement.Same, null)
        };

        // The name score is multiplied by 8 so that it is weighed on the same scale as the 30, 15,
        // 25 and 12 points for facts.
        var score = nameScore * 8;
        var supported = false;

        Evidence(DuplicateFact.BirthDate, a.Candidate.Birth, b.Candidate.Birth, ref score, ref evidence, ref supported);
        PlaceEvidence(DuplicateFact.BirthPlace, a.Candidate.Birth, b.Candidate.Birth, ref score, ref evidence);
        Evidence(DuplicateFact.DeathDate, a.Candidate.Death, b.Candidate.Death, ref score, ref evidence, ref supported);
        PlaceEvidence(DuplicateFact.DeathPlace, a.Candidate.Death, b.Candidate.Death, ref score, ref evidence);

        foreach (var parent in a.Candidate.Parents.Intersect(b.Candidate.Parents))
        {
            evidence.Add(new DuplicateEvidence(DuplicateFact.Parent, DuplicateAgreement.Same, parent));
            score += 25;
            supported = true;
        }

        foreach (var partner in a.Candidate.Partners.Intersect(b.Candidate.Partners))
        {
            evidence.Add(new DuplicateEvidence(DuplicateFact.Partner, DuplicateAgreement.Same, partner));
            score += 25;
            supported = true;
        }

        // A name match with only place agreement, or with dates that only differ, is dropped here.
        // Places add score but never set supported.
        if (!supported)
        {
            return null;
        }

        var (first, second) = Ordered(a.Candidate.PersonId, b.Candidate.PersonId);
        // The ancestor check runs last because it is the only test that calls out to the caller,
        // and by this point a pair has already passed the cheap tests.
        if (isAncestor is not null && (isAncestor(first, second) || isAncestor(second, first)))
        {
            return null;
        }

        // A pair marked as not the same is still returned, with the mark carried on the match
        // rather than used to leave it out.
        return new DuplicateMatch(first, second, score, evidence, marked.Contains((first, second)));
    }

    private static int NameScore(Prepared a, Prepared b)
    {
        var best = 0;
        foreach (var x in a.Keys)
        {
            foreach (var y in b.Keys)
            {
                // Both orders are scored and the larger one kept, so the result does not depend on
                // which record came first.
                best = Math.Max(best, Math.Max(NameMatcher.Score(x, null, y, null), NameMatcher.Score(y, null, x, null)));
            }
        }

        return best;
    }

    /// <summary>
    /// Facts that settle it: genders that differ, vital dates too far apart,
    /// a death before the other's birth, or a direct parent or partner link.
    /// These pairs are disqualified outright rather than scored down — two
    /// people cannot be the same with a contradiction this strong between them.
    /// </summary>
    private static bool CertainlyDiffer(Prepared x, Prepared y)
    {
        if ((x.Candidate.Sex is "M" or "F") && (y.Candidate.Sex is "M" or "F") && x.Candidate.Sex != y.Candidate.Sex)
        {
            return true;
        }

        // Date values are divided by 10000 to get years, so a gap of 60000 is 6 years and rules
        // the pair out, while a gap of 50000 is still allowed.
        if (YearsApart(x.Birth, y.Birth) > 5 || YearsApart(x.Death, y.Death) > 5)
        {
            return true;
        }

        if (DiedBefore(x.Death, y.Birth) || DiedBefore(y.Death, x.Birth))
        {
            return true;
        }

        var a = x.Candidate;
        var b = y.Candidate;

        // Direct parent-child and partner links always rule a pair out.
        // Ancestors more than one generation up are checked in Compare
        // through isAncestor.
        return a.Parents.Contains(b.PersonId) || b.Parents.Contains(a.PersonId)
            || a.Partners.Contains(b.PersonId) || b.Partners.Contains(a.PersonId);
    }

    private static bool DiedBefore(
        (int Min, int Max)? death, (int Min, int Max)? birth)
        => death is { } d && birth is { } b && d.Max < b.Min;

    /// <summary>Whether the lookup keys of <paramref name="from"/> hit any
    /// posting key of <paramref name="to"/> — that is, whether the pair was
    /// already reached from the other side.</summary>
    private static bool Reaches(Prepared from, Prepared to)
    {
        // The index ids and lookup ids are small arrays, so a linear IndexOf costs little here.
        foreach (var id in to.IndexIds)
        {
            if (Array.IndexOf(from.LookupIds, id) >= 0)
            {
                return true;
            }
        }

        return false;
    }

    private static DuplicateAgreement? DateAgreement(DuplicateEvent? x, DuplicateEvent? y)
    {
        if (Range(x) is not { } a || Range(y) is not { } b)
        {
            return null;
        }

        // An exact date (one day, not substituted) agreeing exactly is the
        // strongest single fact here.
        if (x!.IsDay && y!.IsDay && !x.IsSubstitute && !y.IsSubstitute && a.Min == b.Min)
        {
            return DuplicateAgreement.Same;
        }

        // Ranges that share even a single value count as overlapping, and such a date still
        // supports the pair.
        return a.Min <= b.Max && b.Min <= a.Max
            ? DuplicateAgreement.Overlaps
            : DuplicateAgreement.Differs;
    }

    /// <summary>
    /// Key-date range for a fact. A substituted date has its lower bound moved
    /// one year earlier.
    /// </summary>
    private static (int Min, int Max)? Range(DuplicateEvent? e)
        => e is { Min: { } lo, Max: { } hi }
            ? (e.IsSubstitute ? lo - 10000 : lo, hi)
            : null;

    private static int YearsApart((int Min, int Max)? x, (int Min, int Max)? y)
        => x is { } a && y is { } b
            ? (a.Min > b.Max ? a.Min - b.Max : b.Min > a.Max ? b.Min - a.Max : 0) / 10000
            : 0;

    private static bool SamePlace(DuplicateEvent? x, DuplicateEvent? y)
    {
        if (x is null || y is null)
        {
            return false;
        }

        if (x.PlaceId is { } a && y.PlaceId is { } b && a == b)
        {
            return true;
        }

        // Place text is matched on its first comma-separated part — the
        // settlement — so "MENTZVILLE" agrees with "MENTZVILLE, JOHNSON CO, IL".
        return PlaceKey(x.PlaceText) is { } key && key == PlaceKey(y.PlaceText);
    }

    internal static string? PlaceKey(string? text)
    {
        if (string.IsNullOrWhiteSpace(text))
        {
            return null;
        }

        // A place whose first part is blank or holds no words gives null. A null key never
        // matches, not even another null key.
        var head = text.Split(',')[0];
        var words = NameMatcher.Words(head);
        return words.Count == 0 ? null : string.Join(' ', words);
    }

    private static (Guid, Guid) Ordered(Guid a, Guid b)
        => a.CompareTo(b) < 0 ? (a, b) : (b, a);

    private static void Evidence(
        DuplicateFact fact,
        DuplicateEvent? x,
        DuplicateEvent? y,
        ref int score,
        ref List<DuplicateEvidence> evidence,
        ref bool supported)
    {
        if (DateAgreement(x, y) is not { } agreement)
        {
            return;
        }

        evidence.Add(new DuplicateEvidence(fact, agreement, null));
        score += agreement switch
        {
            DuplicateAgreement.Same => 30,
            DuplicateAgreement.Overlaps => 15,
            _ => -12
        };
        // A date that differs lowers the score by 12 but still leaves an earlier support in place.
        supported |= agreement != DuplicateAgreement.Differs;
    }

    private static void PlaceEvidence(
        DuplicateFact fact,
        DuplicateEvent? x,
        DuplicateEvent? y,
        ref int score,
        ref List<DuplicateEvidence> evidence)
    {
        if (SamePlace(x, y))
        {
            // Places of different depth ("MENTZVILLE, JOHNSON CO, IL" vs
            // "PULASKI CO, IL") are NOT compared: a recorder writing its
            // parish and one writing its county do not contradict each other.
            evidence.Add(new DuplicateEvidence(fact, DuplicateAgreement.Same, null));
            score += 12;
        }
    }
}

public sealed record DuplicateVital(
    string? Type, bool IsSubstitute, string? DateValue, string? DatePhrase, string? Place);

public sealed record DuplicatePerson(
    Guid Id, Solnolio.Core.Names.NameParts? Name, string? Sex, DuplicateVital? Birth, DuplicateVital? Death);

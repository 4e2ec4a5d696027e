namespace Solnolio.Core.Records;

public static class PersonMergePlanner
{
    // Event types that happen once in a life, so two rows of the type are always paired.
    private static readonly HashSet<string> OnceTypes = new(StringComparer.Ordinal)
    {
        "BIRT", "CHR", "BAPM", "DEAT", "BURI", "CREM", "MARR", "DIV", "ANUL"
    };

    /// <summary>
    /// The side with more attached rows is kept. A tie keeps First.
    /// </summary>
    public static Guid DefaultKeep(PersonMergeFacts facts) =>
        Weight(facts.Second) > Weight(facts.First) ? facts.Second.Id : facts.First.Id;

    public static PersonMergePlan Plan(PersonMergeFacts facts, Guid keepId)
    {
        MergeSide keep;
        MergeSide other;
        if (keepId == facts.First.Id)
        {
            keep = facts.First;
            other = facts.Second;
        }
        else if (keepId == facts.Second.Id)
        {
            keep = facts.Second;
            other = facts.First;
        }
        else
            throw new ArgumentException("The person to keep must be one of the two.", nameof(keepId));

        var plan = new PersonMergePlan(keep, other) { Refusal = RefusalOf(facts, keep, other) };
        PlanPerson(plan, keep.Record, other.Record);
        PlanNames(plan, keep.Record, other.Record);
        // Couples are matched by a shared partner id. Couples without a partner never pair, and
        // when other holds several couples with that partner, only the first is used.
        plan.SameCouples = [.. keep.Couples
            .Where(c => c.PartnerId is not null)
            .Select(k => (k, other.Couples.FirstOrDefault(o => o.PartnerId == k.PartnerId)))
            .Where(p => p.Item2 is not null)
            .Select(p => (p.Item1, p.Item2!))];
        plan.Events = PlanEvents(plan, keep.Record, other.Record);
        plan.LinkConflicts = [.. LinkConflicts(MergeRole.Parent, keep.Parents, other.Parents),
                              .. LinkConflicts(MergeRole.Child, keep.Children, other.Children)];
        plan.Relatives = LookAlikes(facts, keep, other);
        plan.BirthParentConflicts = BirthParentConflicts(facts, plan, keep, other);
        plan.PictureConflicts = keep.PictureMediaId is { } a && other.PictureMediaId is { } b && a != b;
        return plan;
    }

    /// <summary>
    /// Whether the date of a same event should be taken from the other person. Each counterpart is
    /// measured, and the other one is taken only when its date lies inside the keep&#39;s range and is
    /// narrower than it — more exact, and at least as good a fit. An empty date on the keep takes the
    /// other&#39;s; when either date cannot be measured, nothing is taken.
    /// </summary>
    public static bool TakesOtherDate(Solnolio.Core.Dates.DateColumns keep, Solnolio.Core.Dates.DateColumns other)
    {
        if (other.IsEmpty) return false;
        if (keep.IsEmpty) return true;
        // Here the other date must fit inside the keep range and be strictly narrower. An equal
        // width leaves the keep date in place, so identical ranges are never swapped.
        return keep.Min is { } kMin && keep.Max is { } kMax
            && other.Min is { } oMin && other.Max is { } oMax
            && oMin >= kMin && oMax <= kMax
            && oMax - oMin < kMax - kMin;
    }

    private static MergeRefusal RefusalOf(PersonMergeFacts facts, MergeSide keep, MergeSide other)
    {
        if (keep.Record.Locked || other.Record.Locked)
            return MergeRefusal.Locked;
        // Merging a person with a direct parent or child, in either direction, would make the
        // result its own relative.
        if (facts.OneIsAncestor
            || keep.Parents.Concat(keep.Children).Any(l => l.RelativeId == other.Id)
            || other.Parents.Concat(other.Children).Any(l => l.RelativeId == keep.Id))
            return MergeRefusal.Ancestor;
        // Only keep's couples are checked. The same partnership recorded on the other side alone
        // is not tested here.
        return keep.Couples.Any(c => c.PartnerId == other.Id)
            ? MergeRefusal.Partners
            : MergeRefusal.None;
    }

    private static void PlanPerson(PersonMergePlan plan, PersonRecord keep, PersonRecord other)
    {
        static bool Known(string sex) => sex is "M" or "F" or "X";
        // The keep sex stands unless it is unknown and the other sex is known.
        plan.DefaultSex = Known(keep.Sex) || !Known(other.Sex) ? keep.Sex : other.Sex;
        plan.SexConflicts = Known(keep.Sex) && Known(other.Sex) && keep.Sex != other.Sex;

        plan.DefaultLiving = keep.Living ?? other.Living;
        plan.LivingConflicts = keep.Living is { } a && other.Living is { } b && a != b;

        // The stricter privacy wins. Unknown values rank between public and private, and a tie
        // keeps the keep value.
        plan.DefaultPrivacy = Strictness(other.Privacy) > Strictness(keep.Privacy) ? other.Privacy : keep.Privacy;
        plan.PrivacyConflicts = keep.Privacy != other.Privacy;
    }

    private static int Strictness(string privacy) => privacy switch
    {
        "private" => 2,
        "public" => 0,
        _ => 1
    };

    private static void PlanNames(PersonMergePlan plan, PersonRecord keep, PersonRecord other)
    {
        var same = new List<(PersonNameRecord Keep, PersonNameRecord Other)>();
        var used = new HashSet<Guid>();
        var extra = new List<PersonNameRecord>();
        foreach (var name in other.Names.OrderBy(n => n.SortOrder))
        {
            // Each keep name matches at most one other name. Other names are walked in sort order
            // so that earlier names claim matches first, and unmatched ones are appended after the
            // keep names.
            var match = keep.Names.FirstOrDefault(k => !used.Contains(k.Id) && SameName(k, name));
            if (match is not null)
            {
                used.Add(match.Id);
                same.Add((match, name));
            }
            else
                extra.Add(name);
        }
        plan.SameNames = same;
        plan.Names = [.. keep.Names.OrderBy(n => n.SortOrder), .. extra];
        plan.DefaultPreferredName = keep.PreferredName?.Id ?? other.PreferredName?.Id;
    }

    /// <summary>
    /// Two name parts describe the same name. Event columns are left out: they record where and when a
    /// name was recorded, and a name needs saying only once.
    /// </summary>
    private static bool SameName(PersonNameRecord a, PersonNameRecord b) =>
        a.Type == b.Type
        && a.TypePhrase == b.TypePhrase
        && a.Form == b.Form
        && a.Parts == b.Parts
        && a.Text == b.Text
        && a.DateValue == b.DateValue
        && a.DatePhrase == b.DatePhrase
        && a.Language == b.Language;

    private static List<MergeEventRow> PlanEvents(PersonMergePlan plan, PersonRecord keep, PersonRecord other)
    {
        var rows = new List<MergeEventRow>();

        // A person's own events (not belonging to a couple) match within a type.
        rows.AddRange(PairEvents(Own(keep), Own(other)));

        // Events of a couple both people are in match once per couple; a couple without a counterpart
        // on either side keeps its events alone.
        var keepCouples = keep.Events.Where(e => e.CoupleId is not null).GroupBy(e => e.CoupleId!.Value)
            .ToDictionary(g => g.Key, g => g.ToList());
        var otherCouples = other.Events.Where(e => e.CoupleId is not null).GroupBy(e => e.CoupleId!.Value)
            .ToDictionary(g => g.Key, g => g.ToList());
        var combined = plan.SameCouples.DistinctBy(p => p.Other.CoupleId).ToDictionary(p => p.Other.CoupleId, p => p.Keep.CoupleId);
        foreach (var (coupleId, keepEvents) in keepCouples)
        {
            // Looks up the other couple paired with this keep couple. With no pairing the lookup
            // returns the default key, which matches no group, so the keep events are paired
            // against an empty list and stand alone.
            var otherCouple = combined.FirstOrDefault(p => p.Value == coupleId).Key;
            var otherEvents = otherCouples.GetValueOrDefault(otherCouple) ?? [];
            rows.AddRange(PairEvents(keepEvents, otherEvents));
        }
        // Other-side couples with no counterpart are emitted on their own. This covers both
        // couples missing from SameCouples and those whose keep couple has no events, since that
        // keep couple never appeared in keepCouples.
        foreach (var (coupleId, otherEvents) in otherCouples.Where(c => !combined.ContainsKey(c.Key) || !keepCouples.ContainsKey(combined[c.Key])))
            rows.AddRange(PairEvents([], otherEvents));

        return rows;
    }

    private static List<PersonEventRecord> Own(PersonRecord record) =>
        [.. record.Events.Where(e => e.IsPrincipal && e.CoupleId is null)];

    private static IEnumerable<MergeEventRow> PairEvents(
        IReadOnlyList<PersonEventRecord> keep, IReadOnlyList<PersonEventRecord> other)
    {
        var rows = new List<MergeEventRow>();
        foreach (var type in keep.Select(e => e.Type).Concat(other.Select(e => e.Type)).Distinct())
        {
            var k = keep.Where(e => e.Type == type).ToList();
            var o = other.Where(e => e.Type == type).ToList();
            var once = OnceTypes.Contains(type);
            // Every pairing is scored and the best ones are taken first, each event at most once. Events of
            // a once-in-a-life type pair even when they differ.
            var pairs = (from a in k
                         from b in o
                         let compared = Compare(a, b)
                         where compared.Item1 != MergeEventMatch.Differs || once
                         select (a, b, compared.Item1, compared.Item2))
                .OrderByDescending(c => c.Item4).ToList();
            var usedKeep = new HashSet<Guid>();
            var usedOther = new HashSet<Guid>();
            foreach (var pair in pairs)
            {
                // Pairs come in descending score, so an event claimed by a better pairing is
                // skipped here.
                if (usedKeep.Contains(pair.Item1.Id) || usedOther.Contains(pair.Item2.Id))
                    continue;
                usedKeep.Add(pair.Item1.Id);
                usedOther.Add(pair.Item2.Id);
                // A matched pair keeps only the keep event. A differing once-type pair keeps both,
                // leaving the user to choose.
                rows.Add(new MergeEventRow(pair.Item1, pair.Item2, pair.Item3, pair.Item3 == MergeEventMatch.Differs ? MergeEventAction.KeepBothPreferKeep : MergeEventAction.OnlyKeep));
            }
            rows.AddRange(k.Where(e => !usedKeep.Contains(e.Id)).Select(e => new MergeEventRow(e, null, MergeEventMatch.OnlyKeep, MergeEventAction.OnlyKeep)));
            rows.AddRange(o.Where(e => !usedOther.Contains(e.Id)).Select(e => new MergeEventRow(null, e, MergeEventMatch.OnlyOther, MergeEventAction.OnlyOther)));
        }

        // Rows read in lifetime order, not keep-first-then-other, which read as though the second person's
        // events all happened after the first's.
        var order = PersonEventRecord.InLifeOrder(rows.Select(r => r.Keep ?? r.Other!))
            .Select((e, i) => (e.Id, i)).ToDictionary(p => p.Id, p => p.i);
        // Each row is placed by the life order of its keep event, or its other event when it has
        // none. The dictionary is built from exactly those events, so every row finds its
        // position.
        return rows.OrderBy(r => order[(r.Keep ?? r.Other!).Id]);
    }

    /// <summary>
    /// How two events look at merging. A difference of place or value makes them different events; so does
    /// a date the two cannot both satisfy — but a date either side records only loosely (&quot;from 1863&quot;,
    /// &quot;from about 1712 to 1789&quot;) is not knowledge to weigh: a more exact date inside such a range
    /// agrees, and no date leaves the place to do the deciding.
    /// </summary>
    private static (MergeEventMatch, int) Compare(PersonEventRecord a, PersonEventRecord b)
    {
        // Occurred differing on each side, for example one side recording that the event did not
        // happen, always separates the events, whatever else agrees.
        if (a.Occurred != b.Occurred)
            return (MergeEventMatch.Differs, 0);
        var placeA = PlaceText(a);
        var placeB = PlaceText(b);
        if (a.DateValue == b.DateValue && a.DatePhrase == b.DatePhrase
            && string.Equals(placeA, placeB, StringComparison.OrdinalIgnoreCase)
            && Same(a.Value, b.Value) && Same(a.Descriptor, b.Descriptor)
            && a.PlaceDetail == b.PlaceDetail && a.Cause == b.Cause)
            return (MergeEventMatch.Same, 100);

        var score = 0; // points for every part that agrees
        var dateA = Solnolio.Core.Dates.DateColumns.FromGedcom(a.DateValue, a.DatePhrase);
        var dateB = Solnolio.Core.Dates.DateColumns.FromGedcom(b.DateValue, b.DatePhrase);
        if (!dateA.IsEmpty && !dateB.IsEmpty)
        {
            if (dateA.Min is { } aMin && dateA.Max is { } aMax && dateB.Min is { } bMin && dateB.Max is { } bMax)
            {
                // Ranges that do not overlap cannot be the same date. The score of 1 only ranks
                // these among pairs of a once-in-a-life type, which are the only Differs pairs
                // ever kept.
                if (aMin > bMax || bMin > aMax)
                    return (MergeEventMatch.Differs, 1);
                score++;
            }
            else if (!string.Equals(dateA.Value ?? dateA.Phrase, dateB.Value ?? dateB.Phrase, StringComparison.OrdinalIgnoreCase))
                return (MergeEventMatch.Differs, 1);
        }

        var keyA = DuplicateFinder.PlaceKey(placeA);
        // The second key is computed only when the first exists, because a place is weighed only
        // when both sides give one.
        var keyB = keyA is not null ? DuplicateFinder.PlaceKey(placeB) : null;
        if (keyA is not null && keyB is not null)
        {
            if (keyA != keyB) return (MergeEventMatch.Differs, 1);
            score++;
        }
        if (!string.IsNullOrWhiteSpace(a.Value) && !string.IsNullOrWhiteSpace(b.Value))
        {
            if (!Same(a.Value, b.Value)) return (MergeEventMatch.Differs, 1);
            score++;
        }
        // A repeatable event needs one agreeing part; a once-in-a-life event needs none.
        if (score <= 0 && !OnceTypes.Contains(a.Type))
            return (MergeEventMatch.Differs, 1);
        return (MergeEventMatch.Agrees, 10 + score);
    }

    /// <summary>An event's place as the person recorded it: the original text, before the place record.</summary>
    private static string? PlaceText(PersonEventRecord e) =>
        e.PlaceRecorded ?? e.Place;

    private static bool Same(string? a, string? b)
    {
        var x = a?.Trim(); var y = b?.Trim();
        return string.Equals(x is { Length: > 0 } ? x : null, y is { Length: > 0 } ? y : null, StringComparison.OrdinalIgnoreCase);
    }

    private static IEnumerable<MergeLinkConflict> LinkConflicts(MergeRole role, IReadOnlyList<MergeLink> keep, IReadOnlyList<MergeLink> other)
    {
        foreach (var l in keep)
        {
            var o = other.FirstOrDefault(o => o.RelativeId == l.RelativeId);
            if (o is not null && (o.Pedigree != l.Pedigree || o.Status != l.Status))
                yield return new MergeLinkConflict(role, l.RelativeId, l, o, DefaultUseOther: l.Status is null && o.Status is not null);
        }
    }

    private static List<MergeRelativePair> LookAlikes(PersonMergeFacts facts, MergeSide keep, MergeSide other)
    {
        var pairs = new List<MergeRelativePair>();
        void From(MergeRole role, IEnumerable<Guid> keepRelatives, IEnumerable<Guid> otherRelatives)
        {
            var keepIds = keepRelatives.Distinct().ToList();
            var otherIds = otherRelatives.Distinct().ToList();
            // The opposite person is excluded so the two being merged are never offered as
            // look-alikes. Only relatives with facts can be compared, so ids missing from
            // Relatives are skipped.
            var onlyKeep = keepIds.Except(otherIds).Where(id => id != other.Id && facts.Relatives.ContainsKey(id)).ToList();
            var onlyOther = otherIds.Except(keepIds).Where(id => id != keep.Id && facts.Relatives.ContainsKey(id)).ToList();
            // The two people being merged are not a pair found here: they may be looked at again after the
            // merge, but that is not what this is being shown about, and their own names would match.
            var found = new List<MergeRelativePair>();
            foreach (var a in onlyKeep)
                foreach (var b in onlyOther)
                {
                    var match = DuplicateFinder.Find(
                        [Here(facts.Relatives[a]), Here(facts.Relatives[b])],
                        facts.MarkedNotSame).FirstOrDefault(m => !m.IsMarkedNotSame);
                    if (match is not null)
                        found.Add(new MergeRelativePair(role, a, b, match));
                }
            var takenKeep = new HashSet<Guid>();
            var takenOther = new HashSet<Guid>();
            foreach (var pair in found.OrderByDescending(p => p.Match.Score))
            {
                // Add returns false for a relative already taken, so each relative pairs at most
                // once, going by highest score. A pair whose keep side is free but whose other
                // side is taken still consumes the keep slot, because the first Add has already
                // run.
                if (!takenKeep.Add(pair.KeepRelativeId) || !takenOther.Add(pair.OtherRelativeId))
                    continue;
                pairs.Add(pair);
            }

            // A relative is drawn towards the person being kept rather than the one being merged into it.
            DuplicatePersonFacts Here(DuplicatePersonFacts relative) =>
                relative with { Parents = [.. relative.Parents.Select(Map).Distinct()], Partners = [.. relative.Partners.Select(Map).Distinct()] };

            Guid Map(Guid id) => id == other.Id ? keep.Id : id;
        }

        From(MergeRole.Parent, keep.Parents.Select(l => l.RelativeId), other.Parents.Select(l => l.RelativeId));
        From(MergeRole.Partner,
            keep.Couples.Select(c => c.PartnerId).OfType<Guid>(),
            other.Couples.Select(c => c.PartnerId).OfType<Guid>());
        From(MergeRole.Child, keep.Children.Select(l => l.RelativeId), other.Children.Select(l => l.RelativeId));
        return pairs;
    }

    private static List<MergeBirthParentConflict> BirthParentConflicts(
        PersonMergeFacts facts, PersonMergePlan plan, MergeSide keep, MergeSide other)
    {
        var keepBirth = keep.Parents.Where(l => l.IsBirth).ToList();
        var keepIds = keepBirth.Select(l => l.RelativeId).ToHashSet();
        // Birth parents already on the keep side are dropped here, so the same relative linked on
        // both sides is never reported as a conflict with itself.
        var otherBirth = other.Parents.Where(l => l.IsBirth && !keepIds.Contains(l.RelativeId)).ToList();
        var conflicts = new List<MergeBirthParentConflict>();

        // Birth parents of the same sex on both sides conflict: a person has one father and one mother.
        // The pair is marked as the same when it was already found as look-alike parents.
        string Sex(Guid id) => facts.Relatives.TryGetValue(id, out var f) ? f.Sex : "U";
        // This reuses the look-alike parent pairs found earlier, so LookAlikes has to run before
        // this method.
        bool Same(Guid a, Guid b) => plan.Relatives.Any(p => p.Role == MergeRole.Parent && p.KeepRelativeId == a && p.OtherRelativeId == b);

        foreach (var sex in new[] { "M", "F" })
        {
            var kept = keepBirth.FirstOrDefault(l => Sex(l.RelativeId) == sex);
            if (kept is null) continue;
            conflicts.AddRange(otherBirth.Where(l => Sex(l.RelativeId) == sex)
                .Select(l => new MergeBirthParentConflict(kept, l, sex, Same(kept.RelativeId, l.RelativeId))));
        }

        // The other birth parents left over conflict only while together they would exceed two.
        var unmatched = otherBirth.Where(l => conflicts.All(c => c.Other.LinkId != l.LinkId)).ToList();
        // Budget counts every birth parent that would remain. For example, 1 kept plus 3 unmatched
        // makes 4, so the first two unmatched are flagged and the loop stops at 2.
        var budget = keepBirth.Count + unmatched.Count;
        foreach (var l in unmatched)
        {
            // Flagging stops as soon as the birth parents left would number two or fewer.
            if (budget <= 2) break;
            conflicts.Add(new MergeBirthParentConflict(null, l, "U", false));
            budget--;
        }
        return conflicts;
    }

    private static int Weight(MergeSide side) =>
        side.Record.Names.Count + side.Record.Events.Count + side.Parents.Count + side.Children.Count
        + side.Couples.Count + side.Record.Sources.Count;
}

namespace Solnolio.Core.Records;

/// <summary>What the vital-event rule needs to know about one event: its type, whether it has a date, whether it is preferred, and its sort key.</summary>
public readonly record struct VitalCandidate(string Type, bool HasDate, bool IsPreferred, int? DateSort);

/// <summary>
/// Which events stand for a person being born or having died. Only dated
/// events count; the main types are consulted first, and the substitutes
/// only when no dated main event exists.
/// </summary>
public static class VitalEvents
{
    public static (T, bool)? PickBirth<T>(IEnumerable<T> events, Func<T, VitalCandidate> describe) =>
        Pick(events, describe, Birth, BirthSubstitutes);

    public static (T, bool)? PickDeath<T>(IEnumerable<T> events, Func<T, VitalCandidate> describe) =>
        Pick(events, describe, Death, DeathSubstitutes);

    /// <summary>Whether any event, dated or not, shows that the person has died.</summary>
    public static bool IsDeceased<T>(IEnumerable<T> events, Func<T, VitalCandidate> describe) =>
        events.Any(e =>
        {
            var type = describe(e).Type;
            // Unlike the pickers, this ignores HasDate, so an undated burial alone still marks the
            // person deceased.
            return Death.Contains(type) || DeathSubstitutes.Contains(type);
        });

    private static (T, bool)? Pick<T>(
        IEnumerable<T> events,
        Func<T, VitalCandidate> describe,
        IReadOnlySet<string> main,
        IReadOnlySet<string> substitutes)
    {
        // Undated events are dropped up front, so an undated birth never blocks a dated
        // christening from being picked.
        var dated = events
            .Select(e => (Event: e, Candidate: describe(e)))
            .Where(e => e.Candidate.HasDate)
            .ToList();

        // Main types are tried before substitutes, so a dated death outranks any dated burial even
        // if the burial is preferred.
        foreach (var (types, isSubstitute) in new[] { (main, false), (substitutes, true) })
        {
            var matches = dated.Where(e => types.Contains(e.Candidate.Type)).ToList();
            if (matches.Count > 0)
            {
                var best = matches
                    .OrderByDescending(e => e.Candidate.IsPreferred)
                    .ThenBy(e => e.Candidate.DateSort ?? int.MaxValue)
                    .First();
                // The flag is true when the pick came from the substitute set, so a caller can
                // show that a baptism or burial date stands in.
                return (best.Event, isSubstitute);
            }
        }

        // Null when no dated event of either set exists, including for an empty sequence.
        return null;
    }

    /// <summary>Events that mean someone was born.</summary>
    public static IReadOnlySet<string> Birth { get; } = new HashSet<string>(StringComparer.Ordinal) { "BIRT" };

    /// <summary>Events that stand in for a birth when no dated birth is recorded.</summary>
    public static IReadOnlySet<string> BirthSubstitutes { get; } =
        new HashSet<string>(StringComparer.Ordinal) { "CHR", "BAPM" };

    /// <summary>Events that mean someone <i>died</i>.</summary>
    public static IReadOnlySet<string> Death { get; } = new HashSet<string>(StringComparer.Ordinal) { "DEAT" };

    /// <summary>
    /// A burial or a cremation, which stands in for a death when no dated
    /// death is recorded.
    /// </summary>
    public static IReadOnlySet<string> DeathSubstitutes { get; } =
        new HashSet<string>(StringComparer.Ordinal) { "BURI", "CREM" };

    /// <summary>Every event type the vital rules consult.</summary>
    public static IReadOnlyList<string> AllTypes { get; } = ["BIRT", "CHR", "BAPM", "DEAT", "BURI", "CREM"];
}

namespace Solnolio.Core.Maps;

/// <summary>
///     Decides which labels are drawn, once the view has settled.
///
///     The order is what makes it work: labels are taken one by one from the
///     most important to the least, and each one is dropped if something
///     already placed is in the way. What gets in is therefore stable rather
///     than a coincidence of what was laid out first – a capital does not
///     vanish because a village drew itself ahead of it.
///
///     The two lists are not interchangeable. <paramref name="candidates" />
///     are the ones argued about: each is tried in turn, and a clash removes
///     the later of the pair. <paramref name="obstacles" /> are the parts of
///     the picture a label must not sit on at all – road shields – but which
///     are not labels and are never argued about themselves.
/// </summary>
public static class MapLabelPlacer
{
    /// <summary>
    ///     Which of the candidates survive, in order of importance. Nothing here
    ///     is dependent on the platform, so every renderer keeps the same set.
    /// </summary>
    public static List<int> Place(
        IReadOnlyList<Candidate> candidates,
        IReadOnlyList<Candidate> obstacles,
        double gap = 3.0)
    {
        // OrderBy is a stable sort, so candidates with the same rank keep their input order, which
        // keeps the characters of one label together.
        var byImportance = Enumerable
            .Range(0, candidates.Count)
            .OrderBy(i => candidates[i].Rank)
            .ToList();

        var placed = new List<int>();
        foreach (var i in byImportance)
        {
            var box = candidates[i];

            var clear = true;
            // Obstacles are checked with no gap. A label may sit right beside a road shield but
            // not on it, and an obstacle never blocks a later obstacle.
            foreach (var obstacle in obstacles)
            {
                if (box.Overlaps(obstacle, gap: 0))
                {
                    clear = false;
                    break;
                }
            }

            // Only labels already placed are compared, so a dropped label never blocks anything.
            // The loop stops at the first clash.
            for (var j = 0; clear && j < placed.Count; j++)
                clear = !box.Overlaps(candidates[placed[j]], gap);

            if (clear)
                placed.Add(i);
        }

        return placed;
    }

    /// <summary>
    ///     A box in view coordinates. Smaller <see cref="Rank" /> is more
    ///     important; ties keep the order the candidates arrived in, so the
    ///     characters of one label – which share a rank – stay together.
    /// </summary>
    public readonly record struct Candidate(
        double Left,
        double Top,
        double Right,
        double Bottom,
        long Rank)
    {
        /// <summary>
        /// The comparisons are strict, so boxes that only touch edge to edge do not overlap when
        /// the gap is zero. A gap of 3 widens each side by 3 units.
        /// </summary>
        public bool Overlaps(in Candidate other, double gap) =>
            Left - gap < other.Right && other.Left - gap < Right &&
            Top - gap < other.Bottom && other.Top - gap < Bottom;
    }
}

namespace Solnolio.Core.Names;

/// <summary>
/// Shortens a name one step at a time until it fits, following
/// <see cref="NameTruncationLevel"/>. The step that fitted is returned with
/// the text, so <see cref="TruncatedName"/> tells how far the name was cut.
/// </summary>
public static class NameTruncator
{
    /// <summary>The soft steps, narrowest last.</summary>
    private static readonly NameTruncationLevel[] SoftLevels =
    [
        NameTruncationLevel.Full,
        NameTruncationLevel.TitlesDropped,
        NameTruncationLevel.MiddleNamesAbbreviated,
        NameTruncationLevel.GivenNamesAbbreviated,
        NameTruncationLevel.MiddleNamesDropped,
        NameTruncationLevel.FamilyNameShortened,
        NameTruncationLevel.FamilyNameAbbreviated,
        NameTruncationLevel.Initials,
    ];

    /// <summary>
    /// The widest form that fits, forename surname:
    /// <c>Sir John Middle von Last</c>, <c>John Middle von Last</c>,
    /// <c>John M. von Last</c>, <c>J. M. von Last</c>, <c>J. von Last</c>,
    /// <c>John L.</c> and <c>J. L.</c>.
    /// </summary>
    /// <remarks>
    /// With <see cref="NameOrder.SurnameFirst"/> the family name comes first,
    /// so <c>Larsson, Johan</c> and <c>Larsson, J.</c>.
    /// </remarks>
    public static TruncatedName Truncate(NameParts name, double maxWidth, Func<string, double> measure, NameOrder order = NameOrder.GivenFirst)
    {
        // Each step is rendered and measured in turn, so measure is called up to eight times and
        // the first, widest form that fits wins.
        foreach (NameTruncationLevel level in SoftLevels)
        {
            string render = Render(name, level, order);
            if (measure(render) <= maxWidth) return new(render, level);
        }

        // Even the bare initials are too wide: cut the text itself. The column
        // can be narrower than almost any text, and a name that will not fit
        // must still show something.
        string bare = Render(name, NameTruncationLevel.MiddleNamesDropped, order);
        // Cut stops at one character; if even one character plus the ellipsis is too wide, only
        // the ellipsis is returned below.
        for (int cut = bare.Length - 1; cut > 0; cut--)
        {
            // TrimEnd keeps a space from standing before the ellipsis, so "J. von L" cut after
            // "von" reads "J. von…" rather than "J. von …".
            string shortened = bare[..cut].TrimEnd() + "…";
            if (measure(shortened) <= maxWidth) return new(shortened, NameTruncationLevel.HardTruncated);
        }
        return new("…", NameTruncationLevel.HardTruncated);
    }

    /// <summary>
    /// One width for a list of joined parts, as when a case has several
    /// spouses: the widest part gives way one step at a time, so
    /// <c>Johann Schmidt / Karolina Schmidt</c> gives way to
    /// <c>J. Schmidt / K. Schmidt</c> before the text itself is cut.
    /// </summary>
    /// <remarks>
    /// A part that carries no name parts, or that renders empty, keeps its
    /// text from <paramref name="texts"/>.
    /// </remarks>
    /// <exception cref="ArgumentException">
    /// <paramref name="names"/> and <paramref name="texts"/> do not match.
    /// </exception>
    public static TruncatedName TruncateJoined(
        IReadOnlyList<NameParts?> names,
        IReadOnlyList<string> texts,
        string separator,
        double maxWidth,
        Func<string, double> measure,
        NameOrder order = NameOrder.GivenFirst)
    {
        if (texts.Count != names.Count) throw new ArgumentException("One text is needed for each name.", nameof(texts));

        // How far each part has been cut. Parts with nothing to cut stay at
        // the start, all the way to hard truncation.
        var steps = new int[names.Count];

        // Render one part, or keep the text a part had when it had none.
        string Render1(int i)
        {
            NameParts? name = names[i];
            // A name whose every part is blank renders empty at any step; its own text is used
            // then, so the joined string never loses a slot between separators.
            return name is not null
                ? NameTruncator.Render(name, SoftLevels[steps[i]], order) is { Length: > 0 } rendered ? rendered : texts[i]
                : texts[i];
        }

        string Render() => string.Join(separator, Enumerable.Range(0, names.Count).Select(Render1));

        // Grow every part one step at a time, taking a step from the wide
        // parts first, until everything joined fits.
        while (true)
        {
            string joined = Render();
            // An empty list joins to an empty string and is reported as Full, since steps.Max()
            // would throw on no elements.
            if (measure(joined) <= maxWidth)
                return new(joined, steps.Length == 0 ? NameTruncationLevel.Full : SoftLevels[steps.Max()]);

            // Only parts with a name and a step left can grow; ties in width go to the earlier
            // part, so the choice is stable for a given measure.
            int grow = Enumerable.Range(0, names.Count)
                .Where(i => names[i] is not null && steps[i] < SoftLevels.Length - 1)
                .OrderByDescending(i => measure(Render1(i)))
                .ThenBy(i => i)
                .DefaultIfEmpty(-1)
                .First();
            // Every named part is at the last soft step (or none has a name), so no soft step is
            // left and the text itself must be cut.
            if (grow < 0) break;
            steps[grow]++;
        }

        // Even at the narrowest step the parts are too wide together. The
        // column can still be narrower than any of them, so the text itself
        // is cut.
        Array.Fill(steps, Array.IndexOf(SoftLevels, NameTruncationLevel.MiddleNamesDropped));
        // All parts are reset to the MiddleNamesDropped form, wider than the Initials that just
        // failed, so the hard cut starts from "J. von Last" style text.
        string bare = Render();
        for (int cut = bare.Length - 1; cut > 0; cut--)
        {
            string shortened = bare[..cut].TrimEnd() + "…";
            if (measure(shortened) <= maxWidth) return new(shortened, NameTruncationLevel.HardTruncated);
        }
        return new("…", NameTruncationLevel.HardTruncated);
    }

    /// <summary>
    /// Every form a name can take, widest first. For tests and tooling; the
    /// widget only ever shows what fits.
    /// </summary>
    public static IReadOnlyList<TruncatedName> AllVariants(NameParts name, NameOrder order = NameOrder.GivenFirst)
        => SoftLevels.Select(level => new TruncatedName(Render(name, level, order), level)).ToList();

    /// <summary>One truncation step.</summary>
    public static string Render(NameParts name, NameTruncationLevel level, NameOrder order = NameOrder.GivenFirst)
    {
        string[] given = Split(name.Given);
        string surname = Join(name.SurnamePrefix, name.Surname);

        if (level == NameTruncationLevel.Initials)
        {
            string f = given.Length > 0 ? Abbreviate(given[0]) : "";
            // Only the last word of the prefix and surname is kept, so "von Last" becomes "L." and
            // the prefix is lost.
            string s2 = surname.Length > 0 ? Abbreviate(Split(surname)[^1]) : "";
            // Without both an initial and a surname initial the comma form would dangle, so it
            // falls through to the plain space-joined form.
            if (order == NameOrder.SurnameFirst && s2.Length > 0 && f.Length > 0)
                return s2 + ", " + f;
            return Join(f, s2);
        }

        // MiddleNamesDropped and Initials both reach the default arm; Initials has already
        // returned above, so only MiddleNamesDropped and FamilyNameShortened use it.
        string givenV = level switch
        {
            NameTruncationLevel.Full or NameTruncationLevel.TitlesDropped =>
                string.Join(' ', given),
            NameTruncationLevel.MiddleNamesAbbreviated =>
                string.Join(' ', given.Select((g, i) => i == 0 ? g : Abbreviate(g))),
            NameTruncationLevel.GivenNamesAbbreviated =>
                string.Join(' ', given.Select(Abbreviate)),
            NameTruncationLevel.FamilyNameAbbreviated =>
                given.Length > 0 ? given[0] : "",
            _ =>
                given.Length > 0 ? Abbreviate(given[0]) : "",
        };

        if (level == NameTruncationLevel.FamilyNameShortened)
        {
            // Keep only the last family name.
            string[]? parts = Split(name.Surname);
            // Split takes the bare Surname, not the prefix-joined one, so the prefix is kept in
            // front of the last family name.
            if (parts != null && parts.Length > 1)
                surname = Join(name.SurnamePrefix, parts[^1]);
        }
        if (level == NameTruncationLevel.FamilyNameAbbreviated && surname.Length > 0)
        {
            string[] ap = Split(surname);
            // The prefix is part of the split text, so it is dropped here: "von Last" becomes
            // "L.".
            surname = Abbreviate(ap[^1]);
        }

        // Titles and suffixes show only at Full; every narrower step drops them.
        bool full = level == NameTruncationLevel.Full;
        string prefix = full ? Clean(name.Prefix) : "";
        string suffix = full ? Clean(name.Suffix) : "";

        // The surname first branch puts the family name first and the given
        // names second, e.g. Larsson, Johan or Larsson, J.
        if (order == NameOrder.SurnameFirst && surname.Length > 0)
        {
            string rest = Join(prefix, givenV, suffix);
            return rest.Length > 0 ? surname + ", " + rest : surname;
        }
        return Join(prefix, givenV, surname, suffix);
    }

    /// <summary>
    /// One abbreviated part: <c>Johann</c> to <c>J.</c>, <c>Jean-Pierre</c>
    /// to <c>J.-P.</c>. A part that already ends in a full stop is kept.
    /// </summary>
    internal static string Abbreviate(string name)
    {
        if (name.Length == 0) return name;
        if (name.EndsWith('.')) return name; // already an initial
        // The initial of each part of a hyphenated name keeps the hyphen.
        string[] parts = name.Split('-', StringSplitOptions.RemoveEmptyEntries);
        // Parts are never empty after RemoveEmptyEntries, so part[0] is safe; a name of only
        // hyphens yields an empty string.
        return string.Join('-', parts.Select(part => char.ToUpperInvariant(part[0]) + "."));
    }

    private static string[] Split(string? text)
        => (text ?? "").Split(' ', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);

    /// <summary>
    /// Null and blank parts both become empty, which Join then skips, so no doubled spaces appear.
    /// </summary>
    private static string Clean(string? text) => text?.Trim() ?? "";

    /// <summary>Parts in a space-joined string, skipping the empty ones.</summary>
    private static string Join(params string?[] parts)
        => string.Join(' ', parts.Select(Clean).Where(p => p.Length > 0));
}

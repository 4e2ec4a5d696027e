namespace Solnolio.Core.Names;

/// <summary>
/// The name types a name can be given.
/// </summary>
/// <remarks>
/// The religious and nickname choices share the <c>OTHER</c> type, so they
/// both list it, each with its own phrase. The <c>PROFESSIONAL</c> choice
/// carries no phrase and is not in the add menu: see <see cref="Professional"/>.
/// </remarks>
public static class NameTypes
{
    /// <summary>
    /// The fixed choice for the <c>PROFESSIONAL</c> type, which carries no
    /// phrase. It is not offered in the add menu, but <see cref="Of"/> maps
    /// the type back to it.
    /// </summary>
    public static NameTypeChoice Professional { get; } = new("professional", "PROFESSIONAL", Phrase: null);

    /// <summary>The name's own type and phrase back to a choice.</summary>
    /// <remarks>
    /// <paramref name="phrase"/> is matched trimmed and regardless of case; a
    /// type without a matching phrase falls back to its choice without a
    /// phrase, and then to <see cref="Other"/>.
    /// </remarks>
    public static NameTypeChoice Of(string type, string? phrase)
    {
        // PROFESSIONAL is checked before Offered because it is not in that list and would
        // otherwise fall to Other.
        if (type == Professional.Type) return Professional;
        string? trimmed = phrase?.Trim();
        // A null or blank-only phrase never equals "Religious" or "Nickname", so OTHER with no
        // phrase falls through to Other itself.
        return Offered.FirstOrDefault(c => c.Type == type && string.Equals(c.Phrase, trimmed, StringComparison.OrdinalIgnoreCase))
            ?? Offered.FirstOrDefault(c => c.Type == type && c.Phrase is null)
            ?? Other;
    }

    /// <summary>The birth name choice.</summary>
    public static NameTypeChoice Birth { get; } = new("birth", "BIRTH", Phrase: null);

    /// <summary>Other is the catch-all category.</summary>
    public static NameTypeChoice Other { get; } = new("other", "OTHER", Phrase: null);

    /// <summary>Offered choices, in the order the add menu shows them.</summary>
    public static IReadOnlyList<NameTypeChoice> Offered { get; } =
    [
        Birth,
        new("married", "MARRIED", Phrase: null),
        new("maiden", "MAIDEN", Phrase: null),
        new("alias", "AKA", Phrase: null),
        new("immigrant", "IMMIGRANT", Phrase: null),
        new("religious", "OTHER", "Religious"),
        new("nickname", "OTHER", "Nickname"),
        Other,
    ];
}

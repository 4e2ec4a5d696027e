namespace Solnolio.Core.Places.Packs;

/// <summary>
/// Identifies one shipped place pack in its text notation: a country
/// ("FIN") or a country plus division ("FIN:Eu").
/// </summary>
public readonly record struct PackRef(string Country, string? Division)
{
    public bool IsCountry => Division == null;

    /// <summary>The text notation: "FIN" or "FIN:Eu".</summary>
    public override string ToString() =>
        Division == null ? Country : Country + ":" + Division;

    /// <summary>Parses the text notation; blank yields null.</summary>
    public static PackRef? Parse(string? text)
    {
        // Text is not trimmed, so " FIN" keeps its leading space.
        if (string.IsNullOrWhiteSpace(text))
            return null;

        // Only the first colon splits, so "FIN:Eu:X" has the division "Eu:X", and "FIN:" has an
        // empty division rather than a null one.
        int colon = text.IndexOf(':', StringComparison.Ordinal);
        return colon < 0
            ? new PackRef(text, null)
            : new PackRef(text[..colon], text[(colon + 1)..]);
    }
}

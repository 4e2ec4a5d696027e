namespace Solnolio.Core.Records;

/// <summary>The sex codes, male, female, other, and unknown.</summary>
public static class Sexes
{
    /// <summary>
    /// Holds the same codes as PeopleFilter.SexValues. A change to one list leaves the other as it
    /// was.
    /// </summary>
    public static IReadOnlyList<string> All { get; } = ["M", "F", "X", "U"];
}

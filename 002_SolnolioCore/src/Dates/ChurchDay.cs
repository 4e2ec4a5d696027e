namespace Solnolio.Core.Dates;

/// <summary>
/// Named day (feast, proper Sunday, etc.) within a liturgical year.
/// </summary>
/// <param name="Latin">The canonical title in Latin (display / key form).</param>
/// <param name="Rule">How the day is located within a <see cref="ChurchYear"/>.</param>
/// <param name="Value">Numeric value associated with the day.</param>
public sealed record ChurchDay(string Latin, ChurchDayRule Rule, int Value)
{
    /// <summary>
    /// Record equality also compares this field, so days with equal Latin, Rule and Value but
    /// different name delegates are unequal. Name invokes the delegate on every read, and a null
    /// result falls back to Latin.
    /// </summary>
    private readonly Func<string>? _name;

    /// <summary>
    /// Creates a day whose display name is supplied lazily by
    /// <paramref name="name"/>.
    /// </summary>
    internal ChurchDay(string latin, Func<string> name, ChurchDayRule rule, int value)
        : this(latin, rule, value) => _name = name;

    /// <summary>Display name for this day; falls back to <see cref="Latin"/> when no name source is set.</summary>
    public string Name => _name?.Invoke() ?? Latin;

    /// <summary>Combined display label: "{Latin} ({Name})".</summary>
    public string Label => $"{Latin} ({Name})";
}

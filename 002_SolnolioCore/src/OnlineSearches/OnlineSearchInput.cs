namespace Solnolio.Core.OnlineSearches;

/// <summary>
/// The editable fields of an online search.
/// </summary>
public sealed record OnlineSearchInput(
    string Name,
    string Template,
    int YearMargin,
    string Encoding);

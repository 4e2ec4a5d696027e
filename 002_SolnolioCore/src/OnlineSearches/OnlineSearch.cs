namespace Solnolio.Core.OnlineSearches;

/// <summary>
/// One effective online search: the product of the shipped catalog
/// overlaid with the user's own copies. <see cref="Key"/> is the
/// shipped id for a shipped search or a copy of one, otherwise
/// "own:" + the own record's id.
/// </summary>
public sealed record OnlineSearch(
    string Key,
    string Name,
    string Template,
    int YearMargin,
    string Encoding,
    Guid? OwnId,
    string? ShippedId,
    bool Hidden,
    bool ShippedChanged)
{
    /// <summary>True when the search still has a shipped original.</summary>
    public bool IsShipped => ShippedId != null;
}

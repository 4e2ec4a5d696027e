namespace Solnolio.Core.OnlineSearches;

/// <summary>
/// The user's own copy of an online search, as the repository sees it.
/// A <see cref="ShippedId"/> that is null or names no shipped search
/// makes the copy behave as user-made.
/// </summary>
public sealed record OwnOnlineSearch(
    Guid Id,
    string? ShippedId,
    string Name,
    string Template,
    int YearMargin,
    string Encoding,
    bool Hidden,
    string? ShippedTemplate,
    long UpdatedAt);

/*
 * Immutable pair of a string key and a field kind, compared by value.
 */
namespace Solnolio.Core.OnlineSearches;

public sealed record OnlineSearchField(string Key, OnlineSearchFieldKind Kind);

namespace Solnolio.Core.OnlineSearches;

/// <summary>
/// One event from a search result: its date value and place.
/// </summary>
public sealed record OnlineSearchEvent(string DateValue, string Place);

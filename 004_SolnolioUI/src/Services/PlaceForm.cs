using Solnolio.Core.Places;

namespace Solnolio.UI.Services;

/// <summary>A place tier as the UI shows it: the value, its id and its localized label.</summary>
public sealed record PlaceFormOption(PlaceForm Value, string Id, string Label);

/// <summary>A bundle language as the language picker shows it.</summary>
public sealed record PlaceLanguageOption(PlaceLanguage Value, string Id, string Label);

/// <summary>A country as a country picker shows it.</summary>
public sealed record CountryOption(string Code, string Label);

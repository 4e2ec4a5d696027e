namespace Solnolio.Core.Localization;

/// <summary>A placeholder of a text: the translations in every language say into the same placeholders the program's English text has, and may leave one out or repeat one.</summary>
/// <param name="Name">The name of the argument the placeholder takes, such as version in "Version {version}".</param>
/// <param name="Format">How the argument is written out (an optional format after a colon, such as {count:N0} or {year:D4}), in .NET's format strings; null where there is none.</param>
public readonly record struct TextPlaceholder(string Name, string? Format);

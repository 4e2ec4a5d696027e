namespace Solnolio.Core.Text;

/// <summary>One character offered when the reader replaces a typed character.</summary>
/// <param name="Text">The exact replacement text.</param>
/// <param name="Label">The text to present to the reader.</param>
public sealed record CharacterOption(string Text, string Label);

/// <summary>An ordered group of replacement characters.</summary>
/// <param name="Name">The reader-facing group name.</param>
/// <param name="Characters">The characters in display order.</param>
public sealed record CharacterGroup(string Name, IReadOnlyList<CharacterOption> Characters);

/// <summary>
/// Describes one changed character in the text currently presented to a reader.
/// <paramref name="Start"/> is a UTF-16 code-unit offset, as .NET strings are indexed.
/// </summary>
public sealed record CharacterChoice(
    int Start,
    string Original,
    IReadOnlyList<CharacterOption> Options,
    int Current);

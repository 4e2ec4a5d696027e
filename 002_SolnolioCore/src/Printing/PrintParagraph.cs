namespace Solnolio.Core.Printing;

/// <summary>
/// A passage of text in a printed report, with an optional label.
/// </summary>
public sealed record PrintParagraph(string Text, string? Label = null) : PrintBlock;

using Solnolio.Core.Localization;
namespace Solnolio.Core.Localization.Building;

// One text: its key, its entry, and the note saying what it is for.
public sealed record SourceText(string Key, TextEntry Entry, string Note);
